/*
 * Defines the tutorial user-creation call. The request carries a name and a gender, sent as text
 * fields, and the reply gives the name and id of a tutorial quest. Create(name, gender) stores
 * both values before the shared Setting step registers the request with Manager. Parse reads the
 * reply into a TutorialUserCreateResponse and copies its result code and message onto the request.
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
/// tutorial_quest_name stays null and tutorial_quest_id stays 0 when their keys are absent.
/// </summary>
public class
TutorialUserCreateResponse : Response {
	public string tutorial_quest_name;
	public int tutorial_quest_id;
	public
	TutorialUserCreateResponse(Reader __reader) {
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
		// The name is read as a single string token, and the id as a single Int token.
		case "tutorial_quest_name": tutorial_quest_name = __reader.GetToken().String; break;
		case "tutorial_quest_id": tutorial_quest_id = __reader.GetToken().Int; break;
		default: base.__parseResponse(__key, __reader); break;
		}

	}
}
public class
TutorialUserCreateRequest : Request {
	public string name;
	public int gender;
	/// <summary>
	/// This form leaves name null and gender 0, and SetupField later sends exactly those values.
	/// </summary>
	private
	TutorialUserCreateRequest() {
		this.Setting();
	}
	private
	TutorialUserCreateRequest(string name, int gender) {
		// Both values are stored before Setting runs, so the request is already filled in when
		// Manager.Add receives it.
		this.name = name;
		this.gender = gender;
		this.Setting();
	}
	
	private void
	Setting() {
		var r = this;
		r.Url = "TutorialUserCreate.do";
		r.Server = Manager.ServerRoot["sim"];
		r.UserAgent = Manager.UserAgent["sim"];
		r.EncryptKey = Manager.AccountEncryptKey;
		r.TimeoutTime = 5.0f;
		r.IsPostMethod = false;
	
		Manager.Add(r);
	}
	
	public static TutorialUserCreateRequest
	Create() {
		return new TutorialUserCreateRequest();
	}
	public static TutorialUserCreateRequest
	Create(string name, int gender) {
		return new TutorialUserCreateRequest(name, gender);
	}
	/// <summary>
	/// Sends the two stored values as named text fields.
	/// </summary>
	protected override void
	SetupField(Connection __hc) {
		__hc.AddField("name", name);
		// gender is sent as its decimal text; for example, 2 becomes "2".
		__hc.AddField("gender", gender.ToString());
	}

	protected override Response
	Parse(string __text) {
		Reader reader = new Reader(__text);
		TutorialUserCreateResponse res = new TutorialUserCreateResponse(reader);
		ResCode = res.res_code;
		ErrMsg = res.msg;
		return res;
	}
}
}
