/*
 * Reads the native drawing area's position and size from a Java object that ActivityPluginHook
 * returns for the screen-metrics class. The object is fetched on first use and kept in a static
 * field for later calls. Each getter makes one JNI call. GetNativeSafeArea makes four and packs
 * them into a Rect, so it gives the same rectangle as the drawing area.
 */
using UnityEngine;

namespace TALVORA.Common.NativePlugin
{
	/// <summary>
	/// ネイティブの画面情報取得
	/// </summary>
	public class ScreenInfo
	{
		/// <summary>
		/// AndroidのPlugin取得
		/// </summary>
		/// <value>The android plugin.</value>
		private static AndroidJavaObject AndroidPlugin
		{
			get
			{
				// If the hook returns null, the field stays null and the lookup runs again on the
				// next access.
				if (sm_AndroidPlugin == null)
				{
					sm_AndroidPlugin = ActivityPluginHook.GetPluginInstance(
							"com.dorbetor.lanvania.talvora.common.ScreenMetrics");
				}
				return sm_AndroidPlugin;
			}
		}

		/// <summary>
		/// 描画エリアのX座標
		/// </summary>
		public static int GetNativeRenderScreenX()
		{
			return AndroidPlugin.Call<int>("getDisplayPosX");
		}

		/// <summary>
		/// 描画エリアのY座標
		/// </summary>
		public static int GetNativeRenderScreenY()
		{
			return AndroidPlugin.Call<int>("getDisplayPosY");
		}

		/// <summary>
		/// 描画エリアの横幅
		/// </summary>
		public static int GetNativeRenderScreenWidth()
		{
			return AndroidPlugin.Call<int>("getDisplayWidth");
		}

		/// <summary>
		/// 描画エリアの高さ
		/// </summary>
		public static int GetNativeRenderScreenHeight()
		{
			return AndroidPlugin.Call<int>("getDisplayHeight");
		}

		/// <summary>
		/// SafeAreaの取得(描画エリアと同じ)
		/// </summary>
		public static Rect GetNativeSafeArea()
		{
			return new Rect(
				GetNativeRenderScreenX(),
				GetNativeRenderScreenY(),
				GetNativeRenderScreenWidth(),
				GetNativeRenderScreenHeight());
		}

		#region Private変数
		/// <summary>
		/// AndroidのPlugin
		/// </summary>
		private static AndroidJavaObject sm_AndroidPlugin = null;
		#endregion
	}
}
