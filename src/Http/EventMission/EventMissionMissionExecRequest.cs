/*
 * Describes a GET call to EventMissionMissionExec.do with an event_id and a mission id, parsed
 * into an EventMissionMissionExecResponse. Construction stores both ids, then Setting sets server,
 * user agent, key and a 10-second timeout and hands the request to TALVORA.Http.Manager.Add.
 * SetupField sends both ids as decimal strings, and Parse copies the reply's result code and
 * message onto the request.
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
	public class EventMissionMissionExecRequest : Request
	{
		public int event_id;
		public int id;


		/// <summary>
		/// Both ids stay 0 and are sent as "0".
		/// </summary>
		EventMissionMissionExecRequest()
		{
			 this.Setting();;
		}

		EventMissionMissionExecRequest(int event_id , int id)
		{
			this.event_id = event_id;
			this.id = id;
			this.Setting();
		}

		void Setting()
		{
          	Url = "EventMissionMissionExec.do";
          	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			// Twice the 5-second timeout used by the enhance and drama list requests.
			TimeoutTime = 10f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
        }

		public static EventMissionMissionExecRequest Create()
		{
			return new EventMissionMissionExecRequest();
		}

		public static EventMissionMissionExecRequest Create(int event_id , int id)
		{
			return new EventMissionMissionExecRequest(event_id , id);
		}

		protected override void SetupField(Connection __hc)
		{
			__hc.AddField("event_id" , event_id.ToString());
			__hc.AddField("id" , id.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			var __response = new EventMissionMissionExecResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
