// Stand-in for the AppsFlyer tracking SDK (global AppsFlyer, AppsFlyerTrackerCallbacks). Nothing is
// sent: settings are kept, tracked events are written with UnityEngine.Debug.Log, no AppsFlyer id is
// issued (getAppsFlyerId is empty) and no callback ever arrives.
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
	static string devKey, appId, customerUserId, callbackObjectName;
	static bool isDebug;

	public static void setAppsFlyerKey(string key) { devKey = key; }
	public static void setIsDebug(bool debug) { isDebug = debug; }
	public static void setAppID(string id) { appId = id; }
	public static void init(string key, string callbackObject) { devKey = key; callbackObjectName = callbackObject; }
	public static void setCustomerUserID(string id) { customerUserId = id; }
	public static string getAppsFlyerId() { return string.Empty; }
	public static void enableUninstallTracking(string senderId) { }
	public static void updateServerUninstallToken(string token) { }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		var values = eventValues == null ? "" : string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value));
		UnityEngine.Debug.Log("[AppsFlyer] " + eventName + " {" + values + "} (not sent)");
	}
}

public class AppsFlyerTrackerCallbacks : UnityEngine.MonoBehaviour
{
	public event System.Action<string> LogCallback;
}
