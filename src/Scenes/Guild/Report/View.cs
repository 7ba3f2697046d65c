/*
 * Opens the report overlay in the guild_report group, adds one ItemView row per report, then plays
 * the entry animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility.MVC;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Report {
	public class View : global::Peltevex.Utility.MVC.View {
		[SerializeField]
		private Transform trsContentRoot;

		[SerializeField]
		private Animator anim;

		public static View Create (SCReportData[] reports) {
			var view = Manager.Create<View>(
				"Prefabs/Guild/Report/guild_report_ui",
				null,
				"guild_report",
				null,
				TALVORA.uGUI.Layer.Overlay,
				true
			);
			view.Setup (reports);
			return view;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Setup (SCReportData[] reports) {
            // reports must not be null; an empty array adds no rows but still plays the animation.
            for (var i = 0; i < reports.Length; i++) {
                var report = reports[i];
                ItemView.Create(report, this.trsContentRoot);
            }
			anim.SetTrigger ("entry");
		}
	}
}
