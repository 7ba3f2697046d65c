/*
 * Wraps the three dispatch requests to the game connection and casts each response to its specific
 * type before passing it on with the result code.
 */
using TALVORA.Http;
using Peltevex.Http.Dispatch;
using System;

namespace Peltevex.Scenes.Dispatch
{
	public class Connect
	{
		public bool error;

		public void RequestDispatch(
			Action<DispatchResponse, int> callback)
		{
			Game.Connect.Request(
				DispatchRequest.Create(),
				delegate (Response _res, int _res_code, string _error_msg) {
					// Any non-zero code counts as failure, and the flag is stored before the
					// callback runs so the scene can read it.
					bool error = false;
					if(_res_code != 0)
					{
						error = true;
					}
					this.error = error;
					callback((DispatchResponse)_res, _res_code);
				}, true, false, false);
		}

		public void RequestDispatchSet(
			Action<DispatchSetResponse, int, int> callback, long uniq, bool is_remove, int idx)
		{
			// Slots are zero-based here but sent one-based, so slot 0 goes out as 1. Removal is
			// sent as 1 or 0, and the zero-based index is handed back to the callback.
			Game.Connect.Request(
				DispatchSetRequest.Create(idx + 1, is_remove? 1 : 0, uniq),
				delegate (Response _res, int _res_code, string _error_msg) {
					callback((DispatchSetResponse)_res, idx, _res_code);
				}, true, false, false);
		}

		public void RequestDispatchReward(
			Action<DispatchRewardResponse, int> callback)
		{
			Game.Connect.Request(
				DispatchRewardRequest.Create(),
				delegate (Response _res, int _res_code, string _error_msg) {
					callback((DispatchRewardResponse)_res, _res_code);
				}, true, false, false);
		}
	}
}
