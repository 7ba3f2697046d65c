/*
 * Sends event_id and is_place as fields to ARReward.do by GET with the account encryption key.
 * Parse builds an ARRewardResponse and copies its res_code and msg onto the request. Instances
 * come only from the Create overloads, and each constructor registers the request with Manager
 * through Setting.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.AR
{
	//
	// 条件達成済み報酬受取リクエストクラス
	//
	public class ARRewardRequest : Request
	{
		// リクエストデータ用のメンバを宣言
		public int event_id;
		public int is_place;
		


		//---- Public Function ----------------------------------
		//--- Construction & Destruction ---
		private ARRewardRequest()
		{
			Setting();
		}

		private ARRewardRequest( int event_id,int is_place)
		{
							// Both fields are set before Setting, so they are already in place
							// when the request reaches Manager.Add.
							this.event_id = event_id;
							this.is_place = is_place;
						
			Setting();
		}

		private void Setting()
		{
			Url = "ARReward.do";
			Server = Manager.ServerRoot[ "sim" ];
			UserAgent = Manager.UserAgent[ "sim" ];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			Manager.Add( this );
		}

		//--- Static Function ---
		public static ARRewardRequest Create()
		{
			// This overload leaves both fields at 0, so SetupField sends "0" for each.
			return new ARRewardRequest();
		}

		public static ARRewardRequest Create( int event_id,int is_place)
		{
			return new ARRewardRequest( event_id,is_place);
		}


		//---- Protected Function -------------------------------
		protected override void SetupField( Connection __hc )
		{
						// Values go out as decimal strings, so event_id 12 becomes "12".
						__hc.AddField( "event_id" , event_id.ToString());
						__hc.AddField( "is_place" , is_place.ToString());
					}

		protected override Response Parse( string __text )
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader( __text );
			ARRewardResponse res = new ARRewardResponse( reader );

			ResCode = res.res_code;
			ErrMsg = res.msg;

			return res;
		}
	}
}
