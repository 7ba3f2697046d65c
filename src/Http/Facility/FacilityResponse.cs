/*
 * Parses the facility reply: a tutorial block, a lock flag, facility and character arrays, user
 * resources, words, shortcut data, a report and a flag. The constructor walks the keys, and
 * __parseResponse reads each value, handing nested objects to their own constructors on the same
 * reader. Both arrays use one pattern in which the first token after the key decides whether an
 * array is built. Keys not listed here go to the base Response parser.
 */
using System;
using System.Collections.Generic;

using TALVORA.Common.Json;

namespace Peltevex.Http.Facility
{

public class FacilityResponse : TALVORA.Http.Response
{
	public Peltevex.Http.Tutorial.SCInGameTutorial igt; // 施設でのチュートリアル情報
	public bool is_lock_upgrade; // 施設レベル上げロック状況
	public SCFacility[] facs; // 施設一覧
	public SCChara[] charas; // キャラ情報
	public Peltevex.Http.User.SCResource resource; // ユーザー保有報酬
	public SCWords words; // ハウジング登場時メッセージ
	public Peltevex.Http.Home.SCShortCut short_cut; // ハウジング右下ショートカット情報
	public SCReport report; // 資源生産消費レポート
	public bool is_scr; // ハウスリース1周年リリース
	/// <summary>
	/// Gets the response.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public FacilityResponse(TALVORA.Common.Json.Reader __reader)
	{
		// A null reader leaves every field at its default.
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
		    case "igt":
			this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
			break;

		    case "is_lock_upgrade":
			this.is_lock_upgrade = __reader.GetToken().Bool;
			break;

		    case "facs":
			// The first token decides the shape. ArrayEnd or None leaves facs null. ArrayBegin
			// starts element parsing. Any other token, such as a JSON null, is consumed and also
			// leaves facs null.
			var __token_facs = __reader.GetToken();
			if (__token_facs.type == Token.Type.ArrayEnd) { break; }
			
			if (__token_facs.type == Token.Type.None) { break; }
        	if (__token_facs.type == Token.Type.ArrayBegin) {
	            var ___facsList = new List<SCFacility>();
	            // A Null element adds a null entry. Any other element token hands the reader to
	            // SCFacility, which reads the rest of that object. For example, [{"level":2},null]
	            // yields a two-entry array whose second entry is null.
	            for (;;)
	            {
	                __token_facs = __reader.GetToken();
	                if (__token_facs.type == Token.Type.ArrayEnd) {
	                    break;
	                } else if (__token_facs.type == Token.Type.None) {
	                    break;
	                } else if (__token_facs.type == Token.Type.Null) {
	                    ___facsList.Add(null);
	                } else {
	                    ___facsList.Add(new SCFacility(__reader));	/// get as typename object}
	                }
	            }
	
	            // An empty array [] produces a zero-length array, not null.
	            this.facs = ___facsList.ToArray();
			}
			break;

		    case "charas":
			// The same shape rules as facs apply, building SCChara entries.
			var __token_charas = __reader.GetToken();
			if (__token_charas.type == Token.Type.ArrayEnd) { break; }
			
			if (__token_charas.type == Token.Type.None) { break; }
        	if (__token_charas.type == Token.Type.ArrayBegin) {
	            var ___charasList = new List<SCChara>();
	            for (;;)
	            {
	                __token_charas = __reader.GetToken();
	                if (__token_charas.type == Token.Type.ArrayEnd) {
	                    break;
	                } else if (__token_charas.type == Token.Type.None) {
	                    break;
	                } else if (__token_charas.type == Token.Type.Null) {
	                    ___charasList.Add(null);
	                } else {
	                    ___charasList.Add(new SCChara(__reader));	/// get as typename object}
	                }
	            }
	
	            this.charas = ___charasList.ToArray();
			}
			break;

		    case "resource":
			this.resource = new Peltevex.Http.User.SCResource(__reader);
			break;

		    case "words":
			this.words = new SCWords(__reader);
			break;

		    case "short_cut":
			this.short_cut = new Peltevex.Http.Home.SCShortCut(__reader);
			break;

		    case "report":
			this.report = new SCReport(__reader);
			break;

		    case "is_scr":
			this.is_scr = __reader.GetToken().Bool;
			break;

		    // Any other key is passed to the base Response parser.
		    default:
			base.__parseResponse(__key, __reader);
			break;
		}
	}



// end of FacilityResponse
}


}// Http
