/*
 * Reads the LoadInfo.do reply into three fields: an array of SCTips, an array of SCDevil from this
 * Load namespace, and one SCAREventData. The constructor steps through the top-level keys. tips
 * and devils are read as arrays whose elements parse themselves from the shared reader,
 * ar_event_data is parsed in place, and other keys go to the base class parser.
 */
namespace Peltevex.Http.Load
{
	public class LoadInfoResponse : TALVORA.Http.Response
	{
		public Peltevex.Http.Load.SCTips[] tips;
		/// <summary>
		/// This SCDevil is the Load type with name, race, desc and img, not the Devil type used by
		/// the Learn responses.
		/// </summary>
		public Peltevex.Http.Load.SCDevil[] devils;
		public Peltevex.Http.Load.SCAREventData ar_event_data;

		public LoadInfoResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null) return;
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
				else if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "tips": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					// ArrayEnd or Unknown ends the case with tips unchanged. A Null element
					// becomes a null entry, so [ {…}, null ] gives two tips.
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<Peltevex.Http.Load.SCTips> __list = new System.Collections.Generic.List<Peltevex.Http.Load.SCTips>();
						while (true) {
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Null) __list.Add(null);
							else __list.Add(new Peltevex.Http.Load.SCTips(__reader));
						}
					tips = __list.ToArray();
					}
				} break;
				case "devils": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<Peltevex.Http.Load.SCDevil> __list = new System.Collections.Generic.List<Peltevex.Http.Load.SCDevil>();
						while (true) {
							// After this token consumes the element's opening brace, each SCDevil
							// constructor reads up to its matching ObjectEnd, leaving the reader
							// at the next element.
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Null) __list.Add(null);
							else __list.Add(new Peltevex.Http.Load.SCDevil(__reader));
						}
					devils = __list.ToArray();
					}
				} break;
				case "ar_event_data": {
			// No token is read first; SCAREventData's constructor skips the ObjectBegin itself.
			ar_event_data = new Peltevex.Http.Load.SCAREventData(__reader);
				} break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
