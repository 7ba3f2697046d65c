/*
 * Sends a dbg/DbgLogin.do request carrying account, device, locale and bundle details and parses
 * the reply into a DbgLoginResponse. Create runs the matching constructor, which stores the nine
 * values before calling Setting. Setting fills in the endpoint, server, user agent, an empty
 * encryption key and a 5-second timeout and registers the request with Manager.Add. SetupField
 * later sends each stored value as a named field, converting lang and platform with ToString, and
 * Parse copies the reply's code and message onto the request.
 */
namespace Peltevex.Http
{
namespace Dbg
{
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgLoginRequest : TALVORA.Http.Request
	{
		public string account;
		public string uuid;
		public string secure_id;
		public string check_code;
		public int lang;
		public int platform;
		public string country;
		public string asset_bundle_version;
		public string bundle_id;


		private DbgLoginRequest()
		{
			Setting();
		}
		private DbgLoginRequest( string account, string uuid, string secure_id, string check_code, int lang, int platform, string country, string asset_bundle_version, string bundle_id)
		{
			this.account = account;
			this.uuid = uuid;
			this.secure_id = secure_id;
			this.check_code = check_code;
			this.lang = lang;
			this.platform = platform;
			this.country = country;
			this.asset_bundle_version = asset_bundle_version;
			this.bundle_id = bundle_id;

			this.Setting();
		}

		private void Setting()
		{
			this.Url = "dbg/DbgLogin.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			// Uses string.Empty rather than Manager.AccountEncryptKey, which the daily and
			// tutorial-skip requests use.
			this.EncryptKey = string.Empty;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add( this );
		}


		public static DbgLoginRequest Create()
		{
			return new DbgLoginRequest();
		}
		public static DbgLoginRequest Create( string account, string uuid, string secure_id, string check_code, int lang, int platform, string country, string asset_bundle_version, string bundle_id)
		{
			return new DbgLoginRequest( account, uuid, secure_id, check_code, lang, platform, country, asset_bundle_version, bundle_id);
		}


		protected override void SetupField( Connection __hc)
		{
			// With the parameterless Create the string fields are still null, so these calls pass
			// null values to AddField.
			__hc.AddField( "account", account);
			__hc.AddField( "uuid", uuid);
			__hc.AddField( "secure_id", secure_id);
			__hc.AddField( "check_code", check_code);
			__hc.AddField( "lang", lang.ToString());
			__hc.AddField( "platform", platform.ToString());
			__hc.AddField( "country", country);
			__hc.AddField( "asset_bundle_version", asset_bundle_version);
			__hc.AddField( "bundle_id", bundle_id);

		}


		protected override TALVORA.Http.Response Parse( string __text)
		{
			TALVORA.Common.Json.Reader __json = new TALVORA.Common.Json.Reader( __text);
			DbgLoginResponse __res = new DbgLoginResponse( __json);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}
}
