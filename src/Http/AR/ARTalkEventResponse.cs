/*
 * Parses the ARTalkEvent reply into an array of SCBD entries and sends every other key to the base
 * parser.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.AR
{
	//
	// 会話イベントのレスポンスデータクラス
	//
	public class ARTalkEventResponse : TALVORA.Http.Response
	{
		// レスポンスデータ用のメンバを宣言
		public SCBD[] data;
			

		// Http通信の結果から作成
		public ARTalkEventResponse( Reader __reader )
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
				case "data" :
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
						// Each element is read by its first token: a JSON null adds a null entry,
						// anything else goes to SCBD's constructor, which continues from the
						// reader after that first token.
						List<SCBD > tmp = new List<SCBD >();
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
							if(token.type == Token.Type.Null)
							{
								tmp.Add(null);
							}
							else
							{
								tmp.Add(new SCBD( __reader ));
							}
						}
						// For [null, {...}] data gets two entries, the first null; an empty array
						// yields a zero-length data, and a non-array value leaves data null.
						data = tmp.ToArray();
					}
					break;
				// 親に渡す
				default :
					base.__parseResponse( __key ,__reader );
					break;
			}
		}
	}
}
