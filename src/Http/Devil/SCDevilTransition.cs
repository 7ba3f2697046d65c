/*
 * Adds an acquisition state, a title and a message to SCTransition. Keys other than these three go
 * to the base parser, so one pass fills both levels of fields.
 */
using System;
using Peltevex.Http.Game;
using TALVORA.Common.Json;
namespace Peltevex.Http.Devil {
	[Serializable]
	public class SCDevilTransition : SCTransition {
		// 取得状態
		public int state;
		// タイトル
		public string title;
		// メッセージ
		public string msg;
		public SCDevilTransition() {
		}
		public SCDevilTransition(Reader __reader) {
			if (__reader == null) return;
			while (true) {
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (__token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__token.GetString(), __reader);
			}
		}

		/// <summary>
		/// state, title and msg are read here. Any other key is left for the base class to read or
		/// skip.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "state":
				this.state = __reader.GetToken().Int;
				break;
			case "title":
				this.title = __reader.GetToken().String;
				break;
			case "msg":
				this.msg = __reader.GetToken().String;
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}
	}
}
