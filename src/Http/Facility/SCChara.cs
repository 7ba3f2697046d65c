/*
 * Holds one character entry read from a JSON object. It has no base parser, so an unknown key has
 * its value skipped.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Facility
{

public class SCChara 
{
	public int id; // キャラID
	public int pos_id; // 配置位置
	public string img; // 画像パス
	public string name; // キャラ名
	/// <summary>
	/// Leaves all fields at their defaults, for code that builds entries itself.
	/// </summary>
	public SCChara()
	{
	}
	/// <summary>
	/// CApiResponse object.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public SCChara(TALVORA.Common.Json.Reader __reader)
	{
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
		    case "id":
			this.id = __reader.GetToken().Int;
			break;

		    case "pos_id":
			this.pos_id = __reader.GetToken().Int;
			break;

		    case "img":
			this.img = __reader.GetToken().String;
			break;

		    case "name":
			this.name = __reader.GetToken().String;
			break;

		    default:
			// Skipping the value keeps the reader on the next key; without this, the value would
			// be read as a key.
			__reader.SkipValue();
			break;
		}
	}

}


}// Http
