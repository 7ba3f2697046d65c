/*
 * Describes a GET call to EventDramaList.do carrying one event_id and parses the reply into an
 * EventDramaListResponse. Create runs a private constructor that sets event_id and then calls
 * Setting, which fills in server, user agent, key and a 5-second timeout before handing the
 * request to TALVORA.Http.Manager.Add; Parse copies the reply's result code and message onto the
 * request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

/*
 * 
 * ドラマ一覧取得
 *   
 */

namespace Peltevex.Http.EventMission
{
	public class EventDramaListRequest : Request
	{
		public int event_id;


		/// <summary>
		/// event_id stays 0 and is sent as "0".
		/// </summary>
		EventDramaListRequest()
		{
			 this.Setting();;
		}

		EventDramaListRequest(int event_id)
		{
			this.event_id = event_id;
			this.Setting();
		}

		void Setting()
		{
          	Url = "EventDramaList.do";
          	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
        }

		public static EventDramaListRequest Create()
		{
			return new EventDramaListRequest();
		}

		public static EventDramaListRequest Create(int event_id)
		{
			return new EventDramaListRequest(event_id);
		}

		protected override void SetupField(Connection __hc)
		{
			__hc.AddField("event_id" , event_id.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			var __response = new EventDramaListResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
