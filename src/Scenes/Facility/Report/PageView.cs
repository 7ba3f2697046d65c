/*
 * Shows one report page's breakdown with entry and exit animations. Setup registers the page for
 * the back key, shows its root and plays "entry". An animator event of 0 arms the tap area so a
 * tap plays "out". Any other value disarms the tap area, calls onClosed, hides the root and
 * unregisters the page from the back key. Off and the back key play "out" only while the animator
 * is active in the hierarchy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Text;
using TALVORA.Scene;
using Peltevex.Utility;
using Peltevex.Common.Animation;

namespace Peltevex.Scenes.Facility.Report {
	public class PageView : MonoBehaviour, IBackKey {

		public System.Action onClosed;

		[SerializeField]
		private Transform root;
		[SerializeField]
		private Transform trsList;
		[SerializeField]
		private Animator anim;
		[SerializeField]
		private EventReceiver animEvent;
		[SerializeField]
		private EventTrigger touch_wall;

		private const int ANIM_EVENT_ACTIVE = 0;
		private const int ANIM_EVENT_CLOSED = 1;

		private bool isSetup;

		/// <summary>
		/// Rows are built only on the first call; later calls reuse them and only replay the
		/// animation. A null item list gives no item rows, only the total.
		/// </summary>
		public void Setup(Scene.Page id, Http.Facility.SCReportItem[] items, int total) {
			TALVORA.Scene.BackKey.Mount(this);
			if (!isSetup) {
				isSetup = true;

				if (items != null) {
					foreach (Http.Facility.SCReportItem item in items) {
						ItemView.Create(item.name, item.num.ToString(), false, trsList);
					}
				}

				// An empty row separates the item rows from the total row.
				ItemView.Create(string.Empty, string.Empty, false, trsList);
				ItemView.Create(TALVORA.Text.Manager.GetText("facility_report_total"), total.ToString(), true, trsList);
			}
			// The handler is replaced on every call, so only the latest setup reacts to animation
			// events.
			animEvent.onEvent = (int d) => {
				if (d == ANIM_EVENT_ACTIVE) {
					touch_wall.onClick = ()=>{
						anim.SetTrigger("out");
					};
				} else {
					touch_wall.onClick = null;
					if (onClosed != null) { onClosed(); }
					root.gameObject.SetActive(false);
					TALVORA.Scene.BackKey.Unmount(this);
				}
			};
			root.gameObject.SetActive(true);
			// Clearing any pending "out" keeps a leftover trigger from closing the page as soon as
			// it reopens.
			anim.ResetTrigger("out");
			anim.SetTrigger("entry");
		}

		public void Off() {
			if (anim.gameObject.activeInHierarchy) {
				anim.ResetTrigger("entry");
				anim.SetTrigger("out");
			}
		}

		public void OnBackKey() {
			Off();
		}
	}
}
