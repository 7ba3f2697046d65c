/*
 * Passes the currently set avator id, the candidate id list and tutorial state into the avator
 * selection scene, which hands them to Model.Initialize.
 */
using Peltevex.Http.Tutorial;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Avator
{
	public class Argument
	{
		public int              avator;
		public int[]            avatorList;
		public SCInGameTutorial igt;

		public Argument(int avator, int[] avatorList, SCInGameTutorial igt)
		{
			this.avator	    = avator;
			this.avatorList	    = avatorList;
			this.igt	    = igt;
		}
	}
}
