/***********************************************************
 * Guild.JoinList
 ***********************************************************/

using Peltevex.Game.Guild.List;

namespace Peltevex.Scenes.Guild.JoinList
{
	/// <summary>
	/// Adds nothing to the shared guild list model; guilds, Remove and RemoveAll all come from the
	/// base class.
	/// </summary>
	public class Model : Peltevex.Game.Guild.List.Model
	{
		public Model()
		{
		}
	}
}
