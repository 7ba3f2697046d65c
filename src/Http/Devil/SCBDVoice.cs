/*
 * Holds a voice entry, an integer type and a string name, read from one JSON object. The
 * constructor loop passes each key to __parseResponse. Unknown keys are skipped, and keys missing
 * from the object leave type at 0 and name null.
 */
using TALVORA.Common.Json;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			public class SCBDVoice
			{
				public int type;

				public string name;


				/**
				 * Constructor
				 */
				public SCBDVoice() {
				}

				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public SCBDVoice (TALVORA.Common.Json.Reader __reader)
				{
					// With a null reader, this constructor builds the same empty object as the
					// parameterless one.
					if (__reader == null)
						return;

					while (true) {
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
				protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
				{
					switch (__key) {
						case "type":
							this.type = __reader.GetToken().Int;
							break;
						case "name":
							this.name = __reader.GetToken().String;
							break;
						// SkipValue consumes the whole value of an unknown key, so the loop's next
						// token is a key.
						default:
							__reader.SkipValue();
							break;
						}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
