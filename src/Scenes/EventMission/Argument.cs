/*
 * Carries the event id into the event mission top scene and, when coming back from a drama, the
 * index of the next drama and the response already received.
 */
using UnityEngine;
using TALVORA;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Http;

namespace Peltevex.Scenes.EventMission
{
	public class Argument
	{
		public int evt_id = 0;
		public int play_drama_index = 0;
		public Http.EventMission.EventMissionResponse response = null;
		public Argument(int evt_id)
		{
			this.evt_id = evt_id;
		}
		public void SetDrama(int play_drama_index, Http.EventMission.EventMissionResponse response)
		{
			this.play_drama_index = play_drama_index;
			this.response = response;
		}
	}
}
