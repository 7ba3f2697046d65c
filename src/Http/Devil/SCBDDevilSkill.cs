/*
 * Holds one skill entry, an integer id plus the is_awake and is_learn flags, read from one JSON
 * object. SCBD fills its skl array with these. Unknown keys are skipped, and keys missing from the
 * object leave id at 0 and the flags at false.
 */
using TALVORA.Common.Json;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			public class SCBDDevilSkill
			{
				public int id;

				public bool is_awake;

				public bool is_learn;


				/**
				 * Constructor
				 */
				public SCBDDevilSkill() {
				}

				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public SCBDDevilSkill (TALVORA.Common.Json.Reader __reader)
				{
					if (__reader == null)
						return;

					// Each loop pass reads one key and its value. The loop ends at this object's
					// ObjectEnd, which leaves SCBD's array loop at the next element or at
					// ArrayEnd.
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
						case "id":
							this.id = __reader.GetToken().Int;
							break;
						case "is_awake":
							this.is_awake = __reader.GetToken().Bool;
							break;
						case "is_learn":
							this.is_learn = __reader.GetToken().Bool;
							break;
						// Skipping the unknown value keeps the reader lined up on keys, so the
						// loop does not take a value for a key.
						default:
							__reader.SkipValue();
							break;
						}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
