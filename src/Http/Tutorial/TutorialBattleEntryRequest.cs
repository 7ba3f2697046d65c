/*
 * Sends the tutorial battle entry call, which takes no form fields, and parses the battle setup
 * the server returns. Create runs the private constructor, whose Setting fills in the "sim"
 * endpoint and user agent, the account key, a timeout of 5 and GET, then registers the request
 * with the manager. Parse turns the reply into a TutorialBattleEntryResponse and copies res_code
 * and msg onto the request. The response constructor walks the top-level object. For each known
 * key, __parseResponse either hands a nested object to an Http.User, Http.Battle or Http.Item type
 * or builds a typed array.
 */
using System.Collections.Generic;
using Json = TALVORA.Common.Json;

namespace Peltevex
{
	namespace Http
	{
		namespace Tutorial
		{
			public class TutorialBattleEntryRequest : TALVORA.Http.Request
			{
			private TutorialBattleEntryRequest()
			{
				Setting();
			}

			private void Setting()
			{
				Url = "TutorialBattleEntry.do";
				Server = TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5;
				IsPostMethod = false;
				// Registration is the last step, after all connection settings are in place.
				TALVORA.Http.Manager.Add(this);
			}

			public static TutorialBattleEntryRequest Create()
			{
				return new TutorialBattleEntryRequest();
			}

			/// <summary>
			/// Nothing is added, because the entry call carries no parameters of its own.
			/// </summary>
			protected override void SetupField(TALVORA.Http.Connection __hc)
			{
			}

			protected override TALVORA.Http.Response Parse(string __text)
			{
				Json.Reader __reader = new Json.Reader(__text);
				TutorialBattleEntryResponse __res = new TutorialBattleEntryResponse(__reader);
				ResCode = __res.res_code;
				ErrMsg = __res.msg;
				return __res;
			}
			}

			public class TutorialBattleEntryResponse : TALVORA.Http.Response
			{
				public Http.User.SCUser assist_target;
				public Http.Battle.SCParty[] parties;
				public Http.Battle.SCHelper helper;
				public Http.Battle.SCDevilEnemy[] enemies;
				public Http.Battle.SCAssist[] assist_queue;
				public int wave_max;
				public int wave;
				public Http.Item.SCBattleItem[] item;
				public bool is_change;
				public bool is_talk;
				public bool is_continue;
				public string stage_name;
				public Http.Battle.SCEnemySource[] enemy_src;
				public int stage_pos;
				public Http.Battle.SCBattleBD btl_bd;
			private static Dictionary<string,int> cto;

