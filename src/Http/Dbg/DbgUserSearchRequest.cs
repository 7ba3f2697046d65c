/*
 * Sends a dbg/DbgUserSearch.do request with an account_id string and an integer type and parses
 * the reply into a DbgUserSearchResponse. Setting sets the endpoint, server, user agent, an empty
 * encryption key and a 5-second timeout, and it registers the request with Manager.Add during
 * construction.
 */
namespace Peltevex.Http
{
namespace Dbg
{
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgUserSearchRequest : TALVORA.Http.Request
	{
		public string account_id;
		public int type;


		private DbgUserSearchRequest()
		{
			Setting();
		}
		private DbgUserSearchRequest( string account_id, int type)
		{
			this.account_id = account_id;
			this.type = type;

			this.Setting();
		}

		private void Setting()
		{
			this.Url = "dbg/DbgUserSearch.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = string.Empty;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add( this );
		}


		public static DbgUserSearchRequest Create()
		{
			return new DbgUserSearchRequest();
		}
		public static DbgUserSearchRequest Create( string account_id, int type)
		{
			return new DbgUserSearchRequest( account_id, type);
		}


		protected override void SetupField( Connection __hc)
		{
			// account_id goes out as given, and is null if the parameterless Create was used; type
			// is converted with ToString.
			__hc.AddField( "account_id", account_id);
			__hc.AddField( "type", type.ToString());

		}


		protected override TALVORA.Http.Response Parse( string __text)
		{
			TALVORA.Common.Json.Reader __json = new TALVORA.Common.Json.Reader( __text);
			DbgUserSearchResponse __res = new DbgUserSearchResponse( __json);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}
}
