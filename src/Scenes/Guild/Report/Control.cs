using TALVORA.Http;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Http;
using Peltevex.Http.Guild;
using UnityEngine;

namespace Peltevex.Scenes.Guild.Report {
	public class Control : MonoBehaviour {
		/// <summary>
		/// scene
		/// </summary>
		private Scene scene_;
		/// <summary>
		/// model
		/// </summary>
		private Model model_;

		/// <summary>
		/// View.
		/// </summary>
		private View view;
		/// <summary>
		/// Back button.
		/// </summary>
		private ButtonBack btnBack;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void OnInit() {
		}

		/// <summary>
		/// 開始.
		/// </summary>
		public void OnStart() {
			if (view == null) {
				// Created only once, because OnStart can run again when the scene is resumed.
				view = View.Create(model_.reports);
				btnBack = ButtonBack.Create(view.transform);
			}
		}

		/// <summary>
		/// ユーザー操作の受付開始.
		/// </summary>
		public void StartControl () {
			// Back goes to the previous scene and passes it an empty Result.
			btnBack.onClick = ()=>{
				this.scene_.OnNextScene();
			};
		}

		/// <summary>
		/// ユーザー操作の受付停止.
		/// </summary>
		public void StopControl () {
			btnBack.onClick = null;
		}

		/// <summary>
		/// 終了.
		/// </summary>
		public void OnEnd() {
		}
	}
}
