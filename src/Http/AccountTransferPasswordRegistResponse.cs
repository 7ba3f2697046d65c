/*
 * Parses the password-registration reply, which defines no fields of its own: the constructor
 * walks the top-level object and every key goes to the base parser.
 */
using TALVORA.Common.Json;
using TALVORA.Http;


namespace Peltevex.Http
{
	//
	// 引継ぎ用パスワード設定レスポンスデータクラス
	//
	public class AccountTransferPasswordRegistResponse : TALVORA.Http.Response
	{

		// Http通信の結果から作成
		public AccountTransferPasswordRegistResponse( Reader __reader )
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
			// The switch has only a default case, so each key and its value are handled by the
			// base class.
			switch( __key ){
				// 親に渡す
				default :
					base.__parseResponse( __key ,__reader );
					break;
			}
		}
	}
}
