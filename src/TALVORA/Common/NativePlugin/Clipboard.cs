/*
 * Copies a string to the device clipboard by calling a static method on a Java class through JNI.
 * Any pending Java exception is cleared before the call. An exception raised by the call is
 * printed to the log and cleared, not rethrown.
 */
using UnityEngine;
using System;

namespace TALVORA.Common.NativePlugin
{
	/// <summary>
	/// クリップボードの操作用クラス
	/// iOS、Android固有の実装はiOSPlugin内、AndroidPlugin内参照
	/// </summary>
	public class Clipboard
	{
		/// <summary>
		/// クリップボードにテキストをセットする
		/// </summary>
		/// <param name='str'>
		/// クリップボードに設定したい文字列
		/// </param>
		public static void SetTextToClipboard(string str)
		{
			//Pluginが、ExceptionStateになっている状態だとJNIがArgumentExceptionを起こす
			//回避するため、前段階でClearしておく
			AndroidJNI.ExceptionClear();
			
			using (AndroidJavaClass tmp_ClipboardPlugin = new AndroidJavaClass("com.dorbetor.lanvania.talvora.common.ClipboardInterface"))
			{
				tmp_ClipboardPlugin.CallStatic ("setTextToClipBoard", str);
				
				if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero)
				{
					AndroidJNI.ExceptionDescribe ();
					AndroidJNI.ExceptionClear ();
					return;
				}
			}
		}
	}
}
