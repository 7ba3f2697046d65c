using System;

namespace Peltevex.Game.Battle
{
	[Flags]
	public enum ActionResultType
	{
		  /// <summary>
		  /// One bit per outcome, so one action can report several; Damage|Critical|Weak is 0x000E.
		  /// Resurrect needs more than 16 bits.
		  /// </summary>
		  None			= 0x0000


		, Pass			= 0x0001	// パス
		, Damage		= 0x0002	// ダメージ
		, Critical		= 0x0004	// クリティカルヒット
		, Weak			= 0x0008	// 弱点属性でのダメージ
		, Strong		= 0x0010	// 得意属性でのダメージ
		, Void			= 0x0020	// 無効属性でのダメージ
		, Repel			= 0x0040	// 反転属性でのダメージ
		, Drain			= 0x0080	// 吸収属性でのダメージ
		, Duck			= 0x0100	// 攻撃回避
		, Restore		= 0x0200	// 回復
		, Buff			= 0x0400	// バフ

		, Death			= 0x0800	// 死亡
		, DrainHP		= 0x1000	// HPを吸収
		, DrainMP		= 0x2000	// MPを吸収

		, EscapeDeath	= 0x4000	// 死亡耐性が発動した場合
		, DamageMP		= 0x8000	// MPダメージが発生した
		, Resurrect		= 0x10000	// 復活
	}
}
