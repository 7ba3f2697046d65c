/*
 * Carries one advice entry for a devil: a type code, a list of screen transitions (遷移) and an
 * external URL. The reader constructor walks the object's keys and dispatches each to
 * __parseResponse, which reads that key's value and skips unknown keys.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
namespace Peltevex.Http.Devil {
	[Serializable]
	public class SCDevilAdvice {
		public int type;
		// 遷移一覧
		public SCDevilTransition[] trns;
		// 外部url
		public string url;
		public SCDevilAdvice() {
		}
		public SCDevilAdvice(Reader __reader) {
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

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "type":
				this.type = __reader.GetToken().Int;
				break;
			// If the first token is ArrayEnd or None, trns stays null. Otherwise each element is
			// parsed as an SCDevilTransition, and JSON nulls are kept as null entries.
			case "trns":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) {
					break;
				}
				if (__token.type == Token.Type.None) {
					break;
				}
				if (__token.type == Token.Type.ArrayBegin) {
					List<SCDevilTransition> __list = new List<SCDevilTransition>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) {
							break;
						}
						if (__token.type == Token.Type.None) {
							break;
						}
						if (__token.type == Token.Type.Null) {
							__list.Add(null);
							continue;
						}
						__list.Add(new SCDevilTransition(__reader));
					}
					this.trns = __list.ToArray();
				}
			} break;
			case "url":
				this.url = __reader.GetToken().String;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}
