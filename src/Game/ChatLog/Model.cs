/*
 * Declares an empty class with no members or behavior.
 */
using TALVORA.Http;
using TALVORA.uGUI;
using Peltevex.Sys.Chat;

namespace Peltevex.Game.ChatLog
{
	public class Model
	{
	}
}
