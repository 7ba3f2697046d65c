/*
 * Holds one tips group: an int lv and an array of SCTipsData. The data array follows the same
 * rules as the response arrays, with each element parsing itself from the shared reader, and any
 * other key is skipped with SkipValue.
 */
namespace Peltevex.Http.Load
{
	public class SCTips
	{
		public int lv;
		public SCTipsData[] data;

		public SCTips()
		{
		}

		public SCTips(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null) return;
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
				else if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "lv": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					lv = token.Int;
				} break;
				case "data": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					// ArrayEnd or Unknown leaves data unchanged, and so does any other non-array
					// token, which is consumed.
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<Peltevex.Http.Load.SCTipsData> __list = new System.Collections.Generic.List<Peltevex.Http.Load.SCTipsData>();
						while (true) {
							token = __reader.GetToken();
							// An Unknown element stops the loop, and the entries already read are
							// kept. [] gives a zero-length data array.
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Null) __list.Add(null);
							else __list.Add(new Peltevex.Http.Load.SCTipsData(__reader));
						}
					data = __list.ToArray();
					}
				} break;
				// Unknown keys are skipped whole, so the key loop stays in step with the reader.
				default: __reader.SkipValue(); break;
			}
		}
	}
}
