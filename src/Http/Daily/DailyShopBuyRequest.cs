/*
 * Sends a DailyShopBuy.do request carrying one uniq value and turns the reply into a
 * DailyShopBuyResponse. Either Create overload runs Setting, which fills in the endpoint, server,
 * user agent, account encryption key and a 5-second timeout and then passes the instance to
 * Manager.Add. SetupField adds uniq as a field, and Parse copies the reply's code and message back
 * onto the request.
 */
namespace Peltevex.Http
{
namespace Daily
{
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DailyShopBuyRequest : TALVORA.Http.Request
	{
		public int uniq;


		private DailyShopBuyRequest()
		{
			Setting();
		}
		private DailyShopBuyRequest( int uniq)
		{
			this.uniq = uniq;

			this.Setting();
		}

		private void Setting()
		{
			this.Url = "DailyShopBuy.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add( this );
		}


		public static DailyShopBuyRequest Create()
		{
			return new DailyShopBuyRequest();
		}
		public static DailyShopBuyRequest Create( int uniq)
		{
			return new DailyShopBuyRequest( uniq);
		}


		protected override void SetupField( Connection __hc)
		{
			__hc.AddField( "uniq", uniq.ToString());

		}


		protected override TALVORA.Http.Response Parse( string __text)
		{
			TALVORA.Common.Json.Reader __json = new TALVORA.Common.Json.Reader( __text);
			DailyShopBuyResponse __res = new DailyShopBuyResponse( __json);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}
}
