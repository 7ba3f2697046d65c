/*
 * Parses the DramaEnd.do reply, which declares no fields of its own. The constructor walks the
 * top-level object key by key, and __parseResponse hands every key to the base
 * TALVORA.Http.Response parser, so whatever the base class reads is all this reply holds.
 */
using TALVORA.Common.Json;
using System;

namespace Peltevex.Http.Drama {
	public class DramaEndResponse : TALVORA.Http.Response {
		
		/// <summary>コンストラクタ</summary>
		public DramaEndResponse(TALVORA.Common.Json.Reader __reader) {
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
	}
}
