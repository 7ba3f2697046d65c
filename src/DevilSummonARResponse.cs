/**
 * DevilSummonARResponse.cs
 */
using TALVORA.Common.Json;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			/// <summary>
			/// This response has no keys of its own. Every key is passed to the base response
			/// parser, which must consume that key's value.
			/// </summary>
			public class DevilSummonARResponse : TALVORA.Http.Response
			{
				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public DevilSummonARResponse (TALVORA.Common.Json.Reader __reader)
				{
					if (__reader == null)
						return;

					// The leading ObjectBegin is skipped and the loop stops at ObjectEnd. Every
					// other token is taken as a key, and its value is left for the parser to read.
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
				protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
				{
					switch (__key) {
					default:
						base.__parseResponse (__key, __reader);
						break;
					}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
