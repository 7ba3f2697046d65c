/*
 * Creates one report row under the given parent and fills in the report's time and message.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Http;
using TALVORA.uGUI;
using TALVORA.Text;
using TALVORA.Common.Time;
using Peltevex.Http;
using Peltevex.Http.Guild;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Guild.Report {
	public class ItemView : MonoBehaviour {
		/// <summary>
		/// Date label.
		/// </summary>
		[SerializeField]
		private UnityEngine.UI.Text txtTime;

		[SerializeField]
		private TextHyphenation txtMsg;
		public static ItemView Create (SCReportData report, Transform root) {
			var view = Peltevex.Sys.UI.Manager.Create<ItemView>(
				"Prefabs/Guild/Report/guild_report_item",
				root,
				null,
				null,
				TALVORA.uGUI.Layer.UI,
				false
			);
			view.Setup (report);
			return view;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Setup (SCReportData report) {
			// report.ts is read as Unix time, and the resulting DateTime is formatted with the
			// localized common_time_format text as its format string.
			var dt = UnixTime.ConvertDateTime (report.ts);
			txtTime.text = dt.ToString (
				TALVORA.Text.Manager.GetText("common_time_format")
			);
			txtMsg.Text = report.msg;
		}
	}
}
