/*
 * Sends three AR talk server requests through Game.Connect.Request, casting each response to its
 * expected type before handing it to the caller's callback. Every handler clears the shared error
 * flag, then sets it on a nonzero result code, so the flag reflects only the last completed
 * request.
 */
using UnityEngine;
using System;
using TALVORA.Http;
using Peltevex.Http.AR;

namespace Peltevex.Scenes.ARTalkTGS
{
	public class Connect
	{
		public bool error;

		public Connect ()
		{
			
		}

		/*
		* リクエストAR会話発生チェック
		*/
		public void RequestARTalk (Action<ARTalkEventResponse> callback)
		{
			Game.Connect.Request (ARTalkEventRequest.Create (Common.Static.LanguageServerCode), (_res, _res_code, _error_msg) => {
				// The as cast yields null on a mismatched response, and that null still reaches
				// the callback.
				var	res = _res as ARTalkEventResponse;
				error = false;
				if (_res_code != 0) {
					error = true;
				}

				if (callback != null) {
					callback (res);
				}
			}, true, false, false);
		}

		/*
		* リクエストARリワード取得類
		*/
		public void RequestARReward (Action<ARRewardResponse,int> callback, int evnet_id, int is_place)
		{
			Game.Connect.Request (ARRewardRequest.Create(evnet_id, is_place), (_res, _res_code, _error_msg) => {
				var	res = _res as ARRewardResponse;
				error = false;
				if (_res_code != 0) {
					error = true;
				}

				if (callback != null) {
					// Only this callback also receives the result code itself.
					callback (res,_res_code);
				}
			}, true, false, false);
		}

		/*
		* ARチュートリアル会話取得
		*/
		public void RequestARTalkTutorial(Action<ARTalkEventTutorialResponse> callback, int suffix)
		{
			Game.Connect.Request (ARTalkEventTutorialRequest.Create(Common.Static.LanguageServerCode, suffix), (_res, _res_code, _error_msg) => {
				var	res = _res as ARTalkEventTutorialResponse;
				error = false;
				if (_res_code != 0) {
					error = true;
				}

				if (callback != null) {
					callback (res);
				}
			}, true, false, false);
		}

	}
}
