/*
 * Builds one mission section, daily or special depending on the prefab path. The section has a
 * remaining-time display and one ItemView per mission. Item clicks are forwarded to this view's
 * onReceive and onJump, which are read at click time, so Control can assign them after Create.
 */
using TALVORA;
using TALVORA.Text;
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.EventMission.Mission
{
	public class HeadlineView : MonoBehaviour
	{
		public Action<Int32> onReceive = null;//報酬受け
		public Action<Http.Game.SCTransition> onJump = null;
		[SerializeField] private Game.RestTimeView time = null;
		[SerializeField] private Transform trsItemRoot = null;

		public static HeadlineView Create(Model model, List<Http.EventMission.SCMission> missions, bool isDaily, Transform parent)
		{
			string path = (isDaily) ? "Prefabs/EventMission/Mission/event_daily_mission_list_item" : "Prefabs/EventMission/Mission/event_special_mission_list_item";
			HeadlineView missionV = Sys.UI.Manager.Create<HeadlineView>(path, parent);
			missionV.Setup(model, missions, isDaily);
			return missionV;
		}
		private void Setup(Model model, List<Http.EventMission.SCMission> missions, bool isDaily)
		{
			// Daily sections count down to the response's daily_end_ts, so model.response must be
			// set. Special sections use the event's LeftTimePeriod. The timer is hidden when
			// IsPeriod holds.
			if (Game.EventMission.Utility.IsPeriod(model.evt_id) == true)
			{
				time.gameObject.SetActive(false);
			}
			else
			{
				time.gameObject.SetActive(true);
				if (isDaily == true)
				{
					time.Setup(model.response.daily_end_ts, null, false, -1, Common.Static.TimeFormat.HHMMSS);
				}
				else
				{
					time.Setup(Game.EventMission.Utility.LeftTimePeriod(model.evt_id), null, false, -1, Common.Static.TimeFormat.HHMMSS);
				}
			}

			// missions must be non-null; an empty list builds only the header.
			foreach (Http.EventMission.SCMission mission in missions)
			{
				ItemView item = ItemView.Create(model, mission, isDaily, trsItemRoot);
				item.onReceive = (int id) =>
				{
					if (onReceive != null)
					{
						onReceive(id);
					}
				};
				item.onJump = (Http.Game.SCTransition trns) =>
				{
					if (onJump != null)
					{
						onJump(trns);
					}
				};
			}
		}
	}
}
