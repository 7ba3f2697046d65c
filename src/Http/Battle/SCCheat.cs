/*
 * Reads a JSON object of five plain int counters into fields of the same names. Keys the switch
 * does not name are skipped, and missing keys leave their field at 0.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Battle {
	public class SCCheat {

		public int turn;

		public int p_act;

		public int e_act;

		public int mem_cnt;

		public int dtcr_err;

		public SCCheat() {}
		
		public SCCheat(Reader __reader) {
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

		/// <summary>
		/// Each case reads exactly one value token, so the reader is left at the next key.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "turn":
				this.turn = __reader.GetToken().Int;
				break;
			case "p_act":
				this.p_act = __reader.GetToken().Int;
				break;
			case "e_act":
				this.e_act = __reader.GetToken().Int;
				break;
			case "mem_cnt":
				this.mem_cnt = __reader.GetToken().Int;
				break;
			case "dtcr_err":
				this.dtcr_err = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

}
