/*
 * Sends the guild id and chosen symbol. The callback gets the response cast to
 * GuildSymbolSetResponse, or null when it is missing or of another type; Control treats null as
 * failure.
 */
using System;

using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Symbol
{
	public class Connect
	{
		public void RequestGuildSymbolSet(int id, int symbol, System.Action<GuildSymbolSetResponse> callback)
		{
			Game.Guild.Connect.Request
			(
				GuildSymbolSetRequest.Create(id, symbol),
				(TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
				{
					var res = _res as GuildSymbolSetResponse;
					callback?.Invoke(res);
				}
			);
		}
	}
}
