using UnityEngine;

namespace TALVORA.Common.NativePlugin
{
	/// <summary>
	/// Native Device info plugin
	/// </summary>
	public class DeviceInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceInfo"/> class.
		/// </summary>
		public DeviceInfo()
		{
		}

		/// <summary>
		/// Gets the android plugin.
		/// </summary>
		/// <value>The android plugin.</value>
		private static AndroidJavaObject AndroidPlugin
		{
			get
			{
				// Created on the first call and kept for the app's lifetime. The Java class needs
				// a public no-argument constructor.
				if (sm_AndroidPlugin == null)
				{
					sm_AndroidPlugin = new AndroidJavaObject(
							"com.dorbetor.lanvania.talvora.common.DeviceInfo");
				}
				return sm_AndroidPlugin;
			}
		}

		/// <summary>
		/// Gets the device locale.
		/// </summary>
		/// <returns>The device locale.</returns>
		/// <returns>デバイスロケール</returns>
		public static string GetDeviceLocale()
		{
			// Method names here must match the Java side exactly, including case.
			return AndroidPlugin.Call<string>("GetDeviceLocale");
		}

		/// <summary>
		/// Gets the device country code.
		/// </summary>
		/// <returns>The device country code.</returns>
		/// <returns>デバイスの国コード</returns>
		public static string GetDeviceCountryCode()
		{
			// Goes through the same cached plugin object as GetDeviceLocale.
			return AndroidPlugin.Call<string>("GetDeviceCountryCode");
		}

		/// <summary>
		/// Gets the device region.
		/// </summary>
		/// <returns>The device region.</returns>
		/// <returns>デバイスのリージョン</returns>
		public static string GetDeviceRegion()
		{
			// Goes through the same cached plugin object as GetDeviceLocale.
			return AndroidPlugin.Call<string>("GetDeviceRegion");
		}

		#region Private変数
		/// <summary>
		/// AndroidのPlugin
		/// </summary>
		private static AndroidJavaObject sm_AndroidPlugin = null;
		#endregion
	}
}
