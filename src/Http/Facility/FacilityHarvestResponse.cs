/*
 * Parses the harvest reply. The "usr" and "fac" values are built by SCUser and SCFacility
 * constructors that read from the same reader, and every other key goes to the base Response
 * parser.
 */
using UnityEngine;
using TALVORA.Common.Json;

//===============================================================================
namespace Peltevex.Http.Facility
{
//===============================================================================

public class FacilityHarvestResponse : TALVORA.Http.Response
{
	public Peltevex.Http.User.SCUser usr;	// ユーザー情報
	public SCFacility fac;	// 施設情報

	/// <summary>
	/// Gets the response.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public FacilityHarvestResponse(TALVORA.Common.Json.Reader __reader)
	{
		// A null reader leaves usr and fac null.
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
			// The nested constructor consumes the whole object from the shared reader, so the loop
			// above resumes at the next key.
			this.usr = new Peltevex.Http.User.SCUser(__reader);
			break;

		    case "fac":
			this.fac = new SCFacility(__reader);
			break;

		    default:
			// Unlisted keys, such as the result code, are handed to the base class.
			base.__parseResponse(__key, __reader);
			break;
		}
	}


	// end of FacilityHarvestResponse
}


//===============================================================================
}
//===============================================================================
