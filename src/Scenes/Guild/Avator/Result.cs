/*
 * Returned to the previous scene after an avator is set: the chosen devil id, the tutorial state
 * and the next progress string.
 */
using Peltevex.Http.Tutorial;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Avator
{
	public class Result
	{
		public int              id;
		public SCInGameTutorial igt;
		public string		prg;
	}
}
