/*
 * Parses one message object, with a numeric type, a title and a body text, by reading keys from
 * the Reader until the closing brace.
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
SCMessage {
	public int type;
	public string title;
	public string msg;
	/// <summary>
	/// Leaves type at 0 and both strings null.
	/// </summary>
	public
	SCMessage() {}
	public
	SCMessage(Reader __reader) {
		if(__reader == null) return;

		while(true) {
			Token token = __reader.GetToken();
			// Skipping ObjectBegin lets this start after the opening brace has already been read,
			// as the msgs array loop in UserInfoResponse does.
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
		case "type": type = __reader.GetToken().Int; break;
		case "title": title = __reader.GetToken().String; break;
		case "msg": msg = __reader.GetToken().String; break;
		// The value of an unknown key is skipped so the reader stays aligned on the next key.
		// Subclasses can override this method to add keys.
		default: __reader.SkipValue(); break;
		}
	}
}
}
