/*
 * Reads and clears a URL handed to the app at launch, which the native Android side keeps. Each
 * method builds an AndroidJavaClass for the plugin and calls one static Java method on it; IsReady
 * tells when the stored URL can be queried.
 */
using UnityEngine;

namespace TALVORA.Common.NativePlugin
{
	/// <summary>
	/// 起動時に渡されたカスタムURLスキームの保存先( ネイティブ側 )
	/// </summary>
	public class CustomScheme
	{
		private const string PLUGIN_CLASS = "com.dorbetor.lanvania.talvora.common.CustomScheme";

		/// <summary>
		/// 端末情報・保存したURLの解析が終わっているか
		/// </summary>
		public static bool IsReady()
		{
			AndroidJavaClass plugin = new AndroidJavaClass(PLUGIN_CLASS);
			return plugin.CallStatic<bool>("isReady");
		}

		/// <summary>
		/// 指定のスキームで始まる保存済みのURLを取得( 無ければ null )
		/// </summary>
		/// <param name="scheme">スキーム</param>
		public static string FindURLScheme(string scheme)
		{
			AndroidJavaClass plugin = new AndroidJavaClass(PLUGIN_CLASS);
			string url = plugin.CallStatic<string>("findURLScheme", scheme);
			// An empty string from Java is turned into null, so callers only need to test for
			// null.
			return string.IsNullOrEmpty(url) ? null : url;
		}

		/// <summary>
		/// 保存済みのURLを消す
		/// </summary>
		/// <param name="url">URL</param>
		public static void EraseURLScheme(string url)
		{
			AndroidJavaClass plugin = new AndroidJavaClass(PLUGIN_CLASS);
			plugin.CallStatic("eraseURLScheme", url);
		}
	}
}
