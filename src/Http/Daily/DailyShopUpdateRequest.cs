/*
 * Sends a DailyShopUpdate.do request with no fields and parses the reply into a
 * DailyShopUpdateResponse. Create runs Setting, which sets the endpoint, server, user agent,
 * account encryption key and a 5-second timeout and registers the instance with Manager.Add, so
 * each Create call registers a new request.
 */
namespace Peltevex.Http
{
namespace Daily
{
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DailyShopUpdateRequest : TALVORA.Http.Request
	{


		private DailyShopUpdateRequest()
		{
			Setting();
		}

		private void Setting()
		{
			this.Url = "DailyShopUpdate.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add( this );
		}


		public static DailyShopUpdateRequest Create()
		{
			return new DailyShopUpdateRequest();
		}


		protected override void SetupField( Connection __hc)
		{
		}


		protected override TALVORA.Http.Response Parse( string __text)
		{
			TALVORA.Common.Json.Reader __json = new TALVORA.Common.Json.Reader( __text);
			DailyShopUpdateResponse __res = new DailyShopUpdateResponse( __json);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}
}
