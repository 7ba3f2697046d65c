/*
 * Byte codes for skill animation kinds: None is 0, and Physics, Magic and Breath are 1 to 3.
 */
namespace Peltevex.Game.Battle
{
	/// <summary>
	/// スキルアニメーション種別定義
	/// </summary>
	public static class SkillAnimation
	{
		  public const byte None	= 0
		, Physics					= 1
		, Magic						= 2
		, Breath					= 3;
	}
}
