// Stand-in for Unity's Application: identity and folders from Engine settings, an Android player that is always online.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // each Debug line goes to the listeners as well; one that throws is reported on standard error
        public static event LogCallback logMessageReceived;
        internal static void Logged(string condition, string stackTrace, LogType type)
        {
            var l = logMessageReceived;
            if (l == null) return;
            try { l(condition, stackTrace, type); }
            catch (System.Exception e) { System.Console.Error.WriteLine("[logMessageReceived] " + e); }
        }

        public static string identifier { get { return Engine.Identifier; } }
        public static string version { get { return Engine.Version; } }
        public static string productName { get; set; } = "Peltevex";
        public static string unityVersion { get { return "2018.4.0f1"; } }
        /// <summary>
        /// Fixed here, while Unity reports the store that installed the app.
        /// </summary>
        public static string installerName { get { return "com.android.vending"; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        static string Folder(string name)
        {
            var p = Path.Combine(Engine.Data, name);
            Directory.CreateDirectory(p);
            return p;
        }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Folder("data"); } }
        public static string streamingAssetsPath { get { return Folder("streaming"); } }

        /// <summary>
        /// Only logs here, while Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// Only logs and broadcasts OnApplicationQuit here, so the process keeps running, while
        /// Unity shuts the player down.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Messages.Broadcast("OnApplicationQuit", null);
        }
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            if (delegateMethod != null) delegateMethod("", false, "Advertising identifier is not available");
            return true;
        }
    }
}
