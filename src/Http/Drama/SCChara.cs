/*
 * Holds one drama character entry: integer id and name_id plus an img string. An entry is filled
 * from JSON by the reader constructor, from a BinaryReader by fromByte, or built as a lookup key
 * by the id constructor. The static compare pair orders entries by id.
 */
using TALVORA.Common.Json;
using System;

namespace Peltevex.Http.Drama {
	public class SCChara {
		
		/// <summary>Peltevex_object_chara</summary>
		public int id;
		
		/// <summary>Peltevex_object_drama_name</summary>
		public int name_id;
		
		/// <summary>Peltevex_segment_chara_img_reaction</summary>
		public string img;
		
		/// <summary>コンストラクタ</summary>
		public SCChara() {
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		public SCChara(TALVORA.Common.Json.Reader __reader) {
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
		/// Builds a key-only instance: name_id is -1 and img is empty, the same values reset writes
		/// apart from id.
		/// </summary>
		public SCChara(int id) {
			this.id = id;
			this.name_id = -1;
			this.img = string.Empty;
			return;
		}

		/// <summary>レスポンス解析</summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
			switch(__key) {
			case "id":
				this.id = (__reader.GetToken()).Int;
				break;
			case "name_id":
				this.name_id = (__reader.GetToken()).Int;
				break;
			case "img":
				this.img = (__reader.GetToken()).String;
				break;
			default:
				{
					__reader.SkipValue();
					break;
				}
			}
			return;
		}
		
		/// <summary>
		/// Returns the id difference, so its sign gives the order: ids 5 and 3 give 2, meaning x0
		/// sorts after x1.
		/// </summary>
		public static int compare(SCChara x0, SCChara x1) {
			return (x0.id - x1.id);
		}
		
		/// <summary>
		/// Compares an entry with a bare id in the same way, so an id can be matched without
		/// building an SCChara.
		/// </summary>
		public static int compare(SCChara x, int id) {
			return (x.id - id);
		}
		
		public void reset() {
			this.id = -1;
			this.name_id = -1;
			this.img = string.Empty;
			return;
		}
		
		/// <summary>
		/// Reads two Int32 values and one length-prefixed string in the order id, name_id, img; the
		/// data must have been written in that same order.
		/// </summary>
		public void fromByte(System.IO.BinaryReader breader) {
			this.id = breader.ReadInt32();
			this.name_id = breader.ReadInt32();
			this.img = breader.ReadString();
			return;
		}
	}
}
