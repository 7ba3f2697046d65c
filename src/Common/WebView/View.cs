/*
 * Hosts a UniWebView placed in a rectangle marked by two transforms on its Canvas. Setup creates
 * the close button and turns the corners into inset values. It then creates or reuses the web
 * view, registers custom URL schemes and event handlers, and sends the session cookie. PlayWebView
 * stores the requested URL and, unless a change is already pending, starts a coroutine that waits
 * for the current load to finish before loading it. Messages with the two browser schemes become
 * http or https URLs opened with Application.OpenURL. Other messages go to onReceiveMessage.
 */
using TALVORA.Scene;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;
using System;

namespace Peltevex.Common.WebView
{
	public class View : MonoBehaviour
	{
		[Serializable]
		public class Viewport
		{
			public Transform tl;
			public Transform br;
		}
		[SerializeField] private Viewport viewport;
		[SerializeField] private Transform trsCloseRoot;
		protected ButtonCommon closeButton;

		UniWebView webView;

		[SerializeField]
		private GameObject goIndicator;
		public string ErrorMessage { get; private set; }

		/// <summary>
		/// Custom schemes the page can call. Setup registers them, and the web view reports them
		/// through OnReceivedMessage.
		/// </summary>
		public const string SCHEME_WEB_BROWSER = "web-browser";
		public const string SCHEME_WEB_BROWSER_SECURE = "secure-web-browser";
		public const string SCHEME_SCENE_TRANS = "scene-trans";

		public System.Action<UniWebViewMessage> onReceiveMessage;
		public System.Action onClose;
		public System.Action<bool> onComplete;

		/// <summary>WebViewのロード中。</summary>
		protected bool isLoading;

		protected bool isProgressing;

		/// <summary>
		/// Latest requested URL. Calls made while a change is pending overwrite it, so only the
		/// last one is loaded.
		/// </summary>
		protected string changeUrl;

		public void PlayWebView(string url)
		{
			if (webView == null) {
				return;
			}

			changeUrl = url;

			if (isProgressing == false) {
				StartCoroutine(ChangeWebUrl());
			}
		}

		public void PlayWebViewHTMLString(string txt)
		{
			if (webView == null) {
				return;
			}
			// Marks a load as running, so a following PlayWebView waits for this HTML to finish.
			isLoading = true;
			webView.Stop();
			webView.LoadHTMLString(txt, "");
		}

		/// <summary>
		/// 表示位置の強制変更
		/// </summary>
		/// <param name="left">左</param>
		/// <param name="top">上</param>
		/// <param name="right">右</param>
		/// <param name="bottom">下</param>
		public void Resize(int left, int top, int right, int bottom)
		{
			// The insets are built in top, left, bottom, right order, so the arguments are
			// reordered here.
			webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
		}

