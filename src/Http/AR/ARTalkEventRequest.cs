/*
 * Requests ARTalkEvent.do by GET with a single lang field. It uses the default encryption key and
 * a 15.0 timeout, three times the 5.0 of the other AR requests. Parse builds an
 * ARTalkEventResponse and copies its res_code and msg onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.AR
{
	//
	// 会話イベントリクエストクラス
	//
	public class ARTalkEventRequest : Request
	{
		// リクエストデータ用のメンバを宣言
		public int lang;
		


		//---- Public Function ----------------------------------
		//--- Construction & Destruction ---
		private ARTalkEventRequest()
		{
			Setting();
		}

		private ARTalkEventRequest( int lang)
		{
							// lang is stored before Setting registers the request with Manager.
							this.lang = lang;
						
			Setting();
		}

		private void Setting()
		{
			Url = "ARTalkEvent.do";
			Server = Manager.ServerRoot[ "sim" ];
			UserAgent = Manager.UserAgent[ "sim" ];
			EncryptKey = Manager.DefaultEncryptKey;
			TimeoutTime = 15.0f;
			IsPostMethod = false;
			Manager.Add( this );
		}

		//--- Static Function ---
		public static ARTalkEventRequest Create()
		{
			// This overload leaves lang at 0, so SetupField sends "0".
			return new ARTalkEventRequest();
		}

		public static ARTalkEventRequest Create( int lang)
		{
			return new ARTalkEventRequest( lang);
		}


		//---- Protected Function -------------------------------
		protected override void SetupField( Connection __hc )
		{
						// lang is sent as its decimal string, so 2 becomes "2".
						__hc.AddField( "lang" , lang.ToString());
					}

		protected override Response Parse( string __text )
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader( __text );
			ARTalkEventResponse res = new ARTalkEventResponse( reader );

			ResCode = res.res_code;
			ErrMsg = res.msg;

			return res;
		}
	}
}
