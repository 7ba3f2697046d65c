/*
 * Fetches the event mission shop listing for one event and parses it into the item list, the event
 * item count and buy_max. Create builds the request through a private constructor that stores
 * event_id and then runs Setting. Setting sets the endpoint and a 10 timeout and passes the
 * request to Manager.Add. SetupField sends event_id as the only field. Parse builds the response
 * and copies its res_code and msg onto ResCode and ErrMsg.
 */
using System;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace EventMission {
  /// <summary>
	/// 引換キャラクター情報一覧のリクエスト
	/// </summary>
	public class EventMissionShopGetRequest : TALVORA.Http.Request {

		// クエリ
		public int event_id;

		// コンストラクタ
		private EventMissionShopGetRequest() {
			Setting();
		}
		// コンストラクタ
		private EventMissionShopGetRequest(int event_id) {
			this.event_id = event_id;
			// event_id is assigned before Setting, so the registered request already has it.
			Setting();
		}

		// 初期値代入
		private void Setting() {
			Url = "EventMissionShopGet.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 10f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		// クエリ無しのコンストラクタ
		public static EventMissionShopGetRequest Create() {
			return new EventMissionShopGetRequest();
		}

		// クエリ有りのコンストラクタ
		public static EventMissionShopGetRequest Create(int event_id) {
			return new EventMissionShopGetRequest(event_id);
		}

		// HttpConnectionにフィールドを設定
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			// event_id is always sent, so the no-argument Create requests event 0.
			__hc.AddField("event_id", event_id.ToString());
		}

		// レスポンスをパース
		protected override Response Parse(string __text) {
			Reader __reader = new Reader(__text);
			EventMissionShopGetResponse __var = new EventMissionShopGetResponse(__reader);
			this.ResCode = __var.res_code;
			this.ErrMsg = __var.msg;
			return __var;
		}
	}

	public class EventMissionShopGetResponse : TALVORA.Http.Response {
		/// <summary>
		/// グランドイベントアイテムの数量
		/// </summary>
		public int event_item;
		/// <summary>
		/// 引換キャラクター情報一覧
		/// </summary>
		public Peltevex.Http.Shop.SCProductItem[] item_list;
		/// <summary>
		/// 上限
		/// </summary>
		public int buy_max;
		public EventMissionShopGetResponse(Reader __reader) {
			// Given a null reader, the response keeps its defaults: event_item and buy_max are 0
			// and item_list is null.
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
				case "event_item":
					event_item = __reader.GetToken().Int;
					break;
				case "item_list":
					{
						Token ___token = __reader.GetToken();
						// The break statements in this block leave the switch case, not a loop. An
						// immediate ArrayEnd or None therefore leaves item_list unchanged.
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						if(___token.type == Token.Type.ArrayBegin) {
							List<Peltevex.Http.Shop.SCProductItem> ___array = new List<Peltevex.Http.Shop.SCProductItem>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								if (___token.type == Token.Type.Null)
									___array.Add(null);
								else {
									___array.Add(new Peltevex.Http.Shop.SCProductItem(__reader));
								}
							}
							item_list = ___array.ToArray();
						}
						break;
					}
				case "buy_max":
					buy_max = __reader.GetToken().Int;
					break;
				// Keys other than the three listed fall to the base Response parser and are not
				// read here.
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}

} // EventMission

} // Http

} // Peltevex
