/*
 * Requests UserRecoverAp.do without sending any fields and reads back two integers, val and
 * cp_num. Create builds the request, whose constructor applies the fixed endpoint settings and
 * registers it with Manager. Parse reads the reply into a UserRecoverApResponse and copies its
 * result code and message onto the request.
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
using Peltevex.Http.Pvp;
namespace Peltevex.Http.User {
public class
UserRecoverApResponse : Response {
	/// <summary>
	/// Both stay 0 when their keys are absent from the reply.
	/// </summary>
	public int val;
	public int cp_num;
	public
	UserRecoverApResponse(Reader __reader) {
		if(__reader == null) return;

		// Reads keys until the closing brace. Each key's value is consumed by __parseResponse
		// before the next token is read.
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
		// Each value is one token read as Int. Any other key goes to the base parser.
		case "val": val = __reader.GetToken().Int; break;
		case "cp_num": cp_num = __reader.GetToken().Int; break;
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
public class
UserRecoverApRequest : Request {
	private
	UserRecoverApRequest() {
		this.Setting();
	}
	
	/// <summary>
	/// Fixed endpoint settings. Registration with Manager comes last.
	/// </summary>
	private void
	Setting() {
		var r = this;
		r.Url = "UserRecoverAp.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static UserRecoverApRequest
	Create() {
		return new UserRecoverApRequest();
	}
	/// <summary>
	/// No fields are sent.
	/// </summary>
	protected override void
	SetupField(Connection __hc) {
	}

	protected override Response
	Parse(string __text) {
		Reader reader = new Reader(__text);
		UserRecoverApResponse res = new UserRecoverApResponse(reader);
		// Copies the result code and message of the parsed reply onto the request.
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
