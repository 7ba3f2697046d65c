/*
 * Defines the call that fetches one devil's detail for a given user and card. Create(user_id,
 * card_id) stores both ids, and the shared Setting step fixes the endpoint and registers the
 * request with Manager. SetupField sends the ids as decimal text. Parse reads the reply into a
 * UserDevilDetailResponse, whose single devil object is built by the SCDevil constructor from the
 * same Reader.
 */
using System;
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
namespace Peltevex.Http.User {
public class
UserDevilDetailResponse : Response {
	/// <summary>
	/// Stays null when the reply has no devil key.
	/// </summary>
	public SCDevil devil;
	public
	UserDevilDetailResponse(Reader __reader) {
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
		// SCDevil reads the nested object directly from the shared Reader.
		case "devil": devil = new SCDevil(__reader); break;
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
public class
UserDevilDetailRequest : Request {
	public int user_id;
	/// <summary>
	/// Held as a long, so ToString sends its full decimal value; for example, 12345678901 is sent
	/// as "12345678901".
	/// </summary>
	public long card_id;
	private
	UserDevilDetailRequest() {
		this.Setting();
	}
	/// <summary>
	/// Both ids are stored before Setting runs, so they are in place when Manager.Add is called.
	/// The parameterless Create leaves both ids at 0.
	/// </summary>
	private
	UserDevilDetailRequest(int user_id, long card_id) {
		this.user_id = user_id;
		this.card_id = card_id;
		this.Setting();
	}
	
	private void
	Setting() {
		var r = this;
		r.Url = "UserDevilDetail.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static UserDevilDetailRequest
	Create() {
		return new UserDevilDetailRequest();
	}
	public static UserDevilDetailRequest
	Create(int user_id, long card_id) {
		return new UserDevilDetailRequest(user_id, card_id);
	}
	protected override void
	SetupField(Connection __hc) {
		// Both ids are sent as decimal text, user_id first.
		__hc.AddField("user_id", user_id.ToString());
		__hc.AddField("card_id", card_id.ToString());
	}

	protected override Response
	Parse(string __text) {
		Reader reader = new Reader(__text);
		UserDevilDetailResponse res = new UserDevilDetailResponse(reader);
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
