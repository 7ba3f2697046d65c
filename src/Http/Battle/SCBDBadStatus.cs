/*
 * Reads one JSON object into a status id and an int array of rates, pulling tokens from a Reader.
 * The constructor walks the object's keys and hands each one to __parseResponse, which consumes
 * that key's value. Unknown keys are skipped so that later keys still parse.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Battle {

	public class SCBDBadStatus {

		public int bad_id;

		public int[] rate;

		public SCBDBadStatus() {}
		
		public SCBDBadStatus(Reader __reader) {
			if (__reader == null) {
				return;
			}
			// ObjectBegin is passed over and ObjectEnd stops the loop; any other token is taken as
			// a key.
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
			case "bad_id":
				this.bad_id = __reader.GetToken().Int;
				break;
			// For example, [3,5] gives rate {3,5} and [] gives an empty array. Any first token
			// other than ArrayBegin leaves rate as it was, which is null on a fresh object.
			case "rate":
				Token _tok = __reader.GetToken();
				if (_tok.type == Token.Type.ArrayEnd) {
					break;
				}
				if (_tok.type == Token.Type.None) {
					break;
				}
				if (_tok.type == Token.Type.ArrayBegin) {
					List<int> _list = new List<int>();
					while (true) {
						_tok = __reader.GetToken();
						if (_tok.type == Token.Type.ArrayEnd) {
							break;
						}
						if (_tok.type == Token.Type.None) {
							break;
						}
						_list.Add(_tok.Int);
					}
					this.rate = _list.ToArray();
				}
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

}
