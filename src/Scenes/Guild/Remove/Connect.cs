/*
 * Sends a removal request for one guild member and passes the reply to the callback after casting
 * it to GuildMemberRemoveResponse, so any failed or other-typed reply arrives as null.
 */
using System;
using TALVORA.Http;
using Peltevex.Http;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Remove {
	/// <summary>
	/// Connect.
	/// </summary>
	public class Connect {
		/// <summary>
		/// Remove.
		/// </summary>
		/// <param name="guildId">GuildId</param>
		/// <param name="userId">UserId</param>
		/// <param name="callback"></param>
		public void Remove(int guildId, int userId, Action<GuildMemberRemoveResponse> callback) {
			Game.Guild.Connect.Request(GuildMemberRemoveRequest.Create(guildId, userId), (res_, res_code, error_msg) => {
				var res = res_ as GuildMemberRemoveResponse;
				if (callback != null) callback(res);
			}, true);
		}
	}
}
