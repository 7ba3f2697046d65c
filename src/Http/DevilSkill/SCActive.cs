/*
 * Models an active devil skill as received from the server and answers battle and UI questions
 * about it. The reader constructor and __parseResponse fill scalar fields directly and build
 * nested effect blocks through their own reader constructors. skl_levels and other are built as
 * arrays from the shared reader. Everything else is derived from those fields: target predicates
 * from the raw target byte, extra-effect values by searching other by type code, level text
 * through Context lookups that fill templates, and the MP cost after level-based reduction.
 */
using System;
using TALVORA.Common.Json;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Peltevex.Common;

namespace Peltevex.Http.DevilSkill
{
    public class SCActive
    {
        /// <summary>
        /// 効果目標(target)
        /// </summary>
        public enum Target
        {
            /// <summary>
            /// The enum values come from server constants. The IsTarget properties below compare
            /// the raw target byte with literal numbers rather than with these members.
            /// </summary>
            ENEMY_S = Peltevex.Server.Define.Game.TARGET_TYPE_ENEMY_SINGLE,     // 敵単体
            ENEMY_A = Peltevex.Server.Define.Game.TARGET_TYPE_ENEMY_ALL,        // 敵全体
            ENEMY_R = Peltevex.Server.Define.Game.TARGET_TYPE_ENEMY_RANDOM,     // 敵ランダム
            PARTY_S = Peltevex.Server.Define.Game.TARGET_TYPE_PARTY_SINGLE,     // 味方単体
            PARTY_A = Peltevex.Server.Define.Game.TARGET_TYPE_PARTY_ALL,        // 味方全員
            PARTY_R = Peltevex.Server.Define.Game.TARGET_TYPE_PARTY_RANDOM,     // 味方ランダム
            OWN = Peltevex.Server.Define.Game.TARGET_TYPE_OWN,                  // 自分
        }

        /// <summary>
        /// 物理(1)・魔法(2)・システム(0)
        /// </summary>
        public enum Category
        {
            /// <summary>
            /// IsPhy and IsMag compare category against these members cast to byte.
            /// </summary>
            SYSTEM = Peltevex.Server.Define.Game.SKILL_CATEGORY_NONE,
            PHYSICAL = Peltevex.Server.Define.Game.SKILL_CATEGORY_PHYSICAL,
            MAGIC = Peltevex.Server.Define.Game.SKILL_CATEGORY_MAGIC,
        }

        /// <summary>
        /// バトル中使用タイプ：数値を1ビットごとに判定する：必要な見た目を付けたい場合は専用値を
        /// </summary>
        public byte type;
        /// <summary>
        /// カテゴリ選択：一致した場合、カテゴリ置換を行う
        /// </summary>
        public byte category;
        /// <summary>
        /// ダメージ属性
        /// </summary>
        public byte attr;
        /// <summary>
        /// 効果目標
        /// </summary>
        public byte target;
        /// <summary>
        /// ダメージ回数最小
        /// </summary>
        public byte hit_min;
        /// <summary>
        /// ダメージ回数最大
        /// </summary>
        public byte hit_max;
        /// <summary>
        /// 消費タイプ
        /// </summary>
        public byte cost_type;
        /// <summary>
        /// コスト
        /// </summary>
        public short cost;
        /// <summary>
        /// 使用回数制限
        /// </summary>
        public sbyte use_limit_count;
        /// <summary>
        /// PvPの場合、使用不可に設定する（使用不可ならPvPでの利用は禁止される）
        /// </summary>
        public bool pvp_disabled;
        /// <summary>
        /// 演出：呼び出しアニメ：魔神の固有技なのか、味方全体なのか
        /// </summary>
        public int anim_type;
        /// <summary>
        /// 呼び出し演出
        /// </summary>
        public string invoke_effect;
        /// <summary>
        /// 演出：発動演出
        /// </summary>
        public string world_effect;
        /// <summary>
        /// 演出：着弾演出タイプ
        /// </summary>
        public int hit_effect_type;
        /// <summary>
        /// 演出：着弾演出
        /// </summary>
        public string hit_effect;
        /// <summary>
        /// 演出：発動SE
        /// </summary>
        public string se_invoke;
        /// <summary>
        /// 演出：着弾SE
        /// </summary>
        public string se_hit;
        /// <summary>
        /// 演出：全体演出SE
        /// </summary>
        public string se_world;
        /// <summary>
        /// スキルLV別変動項目
        /// </summary>
        public SCSkillLevel[] skl_levels;
        /// <summary>
        /// ダメージ計算タイプ（必須）
        /// </summary>
        public SCAtvDamage damage;
        /// <summary>
        /// 回復処理（任意）
        /// </summary>
        public SCAtvHeal heal;
        /// <summary>
        /// 強化処理
        /// </summary>
        public SCAtvBuff buff;
        /// <summary>
        /// 耐性処理
        /// </summary>
        public SCAtvGood good;
        /// <summary>
        /// Read from the "good_cancel" key. IsGoodCancel reports whether any of its flags is set.
        /// </summary>
        public SCAtvGoodCancel good_cancel;
        /// <summary>
        /// 弱体処理
        /// </summary>
        public SCAtvBad bad;
        /// <summary>
        /// 弱体成功率
        /// </summary>
        public SCAtvBadResist bad_resist;
        /// <summary>
        /// その他追加
        /// </summary>
        public SCAtvOther[] other;

