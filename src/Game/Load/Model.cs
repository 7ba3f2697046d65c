/*
 * Collects the asset bundle data a battle needs before it starts and returns it as two lists:
 * scene, effect, model, voice and icon entries in Item1, and the battle BGM and common SE sound
 * banks in Item2. Unless isTerm is set, GetBattleAssetBundle first rebuilds the battle's skill
 * master in battleBd and adds skills that the held skill levels unlock. On the lowest graphics
 * setting it also strips skill effects. A set of local lambdas then walks the social summoner,
 * parties, enemies, helper, support summoners, enemy sources, items, heal skill, attribute icons
 * and gimmicks, resolving ids through Context and battleBd and appending Ab.Manager.GetData
 * results. Entries are not deduplicated.
 */
using System;
using System.Collections.Generic;
using TALVORA.Ab;
using Ab = TALVORA.Ab;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Http.Battle;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Item;
using Peltevex.Http.Party;
using Peltevex.Http.SummonerSkill;
using Peltevex.Http.User;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using Peltevex.Game.Battle;
using CodeStage.AntiCheat.ObscuredTypes;
using DevilBD = Peltevex.Http.Devil.SCBD;
using DevilSkillBD = Peltevex.Http.DevilSkill.SCBD;
using SummonerBD = Peltevex.Http.Summoner.SCBD;
using SummonerSkillBD = Peltevex.Http.SummonerSkill.SCBD;
using ItemBD = Peltevex.Http.Item.SCBD;
using SCObsBD = Peltevex.Http.DevilSkill.SCObsBD;
using SCParty = Peltevex.Http.Battle.SCParty;
using SCHelper = Peltevex.Http.Battle.SCHelper;

namespace Peltevex.Game.Load
{
/// <summary>
/// The instance fields are not read or written by GetBattleAssetBundle, which is static and returns
/// its own pair of lists.
/// </summary>
public class Model{
////////////////////////////////////////

