/*
 * Holds one drama text line as an integer id and a text string. It is loaded from JSON by the
 * reader constructor or from binary data by fromByte, and the id constructor and the compare pair
 * let entries be ordered and matched by id.
 */
using TALVORA.Common.Json;
using System;

namespace Peltevex.Http.Drama {
	public class SCText {
		
		/// <summary>Peltevex_object_drama_text</summary>
		public int id;
		
		/// <summary>base64digits</summary>
		public string text;
		
		/// <summary>コンストラクタ</summary>
		public SCText() {
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		public SCText(TALVORA.Common.Json.Reader __reader) {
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
		
		public SCText(int id) {
			this.id = id;
			this.text = string.Empty;
			return;
		}

		/// <summary>レスポンス解析</summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
			switch(__key) {
			case "id":
				this.id = (__reader.GetToken()).Int;
				break;
			case "text":
				// text is kept exactly as the token returns it; no decoding happens here.
				this.text = (__reader.GetToken()).String;
				break;
			default:
				{
					__reader.SkipValue();
					break;
				}
			}
			return;
		}
		
		public static int compare(SCText x0, SCText x1) {
			return (x0.id - x1.id);
		}
		
		/// <summary>
		/// Compares an entry with a bare id by difference: id 4 against 10 gives -6.
		/// </summary>
		public static int compare(SCText x, int id) {
			return (x.id - id);
		}
		
		public void reset() {
			this.id = -1;
			this.text = string.Empty;
			return;
		}
		
		/// <summary>
		/// Reads an Int32 id and then a length-prefixed string, the same order in which the data
		/// must have been written.
		/// </summary>
		public void fromByte(System.IO.BinaryReader breader) {
			this.id = breader.ReadInt32();
			this.text = breader.ReadString();
			return;
		}
	}
}