        public SCActive()
        {
        }

        public SCActive( Reader __reader )
        {
            // With a null reader the object keeps its defaults, including -1 for sp_idx and
            // next_skill.
            if ( __reader == null )
                return;
            while ( true ) {
                Token __objread = __reader.GetToken();
                // Skipping the opening brace lets this constructor start from the object's brace,
                // as for SCBD.active. It can also start from the first key, as for array elements
                // whose first token the array loop has already read.
                if ( __objread.type == Token.Type.ObjectBegin )
                    continue;
                else if ( __objread.type == Token.Type.ObjectEnd )
                    break;
                else
                    __parseResponse( __objread.GetString(), __reader );
            }
        }

        protected virtual void __parseResponse(string __key,Reader __reader)
        {
            switch ( __key ) {
            case "type":
                this.type = __reader.GetToken().Byte;
                break;
            case "category":
                this.category = __reader.GetToken().Byte;
                break;
            case "attr":
                this.attr = __reader.GetToken().Byte;
                break;
            case "target":
                this.target = __reader.GetToken().Byte;
                break;
            case "hit_min":
                this.hit_min = __reader.GetToken().Byte;
                break;
            case "hit_max":
                this.hit_max = __reader.GetToken().Byte;
                break;
            case "cost_type":
                this.cost_type = __reader.GetToken().Byte;
                break;
            case "cost":
                this.cost = __reader.GetToken().Short;
                break;
            case "use_limit_count":
                this.use_limit_count = __reader.GetToken().Sbyte;
                break;
            case "pvp_disabled":
                this.pvp_disabled = __reader.GetToken().Bool;
                break;
            case "sp_idx":
                this.sp_idx = __reader.GetToken().Int;
                break;
            case "next_skill":
                this.next_skill = __reader.GetToken().Int;
                break;
            case "anim_type":
                this.anim_type = __reader.GetToken().Int;
                break;
            case "invoke_effect":
                this.invoke_effect = __reader.GetToken().String;
                break;
            case "world_effect":
                this.world_effect = __reader.GetToken().String;
                break;
            case "hit_effect_type":
                this.hit_effect_type = __reader.GetToken().Int;
                break;
            case "hit_effect":
                this.hit_effect = __reader.GetToken().String;
                break;
            case "se_invoke":
                this.se_invoke = __reader.GetToken().String;
                break;
            case "se_hit":
                this.se_hit = __reader.GetToken().String;
                break;
            case "se_world":
                this.se_world = __reader.GetToken().String;
                break;
            case "skl_levels":
                Token __skl_levels_strt = __reader.GetToken();
                // A non-array value such as null consumes only that token and leaves skl_levels as
                // it was, which is null for a new object.
                if ( __skl_levels_strt.type == Token.Type.ArrayEnd || __skl_levels_strt.type == Token.Type.EOF ) { 
				    break;
                } 
                else if ( __skl_levels_strt.type == Token.Type.ArrayBegin ) {
                    List<SCSkillLevel> __skl_levels_ary = new List<SCSkillLevel>();
                    while ( true ) {
                        __skl_levels_strt = __reader.GetToken();
                        if ( __skl_levels_strt.type == Token.Type.ArrayEnd || __skl_levels_strt.type == Token.Type.EOF )
                            break;
                        // A JSON null element is stored as a null entry, so code walking
                        // skl_levels can meet null elements. GetLvDesc checks for them.
                        if ( __skl_levels_strt.type == Token.Type.Null ) {
                            __skl_levels_ary.Add( null );
                        } 
                        else {
                            __skl_levels_ary.Add(new SCSkillLevel( __reader ));
                        }
                    }
                    this.skl_levels = __skl_levels_ary.ToArray();
                }
                break;
            case "damage":
                // Each nested block is parsed by its own constructor from the current position. A
                // key missing from the JSON leaves the field null, which IsDamage, IsBad and the
                // similar helpers treat as having no such effect.
                this.damage = new SCAtvDamage( __reader );
                break;
            case "heal":
                this.heal = new SCAtvHeal( __reader );
                break;
            case "buff":
                this.buff = new SCAtvBuff( __reader );
                break;
            case "good":
                this.good = new SCAtvGood( __reader );
                break;
            case "good_cancel":
                this.good_cancel = new SCAtvGoodCancel( __reader );
                break;
            case "bad":
                this.bad = new SCAtvBad( __reader );
                break;
            case "bad_resist":
                this.bad_resist = new SCAtvBadResist( __reader );
                break;
            case "other":
                Token __other_strt = __reader.GetToken();
                if ( __other_strt.type == Token.Type.ArrayEnd || __other_strt.type == Token.Type.EOF ) { 
				    break;
                } 
                else if ( __other_strt.type == Token.Type.ArrayBegin ) {
                    List<SCAtvOther> __other_ary = new List<SCAtvOther>();
                    while ( true ) {
                        __other_strt = __reader.GetToken();
                        if ( __other_strt.type == Token.Type.ArrayEnd || __other_strt.type == Token.Type.EOF )
                            break;
                        // other is built like skl_levels. GetOtherValue later searches it by type
                        // code.
                        if ( __other_strt.type == Token.Type.Null ) {
                            __other_ary.Add( null );
                        } 
                        else {
                            __other_ary.Add(new SCAtvOther( __reader ));
                        }
                    }
                    this.other = __other_ary.ToArray();
                }
                break;
            default:
                // Values of unrecognized keys are skipped so the reader stays on the next key.
                __reader.SkipValue();
				break;
            }
        }

