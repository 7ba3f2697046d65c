/*
 * Sends guild join and guild offer requests through Game.Guild.Connect and hands the typed
 * response to the caller; the status code and error message are dropped.
 */
using System;
using TALVORA.Http;
using Peltevex.Http.Guild;

namespace Peltevex.Game.Guild.Join {
public class Connect {
	public Connect() {
	}

	public void RequestGuildJoin(int id, Action<GuildJoinResponse> callback) {
		Game.Guild.Connect.Request(GuildJoinRequest.Create(id),
			(Response _res, int _res_code, string _error_msg) => {
				// The as cast yields null for a missing response or one of another type, and
				// callers treat null as failure.
				var res = _res as GuildJoinResponse;
				if (callback != null) {
					callback(res);
				}
			}
		);
	}

	public void RequestGuildOffer(int id, Action<GuildOfferResponse> callback) {
		Game.Guild.Connect.Request(GuildOfferRequest.Create(id),
			(Response _res, int _res_code, string _error_msg) => {
				var res = _res as GuildOfferResponse;
				if (callback != null) {
					callback(res);
				}
			}
		);
	}
}
}
