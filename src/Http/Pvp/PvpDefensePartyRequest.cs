/*
 * Builds a GET request to PvpDefenseParty.do with no fields and parses the reply into a
 * PvpDefensePartyResponse, copying its result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp
{

	public class PvpDefensePartyRequest : Request
	{
		private PvpDefensePartyRequest()
		{
			this.Setting();
		}
		
		private void Setting()
		{
			Url = "PvpDefenseParty.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			// This request waits 10.0 before timing out, twice the 5.0 that the other requests
			// here set.
			TimeoutTime = 10.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}
		
		public static PvpDefensePartyRequest Create()
		{
			return new PvpDefensePartyRequest();
		}
		
		protected override void SetupField(Connection __hc)
		{
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			PvpDefensePartyResponse __res = new PvpDefensePartyResponse(__reader);
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}

	}
	
}