        /// <summary>
        /// These initializers run before any constructor body, so parsed values overwrite them. -1
        /// remains only when the JSON omits the key or the reader is null.
        /// </summary>
        public int sp_idx     = -1; // 変身skillならば変身先のskill_id
        public int next_skill = -1; // 次に習得できるSkill 

        public bool IsTargetPartRandom
        {
            // The target predicates compare the raw byte with literal codes 0 to 6. A value
            // outside that range makes every specific predicate false.
            get { return target == 5; }
        }

        public bool IsTargetPartAll
        {
            get { return target == 4; }
        }

        public bool IsTargetPartSingle
        {
            get { return target == 3; }
        }

        public bool IsTargetOwn
        {
            get { return target == 6; }
        }

        public bool IsTargetEnemyRandom
        {
            get { return target == 2; }
        }

        public bool IsTargetEnemyAll
        {
            get { return target == 1; }
        }

        public bool IsTargetEnemySingle
        {
            get { return target == 0; }
        }

        public bool IsTargetRandom
        {
            // IsTargetRandom is code 2 or 5, IsTargetAll is 1 or 4, and IsTargetSingle is 0 or 3.
            get { return IsTargetEnemyRandom || IsTargetPartRandom; }
        }
    
        public bool IsTargetAll
        {
            get { return IsTargetEnemyAll || IsTargetPartAll; }
        }

        public bool IsTargetSingle
        {
            get { return IsTargetEnemySingle || IsTargetPartSingle; }
        }

        public bool IsTargetEnemy
        {
            // Codes 0, 1 and 2 count as enemy targets.
            get { return IsTargetEnemyRandom || IsTargetEnemyAll || IsTargetEnemySingle; }
        }

        public bool IsTargetPart
        {
            // This is the negation of IsTargetEnemy, so it is also true for code 6 (IsTargetOwn)
            // and for any code outside 0 to 6.
            get { return !IsTargetEnemy; }
        }

        public float GetOtherValue( int type )
        {
            // Returns 0 when other is null or has no entry of the given type. When several entries
            // share a type, Array.Find returns the first. Example: other = [{type 1, value 0.25}]
            // gives 0.25 for type 1 and 0 for type 2.
            if (other == null)
                return 0;
            SCAtvOther o = Array.Find(other, delegate( SCAtvOther elm ) { return elm.type == type; } );
            if ( o == null )
                return 0;
            return o.value;
        }

