/*
 * Requests ARTalkEventTutorial.do by GET with lang and suffix fields, using the default encryption
 * key. Parse builds an ARTalkEventTutorialResponse and copies its res_code and msg onto the
 * request. The private constructors are reached through the Create overloads, and each registers
 * the request with Manager.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.AR
{
	//
	// 会話イベントチュートリアルリクエストクラス
	//
	public class ARTalkEventTutorialRequest : Request
	{
		// リクエストデータ用のメンバを宣言
		public int lang;
		public int suffix;
		


		//---- Public Function ----------------------------------
		//--- Construction & Destruction ---
		private ARTalkEventTutorialRequest()
		{
			Setting();
		}

		private ARTalkEventTutorialRequest( int lang,int suffix)
		{
							// Both values are stored before Setting, which ends by registering the
							// request with Manager.
							this.lang = lang;
							this.suffix = suffix;
						
			Setting();
		}

		private void Setting()
		{
			Url = "ARTalkEventTutorial.do";
			Server = Manager.ServerRoot[ "sim" ];
			UserAgent = Manager.UserAgent[ "sim" ];
			EncryptKey = Manager.DefaultEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			Manager.Add( this );
		}

		//--- Static Function ---
		public static ARTalkEventTutorialRequest Create()
		{
			// With this overload lang and suffix stay 0 and are sent as "0".
			return new ARTalkEventTutorialRequest();
		}

		public static ARTalkEventTutorialRequest Create( int lang,int suffix)
		{
			return new ARTalkEventTutorialRequest( lang,suffix);
		}


		//---- Protected Function -------------------------------
		protected override void SetupField( Connection __hc )
		{
						// Each int is sent as its decimal text, so suffix 3 becomes "3".
						__hc.AddField( "lang" , lang.ToString());
						__hc.AddField( "suffix" , suffix.ToString());
					}

		protected override Response Parse( string __text )
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader( __text );
			ARTalkEventTutorialResponse res = new ARTalkEventTutorialResponse( reader );

			ResCode = res.res_code;
			ErrMsg = res.msg;

			return res;
		}
	}
}
