/*
 * Parses the social reward reply, building reward with SCPrize and resource with SCResource from
 * the reader positioned at each key's value, and passing other keys to the base parser.
 */
using TALVORA.Common.Json;
using Peltevex.Http.Prize;
using Peltevex.Http.User;

namespace Peltevex.Http.Activity
{
	//
	// アクティビティソーシャルリワード送信レスポンスデータクラス
	//
	public class ActivitySocialRewardSendResponse : TALVORA.Http.Response
	{
		// レスポンスデータ用のメンバを宣言
		public SCPrize reward;
		public SCResource resource;
			

		// Http通信の結果から作成
		public ActivitySocialRewardSendResponse( Reader __reader )
		{
			if( __reader == null )
			{
				return ;
			}

			// Runs until the first ObjectEnd; a missing reward or resource key leaves that field
			// null.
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
				case "reward" :
					reward = new SCPrize( __reader );
					break;
				case "resource" :
					resource = new SCResource( __reader );
					break;
				// 親に渡す
				default :
					base.__parseResponse( __key ,__reader );
					break;
			}
		}
	}
}
