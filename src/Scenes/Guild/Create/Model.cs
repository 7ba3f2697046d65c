/***********************************************************
 * ギルド作成
 ***********************************************************/

using Peltevex.Game.Guild.List;
using Peltevex.Http.Tutorial;



namespace Peltevex.Scenes.Guild.Create
{
	/// <summary>
	/// Holds only the tutorial data that Scene.ReceiveArgument copies in from Argument.
	/// </summary>
	public class Model
	{
		public SCInGameTutorial		igt;
	}
}
