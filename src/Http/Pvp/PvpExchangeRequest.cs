/*
 * Builds a GET request to PvpExchange.do with no fields and parses the reply into a
 * PvpExchangeResponse, copying its result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp
{

	public class PvpExchangeRequest : Request
	{
		private PvpExchangeRequest()
		{
			this.Setting();
		}
		
		private void Setting()
		{
			Url = "PvpExchange.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}
		
		public static PvpExchangeRequest Create()
		{
			return new PvpExchangeRequest();
		}
		
		protected override void SetupField(Connection __hc)
		{
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			PvpExchangeResponse __res = new PvpExchangeResponse(__reader);
			// ResCode and ErrMsg are set from the parsed reply before it is returned, so they hold
			// whatever the base parser read.
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}

	}
	
}
