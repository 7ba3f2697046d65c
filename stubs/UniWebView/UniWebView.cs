// Stand-in for the UniWebView plug-in (UniWebView, UniWebViewMessage, UniWebViewEdgeInsets ...). No page
// is fetched or drawn and no browser is opened. Load / LoadHTMLString record what was asked and report
// OnLoadComplete(success) once a page's load time has passed (an HTML string: on the component's next
// Update); Stop drops a load not yet reported. Show/Hide
// only set Visible. Messages, key codes and close requests come only from a page, so they never fire.
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public enum UniWebViewOrientation { Portrait, LandScape }

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public struct UniWebViewMessage
{
	public string scheme;
	public string path;
	public Dictionary<string, string> args;
}

public static class UniWebViewHelper
{
	/// <summary>Screen pixels per web view point; the stand-in screen has no scaling.</summary>
	public static int screenScale { get { return 1; } }
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);
	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event ReceivedKeyCodeDelegate OnReceivedKeyCode;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	public string url;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool backButtonEnable = true;

	readonly List<string> urlSchemes = new List<string> { "uniwebview" };
	readonly Dictionary<string, string> headerFields = new Dictionary<string, string>();
	bool loadPending;
	float loadWait;   // a page comes over the network: it is not there at once

	public bool Visible { get; private set; }
	public string LoadedHtml { get; private set; }
	public IDictionary<string, string> HeaderFields { get { return headerFields; } }
	public bool TransparentBackground { get; private set; }
	public Color BackgroundColor { get; private set; } = Color.white;

	public void Load()
	{
		LoadedHtml = null;
		loadPending = true;
		loadWait = 0.5f;
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		url = baseUrl;
		LoadedHtml = htmlString;
		loadPending = true;
		loadWait = 0;
	}

	public void Stop() { loadPending = false; }
	public void CleanCache() { }
	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f) { Visible = true; }
	public void AddUrlScheme(string scheme) { if (!urlSchemes.Contains(scheme)) urlSchemes.Add(scheme); }
	public void SetHeaderField(string key, string value) { headerFields[key] = value; }
	public void SetTransparentBackground(bool transparent) { TransparentBackground = transparent; }
	public void SetBackgroundColor(Color color) { BackgroundColor = color; }

	void Update()
	{
		if (!loadPending || (loadWait -= Time.unscaledDeltaTime) > 0)
			return;
		loadPending = false;
		if (OnLoadComplete != null)
			OnLoadComplete(this, true, null);
	}

	void OnDestroy()
	{
		loadPending = false;
		Visible = false;
	}
}
