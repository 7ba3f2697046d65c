/*
 * Reads the ARDevilList reply into an int array ids and an igt tutorial object. The constructor
 * walks the top-level tokens, taking each token that is not a brace as a key whose value
 * __parseResponse then consumes. Any other key goes to the base response parser.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Tutorial;

namespace Peltevex.Http.AR
{
	//
	// 出会った悪魔リストのレスポンスデータクラス
	//
	public class ARDevilListResponse : TALVORA.Http.Response
	{
		// レスポンスデータ用のメンバを宣言
		public int[] ids;
		public SCInGameTutorial igt;
			

		// Http通信の結果から作成
		public ARDevilListResponse( Reader __reader )
		{
			if( __reader == null )
			{
				return ;
			}

			for( ; ; ){
				Token __token = __reader.GetToken();
				if( __token.type == Token.Type.ObjectBegin )
				{
					continue;
				}
				if( __token.type == Token.Type.ObjectEnd )
				{
					break;
				}
				__parseResponse( __token.GetString() ,__reader );
			}
		}


		// JSONオブジェクトをレスポンスデータに格納する
		protected override void __parseResponse( string __key , Reader __reader )
		{
			switch( __key )
			{
				// For [3, 7] ids becomes {3, 7}; [] gives an empty array, while a value that is
				// not an array leaves ids null.
				case "ids" :
					Token token = __reader.GetToken();
					if(token.type == Token.Type.ArrayEnd)
					{
						break;
					}
					else if(token.type == Token.Type.ObjectEnd)
					{
						break;
					}
					else if(token.type == Token.Type.ArrayBegin)
					{
						List<int> tmp = new List<int>();
						for(;;)
						{
							token = __reader.GetToken();
							if(token.type == Token.Type.ArrayEnd)
							{
								break;
							}
							else if(token.type == Token.Type.ObjectEnd)
							{
								break;
							}
							tmp.Add(token.Int);
						}
						ids = tmp.ToArray();
					}
					break;
				case "igt" :
					// The reader sits just past the key, so SCInGameTutorial's constructor reads
					// the value from there.
					igt = new SCInGameTutorial( __reader );
					break;
				// 親に渡す
				default :
					base.__parseResponse( __key ,__reader );
					break;
			}
		}
	}
}
