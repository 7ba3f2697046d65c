/*
 * Holds one upgrade effect text read from a JSON object's "detail" key. Any other key is skipped
 * so the reader stays aligned.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Facility
{

public class SCEffect 
{
	public string detail; // 効果内容
	public SCEffect()
	{
	}
	/// <summary>
	/// CApiResponse object.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public SCEffect(TALVORA.Common.Json.Reader __reader)
	{
		// A null reader leaves detail null.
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
		    case "detail":
			this.detail = __reader.GetToken().String;
			break;

		    default:
			__reader.SkipValue();
			break;
		}
	}

}


}// Http
