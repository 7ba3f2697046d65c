/*
 * Pairs a 64-bit unique id with an HP value. It reads these from JSON and can write an array of
 * them back out as JSON text.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Battle {
	public class SCDevilHP {

		public Int64 uniq;

		public Int32 hp;

		public SCDevilHP() {}
		
		public SCDevilHP(Reader __reader) {
			if (__reader == null) {
				return;
			}
			while (true) {
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "uniq":
				this.uniq = __reader.GetToken().Long;
				break;
			case "hp":
				this.hp = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

		/// <summary>
		/// Puts each entry's object inside brackets, with commas between entries but none after the
		/// last, so an empty array gives "[]". devilHP and all its entries must be non-null.
		/// </summary>
		public static String ToJson(SCDevilHP[] devilHP) {
			String json = "[";

			for (int i=0; i<devilHP.Length; i++) {
				SCDevilHP hp = devilHP[i];
				json += hp.ToJson();
				if (i != devilHP.Length-1) {
					json += ",";
				}
			}

			json += "]";
			return json;
		}

		private String ToJson() {
			// For example, uniq 10 and hp 50 give {"uniq": 10,"hp": 50}.
			String json = "{"+
				"\"uniq\": " + uniq.ToString() +
				",\"hp\": " + hp.ToString() +
				"}";
			return json;
		}
	}
}
