/*
 * Holds two integers, type and num, read from one JSON object; SCCapacityUp builds one from its
 * "consume" key. Each key fills its field, unknown keys are skipped, and keys missing from the
 * object leave their fields at 0.
 */
using TALVORA.Common.Json;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			public class SCCapacityUpConsume
			{
				public int type;

				public int num;


				/**
				 * Constructor
				 */
				public SCCapacityUpConsume() {
				}

				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public SCCapacityUpConsume (TALVORA.Common.Json.Reader __reader)
				{
					// With a null reader, type and num stay at 0.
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
					case "num":
						this.num = __reader.GetToken().Int;
						break;
					// SkipValue consumes the unknown value, so the next token read by the loop is
					// a key.
					default:
						__reader.SkipValue();
						break;
					}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
