/*
 * Sends a dbg/DbgTutorialSkip.do request with one integer skip value and parses the reply into a
 * DbgTutorialSkipResponse. Unlike the other debug requests here, Setting uses
 * Manager.AccountEncryptKey rather than an empty key. It also sets the endpoint, server, user
 * agent and a 5-second timeout and registers the request with Manager.Add.
 */
namespace Peltevex.Http
{
namespace Dbg
{
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgTutorialSkipRequest : TALVORA.Http.Request
	{
		public int skip;


		private DbgTutorialSkipRequest()
		{
			Setting();
		}
		private DbgTutorialSkipRequest( int skip)
		{
			this.skip = skip;

			this.Setting();
		}

		private void Setting()
		{
			this.Url = "dbg/DbgTutorialSkip.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add( this );
		}


		public static DbgTutorialSkipRequest Create()
		{
			return new DbgTutorialSkipRequest();
		}
		public static DbgTutorialSkipRequest Create( int skip)
		{
			return new DbgTutorialSkipRequest( skip);
		}


		protected override void SetupField( Connection __hc)
		{
			// skip is sent as its decimal text, which is "0" when the request is created without
			// arguments.
			__hc.AddField( "skip", skip.ToString());

		}


		protected override TALVORA.Http.Response Parse( string __text)
		{
			TALVORA.Common.Json.Reader __json = new TALVORA.Common.Json.Reader( __text);
			DbgTutorialSkipResponse __res = new DbgTutorialSkipResponse( __json);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}
}
