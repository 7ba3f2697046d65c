/*
 * Gathers fixed battle values, small lookup tables and text helpers for the battle scene. The
 * status numbering ties much of it together: bad statuses use IDs 1–6 and good ones 8–16. The same
 * numbers serve as Conditions.hasType arguments, as CONDITION values and as bit positions in the
 * Devil.Status flags, so GetAilmentGood and GetAilmentBad can fold a devil's conditions into one
 * flag word. Text maps those IDs, attribute values and resistances to localized strings through
 * TALVORA.Text.Manager keys, and its Name overloads choose between a unit's name and a party
 * label. Calc reads the calc_*_rand_min/max values from the GameManager's battle data on every
 * property access.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Game;// SGNSceneBase用
using Peltevex.Game.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle.Devil;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// バトル用の定数
    /// </summary>
    public static class Const
    {
        #region 共通定数
        /// <summary>HP最大値の桁</summary>
        public const int HPMaxDigit = 5;
        /// <summary>HPの最大値</summary>
        public const int HPMax = 99999;
        /// <summary>デフォルトのTimeScale値</summary>
        public const float DefaultTimeScale = 1f;
        /// <summary>小数点直し用の100</summary>
        public const float Inflate = 100f;
        /// <summary>属性エフェクト演出の前に待ちを入れる時間</summary>
        public const float WaveEffWaitTime = 0.5f;
        /// <summary>魅了の行動までの間を開ける時間</summary>
        public const float CharmActionWait = 1.3f;        
        /// <summary>危険状態になる値%</summary>
        public const int DangerPercent = 20;        
        /// <summary>覚醒スキル時に消費するMP</summary>
        public const int AwakeSkillMp = 1;
        /// <summary>プレスターンの行動可能回数</summary>
        public const int PressDmgMaxCnt = 2;
        /// <summary>状況用レイヤー</summary>
        public static readonly string SituationLayerName = "BtlSituation";
        /// <summary>プレスターン補充値</summary>
        public static readonly ObscuredInt TurnRestoreMP = 3;
        /// <summary>倍速用の扱う倍速値テーブル</summary>
        public static readonly float[] BattleSpeedTable =
        new float[(int)GameSpeed.Max] { 1f, 1.5f, 2.5f };
        /// <summary>半径テーブルの添字(DEVIL_SIZE_*、ボスは +3)</summary>
        public enum BattleSizeType
        {
            /// <summary>
            /// Each member copies a server constant, so client and server agree on the numbers
            /// without any mapping step.
            /// </summary>
            Small = Server.Define.Game.DEVIL_SIZE_S,
            Normal = Server.Define.Game.DEVIL_SIZE_M,
            Large = Server.Define.Game.DEVIL_SIZE_L,
            /// <summary>
            /// Boss sizes add DEVIL_SIZE_MAX to the plain size, which keeps them apart from the
            /// plain members as long as DEVIL_SIZE_MAX is above every plain size. In BsRadius each
            /// of the last three radii is 1.5 times the matching one of the first three, e.g. 0.075
            /// × 1.5 = 0.1125.
            /// </summary>
            BossSmall = Server.Define.Game.DEVIL_SIZE_MAX + Server.Define.Game.DEVIL_SIZE_S,
            BossNormal = Server.Define.Game.DEVIL_SIZE_MAX + Server.Define.Game.DEVIL_SIZE_M,
            BossLarge = Server.Define.Game.DEVIL_SIZE_MAX + Server.Define.Game.DEVIL_SIZE_L,
        }
        /// <summary>半径テーブル</summary> 
        public static readonly float[] BsRadius = new float[6] { 0.075f, 0.125f, 0.2f, 0.1125f, 0.1875f, 0.3f };
        /// <summary>敵がタッチされる領域</summary>
        public static readonly Vector2[] EnemyTouchArea = new Vector2[]
            { new Vector2(0.3f, 0.35f), new Vector2(0.27f, 0.35f), new Vector2(0.25f, 0.35f), new Vector2(0.15f, 0.35f) };

        /// <summary>敵のポジション番号</summary>
        public static readonly int[] EnemyPos = new int[0];
        #endregion

        /// <summary>
        /// 状態ID(スキルデータの状態 type)。1～6 が状態異常、8～16 が良い状態で Devil の
        /// BAD_STATUS_* / GOOD_STATUS_* と同じ値。SPIDER はスキルの bind で付く拘束
        /// </summary>
        public enum CONDITION
        {
            /// <summary>
            /// Members copy the Devil.BAD_STATUS_* and GOOD_STATUS_* ints, so a CONDITION cast to
            /// int can go straight to Text.Condition or Conditions.hasType, e.g.
            /// (int)CONDITION.CURSE is 5.
            /// </summary>
            INFO_NONE = Devil.BAD_STATUS_NONE,
            POISON = Devil.BAD_STATUS_POISON,
            BIND = Devil.BAD_STATUS_BIND,
            CHARM = Devil.BAD_STATUS_CHARM,
            CLOSE = Devil.BAD_STATUS_CLOSE,
            CURSE = Devil.BAD_STATUS_CURSE,
            INFIRMITY = Devil.BAD_STATUS_INFIRMITY,
            GOOD_REPEL_PHYSICAL = Devil.GOOD_STATUS_REPEL_PHYSICAL,
            GOOD_REPEL_MAGICAL = Devil.GOOD_STATUS_REPEL_MAGIC,
            AVOID_DEATH = Devil.GOOD_STATUS_AVOID_DEATH,
            CHARGE_PHYSICAL = Devil.GOOD_STATUS_CHARGE_PHYSICAL,
            CHARGE_MAGICAL = Devil.GOOD_STATUS_CHARGE_MAGIC,
            ALWAYS_CRITICAL = Devil.GOOD_STATUS_FORCE_CRITICAL,
            GOOD_BARRIER = Devil.GOOD_STATUS_BARRIER,
            RIDIA = Devil.GOOD_STATUS_REDIA,
            GOOD_REPEL_ALMIGHTY = Devil.GOOD_STATUS_REPEL_ALMIGHTY,
            /// <summary>
            /// These members are literal numbers with no Devil constant of their own, so
            /// GetAilmentGood and GetAilmentBad never check them. Text.Condition(int) returns
            /// string.Empty for them, and the three-argument Condition returns null.
            /// </summary>
            ENDURE = 17,
            /// <summary>
            /// SPIDER has value 2, the same as BIND. A switch over CONDITION cannot list both as
            /// cases, and turning 2 back into a name may give either one.
            /// </summary>
            SPIDER = BIND,
            SLEEP = 20,
            CONFUSION = 22,
            PETRIFICATION = 23,
            DIZZINESS = 24,
        }

        #region 悪魔定数
        /// <summary>
        /// 悪魔用の定数
        /// </summary>
        public static class Devil
        {
            /// <summary>
            /// 悪魔状態
            /// </summary>
            [System.Flags]
            public enum Status : int
            {
                /// <summary>
                /// Empty has no bits set. GetAilmentGood and GetAilmentBad never return it, because
                /// both start from BadNone.
                /// </summary>
                Empty = 0,

                /// <summary>
                /// Each bad flag is 1 shifted by its status ID, so Poison is 1 &lt;&lt; 1 = 2 and
                /// Infirmity is 1 &lt;&lt; 6 = 64. BadNone takes bit 0 for ID 0.
                /// </summary>
                BadNone = 1 << 0,
                Poison = 1 << 1,
                Bind = 1 << 2,
                Charm = 1 << 3,
                Close = 1 << 4,
                Curse = 1 << 5,
                Infirmity = 1 << 6,
                
                /// <summary>
                /// BadMax is 1 &lt;&lt; 7 = 128, the bit just past the last bad ID.
                /// </summary>
                BadMax = 1 << Const.Devil.BAD_STATUS_MAX,

                /// <summary>
                /// GoodNone has the same value, 128, as BadMax, because GOOD_STATUS_NONE equals
                /// BAD_STATUS_MAX, so both names stand for one flag.
                /// </summary>
                GoodNone = BadMax,
                /// <summary>
                /// Good flags follow the same shift rule, e.g. RepelPhys is 1 &lt;&lt; 8 = 256 and
                /// RepelAlmighty is 1 &lt;&lt; 16 = 65536.
                /// </summary>
                RepelPhys = 1 << Const.Devil.GOOD_STATUS_REPEL_PHYSICAL,
                RepelMagic = 1 << Const.Devil.GOOD_STATUS_REPEL_MAGIC,
                ChargePhys = 1 << Const.Devil.GOOD_STATUS_CHARGE_PHYSICAL,
                ChargeMagic = 1 << Const.Devil.GOOD_STATUS_CHARGE_MAGIC,
                ForceCritical = 1 << Const.Devil.GOOD_STATUS_FORCE_CRITICAL,
                Barrier = 1 << Const.Devil.GOOD_STATUS_BARRIER,
                Redia = 1 << Const.Devil.GOOD_STATUS_REDIA,
                /// <summary>
                /// The unqualified GOOD_STATUS_REPEL_ALMIGHTY resolves to the Devil constant
                /// because Status is nested inside Devil.
                /// </summary>
                RepelAlmighty = 1 << GOOD_STATUS_REPEL_ALMIGHTY,

                /// <summary>
                /// AvoidDeath is declared last, but its bit is 1 &lt;&lt; 10 = 1024, between
                /// RepelMagic and ChargePhys. Bit order follows the IDs, not the order of
                /// declaration.
                /// </summary>
                AvoidDeath = 1 << Const.Devil.GOOD_STATUS_AVOID_DEATH,
                /// <summary>
                /// GoodMax is 1 &lt;&lt; 17 = 131072. IDs can grow up to 30 before a shift reaches
                /// the int sign bit.
                /// </summary>
                GoodMax = 1 << Const.Devil.GOOD_STATUS_MAX,
            }

            /// <summary>全属性</summary>
            public const int AttrAll = 127;

            #region 状態異常関連定義
            /// <summary>状態異常用配列にアクセスするインデックス</summary>
            public const int BAD_STATUS_NONE = 0;
            /// <summary>
            /// Bad IDs run 1–6 with 0 meaning none, so an array of length BAD_STATUS_MAX = 7 has
            /// one slot for each bad ID plus the none slot.
            /// </summary>
            public const int BAD_STATUS_POISON = 1;
            public const int BAD_STATUS_BIND = 2;
            public const int BAD_STATUS_CHARM = 3;
            public const int BAD_STATUS_CLOSE = 4;
            public const int BAD_STATUS_CURSE = 5;
            public const int BAD_STATUS_INFIRMITY = 6;
            /// <summary>
            /// BAD_STATUS_MAX is one past the last bad ID and also becomes GOOD_STATUS_NONE, so
            /// good IDs continue the same numbering instead of starting again at 0.
            /// </summary>
            public const int BAD_STATUS_MAX = 7;

            /// <summary>状態良化用配列にアクセスするインデックス</summary>
            public const int GOOD_STATUS_NONE = BAD_STATUS_MAX;
            /// <summary>
            /// Good IDs run from 8 to 16 without gaps, directly after GOOD_STATUS_NONE = 7.
            /// </summary>
            public const int GOOD_STATUS_REPEL_PHYSICAL = 8;
            public const int GOOD_STATUS_REPEL_MAGIC = 9;
            public const int GOOD_STATUS_AVOID_DEATH = 10;
            public const int GOOD_STATUS_CHARGE_PHYSICAL = 11;
            public const int GOOD_STATUS_CHARGE_MAGIC = 12;
            public const int GOOD_STATUS_FORCE_CRITICAL = 13;
            public const int GOOD_STATUS_BARRIER = 14;
            public const int GOOD_STATUS_REDIA = 15;
            public const int GOOD_STATUS_REPEL_ALMIGHTY = 16;
            /// <summary>
            /// GOOD_STATUS_MAX is one past the last good ID and is the shift used for
            /// Status.GoodMax.
            /// </summary>
            public const int GOOD_STATUS_MAX = 17;

            /// <summary>
            /// 期間パッシブの状態を見る範囲(state.target)。自分、味方の誰か(3種)、味方全体、
            /// 敵の誰か(3種)、敵全体、攻撃対象の順
            /// </summary>
            public const int State_Person = 0;
            public const int State_All_Person = 1;
            public const int State_Inclusion_Pnt = 2;
            public const int State_Battle = 3;
            public const int State_Group = 4;
            public const int State_All_Target_Person = 5;
            public const int State_Target_Inclusion_Pnt = 6;
            public const int State_Opposite = 7;
            public const int State_Target_Group = 8;
            public const int State_Target_Person = 9;

            /// <summary>Conditions.hasType に渡す状態ID(BAD_STATUS_* / GOOD_STATUS_* の別名)</summary>
            public static class Special
            {
                /// <summary>
                /// Every alias equals its source constant, e.g. Special.REDIA == GOOD_STATUS_REDIA
                /// == 15, so code may pass either name to hasType.
                /// </summary>
                public const int POISON = BAD_STATUS_POISON;
                public const int BIND = BAD_STATUS_BIND;
                public const int CHARM = BAD_STATUS_CHARM;
                public const int CLOSE = BAD_STATUS_CLOSE;
                public const int CURSE = BAD_STATUS_CURSE;
                public const int INFIRMITY = BAD_STATUS_INFIRMITY;
                public const int REPEL_PHYS = GOOD_STATUS_REPEL_PHYSICAL;
                public const int REPEL_MAGIC = GOOD_STATUS_REPEL_MAGIC;
                public const int AVOID_DEATH = GOOD_STATUS_AVOID_DEATH;
                public const int CHARGE_PHYS = GOOD_STATUS_CHARGE_PHYSICAL;
                public const int CHARGE_MAGIC = GOOD_STATUS_CHARGE_MAGIC;
                public const int FORCE_CRITICAL = GOOD_STATUS_FORCE_CRITICAL;
                public const int BARRIER = GOOD_STATUS_BARRIER;
                public const int REDIA = GOOD_STATUS_REDIA;
                public const int REPEL_ALMIGHTY = GOOD_STATUS_REPEL_ALMIGHTY;
            }

            /// <summary>
            /// Adds GOOD_STATUS_NONE (7) to a good status counted from 1, e.g. 1 becomes 8
            /// (GOOD_STATUS_REPEL_PHYSICAL) and 9 becomes 16 (GOOD_STATUS_REPEL_ALMIGHTY).
            /// </summary>
            public static int GetGoodValue(int define)
            {
                return define + GOOD_STATUS_NONE;
            }
            /// <summary>
            /// Bad IDs already start at 1, so the value passes through unchanged. Having both
            /// helpers lets callers convert either kind the same way.
            /// </summary>
            public static int GetBadValue(int define)
            {
                return define;
            }

            /// <summary>
            /// Asks Conditions.hasType about each of the nine good IDs and ORs in the matching
            /// flag, so the result carries every good status the devil has at once. For example,
            /// Barrier and Redia give 1 | 16384 | 32768 = 49153.
            /// </summary>
            public static Status GetAilmentGood(ModelDevil devil)
            {
                // Starting from BadNone sets bit 0 in every result, so a devil with no good status
                // yields 1, not Empty. A test for "nothing set" must compare with BadNone.
                Devil.Status status = Devil.Status.BadNone;
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_REPEL_PHYSICAL))
                {
                    status |= Devil.Status.RepelPhys;
                }
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_REPEL_MAGIC))
                {
                    status |= Devil.Status.RepelMagic;
                }
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_CHARGE_PHYSICAL))
                {
                    status |= Devil.Status.ChargePhys;
                }
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_CHARGE_MAGIC))
                {
                    status |= Devil.Status.ChargeMagic;
                }
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_FORCE_CRITICAL))
                {
                    status |= Devil.Status.ForceCritical;
                }
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_BARRIER))
                {
                    status |= Devil.Status.Barrier;
                }
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_REDIA))
                {
                    status |= Devil.Status.Redia;
                }
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_REPEL_ALMIGHTY))
                {
                    status |= Devil.Status.RepelAlmighty;
                }
                // AvoidDeath is checked last, but each check only ORs in its own bit, so the order
                // of the checks does not change the result.
                if (devil.Conditions.hasType(Devil.GOOD_STATUS_AVOID_DEATH))
                {
                    status |= Devil.Status.AvoidDeath;
                }
                return status;
            }

            /// <summary>
            /// Same pattern for the six bad IDs, e.g. Poison and Curse give 1 | 2 | 32 = 35. Good
            /// statuses are never reported here.
            /// </summary>
            public static Status GetAilmentBad(ModelDevil devil)
            {
                // As in the good variant, bit 0 is always set, so a devil without bad statuses
                // yields BadNone (1).
                Devil.Status status = Devil.Status.BadNone;
                if (devil.Conditions.hasType(Devil.BAD_STATUS_POISON))
                {
                    status |= Devil.Status.Poison;
                }
                if (devil.Conditions.hasType(Devil.BAD_STATUS_CHARM))
                {
                    status |= Devil.Status.Charm;
                }
                if (devil.Conditions.hasType(Devil.BAD_STATUS_BIND))
                {
                    status |= Devil.Status.Bind;
                }
                if (devil.Conditions.hasType(Devil.BAD_STATUS_CLOSE))
                {
                    status |= Devil.Status.Close;
                }
                if (devil.Conditions.hasType(Devil.BAD_STATUS_CURSE))
                {
                    status |= Devil.Status.Curse;
                }
                if (devil.Conditions.hasType(Devil.BAD_STATUS_INFIRMITY))
                {
                    status |= Devil.Status.Infirmity;
                }
                return status;
            }
            #endregion
        }
        #endregion


        #region demon generaion関連の定数定義
        public static class GD
        {
            public static readonly Color StartFadeColor = Color.black;
            public const float StartFadeTime = 0.5f;
        }
        #endregion

        #region 計算関連
        /// <summary>
        /// Unlike the other nested classes, this one is instantiated. Each property reads the
        /// current value from the GameManager singleton's BattleBD.consts on every access and casts
        /// it to float. Nothing is cached, so a change in that data shows on the next read, and a
        /// GameManager with its BattleBD loaded must exist before any property is read.
        /// </summary>
        public class Calc {

            public float PhydmgRandMin { get { return (float)BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts.calc_phydmg_rand_min; } }
            public float PhydmgRandMax { get { return (float)BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts.calc_phydmg_rand_max; } }
            public float MagdmgRandMin { get { return (float)BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts.calc_magdmg_rand_min; } }
            public float MagdmgRandMax { get { return (float)BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts.calc_magdmg_rand_max; } }
            public float HealRandMin { get { return (float)BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts.calc_heal_rand_min; } }
            public float HealRandMax { get { return (float)BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts.calc_heal_rand_max; } }

            public void Init(Model model)
            {
            }

        }
        #endregion

        #region バトルテキスト処理
        /// <summary>
        /// Each helper builds or picks a message key and passes names or status words as further
        /// arguments to TALVORA.Text.Manager.GetText.
        /// </summary>
        public static class Text
        {
            public const string Master = "master_";

            #region ユニット名前系文字列
            // 名前が必要な場合は、ユニット名かパーティー名の固定化を行う処理を定義して利用すること
            // ユニット名とパーティー名の表記統一のため
            // 引数でいくつかオーバーロードするので注意 int引数だとオリジナルの置き換え文字列になることがあります

            /// <summary>unitまたはパーティー名の固定化(ランダムスキル対応)</summary>
            public static string Name(ModelDevil unit, SCObsBD skill, bool isRandom = false)
            {
                // When BattleCommon.IsTargetAll reports a whole-side skill, the acting unit's own
                // side picks the label through Name(bool). Otherwise the unit's own name is
                // returned.
                bool isParty = BattleCommon.IsTargetAll(skill, isRandom);
                return (isParty ? Name(unit.IsPlayer) : Name(unit));
            }
            /// <summary>targetまたはパーティー名の固定化</summary>
            public static string Name(ModelDevil unit, ModelDevil target, SCObsBD skill, bool isRandom = false)
            {
                // For whole-side skills the label names the side that is hit. With no target, a
                // player unit using an enemy-targeting skill gets Name(false), the opposing party
                // label. An enemy unit using an enemy-targeting skill gets Name(true), the player
                // party label.
                SCObsActive active = skill.active;
                bool isParty = BattleCommon.IsTargetAll(skill, isRandom);
                if (isParty)
                {
                    if (target == null)
                    {
                        if (unit.IsPlayer)
                        {
                            return Name(!active.IsTargetEnemy);
                        }
                        else
                        {
                            return Name(active.IsTargetEnemy);
                        }
                    }
                    else
                    {
                        // When a target is given, its own side decides the label, whatever the
                        // skill's target flag says.
                        return Name(target.IsPlayer);
                    }
                }
                else
                {
                    // Single-target skills use the target's name. target must not be null here,
                    // because Name(ModelDevil) reads unit.Name directly.
                    return Name(target);
                }

            }
            /// <summary>味方側であればパーティー、敵側であれば相手パーティー名</summary>
            public static string Name(bool isPlayer)
            {
                // true selects the key battle_part_party and false selects battle_opp_party.
                return TALVORA.Text.Manager.GetText((isPlayer ? "battle_part_party" : "battle_opp_party"));
            }
            /// <summary>targetの名前の固定化</summary>
            public static string Name(ModelDevil unit)
            {
                return unit.Name;
            }
            #endregion

            /// <summary>状態異常のType値を文字列に変換して返す</summary>
            public static string Condition(int type)
            {
                // Covers the six bad and nine good IDs. IDs 0, 7, 17 and any other value fall
                // through to string.Empty.
                switch (type)
                {
                    case Devil.BAD_STATUS_POISON: return TALVORA.Text.Manager.GetText("battle_poison");
                    case Devil.BAD_STATUS_BIND: return TALVORA.Text.Manager.GetText("battle_bind");
                    case Devil.BAD_STATUS_CHARM: return TALVORA.Text.Manager.GetText("battle_charm");
                    case Devil.BAD_STATUS_CLOSE: return TALVORA.Text.Manager.GetText("battle_close");
                    case Devil.BAD_STATUS_CURSE: return TALVORA.Text.Manager.GetText("battle_curse");
                    case Devil.BAD_STATUS_INFIRMITY: return TALVORA.Text.Manager.GetText("battle_infirmity");
                    case Devil.GOOD_STATUS_CHARGE_PHYSICAL: return TALVORA.Text.Manager.GetText("battle_charge");
                    case Devil.GOOD_STATUS_CHARGE_MAGIC: return TALVORA.Text.Manager.GetText("battle_concentrate");
                    case Devil.GOOD_STATUS_FORCE_CRITICAL: return TALVORA.Text.Manager.GetText("battle_critical");
                    case Devil.GOOD_STATUS_REPEL_PHYSICAL: return TALVORA.Text.Manager.GetText("battle_phy_repel");
                    case Devil.GOOD_STATUS_REPEL_MAGIC: return TALVORA.Text.Manager.GetText("battle_mag_repel");
                    case Devil.GOOD_STATUS_BARRIER: return TALVORA.Text.Manager.GetText("battle_barrier");
                    case Devil.GOOD_STATUS_REDIA: return TALVORA.Text.Manager.GetText("battle_redia");
                    case Devil.GOOD_STATUS_REPEL_ALMIGHTY: return TALVORA.Text.Manager.GetText("battle_almighty_mag_repel");
                    case Devil.GOOD_STATUS_AVOID_DEATH: return TALVORA.Text.Manager.GetText("battle_avoid_death");
                }
                return string.Empty;
            }
            /// <summary>悪魔の状態異常に耐性がついた/外れた時の文字列を返す</summary>
            public static string BadResist(bool isAdd, string name/*悪魔の名前*/, int type/*状態異常のTypeを定数で指定*/)
            {
                // Picks the add or remove key, then formats it with the devil name and the status
                // word from Condition(int). An unknown type passes an empty word.
                string key = (isAdd ? "battle_bad_resist_add" : "battle_bad_resist_remove");
                return TALVORA.Text.Manager.GetText(key, name, Condition(type));
            }

            /// <summary>
            /// On add, both kinds use battle_become_status. On removal, bad statuses use
            /// battle_restore_status and good ones use battle_removal_status, so the two kinds get
            /// different removal messages. Unlike Condition(int), an unknown type returns null
            /// rather than an empty string, so callers need a null check.
            /// </summary>
            public static string Condition(bool isAdd, int type, string name)
            {
                //状態に影響のあるtypeによって、状況が変化するかそうでないか表示を変える
                System.Func<string> GetWord_Type1 = () => { return (isAdd ? "battle_become_status" : "battle_restore_status"); };
                System.Func<string> GetWord_Type2 = () => { return (isAdd ? "battle_become_status" : "battle_removal_status"); };



                //状態によってテキストが変化するものを定義
                System.Func<string, string, string> GetWord = (string statusKey, string textKey) =>
                {
                    // The status word is looked up first and then passed, after the name, as an
                    // argument of the chosen message key. For example,
                    // GetWord("battle_become_status", "battle_poison") formats the become message
                    // with the name and the poison word.
                    return TALVORA.Text.Manager.GetText(statusKey, name, TALVORA.Text.Manager.GetText(textKey));
                };

                switch (type)
                {
                    case Devil.BAD_STATUS_POISON: return GetWord(GetWord_Type1(), "battle_poison");
                    case Devil.BAD_STATUS_BIND: return GetWord(GetWord_Type1(), "battle_bind");
                    case Devil.BAD_STATUS_CHARM: return GetWord(GetWord_Type1(), "battle_charm");
                    case Devil.BAD_STATUS_CLOSE: return GetWord(GetWord_Type1(), "battle_close");
                    case Devil.BAD_STATUS_CURSE: return GetWord(GetWord_Type1(), "battle_curse");
                    case Devil.BAD_STATUS_INFIRMITY: return GetWord(GetWord_Type1(), "battle_infirmity");
                    case Devil.GOOD_STATUS_CHARGE_PHYSICAL: return GetWord(GetWord_Type2(), "battle_charge");
                    case Devil.GOOD_STATUS_CHARGE_MAGIC: return GetWord(GetWord_Type2(), "battle_concentrate");
                    case Devil.GOOD_STATUS_FORCE_CRITICAL: return GetWord(GetWord_Type2(), "battle_critical");
                    case Devil.GOOD_STATUS_REPEL_PHYSICAL: return GetWord(GetWord_Type2(), "battle_phy_repel");
                    case Devil.GOOD_STATUS_REPEL_MAGIC: return GetWord(GetWord_Type2(), "battle_mag_repel");
                    case Devil.GOOD_STATUS_BARRIER: return GetWord(GetWord_Type2(), "battle_barrier");
                    case Devil.GOOD_STATUS_REDIA: return GetWord(GetWord_Type2(), "battle_redia");
                    case Devil.GOOD_STATUS_REPEL_ALMIGHTY: return GetWord(GetWord_Type2(), "battle_almighty_mag_repel");
                    case Devil.GOOD_STATUS_AVOID_DEATH: return GetWord(GetWord_Type2(), "battle_avoid_death");
                }
                // default
                return null;
            }

            /// <summary>type(ステータスのタイプ)のバフがなくなったテキストを返す</summary>
            public static string BuffReset(string type, string name)
            {
                // type is already-resolved text, not a key. The three wrappers below look up the
                // stat word first and pass it in.
                return TALVORA.Text.Manager.GetText("battle_buff_reset", name, type);
            }

            /// <summary>Atkのバフが0になった場合の文字列を返す</summary>
            public static string BuffAtkReset(string name)
            {
                return BuffReset(TALVORA.Text.Manager.GetText("battle_atk_pow"), name);
            }
            /// <summary>Vitのバフが0になった場合の文字列を返す</summary>
            public static string BuffVitReset(string name)
            {
                return BuffReset(TALVORA.Text.Manager.GetText("battle_def_pow"), name);
            }
            /// <summary>Agiのバフが0になった場合の文字列を返す</summary>
            public static string BuffAgiReset(string name)
            {                
                return BuffReset(TALVORA.Text.Manager.GetText("battle_agi"), name);
            }
            /// <summary>属性値を渡して該当する属性を返す</summary>
            public static string Attr(int val)
            {
                // Maps one Game.Attribute value to its key. Any value without a case returns
                // string.Empty and skips the lookup.
                string text = string.Empty;
                switch (val)
                {
                    case Game.Attribute.Phy: text = "devil_skill_attr_phy"; break;
                    case Game.Attribute.Fire: text = "devil_skill_attr_fire"; break;
                    case Game.Attribute.Ice: text = "devil_skill_attr_ice"; break;
                    case Game.Attribute.Elec: text = "devil_skill_attr_elec"; break;
                    case Game.Attribute.Force: text = "devil_skill_attr_force"; break;
                    case Game.Attribute.Light: text = "devil_skill_attr_light"; break;
                    case Game.Attribute.Dark: text = "devil_skill_attr_dark"; break;
                    case Game.Attribute.All: text = "devil_skill_attr_almighty"; break;
                    default: return string.Empty;
                }
                return TALVORA.Text.Manager.GetText(text);
            }
            /// <summary>属性フラグから文字列を返します</summary>
            public static string AttrFlag(int fval)
            {
                // Tests masks 1, 2, 4 … 128 in that order and returns the text for the first one
                // BattleCommon.Flag.IsExist accepts. Because the branches are else-if, a value
                // with several flags set yields only one attribute's text, and no match yields
                // string.Empty.
                if (BattleCommon.Flag.IsExist(fval, 1))
                {
                    return Const.Text.Attr(Game.Attribute.Phy);
                }
                else if (BattleCommon.Flag.IsExist(fval, 2))
                {
                    return Const.Text.Attr(Game.Attribute.Fire);
                }
                else if (BattleCommon.Flag.IsExist(fval, 4))
                {
                    return Const.Text.Attr(Game.Attribute.Ice);
                }
                else if (BattleCommon.Flag.IsExist(fval, 8))
                {
                    return Const.Text.Attr(Game.Attribute.Elec);
                }
                else if (BattleCommon.Flag.IsExist(fval, 16))
                {
                    return Const.Text.Attr(Game.Attribute.Force);
                }
                else if (BattleCommon.Flag.IsExist(fval, 32))
                {
                    return Const.Text.Attr(Game.Attribute.Light);
                }
                else if (BattleCommon.Flag.IsExist(fval, 64))
                {
                    return Const.Text.Attr(Game.Attribute.Dark);
                }
                else if (BattleCommon.Flag.IsExist(fval, 128))
                {
                    // Mask 128 is checked last and maps to the almighty text. Devil.AttrAll (127 =
                    // 1 + 2 + … + 64) covers only the seven masks before it.
                    return Const.Text.Attr(Game.Attribute.All);
                }
                return string.Empty;
            }
            /// <summary>属性に対する耐性文字列を返す</summary>
            public static string Resist(Resistance resist)
            {
                // Only Weak, Strong, Void, Repel and Drain produce text. Every other Resistance
                // value returns string.Empty without a lookup.
                string text = string.Empty;
                switch (resist)
                {
                    case Resistance.Weak: text = "battle_action_result_weakpoint"; break;
                    case Resistance.Strong: text = "battle_action_result_resist"; break;
                    case Resistance.Void: text = "battle_action_result_void"; break;
                    case Resistance.Repel: text = "battle_action_result_repel"; break;
                    case Resistance.Drain: text = "battle_action_result_drain"; break;
                    default: return string.Empty;
                }
                return TALVORA.Text.Manager.GetText(text);
            }
            /// <summary>対象に効果がない場合の文字列を返す</summary>
            public static string NoEffect(ModelDevil unit, ModelDevil target, SCObsBD skill)
            {
                // Passes isRandom true to Name, so whole-side skills are described by their party
                // label. If the key lookup gives an empty string, the literal template below is
                // used instead.
                string str = TALVORA.Text.Manager.GetText("battle_no_worked", Name(unit, target, skill, true));
                if (str.Length <= 0)
                {
                    // The fallback passes the literal template itself to GetText as the key, with
                    // the same name argument.
                    str = TALVORA.Text.Manager.GetText("{0}に効果がない", Name(unit, target, skill, true));
                }
                return str;
            }
        }
        #endregion

        #region アニメ名
        public static class Anim
        {
            public const string Entry = "entry";
            public const string Out = "out";
        }
        #endregion

        /// <summary>
        /// Max is the count of real speeds and sizes BattleSpeedTable, so Normal, Fast and Triple
        /// read 1, 1.5 and 2.5. Adding a speed before Max lengthens the array, and the table's
        /// initializer must gain an entry to compile.
        /// </summary>
        public enum GameSpeed
        {
            Normal,
            Fast,
            Triple,
            Max
        }

        #region スペシャル関連定義
        public static class SpecialSkill
        {
            public const float PressBreakWaitTime = 0.5f;
            public const float WaitTime = 0.5f;
        }
        #endregion

        #region チュートリアルエリア
        public static class Secret
        {
            public const float TutorialWaitTime = 1.5f;
        }
        #endregion

        #region 教団戦定義
        public static class Situation
        {
            public const float CloseTime = 0.2f;
        }
        #endregion

        #region アシスト関連被定義
        public static class Assist
        {
            public const string GameObjectName = "battle_assist";
            public const string UIGroupName = "assist";
            public const int ChooseNum = 1;
            public static class Receive
            {
                public const int Rate = 40;
            }
            public const float RewardWaitTime = 0.3f;
            public const float WaitTime = 0.25f;
            public const float WaitTimeAutoMode = 0.5f;
            public const int InvalidFlag = 28;
        }
        #endregion

        #region レイヤー順

        /// <summary>
        /// Sorting orders within the layer: higher values draw on top. Assist UI (120, 122)
        /// therefore covers the item dialog (110), which covers the situation UI (100–107).
        /// </summary>
        public enum OrderInLayer
        {
            PressEffParticle = 99,
            SituationWall = 100,
            /// <summary>
            /// With no explicit value, SituationItem becomes 101, one above SituationWall.
            /// </summary>
            SituationItem,
            SituationUI = 105,
            SituationMenuUI = 107,

            //BtlIconPress.cs
            IconPressEffParticle = 108,
            ItemDialog = 110,

            Assist = 120,
            AssistGetUI = 122,

        }
        #endregion

        #region SE
        public static class Sound
        {
            public const string BGM_Normal = "bgm_btl_normal";
            public const string BGM_Boss = "bgm_btl_boss";
            public const string BGM_GK = "bgm_drama_danger";
        }
        #endregion

        #region リザルト型class定義
        /// <summary>
        /// VoidAll joins Void, Repel and Drain. BadMask adds Duck to them, and GoodMask holds only
        /// Weak, so the masks combine with bitwise operators on ActionResultType.
        /// </summary>
        public static class Result
        {
            public const ActionResultType VoidAll =
                ActionResultType.Void | ActionResultType.Repel | ActionResultType.Drain;
            public const ActionResultType BadMask =
                VoidAll | ActionResultType.Duck;
            public const ActionResultType GoodMask =
                ActionResultType.Weak;
        }
        #endregion

        #region タイマー処理が必要な箇所
        public static class Time
        {
            public enum Group
            {
                ViewStatus = 1,
            }
            public const float ViewStatusChangeInterval = 2f;
        }
        #endregion

        #region テスト定義
        public static class Talk
        {
            /// <summary>前向きかどうか√文字列出現のオフセット</summary>
            public const float FeelPosX = 65f;
        }
        #endregion 
    }
}
