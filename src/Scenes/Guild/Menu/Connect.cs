/*
 * Wraps the guild disband and leave requests; each sends through Game.Guild.Connect.Request and
 * hands the typed response to the caller's callback.
 */
using Peltevex.Http.Guild;
using System;

namespace Peltevex.Scenes.Guild.Menu
{

	/// <summary>
	/// コネクションクラス
	/// </summary>
	public class Connect
	{
		/// <summary>
		///  コンストラクタ
		/// </summary>
		public Connect() {}

		/// <summary>
		///　ギルド解散リクエスト
		/// </summary>
		public void RequestGuildDisband(int id, Action<GuildDisbandResponse> callback)
		{
			Game.Guild.Connect.Request(
			GuildDisbandRequest.Create(id),
			(res, res_code, error_msg) =>
			{
				// The as cast yields null when the response is missing or of another type, so
				// callers must handle a null argument.
				var _res = res as GuildDisbandResponse;
				if (callback != null)
				{
					callback(_res);
				}
			},
			true, false, false);
		}

		/// <summary>
		/// ギルド退会リクエスト
		/// </summary>
		public void RequestGuildLeave(int id, Action<GuildLeaveResponse> callback)
		{
			Game.Guild.Connect.Request(
			GuildLeaveRequest.Create(id),
			(res, res_code, error_msg) =>
			{
				var _res = res as GuildLeaveResponse;
				if (callback != null)
				{
					callback(_res);
				}
			},
			true, false, false);
		}
	}

}
