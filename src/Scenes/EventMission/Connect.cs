/*
 * Requests the event mission top data for an event id. It sets error when the result code is
 * nonzero, then gives the callback the typed response (null if the cast fails) and the code.
 */
using TALVORA;
using TALVORA.Http;
using System;

namespace Peltevex.Scenes.EventMission
{
	public class Connect
	{
		public bool error = false;
		public void RequestEventMission(int evt_id, Action<Http.EventMission.EventMissionResponse, int> callback)
		{
			Game.Connect.Request(
				Http.EventMission.EventMissionRequest.Create(evt_id),
				(Response _res, int _res_code, string _error_msg) =>
				{
					Http.EventMission.EventMissionResponse res = _res as Http.EventMission.EventMissionResponse;
					error = false;
					if (_res_code != 0)
					{
						error = true;
					}

					if (callback != null)
					{
						callback(res, _res_code);
					}

				},
				true
			);
		}
	}
}