        public float GetOtherFloat( int type )
        {
            return GetOtherValue( type );
        }

        public int GetOtherInt( int type )
        {
            // The cast truncates toward zero, so 12.7 yields 12 and -0.5 yields 0.
            return (int)GetOtherValue( type );
        }

        public bool GetOtherBool( int type )
        {
            // Any nonzero value counts as true, including fractions such as 0.5 and negative
            // values.
            return (GetOtherValue( type ) != 0);
        }

        public bool IsDrain()
        {
            // True when either drain entry is nonzero. A missing entry counts as 0.
            return DrainHP() != 0 || DrainMP() != 0;
        }

        public float DrainHP()
        {
            // These helpers read fixed type codes from other: codes 1 and 2 as floats, codes 7 and
            // 5 truncated to int, and codes 8 and 9 as nonzero flags.
            return GetOtherFloat( 1 );
        }

        public float DrainMP()
        {
            return GetOtherFloat( 2 );
        }

        public int SelfDamagePer()
        {
            return GetOtherInt( 7 );
        }

        public bool IsAnalyzeAllOpen()
        {
            return GetOtherBool( 8 );
        }

        public bool IsAnalyzeOneOpen()
        {
            return GetOtherBool( 9 );
        }

        public int PressBonus()
        {
            return GetOtherInt( 5 );
        }

        public bool IsDamage()
        {
            // Only checks that a damage block was present in the JSON. Its fields are not
            // inspected.
            return ( damage != null );
        }
    
        public bool IsPhy()
        {
            return (category == (byte)Category.PHYSICAL);
        }

        public bool IsMag()
        {
            return (category == (byte)Category.MAGIC);
        }

        public bool IsRessurect()
        {
            // A heal block whose ressurect is zero or negative does not count.
            return (heal != null && heal.ressurect > 0);
        }

        public sbyte Ressucert()
        {
            // Returns the raw ressurect value, or 0 when there is no heal block.
            if ( heal == null ) {
                return 0;
            }
            return heal.ressurect;
        }

        public bool IsBad()
        {
            if ( bad == null ) {
                return false;
            }
            // Each rate is a float and only strictly positive values count, so a block with all
            // six at 0 or below reports false.
            if ( bad.poison > 0 ||
                 bad.bind > 0 ||
                 bad.charm > 0 ||
                 bad.close > 0 ||
                 bad.curse > 0 ||
                 bad.infirmity > 0
                ) {
                return true;
            }
            return false;
        }

        public bool IsBadHeal()
        {
            if ( heal == null ) {
                return false;
            }
            // True if any of the six condition flags on the heal block is set.
            if ( heal.poison ||
                 heal.bind ||
                 heal.charm ||
                 heal.close ||
                 heal.curse ||
                 heal.infirmity
                ) {
                return true;
            }
            return false;
        }

        public bool IsGoodCancel()
        {
            if ( good_cancel == null ) {
                return false;
            }
            // True if any of the eight flags is set. A block that is present but has every flag
            // false gives false.
            if ( good_cancel.charge_phy ||
                 good_cancel.charge_mag ||
                 good_cancel.force_cri ||
                 good_cancel.repel_phy ||
                 good_cancel.repel_mag ||
                 good_cancel.barrier ||
                 good_cancel.redia ||
                 good_cancel.avoid_death
                ) {
                return true;
            }
            return false;
        }

