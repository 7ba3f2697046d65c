/*
 * Builds the non-POST request that fetches the event mission reward list for one event, and parses
 * its reply. Create goes through a private constructor, which stores event_id and then calls
 * Setting. Setting fills in the endpoint, server, user agent, account key and a 10 timeout, then
 * passes the request to Manager.Add. SetupField supplies event_id as the only query field. Parse
 * turns the reply text into an EventMissionRewardGetResponse and copies its result code and
 * message onto the request.
 */
using System;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace EventMission {
  /// <summary>
	/// 報酬一覧のリクエスト
	/// </summary>
	public class EventMissionRewardGetRequest : TALVORA.Http.Request {

		// クエリ
		public int event_id;

		// コンストラクタ
		private EventMissionRewardGetRequest() {
			Setting();
		}
		// コンストラクタ
		private EventMissionRewardGetRequest(int event_id) {
			this.event_id = event_id;
			// Setting runs after event_id is assigned, so the object handed to Manager.Add already
			// carries its query value.
			Setting();
		}

		// 初期値代入
		private void Setting() {
			Url = "EventMissionRewardGet.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 10f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		// クエリ無しのコンストラクタ
		public static EventMissionRewardGetRequest Create() {
			// With no argument, event_id stays 0 and SetupField then sends the text "0".
			return new EventMissionRewardGetRequest();
		}

		// クエリ有りのコンストラクタ
		public static EventMissionRewardGetRequest Create(int event_id) {
			return new EventMissionRewardGetRequest(event_id);
		}

		// HttpConnectionにフィールドを設定
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			__hc.AddField("event_id", event_id.ToString());
		}

		// レスポンスをパース
		protected override Response Parse(string __text) {
			Reader __reader = new Reader(__text);
			EventMissionRewardGetResponse __var = new EventMissionRewardGetResponse(__reader);
			// ResCode and ErrMsg are taken from the parsed response's res_code and msg, so the
			// request itself holds the result without the caller opening the response.
			this.ResCode = __var.res_code;
			this.ErrMsg = __var.msg;
			return __var;
		}
	}

	public class EventMissionRewardGetResponse : TALVORA.Http.Response {
		/// <summary>
		/// グランドイベントアイテムの数量
		/// </summary>
		public long total_event_item;
		/// <summary>
		/// 報酬一覧
		/// </summary>
		public SCReward[] rewards;
		public EventMissionRewardGetResponse(Reader __reader) {
			if (__reader==null) return;
			while (true) {
				Token t = __reader.GetToken();
				if(t.type == Token.Type.ObjectBegin) continue;
				if(t.type == Token.Type.ObjectEnd) break;
				__parseResponse(t.GetString(), __reader);
			}
		}
		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
				case "total_event_item":
					total_event_item = __reader.GetToken().Long;
					break;
				case "rewards":
					{
						// rewards stays null unless the value is an array; an empty array gives a
						// zero-length array rather than null.
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						if(___token.type == Token.Type.ArrayBegin) {
							List<Peltevex.Http.EventMission.SCReward> ___array = new List<Peltevex.Http.EventMission.SCReward>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								if (___token.type == Token.Type.Null)
									___array.Add(null);
								else {
									___array.Add(new Peltevex.Http.EventMission.SCReward(__reader));
								}
							}
							rewards = ___array.ToArray();
						}
						break;
					}
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}

} // EventMission

} // Http

} // Peltevex
