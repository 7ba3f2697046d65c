/*
 * Sends the account-registration and login requests to the game server and hands each typed
 * response to the caller's callback. When the response is of another type the callback gets null
 * instead. A successful registration raises a flag that the next successful login consumes, so the
 * registration tracking event fires once, after the login has set the customer user id. Both
 * success paths also set the crash-reporting user id.
 */
using TALVORA.Common.NativePlugin;
using Peltevex.Common;
using Peltevex.Common.AR;
using Peltevex.Game;
using Peltevex.Http;
using Peltevex.Http.Offer;
using SmartBeat;

namespace Peltevex.Scenes.Title
{
	public class Connect
	{
		/// <summary>
		/// Set by a successful registration and cleared by the login that reports it; it stays set
		/// if no login succeeds in between.
		/// </summary>
		private bool isRegistAccount = false;

		public void RequestResist(System.Action<RegistAccountResponse> callback)
		{
			global::Peltevex.Http.RegistAccountRequest.Os os = global::Peltevex.Http.RegistAccountRequest.Os.Android;
			os = global::Peltevex.Http.RegistAccountRequest.Os.iOS;
			string deviceCountryCode = DeviceInfo.GetDeviceCountryCode();
			global::Peltevex.Game.Connect.Request(global::Peltevex.Http.RegistAccountRequest.Create((int)os, deviceCountryCode, global::Peltevex.Common.Static.LanguageServerCode, global::Peltevex.Common.Static.BundleId), delegate (global::TALVORA.Http.Response _res, int _res_code, string _error_msg)
			{
				// The `as` cast gives null for a failed or differently typed response, and that
				// null is still forwarded to the callback below.
				RegistAccountResponse registAccountResponse = _res as RegistAccountResponse;

				if(registAccountResponse != null)
				{
					isRegistAccount = true;
					if (!string.IsNullOrEmpty(registAccountResponse.account_id))
						SmartBeat.SmartBeat.setUserId(registAccountResponse.account_id);
				}

				if(callback != null)
				{
					callback(registAccountResponse);
				}
			});
		}

		public void RequestLogin(string account, string uuid, string secure_id, string check_code, int lang, string ab_ver, System.Action<LoginResponse> callback)
		{
			global::Peltevex.Http.LoginRequest.Os os = global::Peltevex.Http.LoginRequest.Os.Android;
			os = global::Peltevex.Http.LoginRequest.Os.iOS;
			string deviceCountryCode = DeviceInfo.GetDeviceCountryCode();
			global::Peltevex.Game.Connect.Request(global::Peltevex.Http.LoginRequest.Create(account, uuid, secure_id, check_code, lang, (int)os, deviceCountryCode, ab_ver, global::Peltevex.Common.Static.BundleId), delegate (global::TALVORA.Http.Response _res, int _res_code, string _error_msg)
			{
				LoginResponse loginResponse = _res as LoginResponse;

				if(loginResponse != null)
				{
					// The customer user id is set first, so it is already in place when the
					// registration event below is tracked.
					EventTrackerPluginManager.SetCustomerUserID(loginResponse.user_id);
					if(isRegistAccount)
					{
						EventTrackerPluginManager.TrackEvent(EventTrackerPluginManager.Event.AccountRegistry, EventTrackerPluginManager.Param.None, string.Empty);
						isRegistAccount = false;
					}

					if (!string.IsNullOrEmpty(account))
						SmartBeat.SmartBeat.setUserId(account);
				}

				if (callback != null)
				{
					callback(loginResponse);
				}
			});
		}
	}
}
