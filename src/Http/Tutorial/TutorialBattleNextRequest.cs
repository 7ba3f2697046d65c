/*
 * Sends the tutorial battle next call and parses the data for the next wave. The call carries the
 * current wave, the an_info string, and the turn and action counts. Create either leaves every
 * field at its default or copies the five values in before Setting runs. Setting configures the
 * "sim" endpoint, the account key, a timeout of 5 and GET, and registers the request with the
 * manager. SetupField writes the five values as form fields. Parse builds a
 * TutorialBattleNextResponse, which reads a subset of the battle entry keys with the same array
 * handling, and copies res_code and msg onto the request.
 */
using System.Collections.Generic;
using Json = TALVORA.Common.Json;

namespace Peltevex
{
	namespace Http
	{
		namespace Tutorial
		{
			public class TutorialBattleNextRequest : TALVORA.Http.Request
			{
				public int wave;
				public string an_info;
				public int turn;
				public int p_act;
				public int e_act;

			private TutorialBattleNextRequest()
			{
				Setting();
			}

			private TutorialBattleNextRequest(int wave, string an_info, int turn, int p_act, int e_act)
			{
				this.wave = wave;
				this.an_info = an_info;
				this.turn = turn;
				this.p_act = p_act;
				this.e_act = e_act;
				// Setting runs after the assignments so that the registered request already holds
				// the caller's values.
				Setting();
			}

			private void Setting()
			{
				Url = "TutorialBattleNext.do";
				Server = TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5;
				IsPostMethod = false;
				TALVORA.Http.Manager.Add(this);
			}

			public static TutorialBattleNextRequest Create()
			{
				return new TutorialBattleNextRequest();
			}

			public static TutorialBattleNextRequest Create(int wave, string an_info, int turn, int p_act, int e_act)
			{
				return new TutorialBattleNextRequest(wave, an_info, turn, p_act, e_act);
			}

			protected override void SetupField(TALVORA.Http.Connection __hc)
			{
				__hc.AddField("wave", wave.ToString());
				// an_info goes out as given, with no conversion. The other four fields are sent as
				// decimal text, so wave 2 becomes "2".
				__hc.AddField("an_info", an_info);
				__hc.AddField("turn", turn.ToString());
				__hc.AddField("p_act", p_act.ToString());
				__hc.AddField("e_act", e_act.ToString());
			}

			protected override TALVORA.Http.Response Parse(string __text)
			{
				Json.Reader __reader = new Json.Reader(__text);
				TutorialBattleNextResponse __res = new TutorialBattleNextResponse(__reader);
				ResCode = __res.res_code;
				ErrMsg = __res.msg;
				return __res;
			}
			}

			public class TutorialBattleNextResponse : TALVORA.Http.Response
			{
				public Http.User.SCUser assist_target;
				public Http.Battle.SCAssist[] assist_queue;
				public Http.Battle.SCDevilEnemy[] enemies;
				public int wave_max;
				public int wave;
				public Http.Item.SCBattleItem[] item;

			public TutorialBattleNextResponse(Json.Reader __reader)
			{
				// A null reader leaves assist_target and the arrays null, and both wave values at
				// 0.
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
						assist_target = new Http.User.SCUser(__reader);
						break;
					case "assist_queue":
					{
						// assist_queue stays null if the first token is ArrayEnd, the unset type,
						// or anything other than ArrayBegin (a JSON null, for example).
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
								// A null element is stored as null so that positions match the
								// order in the reply.
								if (__jtkarr__.type == Json.Token.Type.Null)
								{
									__list.Add(null);
									continue;
								}
								// Any other token is taken as an element's opening brace. The
								// element's constructor then reads its keys from the same reader.
								__list.Add(new Http.Battle.SCAssist(__reader));
							}
							assist_queue = __list.ToArray();
						}
						break;
					}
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
							// An empty [] still produces a zero-length array, because the loop
							// ends on the first ArrayEnd.
							enemies = __list.ToArray();
						}
						break;
					}
					case "wave_max":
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
					default:
						// Keys not listed here, including those only the entry reply reads, go to
						// the base Response parser.
						base.__parseResponse(__key, __reader);
						break;
				}
			}
			}
		}
	}
}
