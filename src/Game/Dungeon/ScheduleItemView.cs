/*
 * Shows one row of the gate dungeon schedule: its start and end times, a countdown and an entry
 * animation chosen by its state. Both timer events are passed on through onTimeout, so the owning
 * list can rebuild itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Dungeon;
using Peltevex.Sys.UI;

    namespace Peltevex.Game.Dungeon {
	public class ScheduleItemView : MonoBehaviour {
		public Action onTimeout;
		[SerializeField] Animator anim;
		[SerializeField] Text schedule_ts;
		[SerializeField] RestTimeView time;
		[SerializeField] Text time_text;

		public static ScheduleItemView Create(SCGDSchedule schedule, long rest_time, bool is_open, bool is_next, Transform root) {
			ScheduleItemView view = Peltevex.Sys.UI.Manager.Create<ScheduleItemView>(
				"Prefabs/Dungeon/dungeon_schedule_item",
				root,
				"gd_open_info",
				null,
				TALVORA.uGUI.Layer.UI
			);

			view.Setup(schedule,rest_time,is_open, is_next);

			return view;
		}

		void Setup(SCGDSchedule schedule, long rest_time, bool is_open, bool is_next) {
			// The start and end hours and minutes are already shifted to local time by the caller.
			schedule_ts.text = TALVORA.Text.Manager.GetText("dungeon_scheduel_time", schedule.start_hour, schedule.start_min, schedule.end_hour, schedule.end_min);

			time.Setup(rest_time, null, false, -1L, Peltevex.Common.Static.TimeFormat.HHMMSS);
			time.onTimeout = () => { if (onTimeout != null) onTimeout(); };
			// Reaching the limit time is treated the same as a timeout.
			time.onLimitTime = (value) => { if (onTimeout != null) onTimeout(); };

			// An open slot counts down to its end, the next slot counts down to its start, and any
			// other slot hides the countdown and plays the off animation.
			if (is_open) {
				time_text.text = TALVORA.Text.Manager.GetText("map_open_time_msg");
				anim.SetTrigger("on_entry");
			} else if (is_next) {
				time_text.text = TALVORA.Text.Manager.GetText("map_close_time_msg");
				anim.SetTrigger("next_entry");
			} else {
				time.gameObject.SetActive(false);
				anim.SetTrigger("off_entry");
			}
        }
    }
}
