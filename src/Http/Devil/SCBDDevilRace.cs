/*
 * Adds a sort_id integer to SCData and reads both from one JSON object. The constructor loop
 * passes each key to __parseResponse. That method keeps sort_id for itself and hands every other
 * key to SCData.
 */
using TALVORA.Common.Json;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			public class SCBDDevilRace : SCData
			{
				public int sort_id;


				/**
				 * Constructor
				 */
				public SCBDDevilRace() {
				}

				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public SCBDDevilRace (TALVORA.Common.Json.Reader __reader)
				{
					if (__reader == null)
						return;

					while (true) {
						// The loop runs until ObjectEnd. A leading ObjectBegin is passed over so
						// the reader may start at the brace.
						TALVORA.Common.Json.Token token = __reader.GetToken ();
						if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
							continue;
						if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
							break;
						__parseResponse (token.GetString (), __reader);
					}
				}

				/**
				 * Parse __key Value
				 * @param __key key
				 * @param __reader Json.Reader
				 */
				protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
				{
					switch (__key) {
						case "sort_id":
							this.sort_id = __reader.GetToken().Int;
							break;
						// Keys other than sort_id go to SCData.__parseResponse, so the base class
						// fields are read from the same object.
						default:
							base.__parseResponse(__key, __reader);
							break;
						}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
