/*
 * Drives the report scene. On start it creates the view once, seeds it with the stored "don't
 * show" preference and plays a sound. StartControl routes page-button clicks so that open pages
 * close and the chosen page opens, and StopControl unhooks both callbacks. Closing, by button or
 * back key, goes through OnClosed, which either shows a one-off illustration or moves to the next
 * scene, then saves the toggle's state to preferences.
 */
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Scene;
using TALVORA.Text;
using Peltevex.Common.UI;
using static Peltevex.Common.SE;
using Peltevex.Game.Drama;
using UnityEngine.UI;
using UnityEngine.Events;
using Peltevex.Sys.Sound;
using Peltevex.Sound;

namespace Peltevex.Scenes.Facility.Report {
	public class Control : MonoBehaviour {

		/// <summary>
		/// Stored in player preferences and read fresh on each access, defaulting to false.
		/// </summary>
		public bool IsNotShow {
			get { return Common.Static.getPrefBool(Common.Static.PrefKey.ReportNotShow, false); }
			set { Common.Static.setPrefBool(Common.Static.PrefKey.ReportNotShow, value); }
		}

		private Scene scene_;
		private Model model_;
		private View view_;

		public void OnInit() {
		}

		public void OnStart() {
			// The null check makes a second OnStart reuse the existing view rather than building
			// another.
			if (view_ == null) {
				model_.isNotShow = IsNotShow;
				view_ = View.Create(model_);
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.FCL_LIB_REPORT);
			}
		}

		public void StartControl() {
			view_.onClosed = OnClosed;
			view_.onClickPage = (Scene.Page pageId, Http.Facility.SCReportItem[] items) => {
				view_.Off();
				view_.CreatePage(pageId, items);
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.FCL_LIB_REPORT);
			};
		}

		public void StopControl() {
			view_.onClosed = null;
			view_.onClickPage = null;
		}

		public void OnEnd() {
		}

		public void OnBackKey() {
			OnClosed();
		}

		private void OnClosed() {
			// For example, if the stored value is false and the toggle is now on, the illustration
			// shows first and the next scene follows when it closes. Every other combination
			// leaves at once.
			if (!IsNotShow && view_.IsNotShow()) {
				Illustrated();
			} else {
				scene_.OnNextScene();
			}
			// The preference is written only when the toggle differs from what is stored.
			if (IsNotShow != view_.IsNotShow()) {
				IsNotShow = view_.IsNotShow();
			}
		}

		private void Illustrated() {
			string[] fns = new string[1];
			fns[0] = TALVORA.Text.Manager.GetText("facility_report_pic_illust_file_name");
			string[] title = new string[1];
			title[0] = TALVORA.Text.Manager.GetText("facility_report_pic_title");
			string[] subtitle = new string[1];
			subtitle[0] = TALVORA.Text.Manager.GetText("facility_report_pic_sub_title");
			string[] msg = new string[1];
			msg[0] = TALVORA.Text.Manager.GetText("facility_report_pic_msg");
			IllustratedView iv = IllustratedView.Create(fns, title, subtitle, msg);
			iv.onClose = () => {
				// The illustration is destroyed before leaving so it does not outlive the scene.
				Destroy(iv.gameObject);
				scene_.OnNextScene();
			};
		}
	}
}
