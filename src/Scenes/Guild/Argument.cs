/*
 * Holds in-game tutorial state and a progress string to pass into the guild scene.
 */
using Peltevex.Http.Tutorial;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild
{
	public class Argument
	{
		public string		prg;
		public SCInGameTutorial igt;

		public Argument(SCInGameTutorial igt, string prg)
		{
			this.prg	= prg;
			this.igt	= igt;
		}
	}
}