    /// <summary>ロードリスト</summary>
    public List<Ab.Data>	data;
    /// <summary>ダウンロードリスト</summary>
    public List<Ab.Data>	download;
    public string sceneId;
    public Sys.Scene.Attribute attr;
    public bool loadError = false;

/////////////////////////////////////////
    public static Peltevex.Utility.Tuple<List<Ab.Data>, List<Ab.Data>> GetBattleAssetBundle(
        SCBattleBD battleBd,            // バトル情報
        string stage,                   // ステージのパス
        SCParty[] parties,              // パーティー情報
        SCDevilEnemy[] enemies,         // 敵情報
        SCEnemySource[] enemySrc,       // 敵情報
        SCBattleItem[] item,            // アイテム情報
        SCHelper helper,                // ヘルパー情報
        SCSummonerSupport[] smSpport,   // サマナーサポート
        SCBattleGimmick gimmick = null,
        SCPvpGimmick[] pvpGimmick = null,
        SCSummoner socialSummoner = null,
        bool isTerm = false)
    {
        // Read once and used in two places: to strip skill effects from battleBd and to skip
        // gimmick skill effects further down.
        bool isLowGraphics = Context.Instance.GraphicsQuality == ShaderSet.GraphicsQualityLevel.Lowest;
        //////////
        if( !isTerm ){
            /////
            // ロード用スキルレベルマスタを作る
            battleBd.Init();
            /////
            // スキルレベルで追加されるスキルをロード用マスタに加える
            {
                // Holds skill ids that some devil's current skill level unlocks but battleBd does
                // not hold yet. Each id is queued once: if two devils' level-2 skills both unlock
                // skill 900 and battleBd lacks it, 900 is added a single time.
                List<int> addList = new List<int>();
                Action<SCObsDevil> _addDvlSklLevel = _devil => {
                    // スキルレベル系のスキルを持っている場合、先行ロードへいれる
                    foreach(SCSkill _sc in _devil.skl){
                        SCObsBD _sklBD = battleBd.FindDevilSkill(_sc.id);
                        if( _sklBD == null ){
                            // マスタ更新が重なった場合、見つからないことが有る
                            continue;
                        }
                        if( _sklBD == null || _sklBD.active == null || _sklBD.active.skl_levels == null ){
                            continue;
                        }
                        foreach( SCObsSkillLevel _levelInfo in _sklBD.active.skl_levels ){
                            // Only the level entry equal to the devil's learned level counts, so a
                            // skill at lv 3 is checked only against the entry whose level is 3.
                            if( _sc.lv != (int)_levelInfo.level ){
                                continue;
                            }
                            foreach( var affect in _levelInfo.aff_list ){
                                // Only affects of the other-skill type are read here, with param1
                                // used as the id of the skill to look up.
                                if( (int)affect.affect_type != Peltevex.Server.Define.Game.SKILL_LEVEL_AFFECT_OTHER_SKILL ){
                                    continue;
                                }
                                SCObsBD _effSklBD = battleBd.FindDevilSkill((int)affect.param1);
                                if( _effSklBD != null ){
                                    // すでに持っているので追加しない
                                    continue;
                                }
                                if( addList.Contains((int)affect.param1) ){
                                    // すでに追加されている場合も追加しない
                                    continue;
                                }
                                addList.Add((int)affect.param1);
                            }
                        }
                    }
                };

                Action<SCObsDevil[]> _addSklLevel = _devils => {
                    for(int i=0; i<_devils.Length; ++i){
                        _addDvlSklLevel(_devils[i]);
                    }
                };

                // This pre-pass covers party devils and enemies only. Helper, support and
                // enemy-source skills are not checked for unlocked skills.
                foreach(var prt in parties) {
                    _addSklLevel(prt.devils);
                }
                _addSklLevel(enemies);

                // 追加されたのでロード用のスキルレベルを作り直す。
                if( addList.Count > 0 ){
                    // The new skills were added to battleBd, so Init runs again before any of the
                    // effect lookups below query battleBd.
                    battleBd.AddSkillBD(addList, false);
                    battleBd.Init();
                }
            }
        }
        /////
        // 低画質の場合、負荷対策としてスキルのエフェクトを削減する。
        if( !isTerm && isLowGraphics ){
            // This changes the skill objects held by battleBd in place, so every later lookup in
            // this method sees the reduced effect paths.
            foreach(SCObsBD _sklBD in battleBd.dvl_skl){
                if( _sklBD == null || _sklBD.active == null ){
                    continue;
                }
                SCObsActive _active = _sklBD.active;
                _active.invoke_effect	= string.Empty;
                _active.world_effect	= string.Empty;
                // Damaging skills keep one hit effect, set to the first entry of Effect.HitPath,
                // which the common hit effect loop below loads for every battle anyway.
                if(_active.IsDamage()){
                    // ヒットエフェクトだけは残す
                    _active.hit_effect = Effect.HitPath[0];
                }else{
                    // ダメージを与えないスキルはエフェクト無し
                    _active.hit_effect = string.Empty;
                }
            }
        }
        /////
        var dataList = new Peltevex.Utility.Tuple<List<Ab.Data>, List<Ab.Data>>(new List<Ab.Data>(), new List<Ab.Data>());
        //////////
        dataList.Item1.Add( Ab.Manager.GetData( stage + ".unity" ) );

        // These fixed summon, death, revive and boss aura effects are added for every battle,
        // whoever takes part.
        dataList.Item1.Add( Ab.Manager.GetData( "eff_summon_devil.prefab" ) );
        dataList.Item1.Add( Ab.Manager.GetData( "eff_summon_recall_devil.prefab" ) );          // 再召喚
        dataList.Item1.Add( Ab.Manager.GetData( "eff_dvl_death.prefab" ) );                    // 悪魔死亡(雑魚)
        dataList.Item1.Add( Ab.Manager.GetData( "eff_dvl_revive.prefab" ) );
        dataList.Item1.Add( Ab.Manager.GetData( "eff_dvl_death_boss.prefab" ) );               // 悪魔死亡(ボス)
        dataList.Item1.Add( Ab.Manager.GetData( "eff_dvl_aura_boss.prefab" ) );               // ボス(オーラ)

        foreach(string _hitPath in Effect.HitPath){
            dataList.Item1.Add( Ab.Manager.GetData( _hitPath ) );
        }
        foreach(string _badPath in Effect.BadPath){
            dataList.Item1.Add( Ab.Manager.GetData( _badPath ) );
        }

        // プレスターン増減の演出
        dataList.Item1.Add( Ab.Manager.GetData( "eff_ui_increase_pressturn_icon.prefab"	) );
        dataList.Item1.Add( Ab.Manager.GetData( "eff_ui_decrease_pressturn_icon.prefab" ) );
        dataList.Item1.Add( Ab.Manager.GetData( "eff_ui_increase_pressturn.prefab"		) );
        dataList.Item1.Add( Ab.Manager.GetData( "eff_ui_decrease_pressturn.prefab"		) );

        // プレイヤー・敵モデル
        Func<string, string> _modelName   = _img  => "dvl_mdl_" + _img + ".prefab";
        // スペシャルバトル開始
        Func<string, string> _spnStartName = _name => "spn_btl_" + _name + ".prefab";
        Func<string, string> _startEffName = _name => "battle_start_" + _name + ".prefab";
        // ボイス
        Func<string, string[]> _voiceName = _name => new string[]{"vo_chr_" + _name + ".awb",
                                                                  "vo_chr_" + _name + ".acb"};

        // Reads effects from a Context master skill rather than from battleBd. It is used only for
        // gimmick skills, and those are loaded only when graphics are not at the lowest level.
        Action<DevilSkillBD> _doSCBDLoad = skill => {
            if( skill != null && skill.active != null ){
                dataList.Item1.Add( Ab.Manager.GetData( skill.active.invoke_effect ) );
                dataList.Item1.Add( Ab.Manager.GetData( skill.active.world_effect  ) );
                dataList.Item1.Add( Ab.Manager.GetData( skill.active.hit_effect    ) );
            }
        };

        // 必要データを取得する。
        Action<SCObsBD> _doLoad = skill => {
            // Adds the invoke, world and hit effect paths of a battleBd skill. All three are
            // added, even those the low-graphics pass emptied.
            if( skill != null && skill.active != null ){
                SCObsActive _active = skill.active;
                    dataList.Item1.Add( Ab.Manager.GetData( _active.invoke_effect ) );
                    dataList.Item1.Add( Ab.Manager.GetData( _active.world_effect  ) );
                    dataList.Item1.Add( Ab.Manager.GetData( _active.hit_effect    ) );
            }
        };

        // 必要データを取得する。
        Action<SCObsBD> _checkLoad = _skillBD => {
            if( _skillBD != null && _skillBD.active != null ){
                _doLoad(_skillBD);

                // NEXTスキルも読み込んでおく
                SCObsActive _active = _skillBD.active;
                // The next skill is followed one step only. If the chained skill has its own
                // next_skill, that one is not loaded here.
                if( _active.next_skill > 0 ) {
                    SCObsBD _next = battleBd.FindDevilSkill(_active.next_skill);
                    if( _next != null ) {
                        _doLoad( _next );
                    }
                }
            }
        };

        // For each support summoner, loads its special-battle start prefab and voice banks, then
        // the battleBd skills behind its support skill ids, including their next skills.
        Action<SCSummonerSupport[]> _checkSmSupportLoad = _smSupport => {
            foreach( var support in _smSupport ) {
                SummonerBD sm = Context.FindSummoner( support.id ); //サマナーを見る
                if( sm == null ){
                    // マスタにデータがまだ更新されてない事が有る
                    return;
                }
                dataList.Item1.Add( Ab.Manager.GetData( _spnStartName(sm.img) ) );  //スペシャルバトル開始
                
                string[] _nameArray = _voiceName(sm.img);
                foreach(var _name in _nameArray){
                    dataList.Item1.Add( Ab.Manager.GetData( _name ) ); // vo
                }

                if( support.skl_support == null ) {
                    continue;
                }
                
                foreach(int _id in support.skl_support) {
                    SummonerSkillBD skl = Context.FindSummonerSkill( _id ); //サマナーのスキルを見る
                    if( skl == null ){
                        break;
                    }
                    _checkLoad( battleBd.FindDevilSkill( skl.skill_id ) );
                }
            }
        };

        // 持っているスキルレベルの読み込みを行う。
        Action<SCSkill[]> _sklLvLoad = _skills => {
            // For each held skill, reads only the level entry matching the skill's lv. Active
            // entries load the effects of other-skill affects. Passive entries look the passive
            // skill up in the Context master, and when its condition has timing_effect 1, load the
            // skill named by timing_value together with its next skill.
            foreach(var _skl in _skills){
                SCObsBD _sklBD = battleBd.FindDevilSkill( _skl.id );
                if( _sklBD == null ){
                    continue;
                }
                // アクティブ
                {
                    if( _sklBD.active != null && _sklBD.active.skl_levels != null ){
                        foreach(var _sklLv in _sklBD.active.skl_levels){
                            if( _skl.lv != (int)_sklLv.level ){
                                // 得ているレベルのみ読み込む
                                continue;
                            }
                            foreach(var _affect in _sklLv.aff_list){
                                if( (int)_affect.affect_type != Peltevex.Server.Define.Game.SKILL_LEVEL_AFFECT_OTHER_SKILL ){
                                    continue;
                                }
                                // Unlike _checkLoad, _doLoad does not follow the next_skill of the
                                // unlocked skill.
                                _doLoad( battleBd.FindDevilSkill((int)_affect.param1) );
                            }
                        }
                    }
                }
                // パッシブ
                {
                    if( _sklBD.passive != null && _sklBD.passive.skl_levels != null ){
                        foreach(var _sklLv in _sklBD.passive.skl_levels){
                            if( _skl.lv != (int)_sklLv.level ){
                                // 得ているレベルのみ読み込む
                                continue;
                            }
                            // The passive is looked up in the Context master by aff_skill_id, but
                            // the skill it names through timing_value is then fetched from
                            // battleBd.
                            DevilSkillBD _passiveSkl = Context.FindDevilSkill((int)_sklLv.aff_skill_id);
                            if( _passiveSkl == null ||  _passiveSkl.passive == null ){
                                continue;
                            }
                            SCPsvCond _cond = _passiveSkl.passive.cond;
                            if( _cond != null && _cond.timing_effect == 1 ) {
                                _checkLoad( battleBd.FindDevilSkill(_cond.timing_value) ); // 発動するスキルも読み込む
                                continue;
                            }
                        }
                    }
                }
            }
        };

        Action<SCObsDevil> _devilLoad = _devil => {
            
            // A devil missing from the master contributes nothing: no model, no skill effects and
            // no skill levels.
            DevilBD _mst = Context.FindDevil( (int)_devil.id );    // 悪魔を探す
            if( _mst == null ){
                return;
            }

            // An img of "xyz" gives "dvl_mdl_xyz.prefab".
            dataList.Item1.Add( Ab.Manager.GetData( _modelName( _mst.img ) ) );			// モデル

            foreach( SCObsBD _skillBD in battleBd.GetSkills(_devil, false) ) {
                if( _skillBD == null ){
                    continue;
                }
                // アクティブ
                if( _skillBD.active != null ){
                    _checkLoad( _skillBD );
                }
                // パッシブ
                if( _skillBD.passive != null ){
                    SCObsPsvCond _cond = _skillBD.passive.cond;
                    // As in _sklLvLoad, a timing_effect of 1 makes timing_value a skill id, and
                    // that skill is loaded with its next skill.
                    if( _cond != null && (byte)_cond.timing_effect == 1 ) {
                        _checkLoad( battleBd.FindDevilSkill((int)_cond.timing_value) ); // 発動するスキルも読み込む
                    }
                }
            }
            // 持っているスキルレベルの読み込みを行う
            _sklLvLoad( _devil.skl );
        };

        Action<SCObsDevil[]> _devilsLoad = _devils => {
            for(int i=0; i<_devils.Length; ++i){
                _devilLoad(_devils[i]);
            }

        };

        // Voice and start prefabs need the summoner master entry. The skills are still walked when
        // that entry is missing, because each one is resolved by its own id.
        Action<SCSummoner> _smLoad = _summoner => {
            SummonerBD _mst = Context.FindSummoner(_summoner.id);    // サマナーを探す
            if( _mst != null ){
                /////
                // VOICE
                string[] _nameArray = _voiceName( _mst.img );
                foreach(var _name in _nameArray){
                    dataList.Item1.Add( Ab.Manager.GetData( _name ) ); // vo
                }
                dataList.Item1.Add( Ab.Manager.GetData( _spnStartName( _mst.img ) ) );  //スペシャルバトル開始
                dataList.Item1.Add( Ab.Manager.GetData( _startEffName( _mst.img ) ) );  //戦闘開始演出
            }

            foreach( int _skl_id in _summoner.skl ){
                SummonerSkillBD _mst_skl = Context.FindSummonerSkill(_skl_id);    //サマナーのスキルを探す
                if( _mst_skl != null && _mst_skl.skill_id > 0 ) {
                    _checkLoad(battleBd.FindDevilSkill(_mst_skl.skill_id)); //スキルを見る
                }
            }
        };

        // ソーシャルサマナー
        if(socialSummoner != null ) {
            _smLoad(socialSummoner);
        }

        for (int i = 0; i < parties.Length; i++) {
            SCParty _party = parties[i];                // パーティ読み込み
            _devilsLoad(_party.devils);                 // 悪魔読み込み

            // A social summoner, when given, takes the place of every party's own summoner: only
            // its assets load, while the party devils still load as usual.
            if ( socialSummoner == null ) {
                _smLoad(_party.summoner);               // サマナー読み込み
            }
        }

        // 敵
        foreach (var _source in enemies){
            // 敵が持つスキルレベルを読みこむ
            _sklLvLoad(_source.skl);
        }

        // ヘルパー
        if( helper != null && helper.devil != null ){
            // The helper devil goes through the same path as party devils: model, skills, next
            // skills and skill levels.
            _devilLoad(helper.devil);
        }

        // 支援サマナー
        if(smSpport != null && smSpport.Length > 0){
            _checkSmSupportLoad(smSpport);
        }

        // 敵ソース
        {
            // Enemy sources carry only a devil id and skill ids. Each one is wrapped in a new
            // SCObsDevil with is_awk set and skills whose lv keeps the SCSkill default, so
            // _devilsLoad can load its model and skill effects.
            List<SCObsDevil> _devils = new List<SCObsDevil>();
            foreach( var source in enemySrc ){
                List<SCSkill> _skl = new List<SCSkill>();
                foreach( int _skl_id in source.skill_id ){
                    _skl.Add(new SCSkill(){ id = _skl_id });
                }
                _devils.Add( new SCObsDevil{ id = source.devil_id, skl = _skl.ToArray(), is_awk = true } );
            }
            _devilsLoad(_devils.ToArray());
            for(int i=0; i<enemySrc.Length; ++i){
                // Boss and gatekeeper sources also load a death effect whose name is built from
                // the model name.
                if( (int)enemySrc[i].enemy_type == Peltevex.Server.Define.Game.ENEMY_TYPE_BOSS ||
                    (int)enemySrc[i].enemy_type == Peltevex.Server.Define.Game.ENEMY_TYPE_GATE_KEEPER ){
                    // 対象のモデルを読み込む
                    DevilBD _mst = Context.FindDevil( enemySrc[i].devil_id );  // 悪魔のマスタを取得
                    if( _mst == null ){
                        continue;
                    }

                    // An img of "xyz" gives "eff_dvl_mdl_xyz.prefab", and Replace turns that into
                    // "eff_dvl_mdl_xyz_dead.prefab".
                    string _path = ("eff_" + _modelName(_mst.img)).Replace(".prefab", "_dead.prefab");
                    dataList.Item1.Add( Ab.Manager.GetData( _path ) ); //ボス死亡演出
                }
                // Each matching source adds its pair again. BOSS and BOSS_ALONE add the boss BGM,
                // GATE_KEEPER adds the danger BGM, and other types add no BGM.
                if((int)enemySrc[i].enemy_type == Peltevex.Server.Define.Game.ENEMY_TYPE_BOSS ||
                   (int)enemySrc[i].enemy_type == Peltevex.Server.Define.Game.ENEMY_TYPE_BOSS_ALONE ){
                    // ボス戦闘BGM
                    dataList.Item2.Add( Ab.Manager.GetData( "bgm_btl_boss.acb" ) );
                    dataList.Item2.Add( Ab.Manager.GetData( "bgm_btl_boss.awb" ) );
                }else
                if((int)enemySrc[i].enemy_type == Peltevex.Server.Define.Game.ENEMY_TYPE_GATE_KEEPER){
                    dataList.Item2.Add( Ab.Manager.GetData( "bgm_drama_danger.acb" ) );
                    dataList.Item2.Add( Ab.Manager.GetData( "bgm_drama_danger.awb" ) );
                }
            }
        }

        // アイテム
        for(int i=0; i<item.Length; ++i){
            // Items contribute only hit effects: the hit effect of the item's skill and, one step
            // further, of its next skill. Both are read from the Context master, so the
            // low-graphics stripping does not apply to them.
            ItemBD _mst_item = Context.FindItem( item[i].id );  // アイテムを探す
            if( _mst_item == null ){
                continue;
            }
            DevilSkillBD _mst_skl = Context.FindDevilSkill( _mst_item.skill );    // 悪魔のスキルを探す
            if( _mst_skl == null || _mst_skl.active == null ){
                continue;
            }
            dataList.Item1.Add( Ab.Manager.GetData( _mst_skl.active.hit_effect ) );

            // NEXTスキルを確認
            if(0 < _mst_skl.active.next_skill) {
                _mst_skl = Context.FindDevilSkill(_mst_skl.active.next_skill);
                if( _mst_skl == null || _mst_skl.active == null ) {
                    continue;
                }
                dataList.Item1.Add(Ab.Manager.GetData(_mst_skl.active.hit_effect));
            }
        }

        // ヒールスキル(条件次第でなるのでこっちで読み込み)
        DevilSkillBD _mst_heal_skl = Context.FindDevilSkill(Context.consts.redia_heal_id);  // ヒールスキル
        // The heal skill's hit effect is loaded for every battle, whatever the parties hold.
        if( _mst_heal_skl != null && _mst_heal_skl.active != null ){
            dataList.Item1.Add( Ab.Manager.GetData( _mst_heal_skl.active.hit_effect ) );
        }

        // 属性アイコンを読み込む
        Func<int, string> _attrIconName = _attr => Context.AttrToIconName(_attr) + ".png";
        // Seven icons are loaded, for the single-bit attribute values 1, 2, 4, 8, 16, 32 and 64,
        // regardless of which attributes appear in the battle.
        dataList.Item1.Add( Ab.Manager.GetData( _attrIconName(1  ) ) );
        dataList.Item1.Add( Ab.Manager.GetData( _attrIconName(2  ) ) );
        dataList.Item1.Add( Ab.Manager.GetData( _attrIconName(4  ) ) );
        dataList.Item1.Add( Ab.Manager.GetData( _attrIconName(8  ) ) );
        dataList.Item1.Add( Ab.Manager.GetData( _attrIconName(16 ) ) );
        dataList.Item1.Add( Ab.Manager.GetData( _attrIconName(32 ) ) );
        dataList.Item1.Add( Ab.Manager.GetData( _attrIconName(64 ) ) );

        // バトルギミック
        if(gimmick != null) {
            var _skillIndex = 0;
            // Only gimmick types 1 and 3 take a skill id from param1. Any other type leaves
            // _skillIndex at 0, so nothing is loaded for it.
            switch((int)gimmick.type) {
                case 1:
                    _skillIndex = (int)gimmick.param1;
                    break;

                case 3:
                    _skillIndex = (int)gimmick.param1;
                    break;
            }

            // 低画質でない時だけスキルを読み込む
            if(!isLowGraphics) {
                if( 0 < _skillIndex ){
                    _doSCBDLoad(Context.FindDevilSkill(_skillIndex));
                }
            }
        }

        // PVPのギミック演出を管理
        if( pvpGimmick != null ){
            foreach(var _gimmick in pvpGimmick) {
                var _skillIndex = 0;
                switch((int)_gimmick.type) {
                    // Only PvP gimmick type 5 names a skill, and each entry in the array is
                    // checked on its own.
                    case 5:
                        _skillIndex = (int)_gimmick.param1;
                        break;
                    default:break;
                }

                // 低画質でない時だけスキルを読み込む
                if( !isLowGraphics ){
                    if( 0 < _skillIndex ){
                        _doSCBDLoad(Context.FindDevilSkill(_skillIndex));
                    }
                }
            }
        }

        // SEは常に使用する
        dataList.Item2.Add( Ab.Manager.GetData( "se_devil_cmn.acb" ) );
        dataList.Item2.Add( Ab.Manager.GetData( "se_devil_cmn.awb" ) );

        // Nothing is removed or merged, so the same data can appear several times in either list.
        return dataList;
    }
}

}
