/***********************************************************
 * Guild.LeaderSet
 ***********************************************************/

using System;

using TALVORA.Http;

using Peltevex.Game.Guild;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.LeaderSet
{
	/// <summary>
	/// Sends the request that names a new guild leader by guild id and user id.
	/// </summary>
	public class Connect
	{
		public Connect()
		{
		}

		// ギルマス選出
		public void RequestLeaderset(
			int				guildId,
			int				userId,
			Action<GuildLeaderSetResponse> callback )
		{
			var		request		= GuildLeaderSetRequest.Create( guildId, userId );
			Peltevex.Game.Guild.Connect.Request( request, (res_, res_code, error_msg)=>
			{
				// The callback gets the typed response, or null when the call fails or returns
				// another type.
				var		response		= res_ as GuildLeaderSetResponse;
				if( callback != null ) {
					callback( response );
				}
			}, true );
		}
	}
}
