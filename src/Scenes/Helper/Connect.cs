/*
 * Requests the helper list for a quest, records whether the call failed, and hands the response to
 * the callback.
 */
using Peltevex.Http.Party;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Helper
{
	public class Connect
	{
		public bool error = false;

		public void RequestHelper(int quest_id, System.Action<HelperResponse> callback)
		{
			Game.Connect.Request(
				HelperRequest.Create(quest_id),
				(param_response, param_code, param_msg) =>
				{
					// An `as` cast yields null if the response has another type; the callback is
					// still invoked with it.
					var res = param_response as HelperResponse;

					// Reset on every response, so error reflects only the most recent request.
					error = false;
					if (param_code != 0) 
					{
						error = true;
					}

					if (callback != null)
					{
						callback(res);
					}
				}
			);
		}
	}
}