			public TutorialBattleEntryResponse(Json.Reader __reader)
			{
				// With a null reader the response keeps all its defaults: null objects and arrays,
				// zero counts and false flags.
				if(__reader == null) return;
				while(true)
				{
					Json.Token __jtk = __reader.GetToken();
					if(__jtk.type == Json.Token.Type.ObjectBegin) continue;
					if(__jtk.type == Json.Token.Type.ObjectEnd) break;
					__parseResponse(__jtk.GetString(), __reader);
				}
			}
			protected override void __parseResponse(string __key, Json.Reader __reader)
			{
				switch (__key)
				{
					case "assist_target":
						// An object value is parsed by the nested type's own constructor, which is
						// given the same reader.
						assist_target = new Http.User.SCUser(__reader);
						break;
					case "parties":
					{
						// Every array key follows one pattern. A first token of ArrayEnd or of the
						// unset token type ends the case with the field still null. So does any
						// other first token that is not ArrayBegin, such as a JSON null.
						Json.Token __jtkarr__ = __reader.GetToken();
						if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
						if(__jtkarr__.type == default(Json.Token.Type)) break;
						if (__jtkarr__.type == Json.Token.Type.ArrayBegin)
						{
							List<Http.Battle.SCParty> __list = new List<Http.Battle.SCParty>();
							while(true)
							{
								__jtkarr__ = __reader.GetToken();
								// Inside the array, ArrayEnd or the unset token type stops the
								// loop. An empty [] therefore yields a zero-length array, not
								// null.
								if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
								if(__jtkarr__.type == default(Json.Token.Type)) break;
								// A null element keeps its place, so [null, {...}] gives a
								// two-item array whose first item is null.
								if (__jtkarr__.type == Json.Token.Type.Null)
								{
									__list.Add(null);
									continue;
								}
								// Any other token is taken as the element's opening brace, already
								// read here. The element constructor then reads the rest of the
								// object from the same reader.
								__list.Add(new Http.Battle.SCParty(__reader));
							}
							// The list is copied into the field only after the loop ends.
							parties = __list.ToArray();
						}
						break;
					}
					case "helper":
						helper = new Http.Battle.SCHelper(__reader);
						break;
					case "enemies":
					{
						Json.Token __jtkarr__ = __reader.GetToken();
						if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
						if(__jtkarr__.type == default(Json.Token.Type)) break;
						if (__jtkarr__.type == Json.Token.Type.ArrayBegin)
						{
							List<Http.Battle.SCDevilEnemy> __list = new List<Http.Battle.SCDevilEnemy>();
							while(true)
							{
								__jtkarr__ = __reader.GetToken();
								if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
								if(__jtkarr__.type == default(Json.Token.Type)) break;
								if (__jtkarr__.type == Json.Token.Type.Null)
								{
									__list.Add(null);
									continue;
								}
								__list.Add(new Http.Battle.SCDevilEnemy(__reader));
							}
							enemies = __list.ToArray();
						}
						break;
					}
					case "assist_queue":
					{
						Json.Token __jtkarr__ = __reader.GetToken();
						if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
						if(__jtkarr__.type == default(Json.Token.Type)) break;
						if (__jtkarr__.type == Json.Token.Type.ArrayBegin)
						{
							List<Http.Battle.SCAssist> __list = new List<Http.Battle.SCAssist>();
							while(true)
							{
								__jtkarr__ = __reader.GetToken();
								if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
								if(__jtkarr__.type == default(Json.Token.Type)) break;
								if (__jtkarr__.type == Json.Token.Type.Null)
								{
									__list.Add(null);
									continue;
								}
								__list.Add(new Http.Battle.SCAssist(__reader));
							}
							assist_queue = __list.ToArray();
						}
						break;
					}
					case "wave_max":
						// wave and wave_max are read as plain ints, and no check relates wave to
						// wave_max.
						wave_max = __reader.GetToken().Int;
						break;
					case "wave":
						wave = __reader.GetToken().Int;
						break;
					case "item":
					{
						Json.Token __jtkarr__ = __reader.GetToken();
						if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
						if(__jtkarr__.type == default(Json.Token.Type)) break;
						if (__jtkarr__.type == Json.Token.Type.ArrayBegin)
						{
							List<Http.Item.SCBattleItem> __list = new List<Http.Item.SCBattleItem>();
							while(true)
							{
								__jtkarr__ = __reader.GetToken();
								if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
								if(__jtkarr__.type == default(Json.Token.Type)) break;
								if (__jtkarr__.type == Json.Token.Type.Null)
								{
									__list.Add(null);
									continue;
								}
								__list.Add(new Http.Item.SCBattleItem(__reader));
							}
							item = __list.ToArray();
						}
						break;
					}
					case "is_change":
						is_change = __reader.GetToken().Bool;
						break;
					case "is_talk":
						is_talk = __reader.GetToken().Bool;
						break;
					case "is_continue":
						is_continue = __reader.GetToken().Bool;
						break;
					case "stage_name":
						stage_name = __reader.GetToken().String;
						break;
					case "enemy_src":
					{
						Json.Token __jtkarr__ = __reader.GetToken();
						if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
						if(__jtkarr__.type == default(Json.Token.Type)) break;
						if (__jtkarr__.type == Json.Token.Type.ArrayBegin)
						{
							List<Http.Battle.SCEnemySource> __list = new List<Http.Battle.SCEnemySource>();
							while(true)
							{
								__jtkarr__ = __reader.GetToken();
								if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
								if(__jtkarr__.type == default(Json.Token.Type)) break;
								if (__jtkarr__.type == Json.Token.Type.Null)
								{
									__list.Add(null);
									continue;
								}
								__list.Add(new Http.Battle.SCEnemySource(__reader));
							}
							enemy_src = __list.ToArray();
						}
						break;
					}
					case "stage_pos":
						stage_pos = __reader.GetToken().Int;
						break;
					case "btl_bd":
						btl_bd = new Http.Battle.SCBattleBD(__reader);
						break;
					default:
						// Any key not listed above is left to the base Response parser.
						base.__parseResponse(__key, __reader);
						break;
				}
			}
			}
		}
	}
}
