/*
 * Sends park data and park ranking requests through Game.Connect and passes the typed response and
 * the result code to the caller's callback. The shared error flag is reset on every reply and set
 * when the code is nonzero, so it reflects only the latest reply.
 */
using System;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Park
        {
			public class Connect
			{
				public bool error;

				public Connect()
				{
				}

				public void RequestPark(Action<Http.Park.ParkResponse, int> callback)
				{
					Game.Connect.Request(Http.Park.ParkRequest.Create(), (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
					{
						// as yields null when the response is not a ParkResponse, and the callback
						// is still called with that value.
						var res = _res as Http.Park.ParkResponse;
						error = false;
						if (_res_code != 0)
						{
							error = true;
						}
						if (callback != null)
						{
							callback(res, _res_code);
						}
					}, true, false, false);
				}

				public void RequestParkRanking(Action<Http.Park.ParkRankingResponse, int> callback, int area_id, int quest_id)
				{
					Game.Connect.Request(Http.Park.ParkRankingRequest.Create(area_id, quest_id), (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
					{
						var res = _res as Http.Park.ParkRankingResponse;
						error = false;
						if (_res_code != 0)
						{
							error = true;
						}
						if (callback != null)
						{
							callback(res, _res_code);
						}
					}, true, false, false);
				}
			}
		}
	}
}
