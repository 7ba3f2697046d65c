/*
 * Holds the message text and voice path shown with facility data, read from a JSON object. Other
 * keys are skipped so the shared reader stays aligned.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Facility
{

public class SCWords 
{
	public string msg; // 吹き出しメッセージ
	public string voice; // ボイスファイル名パス（拡張子なし）
	public SCWords()
	{
	}
	/// <summary>
	/// CApiResponse object.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public SCWords(TALVORA.Common.Json.Reader __reader)
	{
		// A null reader leaves both strings null.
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
		    case "msg":
			this.msg = __reader.GetToken().String;
			break;

		    case "voice":
			this.voice = __reader.GetToken().String;
			break;

		    default:
			__reader.SkipValue();
			break;
		}
	}

}


}// Http
