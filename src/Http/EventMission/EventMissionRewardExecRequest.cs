/*
 * Describes a GET call to EventMissionRewardExec.do with one uniq value and parses the reply into
 * an EventMissionRewardExecResponse. The constructor stores uniq, then Setting fills in server,
 * user agent, key and a 10-second timeout and hands the request to TALVORA.Http.Manager.Add; Parse
 * copies the reply's result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.EventMission
{
	public class EventMissionRewardExecRequest : Request
	{
		public long uniq;


		/// <summary>
		/// uniq stays 0, and SetupField sends it as "0".
		/// </summary>
		EventMissionRewardExecRequest()
		{
			 this.Setting();;
		}

		EventMissionRewardExecRequest(long uniq)
		{
			this.uniq = uniq;
			this.Setting();
		}

		void Setting()
		{
          	Url = "EventMissionRewardExec.do";
          	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 10f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
        }

		public static EventMissionRewardExecRequest Create()
		{
			return new EventMissionRewardExecRequest();
		}

		public static EventMissionRewardExecRequest Create(long uniq)
		{
			return new EventMissionRewardExecRequest(uniq);
		}

		protected override void SetupField(Connection __hc)
		{
			__hc.AddField("uniq" , uniq.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			var __response = new EventMissionRewardExecResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
