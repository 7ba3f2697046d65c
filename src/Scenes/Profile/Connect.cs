/*
 * Wraps four profile requests in Peltevex.Game.Connect.Request. Each casts the response to its
 * expected type and hands it to the callback. Only RequestUserInfo updates the error flag.
 */
using System;

using Peltevex.Http.User;

namespace Peltevex.Scenes.Profile
{
	public class Connect
	{
		public bool error = false;

		public Connect()
		{
		}

		public void RequestUserInfo(Action<UserInfoResponse> callback)
		{
			Peltevex.Game.Connect.Request(UserInfoRequest.Create(), (_res, _res_code, _error_msg) =>
			{
				var res = _res as UserInfoResponse;
				// The flag is reset on every response, so a later success clears an earlier error.
				// Any non-zero result code sets it.
				error = false;
				if (_res_code != 0)
				{
					error = true;
				}

				if (callback != null)
				{
					callback(res);
				}
			});
		}

		public void RequestUserRename(string name, Action<UserRenameResponse> callback)
		{
			Peltevex.Game.Connect.Request(UserRenameRequest.Create(name), (_res, _res_code, _error_msg) =>
			{
				// The result code is not checked here. An as cast gives null when the response is
				// of another type, and the Control callbacks treat null as failure.
				var res = _res as UserRenameResponse;
				if (callback != null)
				{
					callback(res);
				}
			});
		}

		public void RequestUserComment(string msg, Action<UserCommentResponse> callback)
		{
			Peltevex.Game.Connect.Request(UserCommentRequest.Create(msg), (_res, _res_code, _error_msg) =>
			{
				var res = _res as UserCommentResponse;
				if (callback != null)
				{
					callback(res);
				}
			});
		}

		public void RequestUserMessageEdit(int type, string msg, Action<UserMessageEditResponse> callback)
		{
			Peltevex.Game.Connect.Request(UserMessageEditRequest.Create(type, msg), (_res, _res_code, _error_msg) =>
			{
				var res = _res as UserMessageEditResponse;
				if (callback != null)
				{
					callback(res);
				}
			});
		}
	}
}
