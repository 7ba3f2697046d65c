/*
 * Gets a Java-side hook object by calling a static Instance method on its class, then asks it for
 * the plugin object registered under a given class name; every access to Instance repeats that
 * lookup.
 */
using UnityEngine;

/// <summary>
/// Android Pluginで作られたActivityを利用するためのHook関数
/// </summary>
public class ActivityPluginHook
{
	public static AndroidJavaObject Instance
	{
		get
		{
			AndroidJavaClass plugin = new AndroidJavaClass("com.dorbetor.lanvania.talvora.common.actplugin.ActivityPluginHook");
			AndroidJavaObject instance = plugin.CallStatic<AndroidJavaObject>("Instance");
			return instance;
		}
	}

	public static AndroidJavaObject GetPluginInstance(string className)
	{
		return Instance.Call<AndroidJavaObject>("getPluginInstanceForClass", className);
	}
}
