/*
 * Declares the battle code's names for summoner skills. One enum takes its member numbers directly
 * from the server's game constants. A second enum says when a skill is shown. A static class holds
 * single-bit attribute flags. The alias on this line lets each enum member name its server
 * constant, so the client's numbers follow the server's without repeating literals. None of these
 * types hold state or depend on call order.
 */
using ServerGame = Peltevex.Server.Define.Game;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// 召喚士スキルの種類(SummonerSkill.SCObsBD.type)。サーバーの SUMMONER_SKILL_TYPE_* と同じ番号
    /// </summary>
    public enum SummonerSkillInfo
    {
        /// <summary>
        /// The numeric values are defined outside this file, so an int received as a skill type is
        /// turned into this enum with a plain cast. A number that matches no member still casts
        /// without error, so a switch over this enum reaches its default branch for unknown types.
        /// </summary>
        UseItemPressturnHalf = ServerGame.SUMMONER_SKILL_TYPE_ITEM_USE_ICON_COST_HALF,
        MPCostCut = ServerGame.SUMMONER_SKILL_TYPE_SKILL_USE_NO_MP,
        STATUS_ABN_DAMAGE = ServerGame.SUMMONER_SKILL_TYPE_BIND_DAMAGE_UP,
        FirstSteal = ServerGame.SUMMONER_SKILL_TYPE_WAVE_START_FIRST_ROB,
        WaveMoveHeal = ServerGame.SUMMONER_SKILL_TYPE_WAVE_HP_PERCENT_RECOVER,
        WaveMoveHealMP = ServerGame.SUMMONER_SKILL_TYPE_WAVE_MP_RECOVER,
        AssistBoost = ServerGame.SUMMONER_SKILL_TYPE_ASSIST_EFFECT_UP,
        MemberDeadBoost = ServerGame.SUMMONER_SKILL_TYPE_DEAD_DAMAGE_UP,
        KillBoost = ServerGame.SUMMONER_SKILL_TYPE_ENEMIES_KILLED_DAMAGE_UP,
        AttrPhysicalBoost = ServerGame.SUMMONER_SKILL_TYPE_PHYSICAL_DAMAGE_UP,
        AttrFireBoost = ServerGame.SUMMONER_SKILL_TYPE_FIRE_DAMAGE_UP,
        AttrIceBoost = ServerGame.SUMMONER_SKILL_TYPE_ICE_DAMAGE_UP,
        AttrElecBoost = ServerGame.SUMMONER_SKILL_TYPE_ELECTRIC_DAMAGE_UP,
        AttrForceBoost = ServerGame.SUMMONER_SKILL_TYPE_FORCE_DAMAGE_UP,
        AttrGunBoost = ServerGame.SUMMONER_SKILL_TYPE_LIGHT_DAMAGE_UP,
        AttrCurseBoost = ServerGame.SUMMONER_SKILL_TYPE_DARK_DAMAGE_UP,
        AttrAlmightyBoost = ServerGame.SUMMONER_SKILL_TYPE_ALL_DAMAGE_UP,
        PoisonRateUp = ServerGame.SUMMONER_SKILL_TYPE_POISON_DAMAGE_UP,
        HealPlus = ServerGame.SUMMONER_SKILL_TYPE_HEAL_UP,
        PassPressCost = ServerGame.SUMMONER_SKILL_TYPE_PASS_ICON_COST_NONE,
        ConditionPoisonExt = ServerGame.SUMMONER_SKILL_TYPE_CLOSE_RECOVER_DOWN,
        PhysicalRateUp = ServerGame.SUMMONER_SKILL_TYPE_CHARGE_PHYSICAL_DAMAGE_UP,
        MagicRateUp = ServerGame.SUMMONER_SKILL_TYPE_CHARGE_MAGIC_DAMAGE_UP,
        CounterRateUp = ServerGame.SUMMONER_SKILL_TYPE_COUNTER_ATTACK_DAMAGE_UP,
        RefrectRateUp = ServerGame.SUMMONER_SKILL_TYPE_REPEL_DAMAGE_UP,
        DrainRateUp = ServerGame.SUMMONER_SKILL_TYPE_DRAIN_RECOVER_UP,
        WeakPointDamageCut = ServerGame.SUMMONER_SKILL_TYPE_AFTER_ATTACK_WEAK_POINT_DAMAGED_CUT,
        CriticalRateUp = ServerGame.SUMMONER_SKILL_TYPE_FIRST_FORCE_CRITICAL_UP,
        DevilMaxHpFixedResurrection = ServerGame.SUMMONER_SKILL_TYPE_LAST_ONE_FIGHTING_SPIRIT,
        IncreaseBadConditionResistance = ServerGame.SUMMONER_SKILL_TYPE_BAD_STATUS_RESIST,
        DeathAvoid = ServerGame.SUMMONER_SKILL_TYPE_AVOID_DEATH,
        MPCostDown = ServerGame.SUMMONER_SKILL_TYPE_GATE_DUNGEON_LIGHTEN_MP,
        ExtBuff = ServerGame.SUMMONER_SKILL_TYPE_BUFF_ATTACK_EXTENSION,
        ExtDebuff = ServerGame.SUMMONER_SKILL_TYPE_DEBUFF_ATTACK_EXTENSION,
        ExtDefUp = ServerGame.SUMMONER_SKILL_TYPE_BUFF_DEFENSE_EXTENSION,
        ExtDefDown = ServerGame.SUMMONER_SKILL_TYPE_DEBUFF_DEFENSE_EXTENSION,
        ExtPresUp = ServerGame.SUMMONER_SKILL_TYPE_BUFF_AGILITY_EXTENSION,
        ExtPresDown = ServerGame.SUMMONER_SKILL_TYPE_DEBUFF_AGILITY_EXTENSION,
        SupportSkillRateUp = ServerGame.SUMMONER_SKILL_TYPE_SUPPORT_RATE_UP,
        KeepSafeWord = ServerGame.SUMMONER_SKILL_TYPE_TALK_SAFETY_FAIL,
        RandomMinUp = ServerGame.SUMMONER_SKILL_TYPE_RANDOM_MIN_UP,
        CurseDamageUp = ServerGame.SUMMONER_SKILL_TYPE_CURSE_EFFECT_UP,
        PressUpWithNA = ServerGame.SUMMONER_SKILL_TYPE_PRESS_UP_DEAD_NUM,
        CounterRateUpB = ServerGame.SUMMONER_SKILL_TYPE_COUNTER_ATTACK_RATE_UP,
        HealMPCostCut = ServerGame.SUMMONER_SKILL_TYPE_MP_FREE,
        HelperUniteAttackUp = ServerGame.SUMMONER_SKILL_TYPE_SUPPORT_GIVEN_DAMAGES_UP,
        PressturnOneCut = ServerGame.SUMMONER_SKILL_TYPE_WEAK_POINT_ICON_COST_NONE,
        PressturnOneCost = ServerGame.SUMMONER_SKILL_TYPE_ICON_COST_CONTROL,
        MahjongBoost = ServerGame.SUMMONER_SKILL_TYPE_CHARM_DAMAGE_UP,
        /// <summary>
        /// Each initializer must be a compile-time constant of an integral type. If two members are
        /// given constants with the same value, they become two names for one number.
        /// </summary>
        CutSkillDefSubtract = ServerGame.SUMMONER_SKILL_TYPE_PENETRATE_DAMAGE_UP,
    }

    /// <summary>
    /// 召喚士スキルの表示方法(disp_type)
    /// </summary>
    public enum SummonerSkillDispType
    {
        /// <summary>
        /// Zero is the default value of this enum, so an unset or missing display type reads as
        /// None.
        /// </summary>
        None = 0,
        /// <summary>発動した時に表示する</summary>
        OnlyDisplay = 1,
        /// <summary>バトル開始時に表示する</summary>
        BattleStart = 2,
    }

    /// <summary>
    /// 召喚士の属性ダメージ増で見る属性。スキルの attr と同じビット
    /// </summary>
    public static class BusterId
    {
        /// <summary>
        /// Each constant is a distinct power of two, so several attributes can be combined with
        /// bitwise OR and tested with AND. For example, an attr of 6 is Fire | Ice, and (6 &amp;
        /// Ice) != 0 is true while (6 &amp; Thunder) is 0.
        /// </summary>
        public const int Physical = 1;
        public const int Fire = 2;
        public const int Ice = 4;
        public const int Thunder = 8;
        public const int Force = 16;
        public const int Gunn = 32;
        public const int Curse = 64;
        /// <summary>
        /// This is the highest bit. All eight flags together sum to 255, so any combination fits in
        /// one byte.
        /// </summary>
        public const int Almighty = 128;
    }
}
