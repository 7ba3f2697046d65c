/*
 * Holds one badge entry, an id and the is_badge flag, read from a JSON object. The reader
 * constructor loops over keys until the object closes. Unknown keys are skipped with SkipValue so
 * that the next key is read in step.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace EventMission {
	/// <summary>
	/// [SC]偽装情報
	/// </summary>
	public class SCBadge{
		public int id;
		/// <summary>
		/// 引き渡される種別true:バッジ,false:偽装
		/// </summary>
		public bool is_badge;
		public SCBadge() {}

		public SCBadge(Reader __reader) {
			if (__reader==null) return;
			while (true) {
				Token t = __reader.GetToken();
				if(t.type == Token.Type.ObjectBegin) continue;
				if(t.type == Token.Type.ObjectEnd) break;
				__parseResponse(t.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
				case "id":
					id = __reader.GetToken().Int;
					break;
				case "is_badge":
					is_badge = __reader.GetToken().Bool;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
} // EventMission

} // Http

} // Peltevex
