using UnityEngine;

namespace TALVORA.Common.NativePlugin
{
	using System;

	/// <summary>
	/// Android端末のメモリ情報を取得する.
	/// </summary>
	public class Memory
	{
		/// <summary>
		/// MemoryCheckerjavaオブジェクト取得.
		/// </summary>
		/// <value>javaオブジェクト.</value>
		private static AndroidJavaObject m_AndroidPlugin
		{
			get
			{
				if (androidPlugin_ == null)
				{
					// Runs once. MemoryChecker.instance receives the current activity, and the
					// result is reused on later calls.
					AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
					currentActivity.Call<AndroidJavaObject>("getSystemService", "activity");
					AndroidJavaClass checker = new AndroidJavaClass("com.dorbetor.lanvania.talvora.common.MemoryChecker");
					androidPlugin_ = checker.CallStatic<AndroidJavaObject>("instance", currentActivity);
				}
				return androidPlugin_;
			}
		}

		/// <summary>
		/// Runtimeオブジェクト取得.
		/// </summary>
		/// <value>The m_ java runtime.</value>
		private static AndroidJavaObject m_JavaRuntime
		{
			get
			{
				if (javaRuntime_ == null)
				{
					javaRuntime_ = new AndroidJavaObject("java.lang.Runtime");
				}
				return javaRuntime_;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TALVORA.Common.NativePlugin.Memory"/> disable.
		/// mmoryCheckerの取得をやめるフラグ.
		/// </summary>
		/// <value><c>true</c> if disable; otherwise, <c>false</c>.</value>
		public bool disable
		{
			get
			{
				return m_Disable;
			}

			set
			{
				if (m_Disable != value)
				{
					m_Disable = value;
				}
			}
		}

		/// <summary>
		/// 合計メモリ取得.
		/// </summary>
		/// <returns>The memory.</returns>
		public static int TotalMemory()
		{
			// memSizeはメガバイト
			int memSize = SystemInfo.systemMemorySize;
			// systemMemorySize is in megabytes, so this returns kilobytes. For example, 4096 MB
			// gives 4194304.
			return memSize * 1024;
		}

		/// <summary>
		/// 使用可能メモリ数の取得.
		/// 現状、Android限定.
		/// </summary>
		/// <returns>The m emory.</returns>
		public static int FreeMemory()
		{
			// Divides the plugin's value by 1024; the unit comes from _getFreeMemory.
			int availableMem = m_AndroidPlugin.Call<int> ("_getFreeMemory");
			return availableMem / 1024;
		}

		/// <summary>
		/// メモリの使用量 Unity.
		/// </summary>
		/// <returns>The memory.</returns>
		public static int UseMemory()
		{
			long totalmemory = m_JavaRuntime.Call<long> ("totalMemory");
			return (int)totalmemory / 1024;
		}

		#region Private変数.
		/// <summary>
		/// 取得停止フラグ.
		/// </summary>
		private bool m_Disable;

		/// <summary>
		/// Andoroid プラグイン オブジェクト.
		/// </summary>
		private static AndroidJavaObject androidPlugin_ = null;

		/// <summary>
		/// The java runtime.
		/// </summary>
		private static AndroidJavaObject javaRuntime_;
		#endregion
	}
}
