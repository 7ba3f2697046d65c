/*
 * Sends the parameterless LearnPointGet.do request. The factory's constructor runs Setting, which
 * fills in the endpoint, server, user agent and account key and passes the request to
 * TALVORA.Http.Manager.Add; Parse reads the reply into a LearnPointGetResponse.
 */
namespace Peltevex.Http.Learn
{
	public class LearnPointGetRequest : TALVORA.Http.Request
	{
		private LearnPointGetRequest( )
		{
			Setting();
		}

		private void Setting()
		{
			Url = "LearnPointGet.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			// This timeout is 10f, twice the 5f used by the other requests in this document.
			TimeoutTime = 10f;
			IsPostMethod = false;

			TALVORA.Http.Manager.Add( this );
		}

		public static LearnPointGetRequest Create( )
		{
			return new LearnPointGetRequest();
		}

		/// <summary>
		/// The request has no parameters, so no form fields are added.
		/// </summary>
		protected override void SetupField( TALVORA.Http.Connection __hc )
		{
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			LearnPointGetResponse response = new LearnPointGetResponse(__reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}
	}
}
