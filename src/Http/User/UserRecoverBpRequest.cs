/*
 * Requests UserRecoverBp.do with no fields and reads back the integers val and cp_num. Its
 * structure matches the other calls: Create builds the request, the constructor applies fixed
 * settings and registers it with Manager, and Parse builds a UserRecoverBpResponse and copies its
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
UserRecoverBpResponse : Response {
	/// <summary>
	/// Both default to 0 when the reply lacks their keys.
	/// </summary>
	public int val;
	public int cp_num;
	public
	UserRecoverBpResponse(Reader __reader) {
		if(__reader == null) return;

		// Reads keys until the closing brace. A leading ObjectBegin is skipped.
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
		// Values are single Int tokens. Unmatched keys go to the base Response parser.
		case "val": val = __reader.GetToken().Int; break;
		case "cp_num": cp_num = __reader.GetToken().Int; break;
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
public class
UserRecoverBpRequest : Request {
	private
	UserRecoverBpRequest() {
		this.Setting();
	}
	
	/// <summary>
	/// Sets the endpoint, server, user agent, key, timeout and method, then hands the finished
	/// request to Manager.
	/// </summary>
	private void
	Setting() {
		var r = this;
		r.Url = "UserRecoverBp.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static UserRecoverBpRequest
	Create() {
		return new UserRecoverBpRequest();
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
		UserRecoverBpResponse res = new UserRecoverBpResponse(reader);
		// The result code and message are exposed through ResCode and ErrMsg.
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
