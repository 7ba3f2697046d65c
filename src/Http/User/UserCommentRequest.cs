/*
 * Defines the user comment call. The request sends one msg field, and the reply adds no fields
 * beyond those the base Response handles. Create(msg) stores the text before Setting registers the
 * request with Manager. Parse copies the reply's result code and message onto the request.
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
/// <summary>
/// Every key goes to the base parser, because this reply adds none of its own.
/// </summary>
public class
UserCommentResponse : Response {
	public
	UserCommentResponse(Reader __reader) {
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
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
public class
UserCommentRequest : Request {
	public string msg;
	private
	UserCommentRequest() {
		this.Setting();
	}
	/// <summary>
	/// msg is stored before Setting, so Manager.Add receives a filled request. The parameterless
	/// Create leaves it null.
	/// </summary>
	private
	UserCommentRequest(string msg) {
		this.msg = msg;
		this.Setting();
	}
	
	private void
	Setting() {
		// Fixed endpoint settings, followed by registration with Manager.
		var r = this;
		r.Url = "UserComment.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static UserCommentRequest
	Create() {
		return new UserCommentRequest();
	}
	public static UserCommentRequest
	Create(string msg) {
		return new UserCommentRequest(msg);
	}
	protected override void
	SetupField(Connection __hc) {
		// Sends msg unchanged as the only field.
		__hc.AddField("msg", msg);
	}

	protected override Response
	Parse(string __text) {
		Reader reader = new Reader(__text);
		UserCommentResponse res = new UserCommentResponse(reader);
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
