/*
 * Reads the reply to a magatama sale from a JSON token reader, keeping the price value and leaving
 * other keys to the base response class.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Magatama {

//----------------------------------------
// レスポンスクラス.
//----------------------------------------
public class MagatamaSellResponse : TALVORA.Http.Response {
//■格納変数欄
// Int マガツヒ総数
public int price;

//------------------------------
// コンストラクタ.
//------------------------------
public MagatamaSellResponse(TALVORA.Common.Json.Reader __reader) {
	if (__reader == null) {
		return;
	}

	// Tokens other than object braces are keys. __parseResponse consumes each whole value, so the
	// next token read here is again a key or the closing brace.
	while(true) {
		Token t = __reader.GetToken();
		if (t.type == Token.Type.ObjectBegin) {
		} else if (t.type == Token.Type.ObjectEnd) {
			break;
		} else {
			this.__parseResponse(t.GetString(), __reader);
		}
	}
}

//----------------------------
// レスポンスのパース.
//----------------------------
protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
	switch (__key) {
	//■データパース
	case "price":
		this.price = __reader.GetToken().Int;
		break;
	default:
		base.__parseResponse(__key, __reader);
		break;
	}
}

} // class
} // namespace
