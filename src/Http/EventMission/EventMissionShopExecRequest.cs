/*
 * Sends an event mission shop exchange for one item and parses the result. The static Create
 * methods go through private constructors that store uniq and num. Setting then fills in the
 * endpoint, server, user agent, account key and a 5 timeout, and passes the request to
 * Manager.Add. SetupField turns both values into query fields. Parse reads the reply into an
 * EventMissionShopExecResponse holding the remaining event item count, the item list and a dialog
 * message.
 */
using System;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace EventMission {
  /// <summary>
	/// 実行のリクエスト
	/// </summary>
	public class EventMissionShopExecRequest : TALVORA.Http.Request {

		// クエリ
		public long uniq;
		public int num;

		// コンストラクタ
		private EventMissionShopExecRequest() {
			Setting();
		}
		// コンストラクタ
		private EventMissionShopExecRequest(long uniq, int num) {
			this.uniq = uniq;
			this.num = num;
			// Setting comes last, so uniq and num are already set when the request is handed to
			// Manager.Add.
			Setting();
		}

		// 初期値代入
		private void Setting() {
			Url = "EventMissionShopExec.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		// クエリ無しのコンストラクタ
		public static EventMissionShopExecRequest Create() {
			return new EventMissionShopExecRequest();
		}

		// クエリ有りのコンストラクタ
		public static EventMissionShopExecRequest Create(long uniq, int num) {
			return new EventMissionShopExecRequest(uniq, num);
		}

		// HttpConnectionにフィールドを設定
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			// Both values are sent as decimal text. For example, uniq 9001 and num 3 become "9001"
			// and "3"; with the no-argument Create both are sent as "0".
			__hc.AddField("uniq", uniq.ToString());
			__hc.AddField("num", num.ToString());
		}

		// レスポンスをパース
		protected override Response Parse(string __text) {
			Reader __reader = new Reader(__text);
			EventMissionShopExecResponse __var = new EventMissionShopExecResponse(__reader);
			this.ResCode = __var.res_code;
			this.ErrMsg = __var.msg;
			return __var;
		}
	}

	public class EventMissionShopExecResponse : TALVORA.Http.Response {
		/// <summary>
		/// 交換後グランドイベントアイテムの数量
		/// </summary>
		public int event_item;
		/// <summary>
		/// 引換キャラクター情報一覧
		/// </summary>
		public Peltevex.Http.Shop.SCProductItem[] item_list;
		/// <summary>
		/// ダイアログメッセージ
		/// </summary>
		public string dialog_msg;
		public EventMissionShopExecResponse(Reader __reader) {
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
					// event_item is read as an int here, unlike the long total_event_item of the
					// reward responses.
					event_item = __reader.GetToken().Int;
					break;
				case "item_list":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						// item_list is filled only when the value opens an array. JSON null
						// entries stay as null elements, and any other value leaves the field
						// null.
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
				case "dialog_msg":
					dialog_msg = __reader.GetToken().String;
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}

} // EventMission

} // Http

} // Peltevex
