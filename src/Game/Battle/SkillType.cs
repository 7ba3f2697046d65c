namespace Peltevex.Game.Battle
{
	public static class SkillType
	{
		  /// <summary>
		  /// 0 means None and 1 to 4 are the skill kinds, all stored as bytes.
		  /// </summary>
		  public const byte	None     = 0
		, Damage	= 1	// 攻撃
		, Heal		= 2	// 回復
		, Buff		= 3	// 味方補助
		, Debuff	= 4;	// 敵弱体
	}
}
