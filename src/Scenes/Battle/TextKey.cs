/*
 * Collects string constants that name display-text entries for the battle scene and a few related
 * screens, with each value spelled exactly like its identifier. The class is static and holds no
 * state or lookup logic. Because the members are const, C# copies their values into every
 * referencing assembly at compile time, so changing a value without recompiling dependents leaves
 * them on the old string. Const strings can also serve as switch case labels. Callers that
 * reference a constant get a compile error on a misspelled name, whereas a hand-typed literal
 * would not.
 */
namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// テキスト表示のキー
    /// </summary>
    public static class TextKey
    {
        /// <summary>
        /// 何もなし
        /// </summary>
        public const string game_empty = "game_empty";
        /// <summary>
        /// 与えたダメージ
        /// </summary>
        public const string battle_action_attack = "battle_action_attack";
        /// <summary>
        /// 行動しない
        /// </summary>
        public const string battle_action_pass = "battle_action_pass";
        /// <summary>
        /// HPが足りない
        /// </summary>
        public const string battle_action_short_hp = "battle_action_short_hp";
        /// <summary>
        /// MPが足りない
        /// </summary>
        public const string battle_action_short_mp = "battle_action_short_mp";
        /// <summary>
        /// PVP使用不可
        /// </summary>
        public const string battle_action_short_pvp_disable = "battle_action_short_pvp_disable";
        /// <summary>
        /// 興奮度が一定に到達していない
        /// </summary>
        public const string battle_action_short_arousal_disable = "battle_action_short_arousal_disable";
        /// <summary>
        /// 毒
        /// </summary>
        public const string battle_poison = "battle_poison";
        /// <summary>
        /// 拘束
        /// </summary>
        public const string battle_bind = "battle_bind";
        /// <summary>
        /// 魅了
        /// </summary>
        public const string battle_charm = "battle_charm";
        /// <summary>
        /// 禁止
        /// </summary>
        public const string battle_close = "battle_close";
        /// <summary>
        /// クリティカル率
        /// </summary>
        public const string battle_critical = "battle_critical";
        /// <summary>
        /// 貯める
        /// </summary>
        public const string battle_charge = "battle_charge";
        /// <summary>
        /// 精神集中
        /// </summary>
        public const string battle_concentrate = "battle_concentrate";
        /// <summary>
        /// 攻撃力
        /// </summary>
        public const string battle_atk_pow = "battle_atk_pow";
        /// <summary>
        /// 防御力
        /// </summary>
        public const string battle_def_pow = "battle_def_pow";
        /// <summary>
        /// 身代わり
        /// </summary>
        public const string battle_avoid_death = "battle_avoid_death";
        /// <summary>
        /// 敏捷
        /// </summary>
        public const string battle_agi = "battle_agi";
        /// <summary>
        /// 状態になります
        /// </summary>
        public const string battle_be_status = "battle_be_status";
        /// <summary>
        /// 状態になりました
        /// </summary>
        public const string battle_become_status = "battle_become_status";
        /// <summary>
        /// 上昇します
        /// </summary>
        public const string battle_go_up = "battle_go_up";
        /// <summary>
        /// 下降します
        /// </summary>
        public const string battle_go_down = "battle_go_down";
        /// <summary>
        /// 上昇しなくなります
        /// </summary>
        public const string battle_go_up_while = "battle_go_up_while";
        /// <summary>
        /// 復活
        /// </summary>
        public const string battle_restore_status = "battle_restore_status";
        /// <summary>
        /// 味方
        /// </summary>
        public const string battle_part_party = "battle_part_party";
        /// <summary>
        /// 相手
        /// </summary>
        public const string battle_opp_party = "battle_opp_party";
        /// <summary>
        /// デカジャ状態
        /// </summary>
        public const string battle_dekaja = "battle_dekaja";
        /// <summary>
        /// デクンダ状態
        /// </summary>
        public const string battle_dekunda = "battle_dekunda";
        /// <summary>
        /// 呪い
        /// </summary>
        public const string battle_curse = "battle_curse";
        /// <summary>
        /// 衰弱
        /// </summary>
        public const string battle_infirmity = "battle_infirmity";
        /// <summary>
        /// 障壁
        /// </summary>
        public const string battle_barrier = "battle_barrier";
        /// <summary>
        /// レディア状態
        /// </summary>
        public const string battle_redia = "battle_redia";
        /// <summary>
        /// 一時強化解除
        /// </summary>
        public const string battle_buff_reset = "battle_buff_reset";
        //消費HP
        public const string skill_consume_hp = "skill_consume_hp";
        /// <summary>
        /// Companion of skill_consume_hp above; its value likewise equals its name, so a lookup by
        /// this key only matches an entry spelled exactly this way.
        /// </summary>
        public const string skill_consume_mp = "skill_consume_mp";

        //反射
        public const string battle_repel_damage = "battle_repel_damage";
        //拘束で技が出せない
        public const string battle_condition_binded = "battle_condition_binded";
        //魅了で技が出せない
        public const string battle_condition_charmed = "battle_condition_charmed";
        // 禁止で技が出せない
        public const string battle_condition_closed = "battle_condition_closed";

        //一時的に攻撃力上昇（炎熱）
        public const string battle_buff_atk = "battle_buff_atk";
        //一時的に攻撃力下降（渇き）
        public const string battle_debuff_atk = "battle_debuff_atk";
        //強化済みなので強化は効かない
        public const string battle_buff_no_effect = "battle_buff_no_effect";

        /// <summary>
        /// The three turn keys share the battle_turn_ prefix and differ only in the last word; each
        /// is a separate literal, so another variant needs a new constant here rather than a
        /// computed suffix.
        /// </summary>
        public const string battle_turn_player = "battle_turn_player";
        public const string battle_turn_enemy = "battle_turn_enemy";
        public const string battle_turn_coop = "battle_turn_coop";

        // 先手っぽい表示
        public const string battle_antecedent_p = "battle_antecedent_p";
        /// <summary>
        /// Counterpart of battle_antecedent_p above; the two differ only in the final letter, so
        /// swapping one for the other still compiles.
        /// </summary>
        public const string battle_antecedent_e = "battle_antecedent_e";

        /// <summary>
        /// Stands apart from any group; like every key here, its value is identical to its
        /// identifier.
        /// </summary>
        public const string battle_start = "battle_start";

        //攻撃を受けた反応
        public const string battle_pressturn_msg_critical = "battle_pressturn_msg_critical";    // クリティカル
        /// <summary>
        /// Several press-turn keys have near-namesakes among the battle_action_result_ keys below
        /// (critical, void, repel, miss), yet the strings differ, so text stored under one does not
        /// cover the other.
        /// </summary>
        public const string battle_pressturn_msg_weak = "battle_pressturn_msg_weak";        // 弱点
        public const string battle_pressturn_msg_void = "battle_pressturn_msg_void";        // 無効
        public const string battle_pressturn_msg_repel = "battle_pressturn_msg_repel";       // 反射
        public const string battle_pressturn_msg_absorp = "battle_pressturn_msg_absorp";     // 吸収
        public const string battle_pressturn_msg_miss = "battle_pressturn_msg_miss";        // 外れ
        public const string battle_pressturn_msg_plus = "battle_pressturn_msg_plus";        // プラス表示
        public const string battle_pressturn_msg_minus = "battle_pressturn_msg_minus";       // マイナス表示

        /// <summary>
        /// The two rescue message keys are numbered from 0 rather than named; the digit is part of
        /// the string, so a matching text entry must end in the same digit.
        /// </summary>
        public const string battle_rescue_msg0 = "battle_rescue_msg0";
        public const string battle_rescue_msg1 = "battle_rescue_msg1";
        public const string battle_rescue_reward = "battle_rescue_reward";
        public const string battle_result_level_txt = "battle_result_level_txt";

        /// <summary>
        /// The assist and support keys share prefixes but are declared one by one; nothing here
        /// enumerates them, so code that needs all of them must name each constant.
        /// </summary>
        public const string battle_assist_yell = "battle_assist_yell";
        public const string battle_assist_fame = "battle_assist_fame";
        public const string battle_assist_get = "battle_assist_get";
        public const string battle_support_msg0 = "battle_support_msg0";
        public const string battle_support_thank = "battle_support_thank";
        /// <summary>
        /// Of the seven result keys, only weakpoint, drain, void, repel and critical also have a
        /// _sub variant; miss and resist have none, so a sub text for them would need a new
        /// constant.
        /// </summary>
        public const string battle_action_result_weakpoint = "battle_action_result_weakpoint";
        public const string battle_action_result_drain = "battle_action_result_drain";
        public const string battle_action_result_void = "battle_action_result_void";
        public const string battle_action_result_repel = "battle_action_result_repel";
        public const string battle_action_result_critical = "battle_action_result_critical";
        public const string battle_action_result_critical_sub = "battle_action_result_critical_sub";
        public const string battle_action_result_miss = "battle_action_result_miss";
        public const string battle_action_result_resist = "battle_action_result_resist";
        public const string battle_action_result_weakpoint_sub = "battle_action_result_weakpoint_sub";
        public const string battle_action_result_drain_sub = "battle_action_result_drain_sub";
        public const string battle_action_result_void_sub = "battle_action_result_void_sub";
        public const string battle_action_result_repel_sub = "battle_action_result_repel_sub";
        /// <summary>
        /// Opening and closing the menu use two distinct keys rather than one key plus a state
        /// value.
        /// </summary>
        public const string battle_menu_open = "battle_menu_open";
        public const string battle_menu_close = "battle_menu_close";

        /// <summary>
        /// The drama_ keys break from the battle_ prefix used by most of this class, but they are
        /// still plain constants with no behaviour attached.
        /// </summary>
        public const string drama_log = "drama_log";
        public const string drama_auto = "drama_auto";
        public const string drama_skip = "drama_skip";
        /// <summary>
        /// Declaration order among these single-word keys has no runtime effect; constants are
        /// referenced by name, so reordering them changes nothing.
        /// </summary>
        public const string battle_change = "battle_change";
        public const string battle_item = "battle_item";
        public const string battle_talk = "battle_talk";
        public const string battle_situation = "battle_situation";
        public const string battle_withdraw = "battle_withdraw";
        /// <summary>
        /// battle_command_attack and battle_command_pass are spelled differently from
        /// battle_action_attack and battle_action_pass above, so each pair is its own key and
        /// resolves independently.
        /// </summary>
        public const string battle_command_attack = "battle_command_attack";
        public const string battle_command_pass = "battle_command_pass";
        public const string battle_win = "battle_win";
        public const string battle_lose = "battle_lose";
        public const string battle_dungeon_boss = "battle_dungeon_boss";
        public const string battle_dungeon_social = "battle_dungeon_social";
        //解除
        public const string battle_removal_status = "battle_removal_status";
        //物理反射
        public const string battle_phy_repel = "battle_phy_repel";
        //魔法反射
        public const string battle_mag_repel = "battle_mag_repel";
        /// <summary>
        /// battle_not_enough_mp and battle_not_enough_hp sit beside the earlier
        /// battle_action_short_mp and battle_action_short_hp; the strings differ, so each pair
        /// needs its own text entries.
        /// </summary>
        public const string battle_not_enough_mp = "battle_not_enough_mp";
        public const string battle_not_enough_hp = "battle_not_enough_hp";
        // pvp使用不可
        public const string battle_skill_pvp_disable = "battle_skill_pvp_disable";

        //ゲームオーバー
        public const string battle_game_over_main_text = "battle_game_over_main_text";
        /// <summary>
        /// Follows battle_game_over_main_text under the same game-over comment; the title and the
        /// main text are separate keys.
        /// </summary>
        public const string battle_game_over_advice_title = "battle_game_over_advice_title";

        // 【UI】Lv
        public const string battle_lv_prefix = "battle_lv_prefix";
        // 【UI】Hp
        public const string battle_hp = "battle_hp";
        // 【UI】Mp
        public const string battle_mp = "battle_mp";
        // 【UI】パッシブ
        public const string battle_skill_passive = "battle_skill_passive";
        // 【UI】使用可能なスキルがない
        public const string battle_skill_empty = "battle_skill_empty";
    }
}
