/*
 * Turns the LearnPointGet.do reply into typed fields: a list of SCDevil objects, several id
 * arrays, item entries, a tutorial object and some point values. The constructor reads the
 * top-level object one key at a time and calls __parseResponse, which must consume exactly that
 * key's value so that the next token is again a key. Arrays are collected in a List and copied to
 * an array at the end, and keys this class does not know go to the base class parser.
 */
namespace Peltevex.Http.Learn
{
	public class LearnPointGetResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Each field keeps its default, null or 0, when its key is missing from the reply.
		/// </summary>
		public Peltevex.Http.Devil.SCDevil[] stock;
		public int devil_max;
		public long[] parties;
		public long[] dungeon_parties;
		public long[] defence_parties;
		public long[] dispatch_devils;
		public long[] skl_edt_devils;
		public long helper;
		public Peltevex.Http.Item.SCDevilItem[] devil_item;
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;
		/// <summary>
		/// These three point values are only stored here; this class does no arithmetic with them.
		/// </summary>
		public int[] rarity_point_ary;
		public int point_add_base;
		public int point_div_base;

		public LearnPointGetResponse(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves every field at its default.
			if (__reader == null) return;
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				// An ObjectBegin token is skipped, so the loop works whether or not the caller has
				// already read the opening brace. ObjectEnd ends the object, and any other token
				// is taken as a key name.
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
				else if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "stock": {
					// The first token decides the shape. ArrayEnd or Unknown leaves stock
					// unchanged, and ArrayBegin starts the list. Any other token, such as a JSON
					// null, is consumed and also leaves stock unchanged.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil> __list = new System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil>();
						while (true) {
							// This reads the first token of each element. A Null token adds a null
							// entry; otherwise the SCDevil constructor reads the rest of the
							// element, with its opening brace already consumed. For [ {…}, null ],
							// stock ends with two entries, the second null.
							token = __reader.GetToken();
							// An Unknown token also ends the loop, and the entries read so far are
							// still copied into stock.
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Null) __list.Add(null);
							else __list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
						}
					// An empty array [] gives a zero-length stock, not null.
					stock = __list.ToArray();
					}
				} break;
				case "devil_max": {
					// Scalars take a single token; devil_max and the point values read it as Int,
					// and helper reads it as Long.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					devil_max = token.Int;
				} break;
				case "parties": {
					// The id arrays follow the same shape rules as stock, but each element is the
					// token's own Long value, so [3, 7] becomes parties {3, 7}.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<long> __list = new System.Collections.Generic.List<long>();
						while (true) {
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else __list.Add(token.Long);
						}
					parties = __list.ToArray();
					}
				} break;
				case "dungeon_parties": {
					// Read like parties; a missing or non-array value leaves dungeon_parties null.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<long> __list = new System.Collections.Generic.List<long>();
						while (true) {
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else __list.Add(token.Long);
						}
					dungeon_parties = __list.ToArray();
					}
				} break;
				case "defence_parties": {
					// Read like parties; an empty array gives a zero-length defence_parties.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<long> __list = new System.Collections.Generic.List<long>();
						while (true) {
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else __list.Add(token.Long);
						}
					defence_parties = __list.ToArray();
					}
				} break;
				case "dispatch_devils": {
					// Read like parties; an Unknown element stops reading and keeps the ids
					// gathered so far.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<long> __list = new System.Collections.Generic.List<long>();
						while (true) {
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else __list.Add(token.Long);
						}
					dispatch_devils = __list.ToArray();
					}
				} break;
				case "skl_edt_devils": {
					// Read like parties, with each element taken as a Long.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<long> __list = new System.Collections.Generic.List<long>();
						while (true) {
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else __list.Add(token.Long);
						}
					skl_edt_devils = __list.ToArray();
					}
				} break;
				case "helper": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					// helper is a single id read as Long, not an array like the other id fields.
					helper = token.Long;
				} break;
				case "devil_item": {
					// Same element rules as stock; a Null element is kept as a null SCDevilItem
					// entry.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<Peltevex.Http.Item.SCDevilItem> __list = new System.Collections.Generic.List<Peltevex.Http.Item.SCDevilItem>();
						while (true) {
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Null) __list.Add(null);
							else __list.Add(new Peltevex.Http.Item.SCDevilItem(__reader));
						}
					devil_item = __list.ToArray();
					}
				} break;
				case "igt": {
			// No token is read first here; the SCInGameTutorial constructor receives the reader
			// positioned at the start of the value.
			igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
				} break;
				case "rarity_point_ary": {
					// Read like parties but with Int elements, so [1, 2, 4] becomes {1, 2, 4}.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<int> __list = new System.Collections.Generic.List<int>();
						while (true) {
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else __list.Add(token.Int);
						}
					rarity_point_ary = __list.ToArray();
					}
				} break;
				case "point_add_base": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					point_add_base = token.Int;
				} break;
				case "point_div_base": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					point_div_base = token.Int;
				} break;
				// Any other key goes to the base class parser, which has to consume its value or
				// the key loop falls out of step.
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
