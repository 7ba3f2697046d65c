using UnityEngine;

namespace TALVORA.Common.NativePlugin
{
	/// <summary>
	/// Log出力.
	/// </summary>
	public class Log
	{
		/// <summary>
		/// ネイティブ.
		/// </summary>
		/// <value>The native.</value>
		private static AndroidJavaObject Logger_
		{
			get
			{
				// Created on first use. After Dispose the field is null, so the next SaveLogs
				// builds a new logger.
				if (logger_ == null)
				{
					logger_ = new AndroidJavaObject(
						"com.dorbetor.lanvania.talvora.common.Logger");
				}
				return logger_;
			}
		}

		/// <summary>
		/// 破棄処理.
		/// </summary>
		public void Dispose()
		{
			// This is an instance method, but it releases the static logger shared by every Log.
			if (logger_ != null)
			{
				logger_.Dispose();
				logger_ = null;
			}
		}

		/// <summary>
		/// Writeding the specified log.
		/// ※ mono arm xx control が時間がかかるので コメントアウトヽ(´Д｀=)ゞ
		/// </summary>
		/// <param name="log">ログ.</param>
		public static void Write(string log)
		{
		}

		/// <summary>
		/// Creates the file.
		/// ※ mono arm xx control が時間がかかるので コメントアウトヽ(´Д｀=)ゞ
		/// フルパス
		/// </summary>
		/// <param name="filename">保存先ファイルのフルパス.</param>
		public static void CreateFile(string filename)
		{
		}

		/// <summary>
		/// Saves the logs.
		/// 現状、DebugLog専用
		/// </summary>
		public static void SaveLogs()
		{
			// This is the only member here that reaches the Java logger.
			Logger_.Call("SaveLogs");
		}

		/// <summary>
		/// オブジェクトLogger
		/// </summary>
		private static AndroidJavaObject logger_ = null;
	}
}
