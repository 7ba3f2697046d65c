/*
 * Extends SCMagatama with an item_index read from JSON. The constructor walks the object, and its
 * loop calls this override, which keeps item_index and passes every other key to SCMagatama's
 * parser.
 */
using UnityEngine;
using System;

namespace Peltevex.Http.Result
{
public class SCItemMagatama : Peltevex.Http.Magatama.SCMagatama
{
	public SCItemMagatama(){
	}
	
	public SCItemMagatama( TALVORA.Common.Json.Reader __reader ){
		if( __reader == null ) return;
		for(;;) {
			TALVORA.Common.Json.Token token = __reader.GetToken();
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)continue;
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)break;
			__parseResponse(token.GetString(), __reader);
		}
	}

	
	protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
		switch (__key) {
		
									/// <summary>
		/// 入手場所
		/// </summary>
		/// [type=int]
							case "item_index": this.item_index = __reader.GetToken().Int; break;
						// Unmatched keys, including SCMagatama's own, go to the base parser.
						default:
			base.__parseResponse(__key, __reader);
			break;
		}
	}	

		
	public int	item_index;	// 入手場所
}
	
	
}
