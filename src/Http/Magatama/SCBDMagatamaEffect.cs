/*
 * Holds an effect's type and name read from a JSON object, using its own key loop with no base
 * class behind it.
 */
using TALVORA.Common.Json;


namespace Peltevex.Http.Magatama {
//----------------------------------------
// マガタマに付いている効果の図鑑データ.
//----------------------------------------
public class SCBDMagatamaEffect {
//■格納変数欄
// エフェクト種別
public int type;
// エフェクト名
public string name;

//------------------------------
// コンストラクタ.
//------------------------------
public SCBDMagatamaEffect() {
}

public SCBDMagatamaEffect(TALVORA.Common.Json.Reader __reader) {
	if (__reader == null) {
		return;
	}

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
protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
	// The method is virtual so a derived class can handle more keys. Unknown keys are skipped with
	// SkipValue, which leaves the reader on the next key or on the closing brace.
	switch (__key) {
	//■データパース
	case "type":
		this.type = __reader.GetToken().Int;
		break;
	case "name":
		this.name = __reader.GetToken().String;
		break;
	default:
		__reader.SkipValue();
		break;
	}
}

} // class
} // namespace
