/*
 * Uses SCData's id and name fields as a drama name record. All JSON parsing is left to SCData's
 * parser, and this class adds ordering by id, a reset, a text dump and binary loading.
 */
using TALVORA.Common.Json;
using System;
using System.Text;

namespace Peltevex.Http.Drama {
	public class SCName : SCData {
		
		/// <summary>コンストラクタ</summary>
		public SCName() {
		}
		
		/// <summary>コンストラクタ</summary>
		public SCName(TALVORA.Common.Json.Reader __reader) {
			if(__reader == null) {
				return;
			}
			for(;;) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if(token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				} else if(token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				this.__parseResponse(token.GetString(), __reader);
			}
			return;
		}
		
		/// <summary>
		/// Builds a key-only instance for id lookups, with name set to empty.
		/// </summary>
		public SCName(int id) {
			this.id = id;
			this.name = string.Empty;
			return;
		}

		/// <summary>レスポンス解析</summary>
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
			switch(__key) {
			default:
				{
					base.__parseResponse(__key, __reader);
					break;
				}
			}
			return;
		}
		
		/// <summary>
		/// Orders entries by id difference: ids 2 and 9 give -7, so x0 sorts first.
		/// </summary>
		public static int compare(SCName x0, SCName x1) {
			return (x0.id - x1.id);
		}
		
		public static int compare(SCName x, int id) {
			return (x.id - id);
		}
		
		public void reset() {
			this.id = -1;
			this.name = string.Empty;
			return;
		}
		
		/// <summary>
		/// Appends one line made of the id, a comma and space, the name and a newline; id 12 with
		/// an empty name gives "12, " followed by a newline.
		/// </summary>
		public void toString(StringBuilder stringBuilder) {
			stringBuilder.AppendFormat("{0}, {1}\n", this.id, this.name);
			return;
		}
		
		/// <summary>
		/// Reads an Int32 and then a length-prefixed string, so the data must store id before name.
		/// </summary>
		public void fromByte(System.IO.BinaryReader breader) {
			this.id = breader.ReadInt32();
			this.name = breader.ReadString();
			return;
		}
	}
}