		/// <summary>セットアップ。</summary>
		protected void Setup()
		{
			if(closeButton == null && trsCloseRoot != null) {
				closeButton = ButtonCommon.Create(
					ButtonCommon.Size.Medium,
					ButtonCommon.Color.Blue,
					TALVORA.Text.Manager.GetText("common_close"),
					()=> {
						if(onClose != null) {
							onClose();
						}
					},
					trsCloseRoot);
			}

			Canvas.ForceUpdateCanvases();
			var cs = GetComponent<Canvas>();
			var lu = cs.worldCamera.WorldToScreenPoint(viewport.tl.position);
			var rd = cs.worldCamera.WorldToScreenPoint(viewport.br.position);

			// Half of the height outside the safe area, added to the top and bottom offsets. For
			// example, a screen height of 2436 and a safe height of 2268 give 84.
			int cutOffYPos = (int)((Screen.height - Static.SafeArea.height) / 2);

			// Each inset is the distance from one screen edge, divided by the helper's screen
			// scale. Screen y grows upward, so top is Screen.height minus the top-left corner's y.
			int left = (Mathf.FloorToInt(lu.x)) / UniWebViewHelper.screenScale;
			int top = (Screen.height - Mathf.FloorToInt(lu.y) + cutOffYPos) / UniWebViewHelper.screenScale;
			int right = (Screen.width - Mathf.FloorToInt(rd.x)) / UniWebViewHelper.screenScale;
			int bottom = (Mathf.FloorToInt(rd.y) + cutOffYPos) / UniWebViewHelper.screenScale;

			this.webView = base.gameObject.GetComponent<UniWebView>();
			if(null == webView)
			{
				this.webView = base.gameObject.AddComponent<UniWebView>();
			}
			webView.backButtonEnable = false;
			webView.SetTransparentBackground(true);
			webView.SetBackgroundColor(Color.clear);
			webView.AddUrlScheme(SCHEME_WEB_BROWSER);
			webView.AddUrlScheme(SCHEME_WEB_BROWSER_SECURE);
			webView.AddUrlScheme(SCHEME_SCENE_TRANS);

			// InsetsForScreenOreitationが帰ってくると
			// insetsが
			// left: 0
			// top: 169
			// right: 0
			// bottom: 169
			// に戻される。上書き先が重要。
			// ただしこっちの値の方は参照される。
			webView.InsetsForScreenOreitation += (wv, orientation) => {
				// Returns the computed insets on an orientation change, so they replace the
				// default values.
				return new UniWebViewEdgeInsets(top, left, bottom, right);
			};
			webView.OnLoadComplete += (wv, success, errorMessage) => {
				goIndicator.SetActive(false);
				if (success) {
					// The indicator is hidden for both outcomes. The view is shown only on
					// success, and on failure the error text is kept in ErrorMessage.
					wv.Show(false, UniWebViewTransitionEdge.None, 0.4f);
				} else {
					ErrorMessage = errorMessage;
				}
				isLoading = false;

				if(onComplete != null) {
					onComplete(success);
				}
			};
			webView.OnWebViewShouldClose += (wv) => {
				// Clearing the reference makes later PlayWebView and PlayWebViewHTMLString calls
				// return early.
				webView = null;
				return true;
			};
			webView.OnReceivedMessage += (webView, msg) => {
				if(msg.scheme == SCHEME_WEB_BROWSER || msg.scheme == SCHEME_WEB_BROWSER_SECURE) {
					string path = null;
					if(msg.scheme == SCHEME_WEB_BROWSER) {
						path = "http://";
					} else if(msg.scheme == SCHEME_WEB_BROWSER_SECURE) {
						path = "https://";
					}
					path += msg.path;
					if(msg.args != null && msg.args.Count > 0) {
						path = path + "?";
						string separator = string.Empty;
						foreach(var prop in msg.args) {
							path += separator;
							path += prop.Key;
							path += "=";
							path += prop.Value;
							separator = "&";
						}
					}
					Application.OpenURL(path);
				} else {
					if(onReceiveMessage != null) {
						onReceiveMessage(msg);
					}
				}
			};
			webView.OnReceivedKeyCode += (UniWebView webView, int keyCode) => {
				if(keyCode == 4) {	// バックボタン押下時に戻ると1回多い
					TALVORA.Scene.BackKey.Entry();
				}
			};
			webView.SetHeaderField("cookie", "JSESSIONID=" + TALVORA.Http.Manager.SessionID);
		}

		private System.Collections.IEnumerator ChangeWebUrl()
		{
			isProgressing = true;

			// Waiting on isLoading keeps the new load from cutting off one that is still running.
			while (isLoading) {
				yield return null;
			}

			webView.Stop();
			webView.CleanCache();
			webView.url = changeUrl;
			webView.Load();

			// Set after Load, so a further change waits for this page's completion event.
			isLoading = true;
			// Clearing isProgressing lets the next PlayWebView start a new coroutine.
			isProgressing = false;
		}

		void Start()
		{
		}
	}
}
