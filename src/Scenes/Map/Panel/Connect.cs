/*
 * Wraps two server requests, the map fetch and the gate dungeon result. Each casts the response to
 * its expected type before handing it to an optional callback.
 */
using UnityEngine;

namespace Peltevex.Scenes.Map.Panel {
	public class Connect {
		public void RequestMap( System.Action<Http.Map.MapResponse> callback ) {
			// The response code and error message are not read; if the cast fails, the callback
			// receives null.
			Game.Connect.Request( Http.Map.MapRequest.Create(), ( TALVORA.Http.Response _res, int _res_code, string _error_msg ) => {
				Http.Map.MapResponse res = _res as Http.Map.MapResponse;
				if( callback != null )
					callback( res );
			} );
		}

		/// <summary>
		/// GD通信.
		/// </summary>
		public void RequestDungeonExit( System.Action<Http.Dungeon.GateDungeonResultResponse> callback ) {
			Game.Connect.Request( Http.Dungeon.GateDungeonResultRequest.Create( 5 ), ( TALVORA.Http.Response _res, int _resCode, string _error_msg ) => {
				Http.Dungeon.GateDungeonResultResponse res = _res as Http.Dungeon.GateDungeonResultResponse;
				// As with the map request, a response of another type reaches the callback as
				// null.
				if( callback != null ) callback( res );
			} );
		}
	}
}
