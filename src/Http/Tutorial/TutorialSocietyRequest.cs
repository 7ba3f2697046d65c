/*
 * Defines the tutorial society call, which sends no fields and reads back two flags. Create builds
 * the request with fixed settings and hands it to Manager. Parse turns the reply text into a
 * TutorialSocietyResponse and copies its res_code and msg onto the request.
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
namespace Peltevex.Http.Tutorial {
/// <summary>
/// Both flags stay false when their keys are missing from the reply.
/// </summary>
public class
TutorialSocietyResponse : Response {
	public bool is_clear_mission;
	public bool is_rankup;
	public
	TutorialSocietyResponse(Reader __reader) {
		if(__reader == null) return;

		// Reads keys until the closing brace. ObjectBegin is skipped, so reading can start before
		// or after the opening brace.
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
		// Each flag is one token read through Bool. Any other key goes to the base parser.
		case "is_clear_mission": is_clear_mission = __reader.GetToken().Bool; break;
		case "is_rankup": is_rankup = __reader.GetToken().Bool; break;
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
public class
TutorialSocietyRequest : Request {
	private
	TutorialSocietyRequest() {
		this.Setting();
	}
	
	/// <summary>
	/// Sets the same fixed endpoint values as the other calls. The request is registered only after
	/// all of them are set.
	/// </summary>
	private void
	Setting() {
		var r = this;
		r.Url = "TutorialSociety.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static TutorialSocietyRequest
	Create() {
		return new TutorialSocietyRequest();
	}
	/// <summary>
	/// No fields are sent for this call.
	/// </summary>
	protected override void
	SetupField(Connection __hc) {
	}

	protected override Response
	Parse(string __text) {
		Reader reader = new Reader(__text);
		TutorialSocietyResponse res = new TutorialSocietyResponse(reader);
		// Result code and message come from the base Response fields of the parsed reply.
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