        // LvUp用追加見出し
        public List<string> GetLvUpDesc(int lv)
        {
            // The result is an empty list, not null, when there is nothing to describe.
            var list = new List<string>();
            if (skl_levels != null && skl_levels.Length > 0) {
                // The caller passes the current level, and incrementing selects the entry for the
                // following level. For example, lv 2 describes the entry whose level is 3.
                lv++;
                foreach (SCSkillLevel skll in skl_levels) {
                    // Entries without affects are skipped before the level test. The first entry
                    // that has affects and the wanted level is the only one used, because the loop
                    // breaks after it.
                    if (skll.aff_list == null)
                        continue;
                    if (lv != skll.level)
                        continue;
                    for (int i = 0; i < skll.aff_list.Length; i++) {
                        SCSkillLevelAffect _affect = skll.aff_list [i];
                        // The description template comes from the definition looked up by
                        // affect_type. Its [param1] and [param2] placeholders are filled below.
                        SCBDSkillLevelAffect _lvAffect = Peltevex.Common.Context.FindDevilSkillLevel (_affect.affect_type);
                        string p1 = _affect.param1.ToString ();
                        string p2 = _affect.param2.ToString ();
                        // 消去効果対象はスキル名
                        if (_affect.affect_type == Peltevex.Server.Define.Game.SKILL_LEVEL_AFFECT_OTHER_SKILL) {
                            // For this affect type param1 is a skill id. When that skill is found,
                            // its name replaces the number; otherwise the number stays.
                            SCBD _scSkill = Context.FindDevilSkill (_affect.param1);
                            if (_scSkill != null)
                                p1 = _scSkill.name;
                        }
                        // Example: a template "Cost -[param1] at [param2]" with param1 3 and
                        // param2 5 gives "Cost -3 at 5".
                        list.Add (_lvAffect.desc.Replace ("[param1]", p1.ToString()).Replace ("[param2]", p2.ToString()));
                    }
                    break;
                }
            }
            return list;
        }

        // 全情報
        public List<string>[] GetLvDesc()
        {
            // Returns null, not an empty array, when the skill has no level entries.
            if ( skl_levels == null || skl_levels.Length <= 0 )
                return null;
            // The result is parallel to skl_levels: index i holds the lines for skl_levels[i]. A
            // null entry, or one without affects, gives an empty list rather than null.
            var list = new List<string>[skl_levels.Length];
            if (skl_levels != null && skl_levels.Length > 0) {
                for (int i = 0; i < skl_levels.Length; i++)
                {
                    SCSkillLevel skll = skl_levels[i];
                    list[i] = new List<string>();
                    if (skll == null || skll.aff_list == null)
                        continue;
                    foreach (var _affect in skll.aff_list)
                    {
                        var _lvAffect = Context.FindDevilSkillLevel (_affect.affect_type);
                        string p1 = _affect.param1.ToString ();
                        string p2 = _affect.param2.ToString ();
                        // 消去効果対象はスキル名
                        if (_affect.affect_type == Peltevex.Server.Define.Game.SKILL_LEVEL_AFFECT_OTHER_SKILL) {
                            SCBD _scSkill = Context.FindDevilSkill (_affect.param1);
                            if (_scSkill != null)
                                p1 = _scSkill.name;
                        }
                        // Fills the template the same way GetLvUpDesc does, but for every level at
                        // once.
                        string txt = _lvAffect.desc.Replace ("[param1]", p1).Replace ("[param2]", p2);
                        list [i].Add (txt);
                    }
                }
            }
            return list;
        }

        public int GetCalcCost(SCSkill scSkill)
        {
            // With no skill instance the raw cost is returned. The raw cost is also returned for
            // any cost type other than MP or MPRATIO.
            int cost_val = cost;

            if ( scSkill == null ) {
                return cost_val;
            }

            // 消費軽減
            if ( cost_type == SCObsActive.CostType.MP || cost_type == SCObsActive.CostType.MPRATIO ) {
                // 必要なさそう
                if ( cost_type == SCObsActive.CostType.MPRATIO ) {
                    // MPRATIO costs are returned unchanged, and so is an MP cost when skl_levels
                    // is missing.
                    return cost_val;
                }
                // データがない　おかしい
                if ( skl_levels == null ) {
                    return cost_val;
                }
                // ひとつの数値だけ取得
                int calcCost = 0;
                // Only the entry matching the instance's current lv is used. The largest param1
                // among its SECRET_ART affects is the reduction, and other affect types are
                // ignored.
                foreach (SCSkillLevel skll in skl_levels) {
                    if (scSkill.lv != skll.level)
                        continue;
                    // 数値効果なし
                    if ( skll.aff_list == null ) {
                        break;
                    }
                    foreach (SCSkillLevelAffect elm in skll.aff_list)
                    {
                        if (elm.affect_type != (int)SCSkillLevelAffect.Type.SECRET_ART)
                            continue;
                        calcCost = Mathf.Max(calcCost, elm.param1);
                    }
                    break;
                }
                // 計算
                return Mathf.Max( cost_val - calcCost, 1 );
            }
            return cost_val;
        }

        public SCActive Clone() {
            // MemberwiseClone is shallow. The copy shares skl_levels, other and the nested effect
            // objects with the original, so changing them affects both.
            return (SCActive)this.MemberwiseClone ();
        }
    }
}
