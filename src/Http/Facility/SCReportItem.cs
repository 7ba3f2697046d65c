/*
 * Holds one report line, a name and a count, read from a JSON object. Unknown keys have their
 * values skipped.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Facility
{

public class SCReportItem 
{
	public string name; // 名前
	public int num; // 数
	public SCReportItem()
	{
	}
	/// <summary>
	/// CApiResponse object.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public SCReportItem(TALVORA.Common.Json.Reader __reader)
	{
		// With a null reader name stays null and num stays 0.
		if (__reader == null) { return; }

		for (;;)
		{
			var __token = __reader.GetToken();
			if (__token.type == Token.Type.ObjectBegin) { continue; }
			if (__token.type == Token.Type.ObjectEnd) { break; }
			__parseResponse( __token.GetString(), __reader);
		}
	}

	protected virtual void __parseResponse(string __key, Reader __reader)
	{
		switch (__key)
		{
		    case "name":
			this.name = __reader.GetToken().String;
			break;

		    case "num":
			this.num = __reader.GetToken().Int;
			break;

		    default:
			__reader.SkipValue();
			break;
		}
	}

}


}// Http
