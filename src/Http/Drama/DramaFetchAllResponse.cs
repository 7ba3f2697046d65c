/*
 * Parses the DramaFetchAll.do reply into a string array of drama paths and leaves every other key
 * to the base response parser.
 */
using TALVORA.Common.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peltevex.Http.Drama {
	public class DramaFetchAllResponse : TALVORA.Http.Response {
		
		/// <summary>現在プレイヤーがプレイ可能で、読む前である顛末の一覧</summary>
		public string[] paths;
		
		/// <summary>コンストラクタ</summary>
		public DramaFetchAllResponse(TALVORA.Common.Json.Reader __reader) {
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
			case "paths":
				{
					// The paths array is filled only when the value starts with ArrayBegin. Each
					// element token is read through its String property until ArrayEnd, so
					// ["a","b"] gives a two-element array and [] gives an empty one. A None token
					// ends the list early and keeps what was already read. Any other first token
					// leaves paths null.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						List<string> tmpList = new List<string>();
						for(;;) {
							token  = __reader.GetToken();
							if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
								break;
							}
							tmpList.Add(token.String);
						}
						this.paths = tmpList.ToArray();
					}
					break;
				}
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
