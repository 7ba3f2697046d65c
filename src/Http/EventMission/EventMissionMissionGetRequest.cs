/*
 * Describes a GET call to EventMissionMissionGet.do with one event_id, parsed into an
 * EventMissionMissionGetResponse. Construction stores the argument, then Setting sets server, user
 * agent, key and a 10-second timeout and hands the request to TALVORA.Http.Manager.Add; SetupField
 * sends event_id, and Parse copies the result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

/*
 * 
 * Event画面ミッションアイコンタップ
 *   
 */

namespace Peltevex.Http.EventMission
{
	public class EventMissionMissionGetRequest : Request
	{
		public int event_id;


		/// <summary>
		/// event_id stays 0 and is sent as "0".
		/// </summary>
		EventMissionMissionGetRequest()
		{
			 this.Setting();;
		}

		EventMissionMissionGetRequest(int event_id)
		{
			this.event_id = event_id;
			this.Setting();
		}

		void Setting()
		{
          	Url = "EventMissionMissionGet.do";
          	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 10f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
        }

		public static EventMissionMissionGetRequest Create()
		{
			return new EventMissionMissionGetRequest();
		}

		public static EventMissionMissionGetRequest Create(int event_id)
		{
			return new EventMissionMissionGetRequest(event_id);
		}

		protected override void SetupField(Connection __hc)
		{
			__hc.AddField("event_id" , event_id.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			var __response = new EventMissionMissionGetResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
