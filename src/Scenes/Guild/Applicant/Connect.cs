/*
 * Wraps the guild applicant HTTP calls around Game.Guild.Connect.Request. RequestWatch is static
 * and sends no callback. Accept, reject and reject-all each cast the response to their own type
 * and pass it to the callback. The callback gets null when the cast fails, and Control treats null
 * as a failed request.
 */
using System;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Game.Guild;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Applicant
{
	public class Connect
	{
		public static void RequestWatch(int id)
		{
			Peltevex.Game.Guild.Connect.Request(GuildApplicantWatchRequest.Create(id), null, false, false, true);
		}

		public void RequestAccept(int guildId, int userId, Action<GuildMemberAcceptResponse> callback)
		{
			Peltevex.Game.Guild.Connect.Request(GuildMemberAcceptRequest.Create(guildId, userId), delegate (Response res_, int res_code, string error_msg)
				{
					// The `as` cast yields null for any response of another type, so callers test
					// for null rather than res_code.
					GuildMemberAcceptResponse res = res_ as GuildMemberAcceptResponse;
					if (callback != null) callback(res);
				}, true, false, false);
		}

		public void RequestReject(int guildId, int userId, Action<GuildMemberRejectResponse> callback)
		{
			Peltevex.Game.Guild.Connect.Request(GuildMemberRejectRequest.Create(guildId, userId), delegate (Response res_, int res_code, string error_msg)
				{
					GuildMemberRejectResponse res = res_ as GuildMemberRejectResponse;
					if (callback != null) callback(res);
				}, true, false, false);
		}

		public void RequestRejectAll(int guildId, Action<GuildMemberRejectAllResponse> callback)
		{
			Peltevex.Game.Guild.Connect.Request(GuildMemberRejectAllRequest.Create(guildId), delegate (Response res_, int res_code, string error_msg)
				{
					GuildMemberRejectAllResponse res = res_ as GuildMemberRejectAllResponse;
					if (callback != null) callback(res);
				}, true, false, false);
		}
	}
}
