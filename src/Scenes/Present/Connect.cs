/*
 * Wraps the present-related server requests. Each method sends one request through
 * Peltevex.Game.Connect and hands the response, cast to its expected type, to the optional
 * callback. If the cast fails, the callback receives null.
 */
using System;
using Peltevex.Http;
using Peltevex.Http.Present;
using TALVORA.Http;

using Peltevex.Game;

namespace Peltevex.Scenes.Present
{
	public class Connect
	{
		public bool error = false;

		public void RequestGetPresentList(Action<PresentListResponse> callback)
		{
			Peltevex.Game.Connect.Request(PresentListRequest.Create(), (_res, _res_code, _error_msg) =>
			{
				var _get_present_list_res = _res as PresentListResponse;
				if(callback != null)
				{
					callback.Invoke(_get_present_list_res);
				}
				// error is set only after the callback has run, so inside the callback it still
				// holds the previous request's value. A nonzero response code sets it to true.
				error = false;
				if (_res_code != 0)
				{
					error = true;
					return;
				}
			});
		}

		public void RequestPresentRecv(long[] presentId, int type, Action<PresentRecvResponse> callback)
		{
			Peltevex.Game.Connect.Request(PresentRecvRequest.Create(presentId, type, 0, 0), (_res, _res_code, _error_msg) =>
			{
				// The requests other than the list request leave error untouched.
				var _present_recv_res = _res as PresentRecvResponse;
				if(callback != null)
				{
					callback.Invoke(_present_recv_res);
				}
			});
		}

		public void RequestPresentSocialList(Action<PresentSocialListResponse> callback)
		{
			Peltevex.Game.Connect.Request(PresentSocialListRequest.Create(), (_res, _res_code, _error_msg) =>
			{
				var _present_social_list_res = _res as PresentSocialListResponse;
				if (callback != null)
				{
					callback.Invoke(_present_social_list_res);
				}
			});
		}

		public void RequestPresentLogList(Action<PresentLogListResponse> callback)
		{
			Peltevex.Game.Connect.Request(PresentLogListRequest.Create(), (_res, _res_code, _error_msg) =>
			{
				var _PresentLog_list_res = _res as PresentLogListResponse;
				if (callback != null)
				{
					callback.Invoke(_PresentLog_list_res);
				}
			});
		}
	}
}
