/*
 * Reads the reply to an event mission reward exchange into the remaining event item count, the
 * reward list and a dialog message. The constructor pulls tokens until the object closes and hands
 * each key to __parseResponse. Keys it does not know go to the base Response parser.
 */
using System;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace EventMission {
	public class EventMissionRewardExecResponse : TALVORA.Http.Response {
		/// <summary>
		/// 交換後グランドイベントアイテムの数量
		/// </summary>
		public long total_event_item;
		/// <summary>
		/// 報酬一覧
		/// </summary>
		public SCReward[] rewards;
		/// <summary>
		/// ダイアログメッセージ
		/// </summary>
		public string dialog_msg;
		/// <summary>
		/// A null reader leaves every field at its default: total_event_item stays 0, and rewards
		/// and dialog_msg stay null.
		/// </summary>
		public EventMissionRewardExecResponse(Reader __reader) {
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
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						// Only an opening bracket builds the array, and an empty array gives a
						// zero-length array. Any other value leaves rewards null. A null element
						// is kept as a null entry, so [{...},null] gives two entries.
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
