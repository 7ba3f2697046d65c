/*
 * Parses the level-up reply into updated user data ("usr") and facility data ("fac"). Both are
 * read by nested constructors sharing this reader, and every other key goes to the base Response
 * parser.
 */
using UnityEngine;
using TALVORA.Common.Json;

//===============================================================================
namespace Peltevex.Http.Facility
{
//===============================================================================

public class FacilityLevelUpResponse : TALVORA.Http.Response
{
	public Peltevex.Http.User.SCUser usr;	// ユーザー情報
	public SCFacility fac;	// 施設情報

	/// <summary>
	/// Gets the response.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public FacilityLevelUpResponse(TALVORA.Common.Json.Reader __reader)
	{
		// Without a reader both fields stay null.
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
		    case "usr":
			this.usr = new Peltevex.Http.User.SCUser(__reader);
			break;

		    case "fac":
			// SCFacility reads its object through to the closing brace, keeping this parser
			// aligned on the next key.
			this.fac = new SCFacility(__reader);
			break;

		    default:
			// Unknown keys fall through to the base class.
			base.__parseResponse(__key, __reader);
			break;
		}
	}


	// end of FacilityLevelUpResponse
}


//===============================================================================
}
//===============================================================================
