/*
 * Builds and runs the report's main panel. Create instantiates the prefab in the "report" group
 * and Setup fills it. When the model has a report, _setup writes the day's date range, binds three
 * page slots to the report's lists, sums each list into a total shown on its slot, and wires each
 * slot's button to onClickPage. The close button plays "out", and the animator's event then calls
 * onClosed and destroys the panel. CreatePage opens a slot's PageView with that slot's stored
 * total.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;
using TALVORA.Text;
using Peltevex.Common.UI;
using Peltevex.Sys.Sound;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Facility.Report {
	public class View : Utility.MVC.View {

        /// <summary>
        /// One slot per report page. The hidden fields are filled at runtime by _setup.
        /// </summary>
        [Serializable]
        public class Page
        {
            public Button btn;
            public Text txtValue;
            public Animator anim;
            public PageView pageView;

            [HideInInspector]
            public int total;
            [HideInInspector]
            public Scene.Page id;
            [HideInInspector]
            public Peltevex.Http.Facility.SCReportItem[] items;
        }

        public System.Action onClosed;
		public System.Action<Scene.Page, Http.Facility.SCReportItem[]> onClickPage;

		[SerializeField]
		private Animator anim;
		[SerializeField]
		private EventReceiver animEvent;
		[SerializeField]
		private Transform trsBtnClose;

		[SerializeField]
		private Page[] pages;

		[SerializeField]
		private Text txtDate;

        [SerializeField]
        private Toggle tglNotShow;

		public static View Create(Model model) {
			View v = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Facility/report_ui", null, "report", null, TALVORA.uGUI.Layer.Overlay, true);
			v.Setup(model);
			return v;
		}

		public void Off() {
			for(int i = 0; i < pages.Length; i++) {
				pages[i].pageView.Off();
			}
		}

        public bool IsNotShow()
        {
            if(tglNotShow != null)
            {
                return tglNotShow.isOn;
            }
            return false;
        }

		public void CreatePage(Scene.Page pageId, Http.Facility.SCReportItem[] items) {
			// The page id is cast to an index, so the pages array must follow the enum order MAG,
			// GOLD, AP.
			int total = pages[(int)pageId].total;
			pages[(int)pageId].pageView.Setup(pageId, items, total);
		}

		private void Setup(Model model) {
			if (model.report != null) {
				_setup(model);
			}

			if (animEvent != null) {
				// Any animation event value closes the panel: onClosed runs first, then the object
				// is destroyed.
				animEvent.onEvent = (int d) => {
					if (onClosed != null) {onClosed();}
					Destroy(gameObject);
				};
			}

			ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("game_close"), ()=>{
				anim.SetTrigger("out");
                Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
			}, trsBtnClose, null, Common.SE.Cue.DecideNormal);

            tglNotShow.isOn = model.isNotShow;

			if (anim != null) {
				anim.SetTrigger("entry");
			}
		}

		private void _setup(Model model) {
            Http.Facility.SCReport report = model.report;

			if (txtDate != null) {
				string format = TALVORA.Text.Manager.GetText("common_time_format");
				long localTime = Common.Localize.Time.ChangeLocalTime(report.date_ts);
				// The range spans one day from the report's local start time. For example, a start
				// of 00:00 gives an end of 23:59:59 on the same day.
				string time = Common.Static.TimeToString(localTime, format) + "~" + Common.Static.TimeToString((long)(localTime + new TimeSpan(23, 59, 59).TotalMilliseconds), format);
				txtDate.text = time;
			}

			// The pages array needs at least three slots.
			pages[0].id = Scene.Page.MAG;
			pages[1].id = Scene.Page.GOLD;
			pages[2].id = Scene.Page.AP;
			// The lists come from mgs, mcs and aps in that order.
			pages[0].items = report.mgs;
			pages[1].items = report.mcs;
			pages[2].items = report.aps;

			foreach (Page page in pages) {
				// A null list leaves the slot's total at its previous value, which is 0 on first
				// setup, and the page then shows only the total row.
				if (page.items != null) {
					int total = 0;
					for (int i = 0; i < page.items.Length; i++) {
						// For example, items with nums 3, 5 and 2 give a total of 10.
						total += page.items[i].num;
					}
					page.total = total;
				}
				if (page.txtValue != null) {
					page.txtValue.text = page.total.ToString();
				}
				if (page.btn != null) {
					// Removing old listeners keeps repeated setup from stacking several handlers
					// on one button.
					page.btn.onClick.RemoveAllListeners();
					// Each iteration captures its own page, so each button reports its own id and
					// items.
					page.btn.onClick.AddListener(() => {
						if (onClickPage != null) {onClickPage(page.id, page.items);}
					});
				}
			}
		}
	}
}
