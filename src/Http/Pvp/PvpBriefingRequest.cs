/*
 * Builds a GET request to PvpBriefing.do carrying a user id, a log id and a rival id, and parses
 * the reply into a PvpBriefingResponse whose result code and message are copied onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp
{

	public class PvpBriefingRequest : Request
	{
		public int user_id = 0;
		public long log_id = 0;
		public int rival_id = 0;


		private PvpBriefingRequest()
		{
			this.Setting();
		}

		private PvpBriefingRequest(int user_id, long log_id, int rival_id)
		{
			this.user_id = user_id;
			this.log_id = log_id;
			this.rival_id = rival_id;
			this.Setting();
		}
		
		private void Setting()
		{
			Url = "PvpBriefing.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}
		
		/// <summary>
		/// Without arguments the three ids keep their zero defaults and are sent as "0".
		/// </summary>
		public static PvpBriefingRequest Create()
		{
			return new PvpBriefingRequest();
		}

		public static PvpBriefingRequest Create(int user_id, long log_id, int rival_id)
		{
			return new PvpBriefingRequest(user_id, log_id, rival_id);
		}
		
		protected override void SetupField(Connection __hc)
		{
			// All three fields are added every time, in this order, each as its decimal string;
			// for example, log_id 1234567890123 is sent as "1234567890123".
			__hc.AddField("user_id", user_id.ToString());
			__hc.AddField("log_id", log_id.ToString());
			__hc.AddField("rival_id", rival_id.ToString());
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			PvpBriefingResponse __res = new PvpBriefingResponse(__reader);
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}

	}
	
}
