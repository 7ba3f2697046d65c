/*
 * Input to the drama list scene: the event id, the index of the drama just played (-1 from the top
 * menu), and a response to reuse instead of requesting one.
 */
using UnityEngine;
using TALVORA;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Common;

namespace Peltevex.Scenes.EventMission.DramaList
{
	public class Argument
	{
		public int evt_id = 0;
		public int index = 0;
		public Http.EventMission.EventDramaListResponse response = null;
		public Argument(int evt_id, int index, Http.EventMission.EventDramaListResponse response)
		{
			this.evt_id = evt_id;
			this.index = index;
			this.response = response;
		}
	}
}
