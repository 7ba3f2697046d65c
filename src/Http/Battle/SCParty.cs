/*
 * Reads a summoner and an array of player devils from one JSON object. Each nested object is read
 * by its own type's constructor on the shared reader.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Summoner;

namespace Peltevex.Http.Battle {

	public class SCParty {

		public SCSummoner summoner;

		public SCDevilPlayer[] devils;

		public SCParty() {}
		
		public SCParty(Reader __reader) {
			if (__reader == null) {
				return;
			}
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
			case "summoner":
				// SCSummoner reads the whole nested object and leaves the reader at the next key.
				this.summoner = new SCSummoner(__reader);
				break;
			case "devils":
				// JSON null elements become null entries, so positions in devils match the array.
				// Every other element is read by an SCDevilPlayer constructor up to that element's
				// ObjectEnd. For example, [{...},null] gives two entries, and the second is null.
				Token _tok = __reader.GetToken();
				if (_tok.type == Token.Type.ArrayEnd) {
					break;
				}
				if (_tok.type == Token.Type.None) {
					break;
				}
				if (_tok.type == Token.Type.ArrayBegin) {
					List<SCDevilPlayer> _list = new List<SCDevilPlayer>();
					while (true) {
						_tok = __reader.GetToken();
						if (_tok.type == Token.Type.ArrayEnd) {
							break;
						}
						if (_tok.type == Token.Type.None) {
							break;
						}
						if (_tok.type == Token.Type.Null) {
							_list.Add(null);
						} else {
							_list.Add(new SCDevilPlayer(__reader));
						}
					}
					this.devils = _list.ToArray();
				}
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

}
