/*
 * Wraps two mission requests: one fetches an event's missions, the other claims one mission's
 * reward by id. Each sets the shared error flag from the latest result code, true when nonzero.
 * Each then hands the callback the typed response (null if the cast fails) and the code.
 */
using TALVORA;
using TALVORA.Http;
using System;

namespace Peltevex.Scenes.EventMission.Mission
{
	public class Connect
	{
		public bool error = false;
		public void RequestEventMissionMissionGet(int evt_id, Action<Http.EventMission.EventMissionMissionGetResponse, int> callback)
		{
			Game.Connect.Request(
				Http.EventMission.EventMissionMissionGetRequest.Create(evt_id),
				(Response _res, int _res_code, string _error_msg) =>
				{
					Http.EventMission.EventMissionMissionGetResponse res = _res as Http.EventMission.EventMissionMissionGetResponse;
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
		/// <summary>
		/// Claims the reward of mission id in event evt_id. Control reads missions and dialog_msg
		/// from this response.
		/// </summary>
		public void RequestEventMissionMissionExec(int evt_id, int id, Action<Http.EventMission.EventMissionMissionExecResponse, int> callback)
		{
			Game.Connect.Request(
				Http.EventMission.EventMissionMissionExecRequest.Create(evt_id, id),
				(Response _res, int _res_code, string _error_msg) =>
				{
					Http.EventMission.EventMissionMissionExecResponse res = _res as Http.EventMission.EventMissionMissionExecResponse;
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
