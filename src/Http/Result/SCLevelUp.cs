/*
 * Reads one level change from JSON: id as a long, level and the two experience values as ints, and
 * exp_next as an int array. The constructor loop passes each key to __parseResponse, which reads
 * that key's value from the same reader and sends unknown keys to SkipValue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Peltevex.Http.Result
{
public class SCLevelUp
{
	public SCLevelUp(){
	}
	
	public SCLevelUp( TALVORA.Common.Json.Reader __reader ){
		if( __reader == null ) return;
		for(;;) {
			TALVORA.Common.Json.Token token = __reader.GetToken();
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)continue;
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)break;
			__parseResponse(token.GetString(), __reader);
		}
	}

	
	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
		switch (__key) {
		
									/// <summary>
		/// 悪魔テーブル ID
		/// </summary>
		/// [type=long]
							case "id": this.id = __reader.GetToken().Long; break;
									/// <summary>
		/// レベル
		/// </summary>
		/// [type=int]
							case "level": this.level = __reader.GetToken().Int; break;
									/// <summary>
		/// 経験値(前のレベル)
		/// </summary>
		/// [type=int]
							case "exp_pre": this.exp_pre = __reader.GetToken().Int; break;
									/// <summary>
		/// 経験値(新レベル)
		/// </summary>
		/// [type=int]
							case "exp_new": this.exp_new = __reader.GetToken().Int; break;
									/// <summary>
		/// 次のレベルアップまで (レベルアップ経験値-ユーザー現在経験値)
		/// </summary>
		/// [type=int[]]
							case "exp_next":
				// The first value token decides the outcome. ArrayEnd or Invalid exits the case,
				// and any type other than ArrayBegin, such as Null, also leaves exp_next null.
				TALVORA.Common.Json.Token exp_next_token = __reader.GetToken();
				if(exp_next_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(exp_next_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(exp_next_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<int> exp_nextlist = new List<int>();
					for(;;) {
						exp_next_token = __reader.GetToken();
						if(exp_next_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(exp_next_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						exp_nextlist.Add( exp_next_token.Int );
					};
				// For example, [120, 300] stores {120, 300} and [] stores an empty array; if an
				// Invalid token appears mid-array, the values read so far are kept.
				this.exp_next = exp_nextlist.ToArray();
				}
				break;
			 
						default:
			__reader.SkipValue();
			break;
		}
	}	

		
	public long	id;	// 悪魔テーブル ID
	public int	level;	// レベル
	public int	exp_pre;	// 経験値(前のレベル)
	public int	exp_new;	// 経験値(新レベル)
	public int[]	exp_next;	// 次のレベルアップまで (レベルアップ経験値-ユーザー現在経験値)
}
	
	
}
