/*
 * Shows a native review prompt with localized texts and a store link built from the app
 * identifier, then relays the button result to onFinished: true for OK, false otherwise.
 */
using System;

namespace Peltevex.Common {
	public class Review : UnityEngine.MonoBehaviour {
		static string goName;
		public static Action<bool> onFinished;

		public static void Open() {
			// 作成中だと何も起こらない
			// 本体が公開されていると起動する
			string url = null;
			url = "market://details?id=" + UnityEngine.Application.identifier + "&reviewId=0";
           TALVORA.Common.NativePlugin.Review.Init(goName, "OnFinished");
			TALVORA.Common.NativePlugin.Review.Open (
				TALVORA.Text.Manager.GetText("review_title"),
				TALVORA.Text.Manager.GetText("review_msg"),
				TALVORA.Text.Manager.GetText("review_btn_ok"),
				TALVORA.Text.Manager.GetText("review_btn_cancel"),
				url
			);
		}
		static void OnFinished(string status) {
			bool result = false;
			if (status == "1") {
				// OKボタンがクリック
				result = true;
			} else {
				// CANCELボタンがクリック
				result = false;
			}
			if(onFinished != null) onFinished.Invoke (result);
		}
		void Awake() {
			// Open hands this name to the plugin as the callback target, so Awake must run before
			// Open.
			goName = gameObject.name;
		}
	}
}
