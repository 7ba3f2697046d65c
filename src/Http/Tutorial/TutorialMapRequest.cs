/*
 * Defines the tutorial map call and the parser for its reply. TutorialMapRequest.Create builds a
 * request whose constructor sets a fixed endpoint, server, user agent, key and timeout, and then
 * passes the request to Manager.Add. When reply text arrives, Parse wraps it in a Reader and
 * builds a TutorialMapResponse. That constructor walks the top-level object key by key, and
 * __parseResponse reads each value, building nested objects and arrays from the same Reader. Parse
 * then copies the reply's res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Game;
using Peltevex.Http.Guild;
using Peltevex.Http.Map;
using Peltevex.Http.Mission;
using Peltevex.Http.Notification;
using Peltevex.Http.Offer;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Http.User;
using SCActivity = Peltevex.Http.Map.SCActivity;
namespace Peltevex.Http.Tutorial {
/// <summary>
/// Holds the parsed reply. Any field whose key is absent keeps its default, null or 0.
/// </summary>
public class
TutorialMapResponse : Response {
	public SCMainMenu[] menus;
	public SCUser usr;
	public SCQuick qck;
	public SCDungeon[] dngs;
	public SCGateDungeon gd;
	public SCOfferGacha ofr_gch;
	public SCOfferGachaNext next_ofr_gch;
	public int tips_lv;
	public int like_cnt;
	public SCActivity[] acts;
	public
	TutorialMapResponse(Reader __reader) {
		// A null reader yields an empty response with every field at its default.
		if(__reader == null) return;

		// Every other token is taken as a key. __parseResponse must consume exactly that key's
		// value, so the next read lands on the following key or on the closing brace.
		while(true) {
			Token token = __reader.GetToken();
			if(token.type == Token.Type.ObjectBegin) {
				continue;
			} else if(token.type == Token.Type.ObjectEnd) {
				break;
			}
			__parseResponse(token.GetString(), __reader);
		}
	}
	private static Dictionary<string, int> ctp;

	protected override void
	__parseResponse(string __key, Reader __reader) {
		switch(__key) {
		case "menus": {
				// Reads the token after the key. ArrayEnd or None leaves menus null. Any other
				// non-array token, such as a JSON null, is consumed and also leaves it null.
				Token token = __reader.GetToken();
				if(token.type == Token.Type.ArrayEnd) break;
				if(token.type == Token.Type.None) break;
				if(token.type == Token.Type.ArrayBegin) {
					List<SCMainMenu> list = new List<SCMainMenu>();
					// A JSON null element becomes a null entry. Any other token is taken as the
					// start of an object, and the SCMainMenu constructor reads the rest of it.
					// Because element constructors skip ObjectBegin, they work even though the
					// opening brace was already read here. For example, [null, {...}] gives a
					// two-entry array whose first entry is null.
					while(true) {
						token = __reader.GetToken();
						if(token.type == Token.Type.ArrayEnd) break;
						if(token.type == Token.Type.None) break;
						if(token.type == Token.Type.Null) {
							list.Add(null);
						} else {
							list.Add(new SCMainMenu(__reader));
						}
					}
					menus = list.ToArray();
				}
			}
			break;
		case "usr": usr = new SCUser(__reader); break;
		case "qck": qck = new SCQuick(__reader); break;
		// Uses the same array pattern as menus, with SCDungeon elements.
		case "dngs": {
				Token token = __reader.GetToken();
				if(token.type == Token.Type.ArrayEnd) break;
				if(token.type == Token.Type.None) break;
				if(token.type == Token.Type.ArrayBegin) {
					List<SCDungeon> list = new List<SCDungeon>();
					while(true) {
						token = __reader.GetToken();
						if(token.type == Token.Type.ArrayEnd) break;
						if(token.type == Token.Type.None) break;
						if(token.type == Token.Type.Null) {
							list.Add(null);
						} else {
							list.Add(new SCDungeon(__reader));
						}
					}
					dngs = list.ToArray();
				}
			}
			break;
		case "gd": gd = new SCGateDungeon(__reader); break;
		case "ofr_gch": ofr_gch = new SCOfferGacha(__reader); break;
		case "next_ofr_gch": next_ofr_gch = new SCOfferGachaNext(__reader); break;
		// Plain numbers are read as the Int value of a single token.
		case "tips_lv": tips_lv = __reader.GetToken().Int; break;
		case "like_cnt": like_cnt = __reader.GetToken().Int; break;
		// Uses the same array pattern again. SCActivity here is the Map type, picked by the alias
		// at the top of the file.
		case "acts": {
				Token token = __reader.GetToken();
				if(token.type == Token.Type.ArrayEnd) break;
				if(token.type == Token.Type.None) break;
				if(token.type == Token.Type.ArrayBegin) {
					List<SCActivity> list = new List<SCActivity>();
					while(true) {
						token = __reader.GetToken();
						if(token.type == Token.Type.ArrayEnd) break;
						if(token.type == Token.Type.None) break;
						if(token.type == Token.Type.Null) {
							list.Add(null);
						} else {
							list.Add(new SCActivity(__reader));
						}
					}
					acts = list.ToArray();
				}
			}
			break;
		// Keys not handled here are passed to the base Response parser.
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
/// <summary>
/// Instances come only from Create, because the constructor is private.
/// </summary>
public class
TutorialMapRequest : Request {
	private
	TutorialMapRequest() {
		this.Setting();
	}
	
	/// <summary>
	/// Applies the fixed endpoint settings. Manager.Add runs last, so the request is complete when
	/// it is handed over.
	/// </summary>
	private void
	Setting() {
		var r = this;
		r.Url = "TutorialMap.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static TutorialMapRequest
	Create() {
		return new TutorialMapRequest();
	}
	/// <summary>
	/// This call sends no fields.
	/// </summary>
	protected override void
	SetupField(Connection __hc) {
	}

	protected override Response
	Parse(string __text) {
		Reader reader = new Reader(__text);
		TutorialMapResponse res = new TutorialMapResponse(reader);
		// Copies the parsed result code and message onto the request, where they are exposed as
		// ResCode and ErrMsg.
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
