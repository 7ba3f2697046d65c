/*
 * Reads the reply to a magatama removal from a JSON token reader: the devil after the change, a
 * makka count and the magatama list. The constructor walks the top-level object and passes each
 * key to __parseResponse, which reads that key's value or leaves unknown keys to the base response
 * class.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;


namespace Peltevex.Http.Magatama {
//----------------------------------------
// レスポンスクラス.
//----------------------------------------
public class MagatamaRemoveResponse : TALVORA.Http.Response {
//■格納変数欄
// SCDevil 着脱後の魔神データ
public Peltevex.Http.Devil.SCDevil result_devil;
// Int 魔神に残しておいたマガツヒ
public int makka;
// SCMagatama[] 着脱可能なマガタマ
public SCMagatama[] mgtms;

//------------------------------
// コンストラクタ.
//------------------------------
public MagatamaRemoveResponse(TALVORA.Common.Json.Reader __reader) {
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
protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
	switch (__key) {
	//■データパース
	case "result_devil":
		this.result_devil = new Peltevex.Http.Devil.SCDevil(__reader);
		break;
	case "makka":
		this.makka = __reader.GetToken().Int;
		break;
	case "mgtms": {
		Token t = __reader.GetToken();
			// 最初のトークンがnullチェック
			if ( t.type == Token.Type.ArrayEnd )
			break;
	
		if ( t.type == Token.Type.INVALID)
			break;
	
		// Only an opening bracket fills mgtms; a JSON null or any other first token leaves it
		// null. Null items stay as null entries, so [null, {...}] gives two elements, and an
		// INVALID token ends the loop but keeps the items read so far.
		if ( t.type == Token.Type.ArrayBegin )
		  {
		    // リストを生成して要素数分格納.
		    List<Peltevex.Http.Magatama.SCMagatama> a = new List<Peltevex.Http.Magatama.SCMagatama>();
		    while (true) {
		      t = __reader.GetToken();
				if ( t.type == Token.Type.ArrayEnd )
					break;
				if ( t.type == Token.Type.INVALID)
					break;
				if ( t.type == Token.Type.Null ) {
					a.Add(null); continue;
				}
				a.Add(new Peltevex.Http.Magatama.SCMagatama(__reader));
		    }
		    this.mgtms = a.ToArray();
		  }
		}
		break;
	default:
		base.__parseResponse(__key, __reader);
		break;
	}
}

} // class
} // namespace
