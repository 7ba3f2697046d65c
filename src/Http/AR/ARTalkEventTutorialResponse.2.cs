/*
 * Builds the talk-event tutorial response from a JSON reader. The constructor skips the object's
 * opening token, stops at its closing token, and passes every other token's string as a key to
 * __parseResponse. That method hands every key to the base class, so this type adds no fields of
 * its own.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.AR
{
	//
	// 会話イベントチュートリアルのレスポンスデータクラス
	//
	public class ARTalkEventTutorialResponse : TALVORA.Http.Response
	{

		// Http通信の結果から作成
		public ARTalkEventTutorialResponse( Reader __reader )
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
				// 親に渡す
				default :
					base.__parseResponse( __key ,__reader );
					break;
			}
		}
	}
}
