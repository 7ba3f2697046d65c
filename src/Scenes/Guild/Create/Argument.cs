/***********************************************************
 * ギルド作成
 ***********************************************************/

using Peltevex.Http.Tutorial;

using Peltevex.Scenes;

namespace Peltevex.Scenes.Guild.Create
{
	/// <summary>
	/// Carries the in-game tutorial data into the guild-creation scene, where Scene.ReceiveArgument
	/// copies it into the model.
	/// </summary>
	public class Argument
	{
		public SCInGameTutorial		igt;

		public Argument(
			SCInGameTutorial		igt )
		{
			this.igt	= igt;
		}
	}
}
