/*
 * Battle command kinds numbered from zero, so default(CommandType) is None.
 */
namespace Peltevex.Game.Battle
{
	public enum CommandType
	{
		  None
		, Attack
		, Pass
		, Skill
		, Change
		, NotEnough
		, ItemUse
	}
}
