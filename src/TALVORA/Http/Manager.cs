using System.Collections.Generic;
using UnityEngine;

namespace TALVORA.Http {
	/// <summary>
	/// Holds the server addresses, user agents, keys and session id that requests read, and runs
	/// every queued request once per frame. A request adds itself on creation (Add) and leaves the
	/// queue after the Execute that finishes it (IsAccessing false again). The first Add makes a
	/// hidden object whose Update does the running.
	/// </summary>
	public class Manager : MonoBehaviour {
		/// <summary>
		/// Server address by name ("root", "sim", "chat").
		/// </summary>
		public static Dictionary<string, string> ServerRoot = new Dictionary<string, string>();
		/// <summary>
		/// User agent by server name.
		/// </summary>
		public static Dictionary<string, string> UserAgent = new Dictionary<string, string>();

		/// <summary>
		/// Key for the requests sent before an account key is known.
		/// </summary>
		public static string DefaultEncryptKey = string.Empty;
		/// <summary>
		/// Key handed out by Login; used by the requests sent after it.
		/// </summary>
		public static string AccountEncryptKey = string.Empty;
		/// <summary>
		/// Session id handed out by Login; sent as the JSESSIONID cookie.
		/// </summary>
		public static string SessionID = string.Empty;

		static Manager instance_ = null;
		static List<Request> requests_ = new List<Request>();

		public static void SetServerRoot(string name, string url) {
			ServerRoot[name] = url;
		}

		public static void SetUserAgent(string name, string userAgent) {
			UserAgent[name] = userAgent;
		}

		public static void Add(Request request) {
			if (instance_ == null) {
				GameObject go = new GameObject("TALVORA.Http.Manager");
				DontDestroyOnLoad(go);
				instance_ = go.AddComponent<Manager>();
			}
			if (!requests_.Contains(request)) {
				requests_.Add(request);
			}
		}

		void Update() {
			// A callback may queue a new request; it starts on the next frame.
			Request[] list = requests_.ToArray();
			for (int i = 0; i < list.Length; ++i) {
				Request request = list[i];
				try {
					request.Execute();
				} catch (System.Exception e) {
					Debug.LogException(e);
					requests_.Remove(request);
					continue;
				}
				if (!request.IsAccessing) {
					requests_.Remove(request);
				}
			}
		}

		void OnDestroy() {
			// Requests die with the object that runs them.
			if (instance_ == this) {
				instance_ = null;
				requests_.Clear();
			}
		}
	}
}
