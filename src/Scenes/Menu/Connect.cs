/*
 * Requests an invite and passes the response to the callback, or null when the response isn't an
 * AtomInviteResponse.
 */
using System;

namespace Peltevex.Scenes.Menu {
	public class Connect {
		public static void RequestAtomInvite( Action<TALVORA.HttpRequest.Atom.AtomInviteResponse> callback ) {
			Game.Connect.Request( TALVORA.HttpRequest.Atom.AtomInviteRequest.Create(), ( TALVORA.Http.Response _res, int _res_code, string _error_msg ) => {
				var response = _res as TALVORA.HttpRequest.Atom.AtomInviteResponse;
				callback?.Invoke( response );
			}, true );
		}
	}
}
