/*
 * Holds one exchange entry read from JSON: its id, state, prize list and the event item count it
 * needs. The reader constructor passes each key to __parseResponse until the object ends. Prize
 * objects are built by handing the same reader to SCPrize, so nested objects are consumed in order
 * from one token stream.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace EventMission {
	/// <summary>
	/// [SC]交換情報
	/// </summary>
	public class SCReward{
		public long id;
		/// <summary>
		/// 0:交換済み, 1:交換可能, 2:交換不可(=グランドイベントアイテム不足)
		/// </summary>
		public int state;
		/// <summary>
		/// 報酬情報
		/// </summary>
		public Peltevex.Http.Prize.SCPrize[] prizes;
		/// <summary>
		/// 必要なグランドイベントアイテムの数量
		/// </summary>
		public long need_event_item;
		public SCReward() {}

		public SCReward(Reader __reader) {
			if (__reader==null) return;
			while (true) {
				Token t = __reader.GetToken();
				// Skipping ObjectBegin lets this constructor start either before the opening brace
				// or just after it, as when an array loop has already read that token.
				if(t.type == Token.Type.ObjectBegin) continue;
				if(t.type == Token.Type.ObjectEnd) break;
				__parseResponse(t.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
				case "id":
					id = __reader.GetToken().Long;
					break;
				case "state":
					state = __reader.GetToken().Int;
					break;
				case "prizes":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						if(___token.type == Token.Type.ArrayBegin) {
							List<Peltevex.Http.Prize.SCPrize> ___array = new List<Peltevex.Http.Prize.SCPrize>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								if (___token.type == Token.Type.Null)
									___array.Add(null);
								else {
									___array.Add(new Peltevex.Http.Prize.SCPrize(__reader));
								}
							}
							prizes = ___array.ToArray();
						}
						break;
					}
				case "need_event_item":
					need_event_item = __reader.GetToken().Long;
					break;
				default:
					// SkipValue consumes an unknown key's value so the loop stays aligned on the
					// next key.
					__reader.SkipValue();
					break;
			}
		}
	}
} // EventMission

} // Http

} // Peltevex
