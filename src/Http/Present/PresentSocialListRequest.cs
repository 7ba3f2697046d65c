/*
 * Builds a GET request to PresentSocialList.do that sends no fields, and turns the JSON reply into
 * a PresentSocialListResponse whose result code and message are copied onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Present
{

	public class PresentSocialListRequest : Request
	{
		private PresentSocialListRequest()
		{
			this.Setting();
		}
		
		private void Setting()
		{
			Url = "PresentSocialList.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			// Registration happens inside the constructor, so each Create call hands the new
			// request to Manager.
			TALVORA.Http.Manager.Add(this);
		}
		
		public static PresentSocialListRequest Create()
		{
			return new PresentSocialListRequest();
		}
		
		protected override void SetupField(Connection __hc)
		{
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			PresentSocialListResponse __res = new PresentSocialListResponse(__reader);
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}

	}
	
}
