/***********************************************************
 * Guild.JoinList
 ***********************************************************/

using System;

using TALVORA.Http;

using Peltevex.Game.Guild;
using Peltevex.Http.Guild;

using Peltevex.Utility;

namespace Peltevex.Scenes.Guild.JoinList
{
	/// <summary>
	/// Cancels join applications, for one guild or all of them, and reports success to the callback
	/// as a bool.
	/// </summary>
	public class Connect
	{
		public Connect()
		{
		}

		// ギルド申込み取り消し
		public void RequestGuildJoinCancel(
			int				id,
			Action<bool>	callback )
		{
			// Success means the reply is a GuildJoinCancelResponse; a failed call or a reply of
			// another type gives false.
			var		request	= GuildJoinCancelRequest.Create( id );
			Peltevex.Game.Guild.Connect.Request( request, (ret, code, msg)=>
			{
				// NGres
				var			response		= ret as GuildJoinCancelResponse;

				// コールバック
				if( callback != null ) {
					callback( response != null );
				}
			}, true );
		}

		// ギルド申込み一括取り消し
		public void RequestGuildJoinCancelAll(
			Action<bool>	callback )
		{
			// Cancels every pending application in one request, and Control removes all list
			// entries only when this reports true.
			var		request	= GuildJoinCancelAllRequest.Create();
			Peltevex.Game.Guild.Connect.Request( request, (ret, code, msg)=>
			{
				// NGres
				var			response		= ret as GuildJoinCancelAllResponse;

				// コールバック
				if( callback != null ) {
					callback( response != null );
				}
			}, true );
		}
	}
}
