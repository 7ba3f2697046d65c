/*
 * Parses the reply of the Facebook registration call. The class declares no fields of its own, so
 * the switch below has only a default branch and every key is handed to the base Response parser.
 */
using UnityEngine;
using TALVORA.Common.Json;

//===============================================================================
namespace Peltevex.Http.Facebook
{
//===============================================================================

public class AccountTransferFacebookRegistResponse : TALVORA.Http.Response
{
	/// <summary>
	/// Gets the response.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public AccountTransferFacebookRegistResponse(TALVORA.Common.Json.Reader __reader)
	{
		// A null reader yields a response whose fields keep their defaults.
		if (__reader == null) { return; }

		// Reads tokens until the closing brace: an opening brace is skipped, and any other token
		// is taken as a key whose value __parseResponse must consume before the next pass.
		for (;;)
		{
			var __token = __reader.GetToken();
			if (__token.type == Token.Type.ObjectBegin) { continue; }
			if (__token.type == Token.Type.ObjectEnd) { break; }
			__parseResponse( __token.GetString(), __reader);
		}
	}

	protected override void __parseResponse(string __key, Reader __reader)
	{
		switch (__key)
		{
		    default:
			base.__parseResponse(__key, __reader);
			break;
		}
	}


	// end of AccountTransferFacebookRegistResponse
}


//===============================================================================
}
//===============================================================================
