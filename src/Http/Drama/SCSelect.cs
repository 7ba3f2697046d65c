/*
 * Holds one drama selection as two integers, id and select, read from a JSON object by the reader
 * constructor. __parseResponse reads those two keys as Int and skips every other value, so the key
 * loop stays aligned.
 */
using TALVORA.Common.Json;
using System;

namespace Peltevex.Http.Drama {
	public class SCSelect {
		
		/// <summary>id of Peltevex_object_drama_select</summary>
		public int id;
		
		/// <summary>text value</summary>
		public int select;
		
		/// <summary>コンストラクタ</summary>
		public SCSelect() {
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		public SCSelect(TALVORA.Common.Json.Reader __reader) {
			// With a null reader both integers stay 0.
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
		
		/// <summary>レスポンス解析</summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
			switch(__key) {
			case "id":
				this.id = (__reader.GetToken()).Int;
				break;
			case "select":
				// Each key is stored as read; a repeated key overwrites the earlier value.
				this.select = (__reader.GetToken()).Int;
				break;
			default:
				{
					__reader.SkipValue();
					break;
				}
			}
			return;
		}
	}
}
