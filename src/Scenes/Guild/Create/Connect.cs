/***********************************************************
 * ギルド作成
 ***********************************************************/

using System;

using TALVORA.Http;

using Peltevex.Game.Guild;
using Peltevex.Http.Guild;



namespace Peltevex.Scenes.Guild.Create
{
	public class Connect
	{
		public Connect()
		{
		}

		// ギルド作成
		public void RequestGuildCreate(
			string name, 
			string comment, 
			int	style,
			int	entry,
			Action<GuildCreateResponse> callback)
		{
			// Builds the create request from name, comment, style and entry values and sends it
			// through the shared guild connection.
			var	request		= GuildCreateRequest.Create( name, comment, style, entry );
			Peltevex.Game.Guild.Connect.Request( request, (ret, code, err)=>
			{
				// NGres
				var	response= ret as GuildCreateResponse;

				// コールバック
				if( callback != null ) {
					// A failed call, or a reply of another type, reaches the callback as null,
					// which the creation Control treats as failure.
					callback( response );
				}
			}, true );
		}
	}
}
