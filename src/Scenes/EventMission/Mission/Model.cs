/*
 * Holds the event id and the received mission response, and splits the response's missions into
 * lists by type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Peltevex.Http;

namespace Peltevex.Scenes.EventMission.Mission
{
	public class Model
	{
		public Int32 evt_id = 0;
		//受信したレスポンス
		public Http.EventMission.EventMissionMissionGetResponse response = null;

		/// <summary>
		/// Both lists are always newly created. Type 7 goes to dailyMission and type 6 to
		/// onceMission; other types go into neither. Both lists stay empty when response or
		/// missions is null.
		/// </summary>
		public void GetMission(out List<Http.EventMission.SCMission> dailyMission, out List<Http.EventMission.SCMission> onceMission)
		{
			dailyMission = new List<Http.EventMission.SCMission>();
			onceMission = new List<Http.EventMission.SCMission>();

			if( response == null || response.missions == null)
			{
				return;
			}

			foreach( Http.EventMission.SCMission mission in response.missions)
			{
				if( mission.type == 7)
				{
					dailyMission.Add(mission);
				}
				else if( mission.type == 6)
				{
					onceMission.Add(mission);
				}
			}
		}
	}
}
