/*
 * Wraps the static AppsFlyer SDK in a singleton component that sets up the SDK, sets the customer
 * user ID and sends in-app events whose parameters are string pairs. Initialize sets the dev key,
 * the debug flag and the app ID, which is taken from the bundle identifier. It then starts the SDK
 * with the callback object name and turns on uninstall tracking once a Pnote device token exists,
 * either at once or through the Pnote token event. The singleton awake and destroy hooks attach
 * and detach a log handler on the callback child component, and the destroy hook also detaches the
 * token handler.
 */
using System.Collections.Generic;
using TALVORA.Common;
using TALVORA.NoahPass;

namespace TALVORA.AppsFlyer {
	public class Manager : Singleton<Manager> {
		/// <summary>
		/// Passed to the SDK's init as the callback object name, while CallbackGameObject finds its
		/// component by type among the children, not by this name.
		/// </summary>
		public static readonly string CALLBACK_GAMEOBJECT_NAME = "AppsFlyerTrackerCallbacks";

		private AppsFlyerTrackerCallbacks callbackGameObject_;

		public new class Verbose : Common.Verbose<Verbose> { }

		public string AppsFlyerID { get { return global::AppsFlyer.getAppsFlyerId(); } }
		public AppsFlyerTrackerCallbacks CallbackGameObject {
			get {
				// Cached on first access; if no child carries the component the result stays null
				// and the search repeats on every access.
				if (callbackGameObject_ == null) {
					callbackGameObject_ = GetComponentInChildren<AppsFlyerTrackerCallbacks>();
				}
				return callbackGameObject_;
			}
		}

		public void Initialize(string devKey, string appleAppID, bool isDebug) {
			global::AppsFlyer.setAppsFlyerKey(devKey);
			global::AppsFlyer.setIsDebug(isDebug);
			global::AppsFlyer.setAppID(BundleVersion.GetBundleIdentifier());
			global::AppsFlyer.init(devKey, CALLBACK_GAMEOBJECT_NAME);
			// PNote
			if (!string.IsNullOrEmpty(NoahPass.Pnote.Manager.Instance.DeviceToken)) {
				OnDeviceTokenReceived(NoahPass.Pnote.Manager.Instance.DeviceToken);
			} else {
				NoahPass.Pnote.Manager.Instance.onDeviceTokenReceived += OnDeviceTokenReceived;
			}
		}

		/// <summary>
		/// Turns on uninstall tracking with the Pnote sender ID before handing the token to the
		/// SDK, whether it is called from Initialize or from the token event.
		/// </summary>
		private void OnDeviceTokenReceived(string deviceToken) {
			string senderId = NoahPass.Pnote.Manager.Instance.SenderID;
			global::AppsFlyer.enableUninstallTracking(senderId);
			global::AppsFlyer.updateServerUninstallToken(deviceToken);
		}

		public void SetUserID(int userId) {
			SetUserID($"{userId}");
		}

		public void SetUserID(string userId) {
			global::AppsFlyer.setCustomerUserID(userId.ToString());
		}


		public void RegisterInAppEvent(string eventName, Dictionary<string, string> eventValues = null) {
			// A null parameter map becomes an empty one, so the SDK always receives a dictionary.
			if (eventValues == null) {
				eventValues = new Dictionary<string, string>();
			}
			global::AppsFlyer.trackRichEvent(eventName, eventValues);
		}

		// ACCOUNT CREATED
		public void RegisterEvent_AccountCreate() {
			RegisterInAppEvent("af_complete_registration");
		}

		// TUTORIAL COMPLETE
		public void RegisterEvent_TutorialComplete() {
			RegisterInAppEvent("af_tutorial_completion");
		}

		// PURCHASE
		public void RegisterEvent_Purchase(string productId, string currency, double revenue, int quantity = 1) {
			// The quantity defaults to 1, so a call without it sends "1" under af_quantity.
			var eventValue= new Dictionary<string, string>();
			eventValue.Add("af_content_id", productId);
			eventValue.Add("af_currency", currency);
			eventValue.Add("af_revenue", $"{revenue}");
			eventValue.Add("af_quantity", $"{quantity}");
			RegisterInAppEvent("af_purchase", eventValue);
		}

		/// <summary>
		/// Needs an AppsFlyerTrackerCallbacks component among the children, because
		/// CallbackGameObject is dereferenced here without a null check.
		/// </summary>
		protected override void OnSingletonAwake() {
			Verbose.Enabled = true;
			CallbackGameObject.LogCallback += OnLogPrint;
		}

		/// <summary>
		/// Both handlers are removed; removing a handler that was never added leaves a C# event
		/// unchanged.
		/// </summary>
		protected override void OnSingletonDestroy() {
			CallbackGameObject.LogCallback -= OnLogPrint;
			NoahPass.Pnote.Manager.Instance.onDeviceTokenReceived -= OnDeviceTokenReceived;
		}

		private void OnLogPrint(string str) {
		}
	}
}
