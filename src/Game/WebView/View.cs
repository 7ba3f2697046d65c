/*
 * Opens the shared web-view prefab either at a URL or with a raw HTML string. Both factories go
 * through _Create, then run the base Setup before starting playback.
 */
namespace Peltevex.Game.WebView
{
	public class View : Peltevex.Common.WebView.View
	{
		public static View Create(string url, string group = null)
		{
			var view = _Create(group);
			view.Setup(url);
			return view;
		}

		public static View CreateHTMLString(string txt, string group = null)
		{
			var view = _Create(group);
			view.SetupHTMLString(txt);
			return view;
		}

		private static View _Create(string group)
		{
			return Peltevex.Sys.UI.Manager.Create<View>("Prefabs/WebView/webview", null, group, null, TALVORA.uGUI.Layer.UI, true);
		}

		private void Setup(string url)
		{
			Setup();
			PlayWebView(url);
		}

		private void SetupHTMLString(string txt)
		{
			Setup();
			PlayWebViewHTMLString(txt);
		}
	}
}
