/*
 * Turns a reply into typed fields: an SCDevil list, id arrays, item entries, a tutorial object, a
 * helper id and two Long values, ingame_base and ingame_material. The constructor walks the
 * top-level keys and hands each one to __parseResponse. That method reads exactly one value per
 * key, building arrays through a List, and passes unknown keys to the base class.
 */
namespace Peltevex.Http.Learn
{
	public class LearnResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Array fields stay null when their key is absent, and scalar fields stay 0.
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
		/// Both values are single Long tokens with no further processing here.
		/// </summary>
		public long ingame_base;
		public long ingame_material;

		public LearnResponse(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves every field at its default.
			if (__reader == null) return;
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				// Skipping ObjectBegin lets the loop start either before or after the opening
				// brace; the first ObjectEnd ends it.
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
				else if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "stock": {
					// ArrayEnd or Unknown as the first token ends this case with stock unchanged.
					// Any other non-array token is consumed with the same result.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
					else if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil> __list = new System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil>();
						while (true) {
							// Each element starts with one token here. Null adds a null entry, and
							// an object is finished by the SCDevil constructor, which resumes
							// after the brace already read.
							token = __reader.GetToken();
							// Reading stops at ArrayEnd or Unknown, and the list built so far is
							// still stored.
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Unknown) break;
							else if (token.type == TALVORA.Common.Json.Token.Type.Null) __list.Add(null);
							else __list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
						}
					// [] yields a zero-length array rather than null.
					stock = __list.ToArray();
					}
				} break;
				case "devil_max": {
					// If a key appears twice, the later value replaces the earlier one.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					devil_max = token.Int;
				} break;
				case "parties": {
					// Each element is the token's Long value: [12, 40] becomes parties {12, 40}.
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
					// Read like parties; a non-array value leaves dungeon_parties null.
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
					// Read like parties; [] gives a zero-length defence_parties.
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
					// Read like parties, stopping early at an Unknown token with the ids gathered
					// so far.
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
					// helper is one Long id, not an array.
					helper = token.Long;
				} break;
				case "devil_item": {
					// Same element rules as stock; Null elements become null SCDevilItem entries.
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
			// The SCInGameTutorial constructor receives the reader before the value's first token.
			igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
				} break;
				case "ingame_base": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					// The value is read as a single Long token.
					ingame_base = token.Long;
				} break;
				case "ingame_material": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					ingame_material = token.Long;
				} break;
				// Unknown keys go to the base class parser, which has to consume their values so
				// the key loop stays in step.
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
