/*
 * Parses a JSON object into account_id, uuid, transfer_id and a year/month/day triple. The
 * constructor walks the key tokens, and __parseResponse reads the single value that follows each
 * key. Keys it does not know go to the base Response parser.
 */
using UnityEngine;
using TALVORA.Common.Json;

//===============================================================================
namespace Peltevex.Http.Facebook
{
//===============================================================================

public class AccountTransferFacebookResponse : TALVORA.Http.Response
{
	public string account_id;	// アカウントID
	public string uuid;	// ユニークID
	public string transfer_id;	// 引き継ぎID
	public int year;	// 登録年
	public int month;	// 登録月
	public int day;	// 登録日
	/// <summary>
	/// Gets the response.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public AccountTransferFacebookResponse(TALVORA.Common.Json.Reader __reader)
	{
		// With a null reader every string stays null and every int stays 0.
		if (__reader == null) { return; }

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
		    // Each case reads exactly one value token, which leaves the reader on the next key. A
		    // key missing from the reply leaves its field null or 0.
		    case "account_id":
			this.account_id = __reader.GetToken().String;
			break;

		    case "uuid":
			this.uuid = __reader.GetToken().String;
			break;

		    case "transfer_id":
			this.transfer_id = __reader.GetToken().String;
			break;

		    case "year":
			this.year = __reader.GetToken().Int;
			break;

		    case "month":
			this.month = __reader.GetToken().Int;
			break;

		    case "day":
			this.day = __reader.GetToken().Int;
			break;

		    // Anything not listed above, including the common result fields, is left to the base
		    // Response parser.
		    default:
			base.__parseResponse(__key, __reader);
			break;
		}
	}


	// end of AccountTransferFacebookResponse
}


//===============================================================================
}
//===============================================================================
