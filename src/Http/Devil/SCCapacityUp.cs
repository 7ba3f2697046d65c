/*
 * Holds the before and after integers and a nested SCCapacityUpConsume object, all read from one
 * JSON object. The constructor loop passes each key to __parseResponse. The "consume" value is
 * read by its own constructor from the same reader, and unknown keys are skipped.
 */
using TALVORA.Common.Json;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			public class SCCapacityUp
			{
				public SCCapacityUpConsume consume;

				public int before;

				public int after;


				/**
				 * Constructor
				 */
				public SCCapacityUp() {
				}

				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public SCCapacityUp (TALVORA.Common.Json.Reader __reader)
				{
					if (__reader == null)
						return;

					// The loop ends at this object's ObjectEnd. The nested consume object stops at
					// its own closing brace, so that brace never ends this loop.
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
					case "consume":
						// The SCCapacityUpConsume constructor consumes the nested object through
						// its closing brace, and the loop here then reads the next key. An absent
						// key leaves consume null.
						this.consume = new SCCapacityUpConsume(__reader);
						break;
					case "before":
						this.before = __reader.GetToken().Int;
						break;
					case "after":
						this.after = __reader.GetToken().Int;
						break;
					default:
						// Unknown values are skipped whole, so the reader stays lined up on keys.
						__reader.SkipValue();
						break;
					}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
