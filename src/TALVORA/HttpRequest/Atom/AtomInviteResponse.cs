/*
 * Reads a flat JSON object token by token. It skips the opening brace, stops at the closing brace
 * and routes each key to __parseResponse. That method stores invite_url and passes any other key
 * to the base response.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Atom
{
	//! @brief ATOMアプリ誘致招待コード発行処理レスポンス [/atom/AtomInvite.do]
	public class AtomInviteResponse : TALVORA.Http.Response
	{
		public string invite_url;
		public AtomInviteResponse(TALVORA.Common.Json.Reader __reader)
		{ 
			#region 簡易パース
			// A null reader leaves every field at its default, so invite_url stays null.
			if(__reader == null)
			{
				return;
			}

			while(true)
			{
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)/* '{' */
				{
					continue;
				}
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)/* '}' */
				{
					break;
				}
				string key = token.GetString();
				__parseResponse(key, __reader);
			}
			#endregion
		}
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) 
		{
			switch (__key)
			{
				case "invite_url":
					invite_url = __reader.GetToken().String;
					break;
				default:
					base.__parseResponse(__key, __reader);
				break;
			}
		}
	}
}
