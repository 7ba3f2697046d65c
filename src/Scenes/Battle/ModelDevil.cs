/*
 * Holds one devil's live battle state and the rules that act on it. The constructor keeps the
 * server record and an untouched clone of it, picks out enemy-only data and base data, and builds
 * the skill lists. From then on HP and MP live in obscured fields, and this class never writes
 * them back to the record. Statuses sit in a ConditionArray with one entry per type, and buffs sit
 * in a Buff struct. updateConditions advances bad statuses before the devil acts, and
 * updateGoodConditions advances good ones at turn end. Hit, critical and bad-status rolls combine
 * stats, constant tables, magatama effects and summoner skills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Peltevex.Game.Battle;
using Peltevex.Game.Devil;
using Peltevex.Http.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Magatama;
using Peltevex.Utility;
using SCDevil = Peltevex.Http.Battle.SCDevil;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// Battle-side view of one devil: HP/MP, buffs, conditions, skills and the rolls made with
    /// them. The server data it is built from is kept unchanged in InitData.
    /// </summary>
    public class ModelDevil
    {
        #region 定数
        /// <summary>悪魔状態</summary>
        [Flags]
        public enum Status
        {
            /// <summary>
            /// Bit flags combined by getStatus; test them with checkStatus, which needs every bit
            /// of the flag to be set.
            /// </summary>
            None = 0,
            Dead = 1 << 0,
            Talked = 1 << 1,
        }

        /// <summary>
        /// ボイスのキュー名の形式。{0} がボイス種別、{1} がボイス名
        /// </summary>
        public static class Voice
        {
            /// <summary>
            /// {0} is padded to two digits, e.g. voice type 3 with name abc gives
            /// dvl_03_abc_attack.
            /// </summary>
            public const string Attack = "dvl_{0:00}_{1}_attack";
            public const string Skill = "dvl_{0:00}_{1}_skill";
            public const string Damage = "dvl_{0:00}_{1}_damage";
            public const string Dead = "dvl_{0:00}_{1}_dead";
            public const string Joy = "dvl_{0:00}_{1}_joy";
            public const string Anger = "dvl_{0:00}_{1}_anger";
            public const string Think = "dvl_{0:00}_{1}_think";
        }

        /// <summary>状態ID(ConditionArray に入る type)</summary>
        public enum Conditional
        {
            /// <summary>
            /// Bad statuses use Const.Devil numbers. The last member takes a Const.CONDITION value
            /// through an int cast, and both kinds are stored as the type_ number in
            /// ConditionArray.
            /// </summary>
            Poison = Const.Devil.BAD_STATUS_POISON,
            Bind = Const.Devil.BAD_STATUS_BIND,
            Charm = Const.Devil.BAD_STATUS_CHARM,
            Close = Const.Devil.BAD_STATUS_CLOSE,
            Curse = Const.Devil.BAD_STATUS_CURSE,
            Infirmity = Const.Devil.BAD_STATUS_INFIRMITY,
            SummonerSkill_STATUS_ABN_DAMAGE = (int)Const.CONDITION.SPIDER,
        }

        /// <summary>getConditionFlags のフラグ</summary>
        public const int CONDITION_NO_SKILL = 1 << 0;
        /// <summary>
        /// Each flag is its own bit (1, 2, 4), so getConditionFlags can OR them together and
        /// IsActable can mask two at once.
        /// </summary>
        public const int CONDITION_STUN = 1 << 1;
        public const int CONDITION_SLEEP = 1 << 2;

        /// <summary>属性耐性のフラグ</summary>
        public static class attr_resist_type
        {
            /// <summary>
            /// Alias of Resistance.Weak, the value GetAttrResist swaps with Strong for fake
            /// attributes.
            /// </summary>
            public const Resistance ATTR_RESIST_WEAK = Resistance.Weak;
        }

        /// <summary>属性(1,2,4...128)</summary>
        private const int AttrNum = 8;
        #endregion

        #region 内部クラス
        /// <summary>
        /// バフ情報。値は段階数、ターンは残りターン。Action.Effect に値で埋め込まれる
        /// </summary>
        public struct Buff
        {
            /// <summary>
            /// Stages and turns are kept as ObscuredSByte. Each chant flag records whether the
            /// player's side applied that buff.
            /// </summary>
            public ObscuredSByte atk_;
            public ObscuredSByte vit_;
            public ObscuredSByte agi_;
            public ObscuredSByte atkTurn_;
            public ObscuredSByte vitTurn_;
            public ObscuredSByte agiTurn_;
            public bool isAtkChantPlayer_;
            public bool isVitChantPlayer_;
            public bool isAgiChantPlayer_;

            /// <summary>
            /// Resets every stage, turn and chant flag; ClearUnknownInfo, ClearAllCondition and
            /// clearBuffDebuff all go through here.
            /// </summary>
            public void clear()
            {
                atk_ = 0;
                vit_ = 0;
                agi_ = 0;
                atkTurn_ = 0;
                vitTurn_ = 0;
                agiTurn_ = 0;
                isAtkChantPlayer_ = false;
                isVitChantPlayer_ = false;
                isAgiChantPlayer_ = false;
            }
        }

        /// <summary>
        /// 属性ごとの耐性。Resist が表示用、OrgResist が本当の耐性
        /// </summary>
        public class AttrResist
        {
            /// <summary>
            /// Attr is a single attribute bit (1, 2, 4 ... 128), matching the dictionary key
            /// GetAttrResist uses.
            /// </summary>
            public int Attr;
            public Resistance Resist;
            public Resistance OrgResist;
            /// <summary>戦闘開始時に偽の耐性を見せていた属性か</summary>
            public bool IsPsv;
        }

        /// <summary>
        /// 掛かっている状態の一覧。type ごとに一つだけ持つ
        /// </summary>
        public class ConditionArray
        {
            /// <summary>
            /// Covers both bad and good status numbers from Const.Devil; Ocean is a literal 19.
            /// </summary>
            public enum ConditionType
            {
                Poison = Const.Devil.BAD_STATUS_POISON,
                Bind = Const.Devil.BAD_STATUS_BIND,
                Charm = Const.Devil.BAD_STATUS_CHARM,
                Close = Const.Devil.BAD_STATUS_CLOSE,
                Curse = Const.Devil.BAD_STATUS_CURSE,
                Infirmity = Const.Devil.BAD_STATUS_INFIRMITY,
                RepelPhy = Const.Devil.GOOD_STATUS_REPEL_PHYSICAL,
                RepelMag = Const.Devil.GOOD_STATUS_REPEL_MAGIC,
                AvoidDeath = Const.Devil.GOOD_STATUS_AVOID_DEATH,
                ChargePhy = Const.Devil.GOOD_STATUS_CHARGE_PHYSICAL,
                ChargeMag = Const.Devil.GOOD_STATUS_CHARGE_MAGIC,
                ForceCri = Const.Devil.GOOD_STATUS_FORCE_CRITICAL,
                Barrier = Const.Devil.GOOD_STATUS_BARRIER,
                Redia = Const.Devil.GOOD_STATUS_REDIA,
                RepelAll = Const.Devil.GOOD_STATUS_REPEL_ALMIGHTY,
                Ocean = 19,
            }

            public class Data
            {
                /// <summary>
                /// type_ is the status number used for lookups; value_ is the applied strength,
                /// which barrier and redia also use as their turn count.
                /// </summary>
                public short type_;
                public short value_;
                /// <summary>残りターン。0 は時間では切れない</summary>
                public int turn_;
                /// <summary>掛かってから迎えた行動の数(回復率の段階)</summary>
                public int elapsed_;
                /// <summary>
                /// Whether the player's side applied the status; updateGoodConditions compares it
                /// with whose turn it is.
                /// </summary>
                public bool isChantPlayer_;
                public string name_;
            }

            /// <summary>
            /// Only addUnique and Clone add entries, so each type_ appears at most once, in
            /// insertion order.
            /// </summary>
            private List<Data> list_ = new List<Data>();

            public int Size { get { return list_.Count; } }

            /// <summary>
            /// Valid indexes run from 0 to Size-1; other values throw from List.
            /// </summary>
            public Data this[int index] { get { return list_[index]; } }

            public bool hasType(int type)
            {
                return getType(type) != null;
            }

            /// <summary>
            /// Converts with Convert.ToInt32, so any enum member whose value equals a status number
            /// works, e.g. ConditionType.Poison.
            /// </summary>
            public bool hasType(Enum type)
            {
                return hasType(Convert.ToInt32(type));
            }

            public Data getType(int type)
            {
                // Linear search returning the first entry with that type, or null when there is
                // none.
                return list_.Find(data => data.type_ == type);
            }

            /// <summary>
            /// 既に同じ type があれば値と持続ターンを上書きする
            /// </summary>
            public void addUnique(short type, short value, bool isChantPlayer, string name)
            {
                // Reusing an existing entry keeps its place in the list and keeps each type
                // unique.
                var data = getType(type);
                if (data == null)
                {
                    data = new Data();
                    data.type_ = type;
                    list_.Add(data);
                }
                data.value_ = value;
                data.isChantPlayer_ = isChantPlayer;
                data.name_ = name;
                // The turn count is recomputed on every add, so re-applying a curse restarts its
                // countdown. Resetting elapsed_ to 0 also restarts the recovery stage.
                data.turn_ = DefaultTurn(type, value);
                data.elapsed_ = 0;
            }

            public void remove(short type)
            {
                // Removes every entry of that type; a type that is not present is a no-op.
                list_.RemoveAll(data => data.type_ == type);
            }

            public void clear()
            {
                list_.Clear();
            }

            public ConditionArray Clone()
            {
                // Each Data is copied into a new object, so turn or elapsed changes on the clone
                // do not reach this list.
                var ret = new ConditionArray();
                foreach (var data in list_)
                {
                    ret.list_.Add(new Data() { type_ = data.type_, value_ = data.value_, turn_ = data.turn_, elapsed_ = data.elapsed_, isChantPlayer_ = data.isChantPlayer_, name_ = data.name_ });
                }
                return ret;
            }

            /// <summary>
            /// 持続ターンのある状態を一つ進め、切れたものを外して返す。0 は切れない
            /// </summary>
            public List<Data> CountDown(Predicate<Data> match)
            {
                // Entries with turn_ of 0 or less never tick, so untimed statuses stay until they
                // are removed. E.g. a barrier with turn_ 2 becomes 1 after one call and is removed
                // on the next.
                var removed = new List<Data>();
                foreach (var data in list_)
                {
                    if (!match(data) || data.turn_ <= 0)
                    {
                        continue;
                    }
                    data.turn_--;
                    if (data.turn_ <= 0)
                    {
                        removed.Add(data);
                    }
                }
                // Removal waits until after the loop because list_ cannot change while foreach
                // enumerates it.
                list_.RemoveAll(data => removed.Contains(data));
                return removed;
            }

            /// <summary>
            /// 呪いと衰弱の持続ターンは定数から、バリアとリディアは値が持続ターン。
            /// 他は解除されるまで続く(0)
            /// </summary>
            private static int DefaultTurn(short type, short value)
            {
                // Reads the turn constants from the GameManager singleton's BattleBD, so that data
                // must be loaded before any addUnique.
                var consts = BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts;
                switch (type)
                {
                    case Const.Devil.BAD_STATUS_CURSE: return consts.curse_turn_num;
                    case Const.Devil.BAD_STATUS_INFIRMITY: return consts.infirmity_turn_num;
                    case Const.Devil.GOOD_STATUS_BARRIER:
                    // For barrier and redia the value doubles as the turn count, e.g. value 3
                    // lasts three CountDown calls.
                    case Const.Devil.GOOD_STATUS_REDIA: return value;
                }
                return 0;
            }
        }

        /// <summary>
        /// 掛かっている状態異常の名前を順に返す
        /// </summary>
        public class BadStatusStringEnumerator : IEnumerator<string>
        {
            /// <summary>
            /// Texts are built once in the constructor, so later changes to the devil's statuses do
            /// not show up here.
            /// </summary>
            private List<string> texts_ = new List<string>();
            private int index_ = -1;

            public BadStatusStringEnumerator(ModelDevil devil)
            {
                for (int i = 0; i < devil.Conditions.Size; ++i)
                {
                    var data = devil.Conditions[i];
                    // Only bad statuses are listed; good statuses are skipped.
                    if (!isBadCondition(data.type_))
                    {
                        continue;
                    }
                    texts_.Add(Const.Text.Condition(true, data.type_, Const.Text.Name(devil)));
                }
            }

            /// <summary>
            /// Valid only after MoveNext has returned true; before that index_ is -1.
            /// </summary>
            public string Current { get { return texts_[index_]; } }
            object IEnumerator.Current { get { return Current; } }

            public bool MoveNext()
            {
                // Pre-increment moves from -1 to 0 on the first call, so an empty list returns
                // false at once.
                return ++index_ < texts_.Count;
            }

            public void Reset()
            {
                index_ = -1;
            }

            public void Dispose()
            {
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// The live record; Reborn overwrites its level and stats.
        /// </summary>
        public SCDevil Data { get { return data_; } }
        public SCDevil InitData { get { return initData_; } }
        public Http.Devil.SCBD BaseData { get { return bd_; } }
        public ModelGroup Group { get { return group_; } }
        public int Index { get; set; }
        /// <summary>
        /// Asks the group to map this devil's Index to its turn order.
        /// </summary>
        public int Order { get { return group_.getOrderByIndex(Index); } }

        public int ID { get { return data_.id; } }
        public long Uniq { get { return data_.uniq; } }
        /// <summary>
        /// Base data may be missing, in which case name and tribe fall back to an empty string.
        /// </summary>
        public string Name { get { return bd_ != null ? bd_.name : string.Empty; } }
        public string TribeName { get { return bd_ != null ? Common.Context.FindDevilRaceName(bd_.race) : string.Empty; } }
        public int Level { get { return data_.lv; } }
        public bool IsPlayer { get { return group_.IsPlayer; } }
        public bool IsEnemy { get { return group_.IsEnemy; } }
        /// <summary>
        /// Compares ModelGroup references and returns false for null.
        /// </summary>
        public bool IsSameGroup(ModelDevil target) { return target != null && target.group_ == group_; }
        public bool IsHelper { get; set; }
        public bool IsAssist { get; set; }
        public bool IsTutorial { get; set; }
        public bool IsTalkDead { get; set; }
        public int DefeatType { get; set; }
        public bool IsMPNoCost { get; set; }
        public int Pressturn { get; set; }

        /// <summary>敵の種類(サーバーの ENEMY_TYPE_*)。味方は通常</summary>
        public int EnemyType { get { return enemy_ != null ? (int)(byte)enemy_.enemy_type : Server.Define.Game.ENEMY_TYPE_NORMAL; } }
        /// <summary>ボスと門番</summary>
        public bool IsBoss { get { return EnemyType != Server.Define.Game.ENEMY_TYPE_NORMAL; } }
        /// <summary>
        /// Gate keepers also make IsBoss true, because IsBoss only excludes the normal type.
        /// </summary>
        public bool IsGateKeeper { get { return EnemyType == Server.Define.Game.ENEMY_TYPE_GATE_KEEPER; } }
        public bool IsNormal { get { return EnemyType == Server.Define.Game.ENEMY_TYPE_NORMAL; } }
        /// <summary>取り巻きのいないボス</summary>
        public bool IsBossAlone { get { return EnemyType == Server.Define.Game.ENEMY_TYPE_BOSS_ALONE; } }
        /// <summary>取り巻きを連れたボス</summary>
        public bool IsBossFollow { get { return EnemyType == Server.Define.Game.ENEMY_TYPE_BOSS; } }
        public bool IsRare { get { return enemy_ != null && enemy_.is_rare; } }
        /// <summary>
        /// Enemy values are read through an sbyte cast; allies get 0.
        /// </summary>
        public int TargetType { get { return enemy_ != null ? (int)(sbyte)enemy_.tgt_type : 0; } }
        public short AIActionType { get { return enemy_ != null ? (short)(sbyte)enemy_.ai_type : (short)0; } }
        /// <summary>
        /// Allies fall back to base data ai_type and then to 0, whereas AIActionType gives allies 0
        /// directly.
        /// </summary>
        public int AIType { get { return enemy_ != null ? (int)(sbyte)enemy_.ai_type : (bd_ != null ? bd_.ai_type : 0); } }

        /// <summary>大きさ(サーバーの DEVIL_SIZE_*)</summary>
        public int SizeType { get { return bd_ != null ? bd_.size : Server.Define.Game.DEVIL_SIZE_S; } }
        /// <summary>
        /// SizeType clamped to the range S..L, so any size above DEVIL_SIZE_L reads as L.
        /// </summary>
        public int SizeType2 { get { return Mathf.Clamp(SizeType, Server.Define.Game.DEVIL_SIZE_S, Server.Define.Game.DEVIL_SIZE_L); } }
        /// <summary>
        /// With no base data the name becomes dvl_mdl_.prefab.
        /// </summary>
        public string ModelName { get { return "dvl_mdl_" + (bd_ != null ? bd_.img : string.Empty) + ".prefab"; } }
        public string VoiceName { get { return bd_ != null ? bd_.img : string.Empty; } }
        public int VoiceType { get { return bd_ != null ? bd_.vo_type : 0; } }

        public int HP { get { return hp_; } }
        public int HPMax { get { return data_.hpmx; } }
        public int MP { get { return mp_; } }
        public int MPMax { get { return data_.mpmx; } }
        /// <summary>
        /// A zero or negative maximum returns 0 instead of dividing.
        /// </summary>
        public float HPRatio { get { return HPMax > 0 ? (float)HP / HPMax : 0f; } }
        public float MPRatio { get { return MPMax > 0 ? (float)MP / MPMax : 0f; } }
        /// <summary>
        /// Ten-thousandths of maximum HP, via Number.perdecemmille; 0 when HPMax is 0 or less.
        /// </summary>
        public int HPPerdecemmille { get { return HPMax > 0 ? Number.perdecemmille(HP, HPMax) : 0; } }

        public int STR { get { return data_.str; } }
        public int MAG { get { return data_.mag; } }
        public int VIT { get { return data_.vit; } }
        public int AGI { get { return data_.agi; } }
        public int LUK { get { return data_.luk; } }
        public int PATK { get { return data_.patk; } }
        public int PDEF { get { return data_.pdef; } }
        public int MATK { get { return data_.matk; } }
        public int MDEF { get { return data_.mdef; } }

        /// <summary>
        /// Each resistance is a bitmask over the attribute bits; GetResistance tests one bit in
        /// each.
        /// </summary>
        public int Weak { get { return data_.wk; } }
        public int Strong { get { return data_.st; } }
        public int Void { get { return data_.av; } }
        public int Repel { get { return data_.rp; } }
        public int Drain { get { return data_.dr; } }

        /// <summary>
        /// Bad-status resistances exist only for enemies; allies read 0.
        /// </summary>
        public short ResistPoison { get { return enemy_ != null ? (short)enemy_.res_poi : (short)0; } }
        public short ResistBind { get { return enemy_ != null ? (short)enemy_.res_bin : (short)0; } }
        public short ResistCharm { get { return enemy_ != null ? (short)enemy_.res_chr : (short)0; } }
        public short ResistClose { get { return enemy_ != null ? (short)enemy_.res_clo : (short)0; } }
        public short ResistCurse { get { return enemy_ != null ? (short)enemy_.res_cur : (short)0; } }
        public short ResistInfirmity { get { return enemy_ != null ? (short)enemy_.res_inf : (short)0; } }

        /// <summary>攻撃力(段階補正前)</summary>
        public float PhysicalAttackPower { get { return PATK + STR * (float)Consts.calc_phyatk_param + Level * (float)Consts.calc_phyatk_level + (float)Consts.calc_phyatk_base; } }
        /// <summary>
        /// Defense and magic follow the same shape as physical attack: the gear value, plus stats
        /// and level scaled by constants, plus a base. Buff stages are not included; BuffRatioAtk
        /// and BuffRatioDef supply them separately.
        /// </summary>
        public float PhysicalDefensePower { get { return PDEF + VIT * (float)Consts.calc_phydef_param + STR * (float)Consts.calc_phydef_subparam + Level * (float)Consts.calc_phydef_level + (float)Consts.calc_phydef_base; } }
        public float MagicalAttackPower { get { return MATK + MAG * (float)Consts.calc_magatk_param + Level * (float)Consts.calc_magatk_level + (float)Consts.calc_magatk_base; } }
        public float MagicalDefensePower { get { return MDEF + VIT * (float)Consts.calc_magdef_param + MAG * (float)Consts.calc_magdef_subparam + Level * (float)Consts.calc_magdef_level + (float)Consts.calc_magdef_base; } }

        /// <summary>
        /// Current stage, which ClampBuff keeps within MaxDebuff..MaxBuff.
        /// </summary>
        public int BuffAttack { get { return buff_.atk_; } }
        public int BuffVitality { get { return buff_.vit_; } }
        public int BuffAgility { get { return buff_.agi_; } }
        public int BuffAttackTurn { get { return buff_.atkTurn_; } }
        public int BuffVitalityTurn { get { return buff_.vitTurn_; } }
        public int BuffAgilityTurn { get { return buff_.agiTurn_; } }
        public bool BuffAttackChantPlayer { get { return buff_.isAtkChantPlayer_; } }
        public bool BuffVitalityChantPlayer { get { return buff_.isVitChantPlayer_; } }
        public bool BuffAgilityChantPlayer { get { return buff_.isAgiChantPlayer_; } }
        /// <summary>段階ごとの倍率は定数表から</summary>
        public float BuffRatioAtk { get { return Consts.getBufDebufAtkRatio(BuffAttack); } }
        public float BuffRatioDef { get { return Consts.getBufDebufDefRatio(BuffVitality); } }
        /// <summary>
        /// Only agility has its stage applied here; attack and defense expose just the ratio.
        /// </summary>
        public float AGIBuffered { get { return AGI * Consts.getBufDebufAgiRatio(BuffAgility); } }

        public ConditionArray Conditions { get { return conditions_; } }
        /// <summary>
        /// Each HasGood check only tests whether the status is present; its value and turns are
        /// ignored.
        /// </summary>
        public bool HasGoodRedia { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_REDIA); } }
        public bool HasGoodBarrier { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_BARRIER); } }
        public bool HasGoodChargeMag { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_CHARGE_MAGIC); } }
        public bool HasGoodChargePhy { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_CHARGE_PHYSICAL); } }
        public bool HasGoodForceCri { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_FORCE_CRITICAL); } }
        public bool HasGoodRepelMag { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_REPEL_MAGIC); } }
        public bool HasGoodRepelPhy { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_REPEL_PHYSICAL); } }
        public bool HasGoodRepelAlmightyMag { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_REPEL_ALMIGHTY); } }
        public bool HasGoodAvoidDeath { get { return conditions_.hasType(Const.Devil.GOOD_STATUS_AVOID_DEATH); } }

        public Analyze Analyze { get { return analyze_; } }
        /// <summary>
        /// 0 when no analysis record exists.
        /// </summary>
        public int AnalyzeAttr { get { return analyze_ != null ? analyze_.attr : 0; } }
        /// <summary>偽の解析を見せる属性(フェイクモードのみ)</summary>
        public int FakeAnalyze { get; private set; }

        /// <summary>
        /// Never null: a missing skill list reads as a new empty array on each call.
        /// </summary>
        public SCSkill[] Skill { get { return data_.skl ?? new SCSkill[0]; } }
        /// <summary>スロット順の全スキル(覚醒前のスキルも含む)</summary>
        public SCObsBD[] RawSkillBD { get { return rawSkillBD_; } }
        /// <summary>使えるスキル</summary>
        public SCObsBD[] SkillBD { get { return skillBD_; } }
        /// <summary>スロット順のアクティブスキル。Index がスロット番号</summary>
        public FilterEnumerator<SCObsBD> Actives { get { return new FilterEnumerator<SCObsBD>(rawSkillBD_, (i, skill) => skill != null && skill.active != null); } }
        /// <summary>
        /// Awakening flag copied straight from the record.
        /// </summary>
        public bool IsAwaked { get { return data_.is_awk; } }

        /// <summary>
        /// Reset to 0 by Init, RestoreConditions and ResetActionCountInTurn.
        /// </summary>
        public int ActionCountInTurn { get { return actionCountInTurn_; } }

        public Devil.Enhance Enhance { get { return enhance_; } }
        public Devil.SubPassive SubPassive { get { return subPassive_; } }
        public Devil.AutoInfo Auto { get { return auto_; } }
        public Devil.LogInfo Log { get { return log_; } }

        /// <summary>死んだ時(HPが0になった時)に一度呼ばれる</summary>
        public event System.Action OnDeadListener;
        #endregion

        #region フィールド
        /// <summary>
        /// initData_ is a clone taken in the constructor and is never written in this class.
        /// </summary>
        private SCDevil data_;
        private SCDevil initData_;
        /// <summary>
        /// Non-null only when the record is an SCDevilEnemy; every enemy-only property checks for
        /// that.
        /// </summary>
        private SCDevilEnemy enemy_;
        private Http.Devil.SCBD bd_;
        private ModelGroup group_;
        private Analyze analyze_;
        /// <summary>
        /// Whether analysis starts in fake mode; SetupSkills reads it once to set FakeAnalyze.
        /// </summary>
        private bool isAlzFake_;
        /// <summary>戦闘開始時の FakeAnalyze</summary>
        private int initFakeAnalyze_;

        /// <summary>
        /// Start from the record, then change only here, so data_.hp and data_.mp keep their
        /// starting values.
        /// </summary>
        private ObscuredInt hp_;
        private ObscuredInt mp_;
        private Buff buff_ = new Buff();
        private ConditionArray conditions_ = new ConditionArray();

        /// <summary>
        /// Start as empty arrays, so the properties never return null before SetupSkills runs.
        /// </summary>
        private SCObsBD[] rawSkillBD_ = new SCObsBD[0];
        private SCObsBD[] skillBD_ = new SCObsBD[0];
        /// <summary>
        /// Use counts keyed by skill id; a missing id reads as 0.
        /// </summary>
        private Dictionary<int, int> skillUseCount_ = new Dictionary<int, int>();

        private int actionCount_;
        private int actionCountInTurn_;
        /// <summary>
        /// Set on the first real death and never cleared in this class, not even by Reborn.
        /// </summary>
        private bool isDeadOnce_;

        private Devil.Enhance enhance_ = new Devil.Enhance();
        private Devil.SubPassive subPassive_ = new Devil.SubPassive();
        private Devil.AutoInfo auto_ = new Devil.AutoInfo();
        private Devil.LogInfo log_ = new Devil.LogInfo();

        /// <summary>
        /// Fetched from the GameManager singleton on every use, so it follows whatever BattleBD is
        /// currently loaded.
        /// </summary>
        private static Http.Const.SCObsConst Consts { get { return BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts; } }
        #endregion

        #region コンストラクタ
        public ModelDevil(SCDevil data, ModelGroup group, int index, Analyze analyze, bool isAlzFake)
        {
            data_ = data;
            // Cloned before anything can change data_, so InitData keeps the starting values.
            initData_ = (SCDevil)data.clone();
            enemy_ = data as SCDevilEnemy;
            // May be null; name, size, voice, model and slot lookups all fall back when base data
            // is missing.
            bd_ = Common.Context.FindDevil(data.id);
            group_ = group;
            Index = index;
            analyze_ = analyze;
            isAlzFake_ = isAlzFake;
            // The press-turn count is copied once; later changes to it do not touch the record.
            Pressturn = data.pressturn;
            // 敵は PvP 以外ではMPを消費しない
            IsMPNoCost = !group.IsPlayer;

            // Taken without clamping, so a record with HP 0 starts dead.
            hp_ = data.hp;
            mp_ = data.mp;

            // Must run last, because it reads the name, analyze_ and isAlzFake_ set above and
            // passes this object to SubPassive.
            SetupSkills();
        }

        private void SetupSkills()
        {
            var battleBD = BattleCommon.Singleton<GameManager>.Instance.BattleBD;
            // Kept as returned, nulls included; IsAwakeSkill treats an index in this array as a
            // base data slot, while the usable list below drops nulls.
            rawSkillBD_ = battleBD.GetSkills(data_, true);
            var usable = new List<SCObsBD>();
            foreach (var skill in battleBD.GetSkills(data_, false))
            {
                if (skill != null)
                {
                    usable.Add(skill);
                }
            }
            skillBD_ = usable.ToArray();

            enhance_.Setup(Name, skillBD_, battleBD.GetSkillInfo(data_));
            subPassive_.Setup(this, skillBD_);
            // In fake mode, FakeAnalyze starts as the analyzed attributes. initFakeAnalyze_ keeps
            // that starting set for AttrResist.IsPsv after UpdateAnalyze clears bits.
            FakeAnalyze = isAlzFake_ ? AnalyzeAttr : 0;
            initFakeAnalyze_ = FakeAnalyze;
        }

        /// <summary>
        /// 思考シミュレーション用の複製。グループと元データは共有する
        /// </summary>
        public ModelDevil DeepClone()
        {
            // MemberwiseClone shares references: the records, group, analysis, skill arrays and
            // helper objects such as enhance_ and log_ are the same objects. HP and MP are struct
            // fields and copy by value. Buff, conditions and use counts get fresh copies below.
            var ret = (ModelDevil)MemberwiseClone();
            ret.buff_ = new Buff();
            ret.setBuff(buff_);
            ret.conditions_ = conditions_.Clone();
            ret.skillUseCount_ = new Dictionary<int, int>(skillUseCount_);
            // Dropping the listeners keeps a simulated death from firing the real devil's
            // handlers.
            ret.OnDeadListener = null;
            return ret;
        }

        /// <summary>
        /// 相手から見えない情報(状態・バフ)を消す
        /// </summary>
        public void ClearUnknownInfo()
        {
            // HP, MP and skill data stay; only buff stages and statuses are wiped.
            buff_.clear();
            conditions_.clear();
        }
        #endregion

        #region 状態
        public Status getStatus()
        {
            // Builds the flags fresh on each call from HP and IsTalkDead.
            Status status = Status.None;
            if (IsDead())
            {
                status |= Status.Dead;
            }
            if (IsTalkDead)
            {
                status |= Status.Talked;
            }
            return status;
        }

        public static bool checkStatus(Status status, Status flag)
        {
            // True only when every bit in flag is set: checkStatus(Dead|Talked, Dead) is true,
            // checkStatus(Dead, Dead|Talked) is false.
            return (status & flag) == flag;
        }

        public bool IsDead()
        {
            // Dead means HP of 0 or less, which can already be true at construction if the record
            // starts there.
            return hp_ <= 0;
        }

        /// <summary>このバトルで一度でも死んだか</summary>
        public bool IsDeadOnce()
        {
            return isDeadOnce_;
        }

        /// <summary>行動できるか(拘束・睡眠中は行動しない。魅了・封印中は行動する)</summary>
        public bool IsActable()
        {
            // Bind and sleep stop the devil from acting; close only sets NO_SKILL, so the devil
            // still acts.
            return !IsDead() && (getConditionFlags() & (CONDITION_STUN | CONDITION_SLEEP)) == 0;
        }

        public int getConditionFlags()
        {
            int flags = 0;
            if (conditions_.hasType(Const.Devil.BAD_STATUS_CLOSE))
            {
                flags |= CONDITION_NO_SKILL;
            }
            if (conditions_.hasType(Const.Devil.BAD_STATUS_BIND))
            {
                flags |= CONDITION_STUN;
            }
            // Sleep's number comes from Const.CONDITION, cast to int so it compares with type_.
            if (conditions_.hasType((int)Const.CONDITION.SLEEP))
            {
                flags |= CONDITION_SLEEP;
            }
            return flags;
        }

        public static bool isBadCondition(int type)
        {
            // Strict bounds: NONE and MAX themselves do not count as bad statuses.
            return Const.Devil.BAD_STATUS_NONE < type && type < Const.Devil.BAD_STATUS_MAX;
        }

        /// <summary>
        /// Bad-status checks report false for a dead devil, while the good-status checks below do
        /// not look at death.
        /// </summary>
        public static bool hasBadStatus_Poision(ModelDevil devil) { return !devil.IsDead() && devil.conditions_.hasType(Const.Devil.BAD_STATUS_POISON); }
        public static bool hasBadStatus_Bind(ModelDevil devil) { return !devil.IsDead() && devil.conditions_.hasType(Const.Devil.BAD_STATUS_BIND); }
        public static bool hasBadStatus_Charm(ModelDevil devil) { return !devil.IsDead() && devil.conditions_.hasType(Const.Devil.BAD_STATUS_CHARM); }
        public static bool hasBadStatus_Close(ModelDevil devil) { return !devil.IsDead() && devil.conditions_.hasType(Const.Devil.BAD_STATUS_CLOSE); }
        public static bool hasBadStatus_Curse(ModelDevil devil) { return !devil.IsDead() && devil.conditions_.hasType(Const.Devil.BAD_STATUS_CURSE); }
        public static bool hasBadStatus_Infirmity(ModelDevil devil) { return !devil.IsDead() && devil.conditions_.hasType(Const.Devil.BAD_STATUS_INFIRMITY); }
        public static bool hasGoodStatus_RepelPhysical(ModelDevil devil) { return devil.HasGoodRepelPhy; }
        public static bool hasGoodStatus_RepelMagic(ModelDevil devil) { return devil.HasGoodRepelMag; }
        public static bool hasGoodStatus_RepelAlmightyMagic(ModelDevil devil) { return devil.HasGoodRepelAlmightyMag; }
        public static bool hasGoodStatus_AvoidDeath(ModelDevil devil) { return devil.HasGoodAvoidDeath; }
        public static bool hasGoodStatus_ChargePhysical(ModelDevil devil) { return devil.HasGoodChargePhy; }
        public static bool hasGoodStatus_ChargeMagic(ModelDevil devil) { return devil.HasGoodChargeMag; }
        public static bool hasGoodStatus_ForceCritical(ModelDevil devil) { return devil.HasGoodForceCri; }
        public static bool hasGoodStatus_Barrier(ModelDevil devil) { return devil.HasGoodBarrier; }
        public static bool hasGoodStatus_Redia(ModelDevil devil) { return devil.HasGoodRedia; }

        /// <summary>
        /// 行動前に状態異常を進め、治ったものを返す。呪いと衰弱は持続ターンで切れ、
        /// 他は行動のたびに経過数ごとの回復率(Context.bad_status)で治る
        /// </summary>
        public List<Action.Condition> updateConditions()
        {
            // First pass: bad statuses with turns left tick down, and CountDown already removes
            // those that reach 0.
            var recovered = conditions_.CountDown(data => isBadCondition(data.type_));
            for (int i = 0; i < conditions_.Size; ++i)
            {
                var data = conditions_[i];
                // Second pass: untimed bad statuses gain one elapsed step and roll to recover.
                // Entries just dropped by CountDown are no longer in the list.
                if (!isBadCondition(data.type_) || 0 < data.turn_)
                {
                    continue;
                }
                data.elapsed_++;
                // Recovered entries are only collected here; removing them inside this index loop
                // would shift the remaining entries.
                if (BattleCommon.Random.LE(RecoveryRate(data)))
                {
                    recovered.Add(data);
                }
            }

            var ret = new List<Action.Condition>();
            foreach (var data in recovered)
            {
                // A no-op for entries CountDown already removed; returns a remove action carrying
                // the old value and name.
                conditions_.remove(data.type_);
                ret.Add(new Action.Condition() { type_ = data.type_, action_ = Action.Condition.Action_Remove, value_ = data.value_, name_ = data.name_ });
            }
            return ret;
        }

        /// <summary>
        /// 回復率(%)。経過数の段階(表の最後で止まる)に自分のパッシブを足し、相手の召喚士スキルを引く
        /// </summary>
        private float RecoveryRate(ConditionArray.Data data)
        {
            float rate = 0f;
            // Finds the recovery table whose bad_id matches the type; a missing table or rate list
            // leaves the base rate at 0.
            var table = Common.Context.bad_status != null ? Array.Find(Common.Context.bad_status, bad => bad != null && bad.bad_id == data.type_) : null;
            if (table != null && table.rate != null && 0 < table.rate.Length)
            {
                // The stage picks rate[elapsed-1] and stops at the last entry. With 3 rates,
                // elapsed 1 gives rate[0] and elapsed 5 gives rate[2]; updateConditions increments
                // elapsed_ first, so it is at least 1 here.
                rate = table.rate[Mathf.Min(data.elapsed_, table.rate.Length) - 1];
            }
            // Adds this devil's passive bonus, then subtracts the opposing summoner's extension;
            // the total is not clamped.
            rate += SkillPassive.BadStatusRecoveryRatio(this, data.type_);
            var opposite = BattleCommon.Singleton<GameManager>.Instance.Model.GetOppGroup(this);
            if (opposite != null)
            {
                rate -= SkillSummoner.BadStatusTurnExt(opposite.Summoner, data.type_);
            }
            return rate;
        }

        /// <summary>
        /// ターン終了時に良い状態の持続を一つ進め、切れた type を返す。
        /// バフと同じく、掛けた側の相手のターンの終わりに進む
        /// </summary>
        public List<int> updateGoodConditions()
        {
            // Only good statuses whose applier differs from the side whose turn it is tick. E.g. a
            // barrier the player applied counts down when IsPlayerTurn is false.
            bool isPlayerTurn = BattleCommon.Singleton<GameManager>.Instance.IsPlayerTurn;
            var ret = new List<int>();
            foreach (var data in conditions_.CountDown(data => !isBadCondition(data.type_) && data.isChantPlayer_ != isPlayerTurn))
            {
                ret.Add(data.type_);
            }
            return ret;
        }

        public void clearConditions()
        {
            conditions_.clear();
        }

        /// <summary>
        /// 戦闘開始時の状態に戻す(会話で離脱した扱いを解く)
        /// </summary>
        public void RestoreConditions()
        {
            // Clears the talked-away mark and the per-turn action count; statuses and buffs stay.
            IsTalkDead = false;
            actionCountInTurn_ = 0;
        }

        /// <summary>状態とバフを全て解除する</summary>
        public void ClearAllCondition()
        {
            conditions_.clear();
            buff_.clear();
        }

        /// <summary>
        /// リディア中なら毎ターンと同じ量(DevilCalc.Ridea)を回復する
        /// </summary>
        public void procAutoRestore()
        {
            // A dead devil does not regenerate, even while redia remains.
            if (IsDead() || !HasGoodRedia)
            {
                return;
            }
            incHP(DevilCalc.Ridea(this), false);
        }
        #endregion

        #region HP/MP
        /// <summary>
        /// HPを増減する。死ぬ時は召喚士の不屈の闘志で立ち直る事がある
        /// </summary>
        public void incHP(int value, bool isCheckResurrection = true)
        {
            // A non-positive change on a dead devil does nothing, so overkill damage never repeats
            // the death handling. A positive value revives the devil without any event.
            if (IsDead() && value <= 0)
            {
                return;
            }
            bool wasDead = IsDead();
            // Clamped to 0..HPMax: with HP 30 of 100, -50 gives 0 and +90 gives 100.
            hp_ = Mathf.Clamp(hp_ + value, 0, HPMax);
            // The rest runs only on the step from alive to dead.
            if (wasDead || !IsDead())
            {
                return;
            }

            // Resurrection is tried only when a summoner exists and the whole group is dead; this
            // devil's HP is already 0 when isAllDead runs.
            if (isCheckResurrection && group_.Summoner != null && group_.isAllDead())
            {
                int hp = SkillSummoner.AutoResurrection(Name, HPMax, group_.Summoner);
                if (hp > 0)
                {
                    // The restored HP is capped at HPMax, and the death is skipped entirely: no
                    // flag, no enhance clear, no event.
                    hp_ = Mathf.Min(hp, HPMax);
                    return;
                }
            }

            // On a real death, marks it, clears the death-bound enhance state, and fires
            // OnDeadListener once per alive-to-dead step.
            isDeadOnce_ = true;
            enhance_.DeadClear();
            if (OnDeadListener != null)
            {
                OnDeadListener();
            }
        }

        /// <summary>MPは最大値の2倍まで貯まる</summary>
        public void incMP(int value)
        {
            // The upper bound is twice MPMax: with MPMax 50, MP 90 plus 30 gives 100.
            mp_ = Mathf.Clamp(mp_ + value, 0, MPMax * 2);
        }

        public void SetInitMP(int mp)
        {
            // Applies the same 0..2×MPMax bounds as incMP.
            mp_ = Mathf.Clamp(mp, 0, MPMax * 2);
        }

        public int getHPByPercent(int percent)
        {
            // Truncated share of maximum HP, via Number.percentToRatio.
            return Number.truncate(HPMax * Number.percentToRatio(percent));
        }

        /// <summary>
        /// レベルを変えて生き返る(秘密の部屋)
        /// </summary>
        public void Reborn(int lv, SCLvStatus status)
        {
            // Without status only the level changes, but HP still refills to the current HPMax.
            data_.lv = lv;
            if (status != null)
            {
                data_.hpmx = status.hp;
                data_.str = status.str;
                data_.mag = status.mag;
                data_.vit = status.vit;
                data_.agi = status.agi;
                data_.luk = status.luk;
                data_.patk = status.patk;
                data_.pdef = status.pdef;
                data_.matk = status.matk;
                data_.mdef = status.mdef;
            }
            // Assigning directly skips incHP, so no death or resurrection logic runs and
            // isDeadOnce_ stays set.
            hp_ = HPMax;
            IsTalkDead = false;
            ClearAllCondition();
        }

        /// <summary>ウェーブ開始時の初期化</summary>
        public void Init()
        {
            // Clears the per-turn action count and refreshes the auto info at the start of each
            // wave.
            actionCountInTurn_ = 0;
            auto_.Refresh();
        }
        #endregion

        #region バフ
        public void incBuffAttack(ObscuredSByte value, int turn, bool isChantPlayer)
        {
            // The stage adds and clamps, and the turns restart only if the stage is non-zero: +2
            // on -2 gives 0 and clears the turns. The applier flag is overwritten by the latest
            // caller.
            buff_.atk_ = ClampBuff(buff_.atk_ + value);
            buff_.atkTurn_ = buff_.atk_ != 0 ? (sbyte)turn : (sbyte)0;
            buff_.isAtkChantPlayer_ = isChantPlayer;
        }

        public void incBuffVitality(ObscuredSByte value, int turn, bool isChantPlayer)
        {
            buff_.vit_ = ClampBuff(buff_.vit_ + value);
            buff_.vitTurn_ = buff_.vit_ != 0 ? (sbyte)turn : (sbyte)0;
            buff_.isVitChantPlayer_ = isChantPlayer;
        }

        public void incBuffAgility(ObscuredSByte value, int turn, bool isChantPlayer)
        {
            buff_.agi_ = ClampBuff(buff_.agi_ + value);
            buff_.agiTurn_ = buff_.agi_ != 0 ? (sbyte)turn : (sbyte)0;
            buff_.isAgiChantPlayer_ = isChantPlayer;
        }

        /// <summary>持続が切れたら段階も0に戻る</summary>
        public void decTurnBuffAttack()
        {
            // A turn count of 0 means no buff and is left alone. On reaching 0 the stage resets,
            // so stage 2 with 1 turn becomes stage 0 after one call.
            if (buff_.atkTurn_ <= 0) return;
            buff_.atkTurn_ = (sbyte)(buff_.atkTurn_ - 1);
            if (buff_.atkTurn_ <= 0) buff_.atk_ = 0;
        }

        public void decTurnBuffVitality()
        {
            if (buff_.vitTurn_ <= 0) return;
            buff_.vitTurn_ = (sbyte)(buff_.vitTurn_ - 1);
            if (buff_.vitTurn_ <= 0) buff_.vit_ = 0;
        }

        public void decTurnBuffAgility()
        {
            if (buff_.agiTurn_ <= 0) return;
            buff_.agiTurn_ = (sbyte)(buff_.agiTurn_ - 1);
            if (buff_.agiTurn_ <= 0) buff_.agi_ = 0;
        }

        /// <summary>
        /// Copies every field of the given buff into buff_, including the applier flags.
        /// </summary>
        public void setBuff(Buff buff)
        {
            buff_.atk_ = buff.atk_;
            buff_.vit_ = buff.vit_;
            buff_.agi_ = buff.agi_;
            buff_.atkTurn_ = buff.atkTurn_;
            buff_.vitTurn_ = buff.vitTurn_;
            buff_.agiTurn_ = buff.agiTurn_;
            buff_.isAtkChantPlayer_ = buff.isAtkChantPlayer_;
            buff_.isVitChantPlayer_ = buff.isVitChantPlayer_;
            buff_.isAgiChantPlayer_ = buff.isAgiChantPlayer_;
        }

        public void clearBuffDebuff()
        {
            buff_.clear();
        }

        /// <summary>段階は定数表の範囲(MaxDebuff..MaxBuff)</summary>
        private static sbyte ClampBuff(int value)
        {
            // Clamped to MaxDebuff..MaxBuff before narrowing to sbyte.
            return (sbyte)Mathf.Clamp(value, (int)Http.Const.SCObsConst.MaxDebuff, (int)Http.Const.SCObsConst.MaxBuff);
        }
        #endregion

        #region 行動
        public void IncActionCount()
        {
            // actionCount_ counts the whole battle; only the in-turn count is ever reset.
            actionCount_++;
            actionCountInTurn_++;
        }

        public void ResetActionCountInTurn()
        {
            actionCountInTurn_ = 0;
        }
        #endregion

        #region スキル
        /// <summary>覚えているスキル(レベル付き)</summary>
        public SCSkill FindSkill(int id)
        {
            // Looks in the learned-skill list, so the result carries the learned level; null when
            // the id is not learned.
            return Array.Find(Skill, skill => skill != null && skill.id == id);
        }

        /// <summary>スロットが覚醒で開くスキルか</summary>
        public bool isSkillAwake(int index)
        {
            // A negative or out-of-range index returns false; IndexOf gives -1 for a skill not in
            // rawSkillBD_.
            if (bd_ == null || bd_.skl == null || index < 0 || index >= bd_.skl.Length)
            {
                return false;
            }
            return bd_.skl[index].is_awake;
        }

        public bool IsAwakeSkill(SCObsBD skill)
        {
            return isSkillAwake(Array.IndexOf(rawSkillBD_, skill));
        }

        /// <summary>スキルレベルで派生するスキル。無ければ0</summary>
        public int GetSklLvNextSkill(SCObsBD skill)
        {
            // Takes the learned level of the skill, scans the level entries for that level, and
            // returns param1 of the first effect of type 7.
            var scSkill = FindSCSkill(skill);
            if (scSkill == null || skill.active == null || skill.active.skl_levels == null)
            {
                return 0;
            }
            foreach (var lv in skill.active.skl_levels)
            {
                if (scSkill.lv != (int)lv.level || lv.aff_list == null)
                {
                    continue;
                }
                foreach (var aff in lv.aff_list)
                {
                    // 効果タイプ7だけが param1 に派生スキルIDを持つ
                    if ((int)aff.affect_type == 7)
                    {
                        return (int)aff.param1;
                    }
                }
            }
            return 0;
        }

        public int GetSkillUseCount(int id)
        {
            int count;
            return skillUseCount_.TryGetValue(id, out count) ? count : 0;
        }

        /// <summary>スキル使用回数を初期化する</summary>
        public void InitSkillUseCount()
        {
            skillUseCount_.Clear();
        }

        public void IncSkillUseCount(int id)
        {
            // A missing id counts from 0, so the first use stores 1.
            skillUseCount_[id] = GetSkillUseCount(id) + 1;
        }

        /// <summary>使用制限回数のあるスキルを使い切ったか</summary>
        public bool IsOverUseLimit(SCObsBD skill)
        {
            // A limit of 0 or below means unlimited; a limit of 2 is reached after two
            // IncSkillUseCount calls. skill.active must be non-null.
            int limit = (sbyte)skill.active.use_limit_count;
            return 0 < limit && limit <= GetSkillUseCount(skill.id);
        }

        public bool IsPVPDisable(SCObsBD skill)
        {
            // false when the skill has no active data.
            return skill.active != null && (bool)skill.active.pvp_disabled;
        }

        /// <summary>
        /// 消費コスト。MPコストはパッシブの消費減を引く(1未満にはならない)。%コストは%のまま
        /// </summary>
        public int GetSkillTotalCost(SCObsBD skill)
        {
            // Only cost type 1 takes the passive and summoner cuts, floored at 1: cost 5 minus 3
            // minus 4 gives 1. A cost of 0 stays 0.
            int cost = skill.active.GetCalcCost(FindSCSkill(skill));
            if ((byte)skill.active.cost_type == 1 && 0 < cost)
            {
                cost = Mathf.Max(cost - SkillPassive.MPCostDown(this) - (group_.Summoner != null ? (int)(byte)group_.Summoner.MpCostDown : 0), 1);
            }
            return cost;
        }

        /// <summary>
        /// HPコストは払ってもHPが残る時だけ足りる。isStrict なら敵の消費免除を無視する
        /// </summary>
        public bool HasEnoughCost(SCObsBD skill, bool isStrict = false)
        {
            // Types 1 and 3 are paid in MP, 2 and 4 in HP; any other type always passes. HP costs
            // need cost < HP, so HP 10 allows cost 9 but not 10.
            int cost = CostValue(skill);
            switch ((byte)skill.active.cost_type)
            {
                case 1:
                case 3:
                    // Unless isStrict, a devil flagged IsMPNoCost passes whatever its MP.
                    return (!isStrict && IsMPNoCost) || cost <= MP;
                case 2:
                case 4:
                    return cost < HP;
            }
            return true;
        }

        /// <summary>スキルのコストを払う</summary>
        public void SkillCostCalc(SCObsBD skill, ModelSummoner summoner = null)
        {
            // Uses the same switch as HasEnoughCost; callers check that first.
            int cost = CostValue(skill);
            switch ((byte)skill.active.cost_type)
            {
                case 1:
                case 3:
                    if (IsMPNoCost)
                    {
                        break;
                    }
                    // The summoner's MP cut skills waive the MP cost only when a summoner is
                    // passed in.
                    if (summoner != null && (SkillSummoner.MPCostCut(summoner) || SkillSummoner.IsHealMpCut(summoner, skill)))
                    {
                        break;
                    }
                    incMP(-cost);
                    break;
                case 2:
                case 4:
                    // HP payment never kills: at most HP-1 is taken, with resurrection checks off.
                    incHP(-Mathf.Min(cost, HP - 1), false);
                    break;
            }
        }

        /// <summary>%コストを実際の量にする</summary>
        private int CostValue(SCObsBD skill)
        {
            // Percent types turn the total cost into a truncated share of maximum MP or HP through
            // Number.percentToRatio; other types pass through.
            int cost = GetSkillTotalCost(skill);
            switch ((byte)skill.active.cost_type)
            {
                case 3: return Number.truncate(MPMax * Number.percentToRatio(cost));
                case 4: return Number.truncate(HPMax * Number.percentToRatio(cost));
            }
            return cost;
        }

        private SCSkill FindSCSkill(SCObsBD skill)
        {
            if (skill == null || data_.skl == null)
            {
                return null;
            }
            // null when the skill or the learned list is missing, or when the skill is not
            // learned.
            return Array.Find(data_.skl, s => s.id == skill.id);
        }

        /// <summary>
        /// スキルレベルの補正。corSkill は倍率、corFixed は固定値。
        /// status は補正に使うステータス(0:無し 1:力 2:魔 3:体 4:速 5:運)
        /// </summary>
        public void getSkillCorrect(out float corSkill, out float corFixed, float subCorrect, sbyte status, float statusVal)
        {
            // corSkill stays 1. corFixed is stat × statusVal × subCorrect: MAG 40, statusVal 0.5
            // and subCorrect 1.2 give 24. A status of 0 or below leaves both at their defaults.
            corSkill = 1f;
            corFixed = 0f;
            if (status <= 0)
            {
                return;
            }
            corFixed = GetStatusValue(status) * statusVal * subCorrect;
        }

        public float GetStatusValue(int status)
        {
            // Codes 1 to 5 select STR, MAG, VIT, AGI and LUK; any other code gives 0.
            switch (status)
            {
                case 1: return STR;
                case 2: return MAG;
                case 3: return VIT;
                case 4: return AGI;
                case 5: return LUK;
            }
            return 0f;
        }
        #endregion

        #region 命中・クリティカル・状態異常
        /// <summary>命中値(速と運の定数表から)</summary>
        public int getSummationHit(SCObsBD skill)
        {
            // Buffed agility and luck are looked up in the constant tables, summed, truncated, and
            // then HIT magatama effects are added.
            return Number.truncate(Consts.getHitAgi(Number.truncate(AGIBuffered)) + Consts.getHitLuk(LUK)) + SumMagatama((int)Http.Magatama.Effect.HIT);
        }

        /// <summary>回避値(速と運の定数表から)</summary>
        public int getSummationAvoid()
        {
            // Uses the same table sum with AVD effects, so equal stats cancel out in isHit and
            // only the gear difference remains.
            return Number.truncate(Consts.getHitAgi(Number.truncate(AGIBuffered)) + Consts.getHitLuk(LUK)) + SumMagatama((int)Http.Magatama.Effect.AVD);
        }

        /// <summary>クリティカル率(%)</summary>
        public float getSummationCiritical()
        {
            return Consts.getCriLuk(LUK);
        }

        /// <summary>命中率(0..1)。命中値と回避値の差で下限まで下がる</summary>
        public float HitRatio(ModelDevil target, SCObsBD skill, int hitResult)
        {
            // 1 plus the hit difference as a ratio, clamped between calc_physical_hit_min and 1.
            return Mathf.Clamp(1f + Number.percentToRatio(hitResult), (float)Consts.calc_physical_hit_min, 1f);
        }

        public float CriticalRatio(ModelDevil target, SCObsBD skill, float critical)
        {
            if (HasGoodForceCri)
            {
                return 1f;
            }
            // Outside force-critical, the percent rate becomes a ratio clamped to 0..1.
            return Mathf.Clamp01(Number.percentToRatio(critical));
        }

        public bool isHit(ModelDevil unit, ModelDevil target, SCObsBD skill)
        {
            // The hit difference is this devil's hit value minus the target's avoid value; the
            // ratio is scaled to a percent for the roll.
            int hitResult = getSummationHit(skill) - target.getSummationAvoid();
            return BattleCommon.Random.LE(HitRatio(target, skill, hitResult) * 100f);
        }

        /// <summary>
        /// クリティカル判定。必中状態なら必ず当たり、使った状態を usedGoodConditions に足す
        /// </summary>
        public bool IsCritical(ModelDevil target, SCObsBD skill, float critical, List<int> usedGoodConditions)
        {
            if (HasGoodForceCri)
            {
                if (usedGoodConditions != null)
                {
                    // Adds ALWAYS_CRITICAL to the list when one is given; the result is true
                    // either way.
                    usedGoodConditions.Add((int)Const.CONDITION.ALWAYS_CRITICAL);
                }
                return true;
            }
            return BattleCommon.Random.LE(CriticalRatio(target, skill, critical) * 100f);
        }

        /// <summary>
        /// 状態異常が掛かる確率(%)。相手の耐性と運で下がるが下限は定数。
        /// 耐性の合計が100以上なら完全に防ぐ(ignoreResist)
        /// </summary>
        public int GetBadStatusProbability(ModelDevil target, int badType, SCObsBD skill, float rate, short resist, out bool ignoreResist)
        {
            // A rate of 0 or less gives 0 and leaves ignoreResist false.
            ignoreResist = false;
            if (rate <= 0f)
            {
                return 0;
            }
            // Total resistance is the given resist plus the target's enhance resist for this type
            // plus its summoner's bonus; 60 + 30 + 10 = 100 blocks fully.
            int totalResist = resist + target.Enhance.BadResist.GetValue(badType) + (target.group_.Summoner != null ? SkillSummoner.BadStatusResistUp(target.group_.Summoner) : 0);
            if (100 <= totalResist)
            {
                ignoreResist = true;
                return 0;
            }
            // Luck shifts the chance by the luck difference times calc_bad_luck_base. Rate 50,
            // resist 20 and a luck term of 5 give 35, which is then clamped to calc_bad_min..100
            // and truncated.
            float luck = (LUK - target.LUK) * (float)Consts.calc_bad_luck_base;
            return Number.truncate(Mathf.Clamp(rate - totalResist + luck, (float)Consts.calc_bad_min, 100f));
        }

        /// <summary>
        /// 状態異常の判定。相手が耐性で完全に防いだなら isDefend
        /// </summary>
        public bool IsBadStatusHit(ModelDevil target, int badType, SCObsBD skill, float rate, short resist, out bool isDefend)
        {
            // A full block skips the roll, so no log entry is made.
            int probability = GetBadStatusProbability(target, badType, skill, rate, resist, out isDefend);
            if (isDefend)
            {
                return false;
            }
            bool hit = BattleCommon.Random.LE(probability);
            if (hit)
            {
                // Only successful hits are logged, per bad type.
                log_.DoBadStatus(badType);
            }
            return hit;
        }
        #endregion

        #region 装備(マガタマ)の効果
        /// <summary>魔法スキルは魔力、それ以外は攻撃の効果</summary>
        public int getSummationDamage(SCObsBD skill)
        {
            // A null skill, or one without active data, counts as non-magic and uses ATK.
            bool isMag = skill != null && skill.active != null && skill.active.IsMag();
            return SumMagatama((int)(isMag ? Http.Magatama.Effect.MAG : Http.Magatama.Effect.ATK));
        }

        public int getSummationRestoration(SCObsBD skill)
        {
            // Healing takes the same MAG effects as magic damage.
            return SumMagatama((int)Http.Magatama.Effect.MAG);
        }

        public int getSummationMPRecovery()
        {
            return SumMagatama((int)Http.Magatama.Effect.MAG_UP);
        }

        public int getSummationMPReturn(SCObsBD skill)
        {
            return SumMagatama((int)Http.Magatama.Effect.MP_RETURN);
        }

        public int getSummationPTSpeed()
        {
            return SumMagatama((int)Http.Magatama.Effect.PT_SPEED);
        }

        /// <summary>バリアのセット効果を持つシリーズを集める</summary>
        public void getSummationBarrier(List<SCObsBDMagatamaSeries> result)
        {
            // Collects the whole series entries rather than summing values, so the caller gets
            // each barrier set.
            var series = data_.getMgtmSetBD(BattleCommon.Singleton<GameManager>.Instance.BattleBD);
            if (series == null)
            {
                return;
            }
            foreach (var elm in series)
            {
                if (elm != null && elm.set_eff != null && (int)elm.set_eff.type == (int)Http.Magatama.Effect.BARRIER)
                {
                    result.Add(elm);
                }
            }
        }

        /// <summary>装備中のマガタマとセット効果の値を type ごとに足す</summary>
        private int SumMagatama(int type)
        {
            // Adds every matching effect on each equipped magatama, then every matching set
            // effect. Null entries are skipped, and with no gear the sum is 0.
            int sum = 0;
            if (data_.mgtms != null)
            {
                foreach (var mgtm in data_.mgtms)
                {
                    if (mgtm == null || mgtm.effs == null)
                    {
                        continue;
                    }
                    foreach (var eff in mgtm.effs)
                    {
                        if (eff != null && (int)eff.type == type)
                        {
                            sum += eff.val;
                        }
                    }
                }
            }
            // Set effects are fetched from the current BattleBD on each call.
            var series = data_.getMgtmSetBD(BattleCommon.Singleton<GameManager>.Instance.BattleBD);
            if (series != null)
            {
                foreach (var elm in series)
                {
                    if (elm != null && elm.set_eff != null && (int)elm.set_eff.type == type)
                    {
                        sum += elm.set_eff.val;
                    }
                }
            }
            return sum;
        }
        #endregion

        #region 解析
        public void UpdateAnalyze(int attr)
        {
            if (analyze_ == null)
            {
                return;
            }
            // Bits are ORed in, so the analysis only grows: attr 4 on analyzed 3 gives 7. A null
            // analysis skips both steps; FakeAnalyze is already 0 in that case.
            analyze_.attr |= attr;
            // 攻撃して本当の耐性が分かった属性は偽の表示をやめる
            FakeAnalyze &= ~attr;
        }

        /// <summary>
        /// 属性ごとの耐性。フェイクの属性は表示用を逆にする(弱点⇔耐性)
        /// </summary>
        public Dictionary<int, AttrResist> GetAttrResist()
        {
            var ret = new Dictionary<int, AttrResist>();
            // Walks the eight attribute bits 1, 2, 4 ... 128, keyed by the bit.
            for (int i = 0, attr = 1; i < AttrNum; ++i, attr <<= 1)
            {
                var resist = new AttrResist();
                resist.Attr = attr;
                resist.OrgResist = GetResistance(attr);
                resist.Resist = resist.OrgResist;
                // Uses the starting fake set, so IsPsv stays true after UpdateAnalyze reveals the
                // attribute.
                resist.IsPsv = (initFakeAnalyze_ & attr) != 0;
                // Only Weak and Strong swap; Drain, Repel, Void and None are shown as they are.
                if ((FakeAnalyze & attr) != 0)
                {
                    if (resist.OrgResist == Resistance.Weak)
                    {
                        resist.Resist = Resistance.Strong;
                    }
                    else if (resist.OrgResist == Resistance.Strong)
                    {
                        resist.Resist = Resistance.Weak;
                    }
                }
                ret.Add(attr, resist);
            }
            return ret;
        }

        private Resistance GetResistance(int attr)
        {
            // Checked in a fixed order, so an attribute in several masks reports the first match:
            // Drain, then Repel, Void, Strong, Weak.
            if ((Drain & attr) != 0) return Resistance.Drain;
            if ((Repel & attr) != 0) return Resistance.Repel;
            if ((Void & attr) != 0) return Resistance.Void;
            if ((Strong & attr) != 0) return Resistance.Strong;
            if ((Weak & attr) != 0) return Resistance.Weak;
            return Resistance.None;
        }
        #endregion

        #region リソースパス
        /// <summary>"dvl_mdl_abc.prefab" は "eff_dvl_mdl_abc_dead.prefab"(ロード時と同じ名前)</summary>
        public static string createDeadEffectPath(string modelName)
        {
            // Prefixes eff_, and string.Replace changes every occurrence of .prefab.
            return ("eff_" + modelName).Replace(".prefab", "_dead.prefab");
        }

        public static string createSpSkillCameraPath(string modelName, int spIdx)
        {
            // dvl_mdl_abc.prefab with index 3 gives dvl_mdl_abc_sp03_cam.prefab.
            return modelName.Replace(".prefab", "_sp" + spIdx.ToString("00") + "_cam.prefab");
        }

        public static string createSpSkillEffectPath(string modelName, int spIdx)
        {
            // ToString("00") pads single digits: index 12 gives eff_dvl_mdl_abc_sp12.prefab and
            // index 3 gives eff_dvl_mdl_abc_sp03.prefab.
            return ("eff_" + modelName).Replace(".prefab", "_sp" + spIdx.ToString("00") + ".prefab");
        }

        public static string createSpSkillHitEffectPath(string modelName, int spIdx)
        {
            // Same as the effect path with _hit added: index 3 gives
            // eff_dvl_mdl_abc_sp03_hit.prefab.
            return ("eff_" + modelName).Replace(".prefab", "_sp" + spIdx.ToString("00") + "_hit.prefab");
        }
        #endregion
    }
}
