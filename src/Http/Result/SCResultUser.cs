/*
 * Reads one player's result block from JSON: the user record, a list of SCDevilSimple entries, a
 * helper, the is_friend flag, and the devil_id and devil_level int arrays. The constructor loop
 * passes each key to __parseResponse. Nested objects are built by handing the same reader to their
 * constructors, so a single reader is advanced through every level of the tree. Unknown keys go to
 * SkipValue, and keys absent from the JSON leave their fields null or false.
 */
using UnityEngine;
using System;
using Peltevex.Http.User;
using Peltevex.Http.Devil;
using System.Collections.Generic;

namespace Peltevex.Http.Result
{
public class SCResultUser
{
	public SCResultUser(){
	}
	
	public SCResultUser( TALVORA.Common.Json.Reader __reader ){
		// With a null reader every field keeps its default: null, or false for is_friend.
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
		/// ユーザー情報
		/// </summary>
		/// [type=Peltevex.Http.User.SCUser]
							case "user": this.user = new Peltevex.Http.User.SCUser(__reader); break;
									/// <summary>
		/// 悪魔一覧
		/// </summary>
		/// [type=Peltevex.Http.Devil.SCDevilSimple[]]
							case "devils":
				// devils stays null unless the value starts with ArrayBegin, so a JSON null leaves
				// it null while [] gives an empty array.
				TALVORA.Common.Json.Token devils_token = __reader.GetToken();
				if(devils_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(devils_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(devils_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Devil.SCDevilSimple> devilslist = new List<Peltevex.Http.Devil.SCDevilSimple>();
					for(;;) {
						// Each element token is read here before the element is built. A JSON null
						// becomes a null entry, and for an object the ObjectBegin has already been
						// consumed when SCDevilSimple receives the reader.
						devils_token = __reader.GetToken();
						if(devils_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(devils_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(devils_token.type == TALVORA.Common.Json.Token.Type.Null) {devilslist.Add( null );continue;}
						devilslist.Add( new Peltevex.Http.Devil.SCDevilSimple(__reader) );
					};
				// An Invalid token mid-array ends the loop, but the elements read so far are still
				// stored.
				this.devils = devilslist.ToArray();
				}
				break;
			 
									/// <summary>
		/// ヘルパー悪魔情報 (User.NULLIFY_FLG_FRIENDの場合はnull、サポートIDや野良一覧/NPCサポートの場合は必ず存在する、helpテーブルのIDが0もしくはNULLの場合はnull)
		/// </summary>
		/// [type=Peltevex.Http.Devil.SCDevilSimple]
							case "helper": this.helper = new Peltevex.Http.Devil.SCDevilSimple(__reader); break;
									/// <summary>
		/// フレンドゲージが溜まるかどうか (野良一覧/NPCヘルパーの場合は常時false)
		/// </summary>
		/// [type=bool]
							case "is_friend": this.is_friend = __reader.GetToken().Bool; break;
									/// <summary>
		/// 悪魔テーブル ID配列
		/// </summary>
		/// [type=int[]]
							case "devil_id":
				TALVORA.Common.Json.Token devil_id_token = __reader.GetToken();
				if(devil_id_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(devil_id_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(devil_id_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<int> devil_idlist = new List<int>();
					for(;;) {
						devil_id_token = __reader.GetToken();
						if(devil_id_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(devil_id_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						// Each element is read with Int, e.g. [5, 9] gives devil_id {5, 9}.
						devil_idlist.Add( devil_id_token.Int );
					};
				this.devil_id = devil_idlist.ToArray();
				}
				break;
			 
									/// <summary>
		/// 悪魔のMax Level配列
		/// </summary>
		/// [type=int[]]
							case "devil_level":
				TALVORA.Common.Json.Token devil_level_token = __reader.GetToken();
				if(devil_level_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(devil_level_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(devil_level_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<int> devil_levellist = new List<int>();
					for(;;) {
						devil_level_token = __reader.GetToken();
						if(devil_level_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(devil_level_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						devil_levellist.Add( devil_level_token.Int );
					};
				// devil_level follows the same rules as devil_id. The two arrays are filled
				// independently, and nothing here checks that their lengths match.
				this.devil_level = devil_levellist.ToArray();
				}
				break;
			 
						default:
			__reader.SkipValue();
			break;
		}
	}	

		
	public Peltevex.Http.User.SCUser	user;	// ユーザー情報
	public Peltevex.Http.Devil.SCDevilSimple[]	devils;	// 悪魔一覧
	public Peltevex.Http.Devil.SCDevilSimple	helper;	// ヘルパー悪魔情報 (User.NULLIFY_FLG_FRIENDの場合はnull、サポートIDや野良一覧/NPCサポートの場合は必ず存在する、helpテーブルのIDが0もしくはNULLの場合はnull)
	public bool	is_friend;	// フレンドゲージが溜まるかどうか (野良一覧/NPCヘルパーの場合は常時false)
	public int[]	devil_id;	// 悪魔テーブル ID配列
	public int[]	devil_level;	// 悪魔のMax Level配列
}
	
	
}
