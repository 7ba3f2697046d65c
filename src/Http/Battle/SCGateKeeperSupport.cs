/*
 * Reads a name string and an integer smn_id from one JSON object and skips all other keys.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Battle {
	public class SCGateKeeperSupport {

		public string name;

		public int smn_id;

		public SCGateKeeperSupport() {}
		
		public SCGateKeeperSupport(Reader __reader) {
			if (__reader == null) {
				return;
			}
			// Stops at this object's ObjectEnd, so an enclosing parser on the same reader can
			// carry on with its next key.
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
			case "name":
				this.name = __reader.GetToken().String;
				break;
			case "smn_id":
				this.smn_id = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

}
