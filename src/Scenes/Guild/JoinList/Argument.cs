/***********************************************************
 * Guild.JoinList
 ***********************************************************/

using Peltevex.Http.Guild;

using Peltevex.Scenes;

namespace Peltevex.Scenes.Guild.JoinList
{
	/// <summary>
	/// Passes the guilds the player has applied to; Scene.ReceiveArgument stores them as
	/// model_.guilds.
	/// </summary>
	public class Argument
	{
		public SCGuildData[]			joins;

		public Argument(
			SCGuildData[]			joins )
		{
			this.joins	= joins;
		}
	}
}
