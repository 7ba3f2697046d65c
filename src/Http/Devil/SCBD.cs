/*
 * SCBD extends SCDataImage with a devil's level, stats, resistance values, skills, awakening
 * items, arche entries and an AR scale, all read from one JSON object. The reader constructor
 * passes each key to __parseResponse. Scalar keys are read directly. Three array keys are built
 * with the same token loop, "ar" goes to SCARScale, and any other key goes to the base class, so
 * the inherited fields are filled from the same object. Nested constructors read their objects
 * from the shared reader and return after the closing brace, so the key loop goes on where they
 * stop.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Item;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			public class SCBD : SCDataImage
			{
				public string desc;

				public int rarity;

				public int race;

				public int grade;

				public int level;

				public int hp_max;

				public int mp_max;

				public int str;

				public int mag;

				public int vit;

				public int agi;

				public int luk;

				public int weak;

				public int strong;

				public int avoid;

				public int repel;

				public int drain;

				public int size;

				public int phy_atk;

				public int phy_def;

				public int mag_atk;

				public int mag_def;

				public SCBDDevilSkill[] skl;

				public int skl_learn_only;

				public bool ingr_disable;

				public SCItem[] awake_items;

				public int ai_type;

				public bool is_subsp;

				public int org_id;

				public int pictures_no;

				public int summon_flag;

				public int fusion_limit_level;

				public int fusion_limit_type;

				public string fusion_limit_str;

				public int speak_type;

				public int vo_type;

				public SCBDArche[] arches;

				public SCARScale ar;


				/**
				 * Constructor
				 */
				public SCBD() {
				}

				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public SCBD (TALVORA.Common.Json.Reader __reader)
				{
					// With a null reader, the object keeps every field at its default, just as
					// with the parameterless constructor.
					if (__reader == null)
						return;

					// The loop reads keys until the object's ObjectEnd. Every case must consume
					// exactly its own value, or the next value would be read as a key.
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
						case "desc":
							this.desc = __reader.GetToken().String;
							break;
						case "rarity":
							this.rarity = __reader.GetToken().Int;
							break;
						case "race":
							this.race = __reader.GetToken().Int;
							break;
						case "grade":
							this.grade = __reader.GetToken().Int;
							break;
						case "level":
							this.level = __reader.GetToken().Int;
							break;
						case "hp_max":
							this.hp_max = __reader.GetToken().Int;
							break;
						case "mp_max":
							this.mp_max = __reader.GetToken().Int;
							break;
						case "str":
							this.str = __reader.GetToken().Int;
							break;
						case "mag":
							this.mag = __reader.GetToken().Int;
							break;
						case "vit":
							this.vit = __reader.GetToken().Int;
							break;
						case "agi":
							this.agi = __reader.GetToken().Int;
							break;
						case "luk":
							this.luk = __reader.GetToken().Int;
							break;
						case "weak":
							this.weak = __reader.GetToken().Int;
							break;
						case "strong":
							this.strong = __reader.GetToken().Int;
							break;
						case "avoid":
							this.avoid = __reader.GetToken().Int;
							break;
						case "repel":
							this.repel = __reader.GetToken().Int;
							break;
						case "drain":
							this.drain = __reader.GetToken().Int;
							break;
						case "size":
							this.size = __reader.GetToken().Int;
							break;
						case "phy_atk":
							this.phy_atk = __reader.GetToken().Int;
							break;
						case "phy_def":
							this.phy_def = __reader.GetToken().Int;
							break;
						case "mag_atk":
							this.mag_atk = __reader.GetToken().Int;
							break;
						case "mag_def":
							this.mag_def = __reader.GetToken().Int;
							break;
						// Only an ArrayBegin token builds an array. If the first token after the
						// key is ArrayEnd, TokenNone or anything else, such as a JSON null, it is
						// consumed and skl keeps its previous value, which is null if the key
						// never came.
						case "skl": {
							TALVORA.Common.Json.Token token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
								break;
							if (token.type == TALVORA.Common.Json.Token.Type.TokenNone)
								break;
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
								List<SCBDDevilSkill> o = new List<SCBDDevilSkill>();
								while (true) {
									token = __reader.GetToken ();
									if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
										break;
									// TokenNone ends the loop, so cut-off input keeps the elements
									// read so far instead of looping forever.
									if (token.type == TALVORA.Common.Json.Token.Type.TokenNone)
										break;
									// Null elements are kept as null entries, so indexes match the
									// JSON: [{...}, null] gives a two-entry array whose second
									// entry is null.
									if (token.type == TALVORA.Common.Json.Token.Type.Null) {
										o.Add (null);
										continue;
									}
									// The element's opening brace was read just above, so the
									// SCBDDevilSkill constructor starts at the element's first
									// key. It returns after the element's ObjectEnd.
									o.Add (new SCBDDevilSkill(__reader));
								}
								// An empty JSON array [] gives a zero-length array, not null. A
								// repeated "skl" key replaces the earlier array.
								this.skl = o.ToArray ();
							}
							break;
						}
						case "skl_learn_only":
							this.skl_learn_only = __reader.GetToken().Int;
							break;
						case "ingr_disable":
							this.ingr_disable = __reader.GetToken().Bool;
							break;
						case "awake_items": {
							TALVORA.Common.Json.Token token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
								break;
							if (token.type == TALVORA.Common.Json.Token.Type.TokenNone)
								break;
							// This uses the same array pattern as skl, with SCItem from
							// Peltevex.Http.Item as the element type. Null entries and cut-off
							// input are handled the same way.
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
								List<SCItem> o = new List<SCItem>();
								while (true) {
									token = __reader.GetToken ();
									if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
										break;
									if (token.type == TALVORA.Common.Json.Token.Type.TokenNone)
										break;
									if (token.type == TALVORA.Common.Json.Token.Type.Null) {
										o.Add (null);
										continue;
									}
									o.Add (new SCItem(__reader));
								}
								this.awake_items = o.ToArray ();
							}
							break;
						}
						case "ai_type":
							this.ai_type = __reader.GetToken().Int;
							break;
						case "is_subsp":
							this.is_subsp = __reader.GetToken().Bool;
							break;
						case "org_id":
							this.org_id = __reader.GetToken().Int;
							break;
						case "pictures_no":
							this.pictures_no = __reader.GetToken().Int;
							break;
						case "summon_flag":
							this.summon_flag = __reader.GetToken().Int;
							break;
						case "fusion_limit_level":
							this.fusion_limit_level = __reader.GetToken().Int;
							break;
						case "fusion_limit_type":
							this.fusion_limit_type = __reader.GetToken().Int;
							break;
						case "fusion_limit_str":
							this.fusion_limit_str = __reader.GetToken().String;
							break;
						case "speak_type":
							this.speak_type = __reader.GetToken().Int;
							break;
						case "vo_type":
							this.vo_type = __reader.GetToken().Int;
							break;
						case "arches": {
							TALVORA.Common.Json.Token token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
								break;
							if (token.type == TALVORA.Common.Json.Token.Type.TokenNone)
								break;
							// This uses the same array pattern again, with SCBDArche elements.
							// When the first token is not ArrayBegin, arches stays null.
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
								List<SCBDArche> o = new List<SCBDArche>();
								while (true) {
									token = __reader.GetToken ();
									if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
										break;
									if (token.type == TALVORA.Common.Json.Token.Type.TokenNone)
										break;
									if (token.type == TALVORA.Common.Json.Token.Type.Null) {
										o.Add (null);
										continue;
									}
									o.Add (new SCBDArche(__reader));
								}
								this.arches = o.ToArray ();
							}
							break;
						}
						case "ar":
							// SCARScale reads the nested object from the shared reader and stops
							// after its closing brace. Keys it does not know are skipped inside
							// it.
							this.ar = new SCARScale(__reader);
							break;
						default:
							// Keys not listed here go to SCDataImage.__parseResponse, so the base
							// class reads its own fields from the same key loop.
							base.__parseResponse(__key, __reader);
							break;
						}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
