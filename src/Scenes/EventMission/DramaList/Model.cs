/*
 * Holds the event id and the received drama list response for the scene.
 */
using UnityEngine;
using Peltevex.Http;

namespace Peltevex.Scenes.EventMission.DramaList
{
	public class Model
	{
		public int evt_id = 0;

		//受信したレスポンス
		public Http.EventMission.EventDramaListResponse response = null;
	}
}
