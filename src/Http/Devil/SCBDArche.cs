/*
 * Holds three integers, type, id and price, read from one JSON object. SCBD reads these objects as
 * the elements of its "arches" array. Each key fills its field, unknown keys are skipped, and keys
 * missing from the object leave their fields at 0.
 */
using TALVORA.Common.Json;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			public class SCBDArche
			{
				public int type;

				public int id;

				public int price;


				/**
				 * Constructor
				 */
				public SCBDArche() {
				}

				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public SCBDArche (TALVORA.Common.Json.Reader __reader)
				{
					if (__reader == null)
						return;

					// Skipping ObjectBegin lets this constructor start either at the brace or, as
					// in SCBD's array loop, just after it.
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
						case "id":
							this.id = __reader.GetToken().Int;
							break;
						case "price":
							this.price = __reader.GetToken().Int;
							break;
						// SkipValue consumes the unknown value, even when it is nested, so the
						// next token read is a key.
						default:
							__reader.SkipValue();
							break;
						}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
