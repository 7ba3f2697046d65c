/***********************************************************
 * Guild.JoinList
 ***********************************************************/

namespace Peltevex.Scenes.Guild.JoinList
{
	/// <summary>
	/// Empty result handed back by Scene.OnNextScene when going back.
	/// </summary>
	public class Result
	{
	}
}
