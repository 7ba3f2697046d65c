/*
 * Shows the daily gate dungeon schedule as a popup. Setup shifts the shared schedule to local
 * hours, creates the buttons and then the rows. SetupItem turns each slot into today's millisecond
 * timestamps and marks at most one slot as open and one as next, and those two rows get a timeout
 * handler. On timeout every row is destroyed and rebuilt, so states move forward as time passes.
 * The move button is enabled only while a slot is open.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Http.Dungeon;
using Peltevex.Sys.UI;
using TALVORA.Scene;
using static Peltevex.Common.SE;

namespace Peltevex.Game.Dungeon {
	public class ScheduleView : MonoBehaviour,  IBackKey {

        const int CONVERT_MIN = 60;
        const int CONVERT_SEC = 60;
        const int CONVERT_MS = 1000;

        public Action onClickMoveGD = null;

		[SerializeField] Animator anim;
		[SerializeField] Button btnWall;
		[SerializeField] Transform trsContentRoot;
		[SerializeField] Transform trsContentBtnClose;
		[SerializeField] Transform trsContentBtnMove;
		ButtonCommon btnMove;

		SCGDSchedule[] gd_schedule;
		long rest_time_start;
		long rest_time_end;

		bool is_open_flg = false;
		bool is_next_flg = false;
		ScheduleItemView[] view;

		public static ScheduleView Create(string name_group = "") {
			ScheduleView view = Peltevex.Sys.UI.Manager.Create<ScheduleView>(
				"Prefabs/Dungeon/dungeon_schedule",
				null,
				name_group,
				null,
				TALVORA.uGUI.Layer.Overlay,
				true
			);
			
			view.Setup();

			return view;
		}

		void Setup() {
			SetLocalGateDungeonSchedule();

			// The row array is sized once here; OnTimeout refills the same array.
			view = new ScheduleItemView[gd_schedule.Length];

			btnWall.onClick.AddListener(OnClose);
			ButtonCommon.Create(
				ButtonCommon.Size.Medium,
				ButtonCommon.Color.Blue,
				TALVORA.Text.Manager.GetText("common_cancel"),
				OnClose,
				trsContentBtnClose,
				null,
				Cue.DecideNormal
			);
			btnMove = ButtonCommon.Create(
				ButtonCommon.Size.Medium,
				ButtonCommon.Color.Yellow,
				TALVORA.Text.Manager.GetText("dungeon_scheduel_move"),
				OnMove,
				trsContentBtnMove,
				null,
				Cue.DecideNormal
			);
            anim.SetTrigger("entry");
			SetupItem();
		}

		void SetLocalGateDungeonSchedule() {
			int gapHour = Common.Localize.Time.GapHours;
			
			// With no gap the context array is used as is. Otherwise each slot is copied with its
			// hours shifted and wrapped into 0 to 23, so 23 with a gap of +2 becomes 1. The result
			// is then sorted by start hour.
			gd_schedule = (gapHour == 0) ? Common.Context.gd_scheduel: Common.Context.gd_scheduel.Select((SCGDSchedule s) => {
				SCGDSchedule _s = new SCGDSchedule {
					start_min = s.start_min,
					end_min = s.end_min
				};

				if (s.start_hour + gapHour < 0) {
					_s.start_hour = s.start_hour + gapHour + 24;
				} else if (s.start_hour + gapHour >= 24) {
					_s.start_hour = s.start_hour + gapHour - 24;
				} else {
					_s.start_hour = s.start_hour + gapHour;
				}

				if (s.end_hour + gapHour < 0) {
					_s.end_hour = s.end_hour + gapHour + 24;
				} else if (s.end_hour + gapHour >= 24) {
					_s.end_hour = s.end_hour + gapHour - 24;
				} else {
					_s.end_hour = s.end_hour + gapHour;
				}
				return _s;
			}).OrderBy((s) => s.start_hour).ToArray();
		}

		void SetupItem() {

			// The move button starts disabled on each rebuild and is enabled only if some slot is
			// open right now.
			btnMove.Btn.interactable = false;

			is_open_flg = false;
			is_next_flg = false;
			for (int i = 0; i < gd_schedule.Length; i++) {
				rest_time_start = (gd_schedule[i].start_hour * CONVERT_MIN + gd_schedule[i].start_min) * CONVERT_SEC * CONVERT_MS + GetTodayStartTime();
				// A start hour above the end hour means the slot runs past midnight, so 24 is
				// added to the end hour; for example 22:00 to 02:00 ends at 26:00.
				int span = gd_schedule[i].start_hour > gd_schedule[i].end_hour ? 24 : 0;
				rest_time_end = ((gd_schedule[i].end_hour + span) * CONVERT_MIN + gd_schedule[i].end_min) * CONVERT_SEC * CONVERT_MS + GetTodayStartTime();

                // Both bounds are strict, so the exact start or end moment counts as not open.
                if (rest_time_start < TALVORA.Common.Time.Manager.clientTime && TALVORA.Common.Time.Manager.clientTime < rest_time_end) {
					is_open_flg = true;
					view[i] = ScheduleItemView.Create(gd_schedule[i], rest_time_end, true, false, trsContentRoot);
					view[i].onTimeout = OnTimeout;
					btnMove.Btn.interactable = true;
				} else if (rest_time_start > TALVORA.Common.Time.Manager.clientTime && is_next_flg == false && is_open_flg == false) {
					is_next_flg = true;
					view[i] = ScheduleItemView.Create(gd_schedule[i], rest_time_start, false, true, trsContentRoot);
					view[i].onTimeout = OnTimeout;
				} else {
					// Rows that are neither open nor next get no timeout handler.
					view[i] = ScheduleItemView.Create(gd_schedule[i], rest_time_start, false,false, trsContentRoot);
				}
			}
        }

		void OnClose() {
			Destroy(this.gameObject);
		}

		void OnMove() {
			// The popup closes on move only when a move handler is set.
			if(onClickMoveGD != null)
            {
				onClickMoveGD();
				Destroy(this.gameObject);
			}
		}

		/// <summary>
		/// Works out today's local midnight as a client timestamp. It shifts the current hour by
		/// the gap, wraps it into 0 to 23, and subtracts the time since midnight; for example
		/// 10:30:15 subtracts 37,815,000 ms.
		/// </summary>
		long GetTodayStartTime() {
			DateTime now = TALVORA.Common.Time.Manager.GetDateTime();
			int hour = now.Hour + Common.Localize.Time.GapHours;
			if (hour >= 24) {
				hour -= 24;
			} else if (hour < 0) {
				hour += 24;
			}
			int time = ((hour * CONVERT_MIN + now.Minute) * CONVERT_SEC + now.Second) * CONVERT_MS;
			return TALVORA.Common.Time.Manager.clientTime - time;
		}

		/// <summary>
		/// Every row is destroyed, then all rows are built again against the current time.
		/// </summary>
		void OnTimeout() {
			for (int i = 0; i < view.Length; i++) {
				Destroy(view[i].gameObject);
			}
			SetupItem();
		}
        
		public void OnBackKey() {
			OnClose();
		}

		void Awake() {
			// Registration here and removal in OnDestroy keep the back key tied to this popup's
			// lifetime.
			TALVORA.Scene.BackKey.Mount(this);
		}

        private void OnDestroy() {
			TALVORA.Scene.BackKey.Unmount(this);
        }
	}
}
