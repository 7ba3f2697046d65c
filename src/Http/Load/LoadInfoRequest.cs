/*
 * Sends one LoadInfo.do request carrying a single lang value. The factory's constructor stores
 * lang and runs Setting, which fills in the endpoint, server, user agent and timeout and passes
 * the request to TALVORA.Http.Manager.Add; Parse reads the reply into a LoadInfoResponse.
 */
namespace Peltevex.Http.Load
{
	public class LoadInfoRequest : TALVORA.Http.Request
	{
		public int lang;

		private LoadInfoRequest( )
		{
			Setting();
		}

		private LoadInfoRequest( int lang )
		{
			this.lang = lang;
			Setting();
		}

		private void Setting()
		{
			Url = "LoadInfo.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			// Unlike the Learn requests, this sets EncryptKey to string.Empty rather than to the
			// account key.
			EncryptKey = string.Empty;
			TimeoutTime = 5f;
			IsPostMethod = false;

			TALVORA.Http.Manager.Add( this );
		}

		public static LoadInfoRequest Create( )
		{
			return new LoadInfoRequest();
		}

		public static LoadInfoRequest Create( int lang )
		{
			return new LoadInfoRequest( lang );
		}

		protected override void SetupField( TALVORA.Http.Connection __hc )
		{
			// When built with the parameterless Create, lang is sent as "0".
			__hc.AddField("lang", lang.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			LoadInfoResponse response = new LoadInfoResponse(__reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}
	}
}
