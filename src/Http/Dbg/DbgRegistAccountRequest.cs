/*
 * Sends a dbg/DbgRegistAccount.do request with a debug account name, platform, country, language
 * and bundle id, and parses the reply into a DbgRegistAccountResponse. The five-argument Create
 * stores the values before Setting runs. Setting sets the endpoint, server, user agent, an empty
 * encryption key and a 5-second timeout, then registers the instance with Manager.Add.
 */
namespace Peltevex.Http
{
namespace Dbg
{
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgRegistAccountRequest : TALVORA.Http.Request
	{
		public string dbg_account;
		public int platform;
		public string country;
		public int lang;
		public string bundle_id;


		private DbgRegistAccountRequest()
		{
			Setting();
		}
		private DbgRegistAccountRequest( string dbg_account, int platform, string country, int lang, string bundle_id)
		{
			this.dbg_account = dbg_account;
			this.platform = platform;
			this.country = country;
			this.lang = lang;
			this.bundle_id = bundle_id;

			this.Setting();
		}

		private void Setting()
		{
			this.Url = "dbg/DbgRegistAccount.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = string.Empty;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add( this );
		}


		public static DbgRegistAccountRequest Create()
		{
			return new DbgRegistAccountRequest();
		}
		public static DbgRegistAccountRequest Create( string dbg_account, int platform, string country, int lang, string bundle_id)
		{
			return new DbgRegistAccountRequest( dbg_account, platform, country, lang, bundle_id);
		}


		protected override void SetupField( Connection __hc)
		{
			// Fields are added in this order, with platform and lang turned into decimal strings
			// by ToString; for example, lang 2 is sent as "2".
			__hc.AddField( "dbg_account", dbg_account);
			__hc.AddField( "platform", platform.ToString());
			__hc.AddField( "country", country);
			__hc.AddField( "lang", lang.ToString());
			__hc.AddField( "bundle_id", bundle_id);

		}


		protected override TALVORA.Http.Response Parse( string __text)
		{
			TALVORA.Common.Json.Reader __json = new TALVORA.Common.Json.Reader( __text);
			DbgRegistAccountResponse __res = new DbgRegistAccountResponse( __json);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}
}
