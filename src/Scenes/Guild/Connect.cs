/*
 * Sends two guild HTTP requests and passes each typed response to an optional callback.
 * RequestGuild also sets error whenever the result code is nonzero; the report request leaves
 * error untouched.
 */
using TALVORA.Http;
using System;
using Peltevex.Game.Guild;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild
{
    public class Connect
	{
		public bool error;

		public void RequestGuild(Action<GuildResponse> callback)
		{
			Peltevex.Game.Guild.Connect.Request(GuildRequest.Create(), delegate(Response _res, int _res_code, string _error_msg)
			{
				// The cast yields null when the response is not a GuildResponse, and the callback
				// still runs with that null.
				GuildResponse callbackResponse = _res as GuildResponse;
				this.error = false;
				if (_res_code != 0)
				{
					this.error = true;
				}
				if (callback != null)
				{
					callback(callbackResponse);
				}
			}, true, false, false);
		}

		public void RequestGuildReport(int id, string msg, Action<GuildReportResponse> callback)
		{
			Peltevex.Game.Guild.Connect.Request(GuildReportRequest.Create(id, msg), delegate(Response _res, int _res_code, string _error_msg)
			{
				GuildReportResponse callbackResponse = _res as GuildReportResponse;
				if (callback != null)
				{
					callback(callbackResponse);
				}
			}, true, false, false);
		}
	}
}
