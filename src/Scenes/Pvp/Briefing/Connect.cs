/*
 * Wraps the party and pvp-briefing requests and records their outcome in public flags for the
 * caller. A result code for which IsTransToMap is true sets error and errorTransToMap, and calls
 * back with a null response. Any other non-zero code sets error and errorTransToTitle but still
 * passes the cast response. Neither method clears the transition flags once they are set.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Pvp;
using Peltevex.Game;

namespace Peltevex.Scenes.Pvp.Briefing {
	public class Connect {
		public bool		error			= false;
		public bool		errorTransToTitle	= false;
		public bool		errorTransToMap		= false;

		//------------------------------------------------------------

		public void RequestParty(int quest_id, int gd_id, System.Action<PartyResponse,int> callback) {
			Peltevex.Game.Connect.Request( PartyRequest.Create(quest_id, 0x7F, 0), (_res, _res_code, _error_msg) => {
				if ( Peltevex.Game.Pvp.Utility.IsTransToMap(_res_code, true) ) {
					errorTransToMap	= true;
					error			= true;
					if( callback != null ) {
						callback( null, _res_code );
					}
					return;
				}

				// The as cast yields null when the reply is not a PartyResponse, and that null is
				// passed on.
				var parties = _res as PartyResponse;
				if( _res_code != 0 ) {
					errorTransToTitle	= true;
					error				= true;
				}
				// The callback runs on the title-error path too, with the code, so the caller can
				// inspect it.
				if( callback != null ) {
					callback( parties, _res_code );
				}
			});
		}

		public void RequestPvpBriefing(int user_id, long log_id, int rival_id, System.Action<PvpBriefingResponse,int> callback) {
			Peltevex.Game.Connect.Request( PvpBriefingRequest.Create(user_id, log_id, rival_id), (_res, _res_code, _error_msg) => {
				if( Peltevex.Game.Pvp.Utility.IsTransToMap(_res_code, true) ) {
					errorTransToMap	= true;
					error			= true;
					if( callback != null ) {
						callback( null, _res_code );
					}
					return;
				}

				var resp	= _res as PvpBriefingResponse;

				// A briefing that is not routed to the map clears error before checking the code,
				// so a later success resets error but not the transition flags.
				error		= false;

				if( 0 != _res_code ) {
					errorTransToTitle	= true;
					error				= true;
				}
				if( null != callback ) {
					callback( resp, _res_code );
				}
			});
		}
	}

}
