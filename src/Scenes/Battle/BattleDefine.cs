/*
 * Gathers the battle scene's numeric constants. Most values are aliases of Game.Battle.Type,
 * Server.Define.Game or Const, so the numbers on the client match those the server sends. A few
 * are literal client-only numbers: MULTI_BOSS, the dungeon tutorial steps, the BitFlag masks,
 * Flash and EnableStatus. Nested static classes and enums group the values under paths such as
 * EnumBattle.BattleType or AiController.TargetType.
 */
using ServerGame = Peltevex.Server.Define.Game;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// 戦闘種類(Model.BattleType)。QUEST〜TUTORIAL は Scene が Model.initialize に渡す Game.Battle.Type の番号、
    /// それ以外はサーバーの BATTLE_TYPE_* (battle_type) と同じ番号。複数ボスはクライアントだけの種類
    /// </summary>
    public static class BATTLE_TYPE
    {
        /// <summary>
        /// QUEST through TUTORIAL come from Game.Battle.Type and SECRET from the server
        /// definitions; MULTI_BOSS is a literal 101.
        /// </summary>
        public const int QUEST = Game.Battle.Type.Quest;
        public const int GATE_DUNGEON = Game.Battle.Type.Dungeon;
        public const int PVP = Game.Battle.Type.Pvp;
        public const int TUTORIAL = Game.Battle.Type.Tutorial;
        public const int SECRET = ServerGame.BATTLE_TYPE_SECRET;
        public const int MULTI_BOSS = 101;
    }

    /// <summary>
    /// Model の判定で使う種類。番号は BATTLE_TYPE と同じ
    /// </summary>
    public static class EnumBattle
    {
        public enum BattleType
        {
            /// <summary>
            /// Members reuse BATTLE_TYPE numbers, so (int)TYPE_PVP equals BATTLE_TYPE.PVP.
            /// </summary>
            TYPE_BATTLE = BATTLE_TYPE.QUEST,
            TYPE_PVP = BATTLE_TYPE.PVP,
            TYPE_DUNGEON = BATTLE_TYPE.GATE_DUNGEON,
            TYPE_TUTORIAL = BATTLE_TYPE.TUTORIAL,
        }

        public enum EnumObsCostType
        {
            /// <summary>
            /// The _HELF members hold the server's percent cost types; the other two hold the flat
            /// MP and HP types.
            /// </summary>
            COSTTYPE_MP = ServerGame.SKILL_COST_TYPE_MP,
            COSTTYPE_HP = ServerGame.SKILL_COST_TYPE_HP,
            COSTTYPE_MP_HELF = ServerGame.SKILL_COST_TYPE_MP_PERCENT,
            COSTTYPE_HP_HELF = ServerGame.SKILL_COST_TYPE_HP_PERCENT,
        }

        public enum EnumObsEffectTarget
        {
            /// <summary>自分だけが対象(他人の悪魔からは使えない)</summary>
            EFFTGT_CHANGE_GROUP = ServerGame.TARGET_TYPE_OWN,
        }
    }

    public static class EnumQuest
    {
        public static class QuestBattle
        {
            public enum BattleType
            {
                /// <summary>
                /// Holds the server's BATTLE_TYPE_SECRET number, reached through
                /// BATTLE_TYPE.SECRET.
                /// </summary>
                SECRET_DUNGEON = BATTLE_TYPE.SECRET,
            }
        }
    }

    /// <summary>
    /// ダンジョンのチュートリアル種類(Model.DungeonTutorialType)
    /// </summary>
    public enum DungeonTutorialType
    {
        /// <summary>
        /// Plain numbers; None is 0, so a default-initialised field reads as no tutorial.
        /// </summary>
        None = 0,
        Gd01 = 1,
        Gd02 = 2,
        AutoMove = 3,
        Diary = 4,
    }

    public static class EnumDungeon
    {
        public enum GateTutorialType
        {
            /// <summary>
            /// Holds the same number as DungeonTutorialType.None, so the two match after an int
            /// cast.
            /// </summary>
            NO_TUTORIAL = DungeonTutorialType.None,
        }
    }

    /// <summary>
    /// 敵AIの狙い方(SCDevilEnemy.tgt_type)。サーバーの AI_TARGET_TYPE_*
    /// </summary>
    public static class AiController
    {
        public static class TargetType
        {
            /// <summary>
            /// Plain int constants rather than enum members, so they compare with an int such as
            /// ModelDevil.TargetType without a cast.
            /// </summary>
            public const int Random = ServerGame.AI_TARGET_TYPE_RANDOM;
            public const int Weak = ServerGame.AI_TARGET_TYPE_WEEKNESS;
            public const int HP = ServerGame.AI_TARGET_TYPE_HP_LOWER;
        }
    }

    /// <summary>
    /// 敵AIのスキル条件(AI_SKILL_STATE_*)と優先度(AI_SKILL_PRIORITY_*)
    /// </summary>
    public enum LimitCondition
    {
        /// <summary>
        /// Values come from server HP-threshold, turn, bad-status, member-death and priority codes,
        /// while the names keep client terms. Read the assigned constant rather than the name, e.g.
        /// TurnGreater_Per80 holds AI_SKILL_STATE_HP_80_OR_LESS.
        /// </summary>
        None = ServerGame.AI_SKILL_STATE_NONE,
        TurnLess_Per100 = ServerGame.AI_SKILL_STATE_HP_100,
        TurnGreater_Per100 = ServerGame.AI_SKILL_STATE_HP_100_UNDER,
        TurnGreater_Per80 = ServerGame.AI_SKILL_STATE_HP_80_OR_LESS,
        TurnGreater_Per60 = ServerGame.AI_SKILL_STATE_HP_60_OR_LESS,
        TurnGreater_Per40 = ServerGame.AI_SKILL_STATE_HP_40_OR_LESS,
        CommandTurnGreater1 = ServerGame.AI_SKILL_STATE_BATTLE_START,
        CommandTurnFirst = ServerGame.AI_SKILL_STATE_TURN_START,
        EnemyPoison = ServerGame.AI_SKILL_STATE_BAD_STATUS_POISON,
        EnemyCharm = ServerGame.AI_SKILL_STATE_BAD_STATUS_CHARM,
        EnemyBind = ServerGame.AI_SKILL_STATE_BAD_STATUS_BIND,
        EnemyClose = ServerGame.AI_SKILL_STATE_BAD_STATUS_CLOSE,
        SameNaka = ServerGame.AI_SKILL_STATE_MEMBER_DEAD,
        CommandTurnGreater2 = ServerGame.AI_SKILL_STATE_TURN_2_START,
        CommandTurnGreater3 = ServerGame.AI_SKILL_STATE_TURN_3_START,
        CommandTurnGreater4 = ServerGame.AI_SKILL_STATE_TURN_4_START,
        ExcMustUse = ServerGame.AI_SKILL_PRIORITY_MUST,
        ExcUseNum1 = ServerGame.AI_SKILL_PRIORITY_2_TIMES,
        ExcUseNum3 = ServerGame.AI_SKILL_PRIORITY_3_TIMES,
        ExcUseNum5 = ServerGame.AI_SKILL_PRIORITY_5_TIMES,
        /// <summary>条件・優先度どちらでもない(無視する)</summary>
        Flash = 16,
    }

    /// <summary>
    /// スキルのコスト種類(cost_type)。サーバーの SKILL_COST_TYPE_*
    /// </summary>
    public enum LimitCostType
    {
        /// <summary>
        /// The PerMille members hold the server's percent cost types; EnableStatus is a literal 5
        /// not taken from the server.
        /// </summary>
        NoUse = ServerGame.SKILL_COST_TYPE_NONE,
        ConsumeMP = ServerGame.SKILL_COST_TYPE_MP,
        DecreaseHP = ServerGame.SKILL_COST_TYPE_HP,
        ConsumeMPPerMille = ServerGame.SKILL_COST_TYPE_MP_PERCENT,
        DecreaseHPPerMille = ServerGame.SKILL_COST_TYPE_HP_PERCENT,
        EnableStatus = 5,
    }

    /// <summary>
    /// パッシブの other の種類(PASSIVE_SKILL_OTHER_*)のうち反撃
    /// </summary>
    public enum Passive2
    {
        /// <summary>反撃する確率</summary>
        Num = ServerGame.PASSIVE_SKILL_OTHER_COUNTER,
        /// <summary>反撃の威力</summary>
        Rate = ServerGame.PASSIVE_SKILL_OTHER_COUNTER_POWER,
    }

    /// <summary>
    /// アクティブの other の種類(ACTIVE_SKILL_OTHER_*)
    /// </summary>
    public static class OtherEffects
    {
        public enum EFFECT
        {
            /// <summary>
            /// Compare by value: each member holds an ACTIVE_SKILL_OTHER_* number, with CONCENTRATE
            /// holding the DRAIN_HP one.
            /// </summary>
            CONCENTRATE = ServerGame.ACTIVE_SKILL_OTHER_DRAIN_HP,
            DRAIN_MP = ServerGame.ACTIVE_SKILL_OTHER_DRAIN_MP,
            DECIDE_DEATH_TYPE = ServerGame.ACTIVE_SKILL_OTHER_DEATH,
        }
    }

    /// <summary>
    /// このゲームのスキルデータには無い状態。判定は常に掛かっていない扱いになる
    /// </summary>
    public static class Conditions
    {
        public enum Type
        {
            /// <summary>
            /// Values come from Const.CONDITION, the numbering ModelDevil also uses for sleep and
            /// always-critical.
            /// </summary>
            Confusion = Const.CONDITION.CONFUSION,
            Petrification = Const.CONDITION.PETRIFICATION,
            Dizziness = Const.CONDITION.DIZZINESS,
        }
    }

    /// <summary>
    /// 状態ID の分類
    /// </summary>
    public static class ConditionID
    {
        public enum General
        {
            /// <summary>
            /// Holds Const.CONDITION.SLEEP, the number ModelDevil.getConditionFlags checks for its
            /// sleep flag.
            /// </summary>
            Sleep = Const.CONDITION.SLEEP,
        }
    }

    /// <summary>
    /// Control.flags_ (BitVector32) のマスク。BtnSkipPress は画面タップ (FLAG_START_TOUCH) と同じビット、ExcactionConnect は次ウェーブ受信 (FlagNextBattleReceived) と同じビット
    /// </summary>
    public enum BitFlag
    {
        /// <summary>
        /// Each mask is a single bit (2, 4, 16), so masks combine with | and can be tested on their
        /// own.
        /// </summary>
        BtnSkipPress = 2,
        DisableWipe = 4,
        ExcactionConnect = 16,
    }
}
