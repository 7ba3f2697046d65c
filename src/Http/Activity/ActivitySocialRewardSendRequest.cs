/*
 * Sends tgt and uniq by GET to ActivitySocialRewardSend.do with the account encryption key.
 * Instances come from the Create overloads, and each constructor registers the request with
 * Manager through Setting. Parse builds an ActivitySocialRewardSendResponse and copies its
 * res_code and msg onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Activity
{
	//
	// アクティビティソーシャルリワード送信要求クラス
	//
	public class ActivitySocialRewardSendRequest : Request
	{
		// リクエストデータ用のメンバを宣言
		public int tgt;
		/// <summary>
		/// uniq is a long, so values beyond int range such as 5000000000 are carried and sent in
		/// full.
		/// </summary>
		public long uniq;
		


		//---- Public Function ----------------------------------
		//--- Construction & Destruction ---
		private ActivitySocialRewardSendRequest()
		{
			Setting();
		}

		private ActivitySocialRewardSendRequest( int tgt,long uniq)
		{
							// Both values are stored before Setting hands the request to Manager.
							this.tgt = tgt;
							this.uniq = uniq;
						
			Setting();
		}

		private void Setting()
		{
			Url = "ActivitySocialRewardSend.do";
			Server = Manager.ServerRoot[ "sim" ];
			UserAgent = Manager.UserAgent[ "sim" ];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			Manager.Add( this );
		}

		//--- Static Function ---
		public static ActivitySocialRewardSendRequest Create()
		{
			// This overload leaves tgt and uniq at 0, which SetupField sends as "0".
			return new ActivitySocialRewardSendRequest();
		}

		public static ActivitySocialRewardSendRequest Create( int tgt,long uniq)
		{
			return new ActivitySocialRewardSendRequest( tgt,uniq);
		}


		//---- Protected Function -------------------------------
		protected override void SetupField( Connection __hc )
		{
						__hc.AddField( "tgt" , tgt.ToString());
						__hc.AddField( "uniq" , uniq.ToString());
					}

		protected override Response Parse( string __text )
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader( __text );
			ActivitySocialRewardSendResponse res = new ActivitySocialRewardSendResponse( reader );

			ResCode = res.res_code;
			ErrMsg = res.msg;

			return res;
		}
	}
}
