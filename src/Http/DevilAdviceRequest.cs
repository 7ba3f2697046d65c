/*
 * Sends a DevilAdvice.do request carrying a 64-bit uniq and parses the reply into a
 * DevilAdviceResponse. Setting sets the endpoint, server, user agent, account encryption key and a
 * 5-second timeout, then registers the request with Manager.Add.
 */
namespace Peltevex.Http
{
namespace Devil
{
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DevilAdviceRequest : TALVORA.Http.Request
	{
		public long uniq;


		private DevilAdviceRequest()
		{
			Setting();
		}
		private DevilAdviceRequest( long uniq)
		{
			this.uniq = uniq;

			this.Setting();
		}

		private void Setting()
		{
			this.Url = "DevilAdvice.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add( this );
		}


		public static DevilAdviceRequest Create()
		{
			return new DevilAdviceRequest();
		}
		public static DevilAdviceRequest Create( long uniq)
		{
			return new DevilAdviceRequest( uniq);
		}


		protected override void SetupField( Connection __hc)
		{
			// uniq is a long here, unlike the int uniq of DailyShopBuyRequest, and is sent as its
			// decimal text, so 12345678901 goes out as "12345678901".
			__hc.AddField( "uniq", uniq.ToString());

		}


		protected override TALVORA.Http.Response Parse( string __text)
		{
			TALVORA.Common.Json.Reader __json = new TALVORA.Common.Json.Reader( __text);
			DevilAdviceResponse __res = new DevilAdviceResponse( __json);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}
}
