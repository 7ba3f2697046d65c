/*
 * Holds a magatama's rarity, series and part read from a JSON object; any other key goes to the
 * SCData base class.
 */
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;


namespace Peltevex.Http.Magatama {
//----------------------------------------
// マガタマ図鑑クラス.
//----------------------------------------
public class SCBD : SCData {
//■格納変数欄
// マガタマのレアリティ
public int rarity;
// シナリオ
public int series;
// 部位
public int part;

//------------------------------
// コンストラクタ.
//------------------------------
public SCBD() {
}

/// <summary>
/// With a null reader the three fields stay 0, the same as with the parameterless constructor.
/// </summary>
public SCBD(TALVORA.Common.Json.Reader __reader) {
	if (__reader == null) {
		return;
	}

	// The loop leaves the reader just past the object's closing brace. A leading opening brace is
	// skipped, whether or not the caller has already read it.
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
	case "rarity":
		this.rarity = __reader.GetToken().Int;
		break;
	case "series":
		this.series = __reader.GetToken().Int;
		break;
	case "part":
		this.part = __reader.GetToken().Int;
		break;
	default:
		base.__parseResponse(__key, __reader);
		break;
	}
}

} // class
} // namespace
