using Define = Peltevex.Server.Define.Game;

namespace Peltevex.Game.Devil
{
	/// <summary>
	/// スキル表示で使う値の意味. サーバーのSKILL_TYPE_*, SKILL_COST_TYPE_*, TARGET_TYPE_*に合わせる.
	/// </summary>
	public static class Forms
	{
		// アクティブスキルタイプ(SCActive.type)
		public enum SkillActiveType
		{
			NONE		= Define.SKILL_TYPE_NONE,			// パッシブ
			DAMAGE		= Define.SKILL_TYPE_DAMAGE,			// ダメージ
			RECOVERY	= Define.SKILL_TYPE_HEAL,			// 回復
			BUFF		= Define.SKILL_TYPE_BUFF,			// 強化
			CURING		= Define.SKILL_TYPE_GOOD_STATUS,	// 状態回復
		}

		// 属性(SCActive.attr)
		public enum SkillActiveAttr
		{
			/// <summary>
			/// Only NONE is named; other attribute values still pass through as unnamed enum
			/// values.
			/// </summary>
			NONE		= Define.ATTRIBUTE_NONE,
		}

		// 消費タイプ(SCActive.cost_type)
		public enum SkillActiveCostType
		{
			/// <summary>
			/// Same server values as LimitCostType and EnumObsCostType, so all three change
			/// together.
			/// </summary>
			NONE		= Define.SKILL_COST_TYPE_NONE,
			MP_VALUE	= Define.SKILL_COST_TYPE_MP,
			HP_VALUE	= Define.SKILL_COST_TYPE_HP,
			/// <summary>
			/// These two are percentage costs; the MP and HP ones above are flat amounts.
			/// </summary>
			MP_PARCENT	= Define.SKILL_COST_TYPE_MP_PERCENT,
			HP_PARCENT	= Define.SKILL_COST_TYPE_HP_PERCENT,
		}

		// 対象(SCActive.target)
		public enum SkillActiveTarget
		{
			ENEMY_ALL		= Define.TARGET_TYPE_ENEMY_ALL,
			ENEMY_RANDOM	= Define.TARGET_TYPE_ENEMY_RANDOM,
			FRIEND_SINGLE	= Define.TARGET_TYPE_PARTY_SINGLE,
			FRIEND_ALL		= Define.TARGET_TYPE_PARTY_ALL,
			FRIEND_RANDOM	= Define.TARGET_TYPE_PARTY_RANDOM,
			SELF			= Define.TARGET_TYPE_ENEMY_SINGLE,	// 単体. スキル詳細と同じく0と3が単体
		}
	}
}
