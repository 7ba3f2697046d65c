/*
 * Parses the user info reply and defines the request that fetches it. UserInfoResponse reads
 * top-level keys and builds nested records from the same Reader: an SCUser, an SCRecord of
 * counters, an array of SCMessage, and helper, leader and in-game tutorial objects. SCUser extends
 * SCResource, so one user object can carry both profile keys and resource counts. SCUser's parser
 * handles its own keys first and passes the rest down. Every object parser shown here skips the
 * value of keys it does not know, keeping the Reader aligned. UserInfoRequest sends no fields.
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
using Peltevex.Http.Pvp;
namespace Peltevex.Http.User {
/// <summary>
/// Counters and their maximums read from a record object. Each is an int and stays 0 when absent.
/// </summary>
public class
SCRecord {
	public int story;
	public int gd;
	public int gd_max;
	public int devil_cur;
	public int devil_max;
	public int summoner;
	public int park;
	public int park_max;
	public int pvp;
	private static Dictionary<string, int> ctq;

	public
	SCRecord() { }
	public
	SCRecord(Reader __reader) {
		if(__reader == null) return;

		// Reads keys until the closing brace. The ObjectBegin check lets reading start either
		// before or after the opening brace.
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
	protected virtual void
	__parseResponse(string __key, Reader __reader) {
		switch(__key) {
		case "story": story = __reader.GetToken().Int; break;
		case "gd": gd = __reader.GetToken().Int; break;
		case "gd_max": gd_max = __reader.GetToken().Int; break;
		case "devil_cur": devil_cur = __reader.GetToken().Int; break;
		case "devil_max": devil_max = __reader.GetToken().Int; break;
		case "summoner": summoner = __reader.GetToken().Int; break;
		case "park": park = __reader.GetToken().Int; break;
		case "park_max": park_max = __reader.GetToken().Int; break;
		case "pvp": pvp = __reader.GetToken().Int; break;
		// Unknown keys are skipped. This ends the chain for SCRecord, which has no base parser.
		default: __reader.SkipValue(); break;
		}
	}
}
/// <summary>
/// Resource counts. The parser is virtual and serves as the fallback for SCUser.
/// </summary>
public class
SCResource {
	public int cp;
	public int mc;
	public int mg;
	public int fame;
	public int ap_itm;
	public int pp_itm;
	public int dp_itm;
	public int pvppt;
	private static Dictionary<string, int> ctr;

	public
	SCResource() { }
	public
	SCResource(Reader __reader) {
		if(__reader == null) return;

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
	protected virtual void
	__parseResponse(string __key, Reader __reader) {
		switch(__key) {
		case "cp": cp = __reader.GetToken().Int; break;
		case "mc": mc = __reader.GetToken().Int; break;
		case "mg": mg = __reader.GetToken().Int; break;
		case "fame": fame = __reader.GetToken().Int; break;
		case "ap_itm": ap_itm = __reader.GetToken().Int; break;
		case "pp_itm": pp_itm = __reader.GetToken().Int; break;
		case "dp_itm": dp_itm = __reader.GetToken().Int; break;
		case "pvppt": pvppt = __reader.GetToken().Int; break;
		// Skipping an unknown key's value keeps the Reader on the next key. This applies both to
		// this class and to SCUser, whose unhandled keys fall through to here.
		default: __reader.SkipValue(); break;
		}
	}
}
/// <summary>
/// A user profile, plus the resource counts inherited from SCResource.
/// </summary>
public class
SCUser : SCResource {
	public int usr_id;
	public string name;
	public int smn_id;
	public string rnk;
	public string rnknm;
	public int lv;
	public int exp;
	public int clv_exp;
	public int nlv_exp;
	public int ap;
	public int apmx;
	public int ap_spn;
	/// <summary>
	/// The three *_rec_ts fields are longs and are read with the Long accessor rather than Int.
	/// </summary>
	public long ap_rec_ts;
	public int pp;
	public int ppmx;
	public int pp_spn;
	public long pp_rec_ts;
	public int dp;
	public int dpmx;
	public int dp_spn;
	public long dp_rec_ts;
	public int gnd;
	public int lnc;
	public int fndmx;
	/// <summary>
	/// Starts at -1, so a reply without guild_id leaves -1 rather than 0.
	/// </summary>
	public int guild_id = -1;
	private static Dictionary<string, int> cts;

	public
	SCUser() { }
	/// <summary>
	/// Only this constructor reads from the Reader. The implicit base call is the empty
	/// SCResource(), so no input is read twice.
	/// </summary>
	public
	SCUser(Reader __reader) {
		if(__reader == null) return;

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
	protected override void
	__parseResponse(string __key, Reader __reader) {
		switch(__key) {
		case "usr_id": usr_id = __reader.GetToken().Int; break;
		case "name": name = __reader.GetToken().String; break;
		case "smn_id": smn_id = __reader.GetToken().Int; break;
		case "rnk": rnk = __reader.GetToken().String; break;
		case "rnknm": rnknm = __reader.GetToken().String; break;
		case "lv": lv = __reader.GetToken().Int; break;
		case "exp": exp = __reader.GetToken().Int; break;
		case "clv_exp": clv_exp = __reader.GetToken().Int; break;
		case "nlv_exp": nlv_exp = __reader.GetToken().Int; break;
		case "ap": ap = __reader.GetToken().Int; break;
		case "apmx": apmx = __reader.GetToken().Int; break;
		case "ap_spn": ap_spn = __reader.GetToken().Int; break;
		case "ap_rec_ts": ap_rec_ts = __reader.GetToken().Long; break;
		case "pp": pp = __reader.GetToken().Int; break;
		case "ppmx": ppmx = __reader.GetToken().Int; break;
		case "pp_spn": pp_spn = __reader.GetToken().Int; break;
		case "pp_rec_ts": pp_rec_ts = __reader.GetToken().Long; break;
		case "dp": dp = __reader.GetToken().Int; break;
		case "dpmx": dpmx = __reader.GetToken().Int; break;
		case "dp_spn": dp_spn = __reader.GetToken().Int; break;
		case "dp_rec_ts": dp_rec_ts = __reader.GetToken().Long; break;
		case "gnd": gnd = __reader.GetToken().Int; break;
		case "lnc": lnc = __reader.GetToken().Int; break;
		case "fndmx": fndmx = __reader.GetToken().Int; break;
		case "guild_id": guild_id = __reader.GetToken().Int; break;
		// Keys not handled here go to SCResource.__parseResponse, which fills cp, mc and the other
		// resource keys. For example, {"lv":5,"cp":100} sets lv to 5 and cp to 100.
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
/// <summary>
/// Holds the user info reply. Object fields stay null and numbers stay 0 when their keys are
/// absent.
/// </summary>
public class
UserInfoResponse : Response {
	public int usr_smn_id;
	public SCUser usr;
	public string comment;
	public SCRecord record;
	public SCMessage[] msgs;
	public SCDevil helper;
	public SCSummoner leader;
	public SCInGameTutorial igt;
	private static Dictionary<string, int> ctt;
	public
	UserInfoResponse(Reader __reader) {
		if(__reader == null) return;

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

	protected override void
	__parseResponse(string __key, Reader __reader) {
		switch(__key) {
		case "usr_smn_id": usr_smn_id = __reader.GetToken().Int; break;
		// Each nested object is read by its own constructor from the shared Reader. That
		// constructor stops after the object's closing brace, ready for the next key.
		case "usr": usr = new SCUser(__reader); break;
		case "comment": comment = __reader.GetToken().String; break;
		case "record": record = new SCRecord(__reader); break;
		case "msgs": {
				// ArrayEnd or None leaves msgs null. Any other non-array token, such as a JSON
				// null, also leaves it null.
				Token token = __reader.GetToken();
				if(token.type == Token.Type.ArrayEnd) break;
				if(token.type == Token.Type.None) break;
				if(token.type == Token.Type.ArrayBegin) {
					List<SCMessage> list = new List<SCMessage>();
					// A null element becomes a null entry. Otherwise SCMessage reads the object
					// whose opening token was just consumed. For example, [{...}, null] gives a
					// two-entry array with a null second entry.
					while(true) {
						token = __reader.GetToken();
						if(token.type == Token.Type.ArrayEnd) break;
						if(token.type == Token.Type.None) break;
						if(token.type == Token.Type.Null) {
							list.Add(null);
						} else {
							list.Add(new SCMessage(__reader));
						}
					}
					msgs = list.ToArray();
				}
			}
			break;
		case "helper": helper = new SCDevil(__reader); break;
		case "leader": leader = new SCSummoner(__reader); break;
		case "igt": igt = new SCInGameTutorial(__reader); break;
		// Keys not handled here go to the base Response parser.
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
/// <summary>
/// Fetches user info. No fields are sent, because SetupField is empty.
/// </summary>
public class
UserInfoRequest : Request {
	private
	UserInfoRequest() {
		this.Setting();
	}
	
	/// <summary>
	/// Applies the fixed endpoint settings and then registers the request with Manager.
	/// </summary>
	private void
	Setting() {
		var r = this;
		r.Url = "UserInfo.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static UserInfoRequest
	Create() {
		return new UserInfoRequest();
	}
	protected override void
	SetupField(Connection __hc) {
	}

	protected override Response
	Parse(string __text) {
		Reader reader = new Reader(__text);
		UserInfoResponse res = new UserInfoResponse(reader);
		// Copies the result code and message from the parsed reply onto the request.
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
