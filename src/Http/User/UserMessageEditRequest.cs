/*
 * Defines the call that edits a user message. The request carries a numeric type and a message
 * text, and the reply adds nothing to the base Response fields. Create(type, msg) stores both
 * values before Setting fixes the endpoint and registers the request with Manager. SetupField
 * sends type as decimal text and msg unchanged. Parse copies the reply's result code and message
 * onto the request.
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
UserMessageEditResponse : Response {
	public
	UserMessageEditResponse(Reader __reader) {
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
		// All keys go to the base parser, because this reply defines no fields.
		switch(__key) {
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
public class
UserMessageEditRequest : Request {
	public int type;
	public string msg;
	/// <summary>
	/// In this parameterless form, type 0 and a null msg are what SetupField will send.
	/// </summary>
	private
	UserMessageEditRequest() {
		this.Setting();
	}
	private
	UserMessageEditRequest(int type, string msg) {
		// Both values are set before Setting runs, so Manager.Add receives a complete request.
		this.type = type;
		this.msg = msg;
		this.Setting();
	}
	
	private void
	Setting() {
		var r = this;
		r.Url = "UserMessageEdit.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static UserMessageEditRequest
	Create() {
		return new UserMessageEditRequest();
	}
	public static UserMessageEditRequest
	Create(int type, string msg) {
		return new UserMessageEditRequest(type, msg);
	}
	protected override void
	SetupField(Connection __hc) {
		// For example, type 3 with msg "hi" sends the fields type="3" and msg="hi".
		__hc.AddField("type", type.ToString());
		__hc.AddField("msg", msg);
	}

	protected override Response
	Parse(string __text) {
		Reader reader = new Reader(__text);
		UserMessageEditResponse res = new UserMessageEditResponse(reader);
		// The result code and message are taken from the parsed reply.
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
