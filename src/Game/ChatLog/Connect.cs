/*
 * Declares an empty class with no members or behavior.
 */
namespace Peltevex.Game.ChatLog
{
	public class Connect
	{
	}
}
