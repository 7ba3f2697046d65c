/*
 * Describes a GET call to EventMission.do with one event_id and parses the reply into an
 * EventMissionResponse. The constructor stores event_id before Setting fills in server, user
 * agent, key and a 10-second timeout and hands the request to TALVORA.Http.Manager.Add; Parse
 * copies the reply's result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

/*
 * 
 * Event画面一覧取得
 *   
 */

namespace Peltevex.Http.EventMission
{
	public class EventMissionRequest : Request
	{
		public int event_id;


		EventMissionRequest()
		{
			 this.Setting();;
		}

		EventMissionRequest(int event_id)
		{
			this.event_id = event_id;
			this.Setting();
		}

		void Setting()
		{
          	Url = "EventMission.do";
          	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 10f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
        }

		public static EventMissionRequest Create()
		{
			return new EventMissionRequest();
		}

		public static EventMissionRequest Create(int event_id)
		{
			return new EventMissionRequest(event_id);
		}

		protected override void SetupField(Connection __hc)
		{
			// event_id is always sent as its decimal text, even when it is 0.
			__hc.AddField("event_id" , event_id.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			var __response = new EventMissionResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
