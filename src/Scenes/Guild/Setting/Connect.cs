/*
 * Wraps guild setting requests. The static watch request is sent without a callback. The info-set
 * request casts its response to GuildInfoSetResponse and hands it to the callback. The callback
 * gets null when the response is missing or of another type, and Control treats that as failure.
 */
using System;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Setting
{
	public class Connect
	{
		public static void RequestWatch(int id)
		{
			Game.Guild.Connect.Request
			(
				GuildSettingWatchRequest.Create(id),
				null,
				false,
		        false,
		        true
			);
		}

		public void RequestGuildInfoSet(int id, string name, string comment, int style, int entry, Action<GuildInfoSetResponse> callback)
		{
			Game.Guild.Connect.Request
			(
				GuildInfoSetRequest.Create(id, name, comment, style, entry),
				(TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
				{
					var res = _res as GuildInfoSetResponse;
					callback?.Invoke(res);
				}
			);
		}

	}
}
