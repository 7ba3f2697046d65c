/*
 * Reads the RegistAccount reply from a JSON reader. The constructor walks the top-level object key
 * by key and hands each key to __parseResponse. That method stores account_id, uuid and
 * transfer_id as strings and passes every other key to the base Response.
 */
using UnityEngine;
using System;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http
{
public class RegistAccountResponse : TALVORA.Http.Response
{
	
	public RegistAccountResponse( TALVORA.Common.Json.Reader __reader ){
		// A null reader leaves all three string fields null.
		if( __reader == null ) return;
		for(;;) {
			TALVORA.Common.Json.Token token = __reader.GetToken();
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)continue;
			// The loop stops only at ObjectEnd, and every other token is read as a key;
			// __parseResponse must consume that key's value so the next token is again a key.
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)break;
			__parseResponse(token.GetString(), __reader);
		}
	}

	
	protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
		switch (__key) {
		
									/// <summary>
		/// アカウントID
		/// </summary>
		/// [type=string]
							case "account_id": this.account_id = __reader.GetToken().String; break;
									/// <summary>
		/// 引き継ぎシリアルID
		/// </summary>
		/// [type=string]
							case "uuid": this.uuid = __reader.GetToken().String; break;
									/// <summary>
		/// 引き継ぎパスワード
		/// </summary>
		/// [type=string]
							case "transfer_id": this.transfer_id = __reader.GetToken().String; break;
						default:
			base.__parseResponse(__key, __reader);
			break;
		}
	}	

		
	public string	account_id;	// アカウントID
	public string	uuid;	// 引き継ぎシリアルID
	public string	transfer_id;	// 引き継ぎパスワード
}
	
	
}
