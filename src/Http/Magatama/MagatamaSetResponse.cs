/*
 * Reads the reply to setting a magatama from a JSON token reader: the devil after the change and
 * the magatama list. The constructor walks the top-level object and passes each key to
 * __parseResponse, which reads that key's value or leaves unknown keys to the base response class.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;


namespace Peltevex.Http.Magatama {
//----------------------------------------
// レスポンスクラス.
//----------------------------------------
public class MagatamaSetResponse : TALVORA.Http.Response {
//■格納変数欄
// SCDevil 着脱後の魔神データ
public Peltevex.Http.Devil.SCDevil result_devil;
// SCMagatama[] 着脱可能なマガタマ
public SCMagatama[] mgtms;

//------------------------------
// コンストラクタ.
//------------------------------
public MagatamaSetResponse(TALVORA.Common.Json.Reader __reader) {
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
	case "mgtms": {
		Token t = __reader.GetToken();
			// 最初のトークンがnullチェック
			if ( t.type == Token.Type.ArrayEnd )
			break;
	
		if ( t.type == Token.Type.INVALID)
			break;
	
		// A JSON null or any other first token leaves mgtms null. Null items become null entries,
		// and an INVALID token ends the loop but keeps the items read so far.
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
				// The item's first token has already been read by the loop, so the SCMagatama
				// constructor picks up the reader after that token.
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
