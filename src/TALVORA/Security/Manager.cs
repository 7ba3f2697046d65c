using System;
using TALVORA;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.HttpRequest.Security;

namespace TALVORA.Security
{
	public class Manager : TALVORA.Common.Singleton<Manager>
	{
		private enum State
		{
			None,
            SafetyNetEntry,
            SafetyNetExecute,
            SafetyNetSendJws,
		}
		Mode mode_;

		private static string nonce_ = null;
		public static string Nonce { get => nonce_; }

		private static string jws_ = null;
		public static string Jws { get => jws_; }

        private static int status_code = 0;
		public static int StatCode { get => status_code; }

		private static string device_info = null;
		public static string DevInfo { get => device_info; }

		private static string apiKey_ = null;


		public void SafetyNetEntry(HttpRequestDelegate httpRequestFunc, Action<int, string> finishedCallback, string apikey)
		{
			apiKey_ = apikey;
			jws_ = null;
            nonce_ = null;
			httpRequestFunc_ = httpRequestFunc;
			finishedCallback_ = finishedCallback;
			mode_.set(State.SafetyNetEntry);
		}

		public void OnFinishedPluginAttestation(string message){
			var message_split = new string[3];//< jws, statusCode, deviceinfo
			int idx1 = message.IndexOf(",");
			int idx2 = message.IndexOf(",", idx1 + 1);
			message_split[0] = message.Substring(0, idx1);
			message_split[1] = message.Substring(idx1 + 1, idx2 - 1 - idx1);
			message_split[2] = message.Substring(idx2 + 1);

			jws_ = message_split[0];
			status_code = int.Parse(message_split[1]);
			device_info = message_split[2];

			mode_.set(State.SafetyNetSendJws);
		}



		private void SafetyNetEntry_Init()
		{
			string device = "Other";

#if UNITY_IOS
			device = "iOS";
#elif UNITY_ANDROID
			device = "Android";
#endif
			device = device + " : " + UnityEngine.SystemInfo.deviceModel;

            httpRequestFunc_(
				SNEntryRequest.Create(device),
                (Response res, int res_code, string error_msg) =>
                {
					if(res_code == 0){
						var rg = (res as SNEntryResponse);
						nonce_ = rg.nonce;
						if(nonce_ == null){
							mode_.set(State.None);
							finishedCallback_(res_code, error_msg);
						}else{
							mode_.set(State.SafetyNetExecute);
						}
					}else{
						mode_.set(State.None);
						finishedCallback_(res_code, error_msg);
					}
                }
                , true, false);
		}

		private void SafetyNetExecute_Init()
		{
#if UNITY_ANDROID
			NagivePlugin.SafetyNetAttestation.startAttestation(apiKey_, nonce_);
#endif
			mode_.set(State.None);
		}

		private void SafetyNetSendJws_Init()
		{
			if (jws_ == null)
			{
				jws_ = TALVORA.Security.NagivePlugin.SafetyNetAttestation.getJws();
			}
			// token check start
			httpRequestFunc_(
				SNTestRequest.Create(jws_, device_info, status_code, nonce_),
				(Response res, int res_code, string error_msg) => {
					finishedCallback_(res_code, error_msg);
					mode_.set(State.None);
				}
			, true, false);
		}


		protected override void OnSingletonAwake()
		{
			mode_ = Mode.create<State>(this);
			mode_.enabledChangeStateLog = true;
		}

		void Update()
		{
			mode_.proc();
		}


		public delegate void HttpRequestDelegate(Request req, Action<Response, int, string> finished, bool retry, bool disableLog);
		Action<int, string> finishedCallback_ = null;
		HttpRequestDelegate httpRequestFunc_ = null;
	}

}
