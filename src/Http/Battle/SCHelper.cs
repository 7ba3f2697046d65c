/*
 * Wraps a single SCDevil parsed from the "devil" key of a JSON object; all other keys are skipped.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;

namespace Peltevex.Http.Battle {
	public class SCHelper {

		public SCDevil devil;

		public SCHelper() {}
		
		public SCHelper(Reader __reader) {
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
			case "devil":
				// The nested constructor reads through the devil object's own ObjectEnd, so this
				// loop picks up at the next key.
				this.devil = new SCDevil(__reader);
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

}
