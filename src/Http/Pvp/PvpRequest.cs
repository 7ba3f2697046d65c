/*
 * Builds a GET request to Pvp.do with no fields, registers it with Manager on creation, and parses
 * the reply into a PvpResponse whose result code and message are copied onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp
{

	public class PvpRequest : Request
	{
		private PvpRequest()
		{
			this.Setting();
		}
		
		private void Setting()
		{
			Url = "Pvp.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}
		
		public static PvpRequest Create()
		{
			return new PvpRequest();
		}
		
		protected override void SetupField(Connection __hc)
		{
		}

		protected override Response Parse(string __text)
		{
			// The reader is built over the whole reply text and given to PvpResponse, which reads
			// the top-level object.
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			PvpResponse __res = new PvpResponse(__reader);
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}

	}
	
}
