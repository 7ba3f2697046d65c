/*
 * Holds one item tag read from a JSON object. The constructor walks the keys, and __parseResponse
 * stores item_index, id and text, while any other key is handed to SkipValue.
 */
using UnityEngine;
using System;

namespace Peltevex.Http.Result
{
public class SCItemTag
{
	public SCItemTag(){
	}
	
	public SCItemTag( TALVORA.Common.Json.Reader __reader ){
		// With a null reader the fields keep 0, 0 and null.
		if( __reader == null ) return;
		for(;;) {
			TALVORA.Common.Json.Token token = __reader.GetToken();
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)continue;
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)break;
			__parseResponse(token.GetString(), __reader);
		}
	}

	
	/// <summary>
	/// This method is virtual, so a subclass override receives every key the constructor reads.
	/// </summary>
	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
		switch (__key) {
		
									/// <summary>
		/// 入手場所
		/// </summary>
		/// [type=int]
							case "item_index": this.item_index = __reader.GetToken().Int; break;
									/// <summary>
		/// ID
		/// </summary>
		/// [type=int]
							case "id": this.id = __reader.GetToken().Int; break;
									/// <summary>
		/// 詳細
		/// </summary>
		/// [type=string]
							case "text": this.text = __reader.GetToken().String; break;
						default:
			__reader.SkipValue();
			break;
		}
	}	

		
	public int	item_index;	// 入手場所
	public int	id;	// ID
	public string	text;	// 詳細
}
	
	
}
