/*
 * Reads the ARReward reply, handing the prize value to SCPrizeText and any other key to the base
 * parser.
 */
using TALVORA.Common.Json;
using Peltevex.Http.Prize;

namespace Peltevex.Http.AR
{
	//
	// 条件達成済み報酬受取レスポンスデータクラス
	//
	public class ARRewardResponse : TALVORA.Http.Response
	{
		// レスポンスデータ用のメンバを宣言
		public SCPrizeText prize;
			

		// Http通信の結果から作成
		public ARRewardResponse( Reader __reader )
		{
			if( __reader == null )
			{
				return ;
			}

			// Opening braces are skipped and the first closing brace ends parsing; every other
			// token is taken as a key.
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
				case "prize" :
					prize = new SCPrizeText( __reader );
					break;
				// 親に渡す
				default :
					base.__parseResponse( __key ,__reader );
					break;
			}
		}
	}
}
