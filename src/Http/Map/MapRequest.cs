/*
 * Fetches the map screen state from the server and turns the JSON reply into typed objects.
 * MapRequest is built only through Create, which sets up a GET to Map.do with the sim server
 * entries and registers the request with Manager. When text comes back, Parse builds a MapResponse
 * from it and copies the response's result code and message onto the request. MapResponse and the
 * SC classes below each read one JSON object key by key, nesting constructors for objects and
 * collecting arrays in lists before turning them into arrays.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Http;

using Peltevex.Http.User;
using Peltevex.Http.Offer;
using Peltevex.Http.Tutorial;

namespace Peltevex.Http.Map {

	public class MapRequest : Request {

		/// <summary>
		/// Private, so every instance comes from Create and passes through Setting, including the
		/// Manager.Add call.
		/// </summary>
		private MapRequest() {
			this.Setting();
		}

		// 初期設定
		private void Setting() {
			Url = "Map.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 15.0f;
			// A GET with the empty SetupField below means the request carries no form fields.
			IsPostMethod = false;
			// Registration runs inside the constructor, so calling Create is enough to add the
			// request to Manager.
			Manager.Add(this);
		}

		public static MapRequest Create() {
			return new MapRequest();
		}

		/// <summary>
		/// Adds nothing, which matches the GET setup in Setting.
		/// </summary>
		protected override void SetupField(Connection __hc) {		}

		/// <summary>
		/// The whole reply is one JSON object consumed by the MapResponse constructor. res_code and
		/// msg are not declared in MapResponse; they are inherited from Response.
		/// </summary>
		protected override Response Parse(string __text) {
			var __reader = new Reader(__text);
			MapResponse __response = new MapResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}

	}

	public class MapResponse : Response {

		public string[] cmps;

		public SCUser usr;

		public SCQuick qck;

		public SCDungeon[] dngs;

		public SCGateDungeon gd;

		public SCOffer ofr;

		public SCOfferGacha ofr_gch;

		public SCOfferGachaNext next_ofr_gch;

		public SCInGameTutorial igt;

		public SCInGameTutorial igt_act;

		public SCInGameTutorial igt_quest;

		public SCInGameTutorial igt_dng;

		public int tips_lv;

		public bool pvp_beta;

		public long pvp_season_end_ts;

		public long pvp_end_ts;

		public long park_end_ts;

		public int like_cnt;

		public SCActivity[] acts;

		public bool is_review;

		public bool is_scr;

		public int[] opn_misison_smn_id;

		public int[] opn_quest_smn_id;

		/// <summary>
		/// Same loop as the other SC classes: ObjectBegin is skipped, ObjectEnd stops the loop, and
		/// each key is passed to __parseResponse.
		/// </summary>
		public MapResponse(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "cmps":
			{
				// Each token is taken directly as a string, whereas object arrays such as dngs
				// store Null tokens as null entries. Example: ["a","b"] gives cmps of length 2, []
				// gives an empty array, and a null value leaves cmps null.
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<string>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						mylist.Add(__token.String);
					}
					cmps = mylist.ToArray();
				}
				break;
			}
			case "usr":
				usr = new SCUser(__reader);
				break;
			case "qck":
				qck = new SCQuick(__reader);
				break;
			case "dngs":
			{
				// The loop reads each element's opening brace before calling the SCDungeon
				// constructor, which starts at the first key; null elements keep their slot.
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<SCDungeon>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						if (__token.type == Token.Type.Null) {
							mylist.Add(null);
							continue;
						}
						mylist.Add(new SCDungeon(__reader));
					}
					dngs = mylist.ToArray();
				}
				break;
			}
			case "gd":
				gd = new SCGateDungeon(__reader);
				break;
			case "ofr":
				ofr = new SCOffer(__reader);
				break;
			case "ofr_gch":
				ofr_gch = new SCOfferGacha(__reader);
				break;
			case "next_ofr_gch":
				next_ofr_gch = new SCOfferGachaNext(__reader);
				break;
			// The four tutorial keys share the SCInGameTutorial type but fill separate fields.
			case "igt":
				igt = new SCInGameTutorial(__reader);
				break;
			case "igt_act":
				igt_act = new SCInGameTutorial(__reader);
				break;
			case "igt_quest":
				igt_quest = new SCInGameTutorial(__reader);
				break;
			case "igt_dng":
				igt_dng = new SCInGameTutorial(__reader);
				break;
			case "tips_lv":
				tips_lv = __reader.GetToken().Int;
				break;
			case "pvp_beta":
				pvp_beta = __reader.GetToken().Bool;
				break;
			// The _ts values are read as long so the full 64-bit number fits.
			case "pvp_season_end_ts":
				pvp_season_end_ts = __reader.GetToken().Long;
				break;
			case "pvp_end_ts":
				pvp_end_ts = __reader.GetToken().Long;
				break;
			case "park_end_ts":
				park_end_ts = __reader.GetToken().Long;
				break;
			case "like_cnt":
				like_cnt = __reader.GetToken().Int;
				break;
			case "acts":
			{
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<SCActivity>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						if (__token.type == Token.Type.Null) {
							mylist.Add(null);
							continue;
						}
						mylist.Add(new SCActivity(__reader));
					}
					acts = mylist.ToArray();
				}
				break;
			}
			case "is_review":
				is_review = __reader.GetToken().Bool;
				break;
			case "is_scr":
				is_scr = __reader.GetToken().Bool;
				break;
			// The case label is the JSON key and must match the server's spelling exactly.
			// Renaming it would send the value to base.__parseResponse and leave this field null.
			case "opn_misison_smn_id":
			{
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<int>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						mylist.Add(__token.Int);
					}
					opn_misison_smn_id = mylist.ToArray();
				}
				break;
			}
			case "opn_quest_smn_id":
			{
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<int>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						mylist.Add(__token.Int);
					}
					opn_quest_smn_id = mylist.ToArray();
				}
				break;
			}
			// Unnamed keys go to Response's __parseResponse rather than SkipValue, so the base
			// class decides what happens to them.
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}
	}

	/// <summary>
	/// One entry of the acts array, filled key by key from the reader.
	/// </summary>
	public class SCActivity {

		public int user_id;

		public string name;

		public bool is_friend;

		public string msg;

		public string stu;

		public long uniq;

		public string rctn;
		public bool is_rctn;

		public SCActivity() {}

		public SCActivity(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		/// <summary>
		/// Unknown keys are skipped with SkipValue so that an extra server field cannot shift the
		/// reader off the next key.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
				case "user_id":
					user_id = __reader.GetToken().Int;
					break;
				case "name":
					name = __reader.GetToken().String;
					break;
				case "is_friend":
					is_friend = __reader.GetToken().Bool;
					break;
				case "msg":
					msg = __reader.GetToken().String;
					break;
				case "stu":
					stu = __reader.GetToken().String;
					break;
				case "uniq":
					uniq = __reader.GetToken().Long;
					break;
				case "rctn":
					rctn = __reader.GetToken().String;
					break;
				case "is_rctn":
					is_rctn = __reader.GetToken().Bool;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}

	}

	/// <summary>
	/// Holds an image name, the smn_id, an open flag and level, and a qsts array of SCQuestStory
	/// from the Quest namespace.
	/// </summary>
	public class SCCharaQuest {

		public string img;

		public int smn_id;

		public bool is_opn;

		public int opn_lv;

		public Peltevex.Http.Quest.SCQuestStory[] qsts;

		public SCCharaQuest() {}

		public SCCharaQuest(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "img":
				img = __reader.GetToken().String;
				break;
			case "smn_id":
				smn_id = __reader.GetToken().Int;
				break;
			case "is_opn":
				is_opn = __reader.GetToken().Bool;
				break;
			case "opn_lv":
				opn_lv = __reader.GetToken().Int;
				break;
			case "qsts":
			{
				// Same array rule as elsewhere: only ArrayBegin creates qsts, [] yields an empty
				// array, and null elements are kept.
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<Peltevex.Http.Quest.SCQuestStory>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						if (__token.type == Token.Type.Null) {
							mylist.Add(null);
							continue;
						}
						mylist.Add(new Peltevex.Http.Quest.SCQuestStory(__reader));
					}
					qsts = mylist.ToArray();
				}
				break;
			}
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

	/// <summary>
	/// dvls and mgtms are plain int arrays, while przs holds SCPrize objects with null entries
	/// kept.
	/// </summary>
	public class SCDrop {

		public int[] dvls;

		public int[] mgtms;

		public Peltevex.Http.Prize.SCPrize[] przs;

		public string desc;

		public SCDrop() {}

		public SCDrop(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "dvls":
			{
				// The three array cases share one shape: only an ArrayBegin token creates the
				// array, and the loop stops on ArrayEnd or EOB, so a truncated buffer ends the
				// list. Example: [3,5] gives dvls of length 2.
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<int>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						mylist.Add(__token.Int);
					}
					dvls = mylist.ToArray();
				}
				break;
			}
			case "mgtms":
			{
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<int>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						mylist.Add(__token.Int);
					}
					mgtms = mylist.ToArray();
				}
				break;
			}
			case "przs":
			{
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<Peltevex.Http.Prize.SCPrize>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						if (__token.type == Token.Type.Null) {
							mylist.Add(null);
							continue;
						}
						mylist.Add(new Peltevex.Http.Prize.SCPrize(__reader));
					}
					przs = mylist.ToArray();
				}
				break;
			}
			case "desc":
				desc = __reader.GetToken().String;
				break;
			default:
				// SkipValue keeps the reader aligned when the server sends fields this class does
				// not name.
				__reader.SkipValue();
				break;
			}
		}

	}

}
