/*
 * Wraps two requests sent through Game.Connect.Request. Each casts the response to its specific
 * type, which yields null when the type differs, and passes it with the result code to an optional
 * callback.
 */
using TALVORA.Http;
using System;
using Peltevex.Game;
using Peltevex.Http.Activity;
using Peltevex.Http.PlayerSimple;

namespace Peltevex.Scenes.PlayerSimple
{
	public class Connect
	{
		public bool error;

		public void RequestPlayerSimple(int user_id, Action<PlayerSimpleResponse, int> callback)
		{
			global::Peltevex.Game.Connect.Request(PlayerSimpleRequest.Create(user_id), delegate(Response _res, int _res_code, string _error_msg)
			{
				PlayerSimpleResponse playerSimpleResponse = _res as PlayerSimpleResponse;
				// Reset on every player response, so error reflects only the latest request; the
				// reward request never touches it.
				error = false;
				if (_res_code != 0)
				{
					error = true;
				}
				if (callback != null)
				{
					callback(playerSimpleResponse, _res_code);
				}
			}, true, false, false);
		}

		public void RequestActivitySocialRewardSend(int user_id, long detail_uniq, Action<ActivitySocialRewardSendResponse, int> callback)
		{
			global::Peltevex.Game.Connect.Request(ActivitySocialRewardSendRequest.Create(user_id, detail_uniq), delegate(Response _res, int _res_code, string _error_msg)
			{
				ActivitySocialRewardSendResponse activitySocialRewardSendResponse = _res as ActivitySocialRewardSendResponse;
				if (callback != null)
				{
					callback(activitySocialRewardSendResponse, _res_code);
				}
			}, true, false, false);
		}
	}
}
