/*
 * Holds the event ID, the drama index and the received response for the event mission scene, plus
 * an EventType enum.
 */
using UnityEngine;
using Peltevex.Http;

namespace Peltevex.Scenes.EventMission
{
	public class Model
	{
		public int evt_id = 0;
		public int play_drama_index = 0;

		//受信したレスポンス
		public Http.EventMission.EventMissionResponse response = null;

		public enum EventType : int
		{
			None = 0,
			Mission = 1,
			Shop = 2,
			Reward = 3,
		}
	}
}
