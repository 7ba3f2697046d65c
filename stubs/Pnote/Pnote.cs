// Stand-in for the Pnote push-notification SDK (Sega.PnoteUnity). No push service is reached, so no
// device token ever arrives and PnoteHandler's delegates are never called. Local pushes are kept in a
// table by id (registering an id again replaces it), nothing is shown; device registration is logged.
using System;
using System.Collections.Generic;

namespace Sega.PnoteUnity
{
	public class Pnote
	{
		public struct LocalPush
		{
			public string message;
			public DateTime time;
			public string sound;
			public int badge;
		}

		static Pnote instance;
		public static Pnote Instance { get { return instance ?? (instance = new Pnote()); } }

		public bool hideNotification { get; set; }

		public Dictionary<int, LocalPush> LocalPushes { get; } = new Dictionary<int, LocalPush>();

		public void DeviceRegist(string deviceToken, string appId, string secretKey, string guid, string noahId)
		{
			UnityEngine.Debug.Log("[Pnote] device registration for " + guid + " (not sent: no push service)");
		}

		public void RegisterLocalPush(int pushId, string message, DateTime pushTime, string sound, int badge)
		{
			LocalPushes[pushId] = new LocalPush { message = message, time = pushTime, sound = sound, badge = badge };
		}

		public void UnregisterLocalPush(int pushId)
		{
			LocalPushes.Remove(pushId);
		}
	}

	public static class PnoteHandler
	{
		public static Action<string> deviceTokenReceivedDelegate;
		public static Action<string> deviceTokenRegisteredDelegate;
	}
}
