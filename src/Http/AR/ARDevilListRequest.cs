/*
 * Builds a GET request for ARDevilList.do that sends no fields. Parse turns the JSON reply into an
 * ARDevilListResponse and copies its res_code and msg onto the request's ResCode and ErrMsg.
 * Because the constructor is private, instances come from Create, and Setting registers each one
 * with Manager as it is built.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.AR
{
	//
	// 出会った悪魔リストリクエストクラス
	//
	public class ARDevilListRequest : Request
	{
		
		private ARDevilListRequest()
		{
			Setting();
		}


		private void Setting()
		{
			Url = "ARDevilList.do";
			Server = Manager.ServerRoot[ "sim" ];
			UserAgent = Manager.UserAgent[ "sim" ];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			Manager.Add( this );
		}

		//--- Static Function ---
		public static ARDevilListRequest Create()
		{
			return new ARDevilListRequest();
		}


		//---- Protected Function -------------------------------
		protected override void SetupField( Connection __hc )
		{
					}

		protected override Response Parse( string __text )
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader( __text );
			ARDevilListResponse res = new ARDevilListResponse( reader );

			ResCode = res.res_code;
			ErrMsg = res.msg;

			return res;
		}
	}
}
