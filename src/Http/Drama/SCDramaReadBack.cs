/*
 * Holds one drama read-back entry: an integer category, an open flag, a name string and a drama
 * path, parsed from one JSON object. The constructor loops over keys up to ObjectEnd.
 * __parseResponse reads ctgr as Int, is_opn as Bool, and name and drm as strings, and skips the
 * value of any other key.
 */
using TALVORA.Common.Json;
using System;

namespace Peltevex.Http.Drama {
	public class SCDramaReadBack {
		
		/// <summary>Peltevex_const_drama_category</summary>
		public int ctgr;
		
		/// <summary>たんにロックかどうかだけではなく、ハッピーエンドのフラグも含む</summary>
		public bool is_opn;
		
		/// <summary>ガチャとメダルのアニメーションパスの識別子なので、空の時は演出がない</summary>
		public string name;
		
		/// <summary>顛末のパス（補足：リターンしてきたら番外編だけ選ぶのように）</summary>
		public string drm;
		
		/// <summary>コンストラクタ</summary>
		public SCDramaReadBack() {
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		public SCDramaReadBack(TALVORA.Common.Json.Reader __reader) {
			// A null reader leaves every field at its default: 0, false and null.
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
			case "ctgr":
				this.ctgr = (__reader.GetToken()).Int;
				break;
			case "is_opn":
				this.is_opn = (__reader.GetToken()).Bool;
				break;
			case "name":
				this.name = (__reader.GetToken()).String;
				break;
			case "drm":
				this.drm = (__reader.GetToken()).String;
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
