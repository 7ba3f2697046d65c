/*
 * Sends the guild avator set request and passes the response, cast to GuildAvatorSetResponse, to
 * the callback. A null value means the cast failed, and Control restores its controls.
 */
using System;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Game.Guild;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Avator
{
	public class Connect
	{
		public void RequestGuildAvatorSet(int id, Action<GuildAvatorSetResponse> callback)
		{
			Peltevex.Game.Guild.Connect.Request(GuildAvatorSetRequest.Create(id), delegate (Response _res, int _res_code, string _error_msg)
					{
						GuildAvatorSetResponse res = _res as GuildAvatorSetResponse;

						if (callback != null) callback(res);

					}, true, false, false);
		}

	}
}
