/*
 * Builds the request for SocietyRankupExec.do. The private constructor runs Setting, which fills
 * in the endpoint, server, user agent, key, timeout and GET method, then passes the request to
 * TALVORA.Http.Manager.Add. No query fields are sent, and Parse turns the reply text into a
 * SocietyRankupExecResponse.
 */
using TALVORA.Http;

namespace Peltevex.Http.Society
{
    public class SocietyRankupExecRequest : Request
    {
		private SocietyRankupExecRequest()
		{
			this.Setting();
		}

		private void Setting()
		{
			this.Url = "SocietyRankupExec.do";
			this.Server = Manager.ServerRoot["sim"];
			this.UserAgent = Manager.UserAgent["sim"];
			this.EncryptKey = Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static SocietyRankupExecRequest Create()
		{
			return new SocietyRankupExecRequest();
		}

		protected override void SetupField(Connection __hc)
		{
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			SocietyRankupExecResponse SocietyRankupExecResponse = new SocietyRankupExecResponse(__reader);
			this.ResCode = SocietyRankupExecResponse.res_code;
			this.ErrMsg = SocietyRankupExecResponse.msg;
			return SocietyRankupExecResponse;
		}
    }
}
