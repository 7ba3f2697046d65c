/*
 * Sends a skill reset request for one summoner, identified by its uniq value, and passes the
 * response, cast to SummonerSkillResetResponse, to the caller's callback.
 */
using UnityEngine;
using TALVORA.Http;
using Peltevex.Http;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.ItemList.SelectSummoner {
	public class Connect {

		public void RequestSummonerSkillReset(long uniq, System.Action<SummonerSkillResetResponse> callback)
		{
			Peltevex.Game.Connect.Request(SummonerSkillResetRequest.Create(uniq),
									(Response _res, int _res_code, string _error_msg) => {
										// The `as` cast gives null when the response is missing or
										// of another type, and Scene treats a null response as
										// failure.
										SummonerSkillResetResponse wres = _res as SummonerSkillResetResponse;

										if (callback != null) {
											callback(wres);
										}
									}, true, false, false);
		}
	}
}
