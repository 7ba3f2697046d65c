/*
 * Builds the IngameTutorialCheck.do request, which sends one igt_id field. Both Create overloads
 * go through a private constructor that runs Setting, which sets the endpoint, server, user agent,
 * key, timeout and GET method and registers the request with TALVORA.Http.Manager.Add. Parse reads
 * the reply into an IngameTutorialCheckResponse and copies its res_code and msg.
 */
using TALVORA.Http;

namespace Peltevex.Http.Tutorial
{
    public class IngameTutorialCheckRequest : Request
    {
		public int igt_id;

		private IngameTutorialCheckRequest()
		{
			this.Setting();
		}

		private IngameTutorialCheckRequest(int igt_id)
		{
			// Assigned before Setting runs, so igt_id already holds its value when the request is
			// registered.
			this.igt_id = igt_id;
			this.Setting();
		}

		private void Setting()
		{
			this.Url = "IngameTutorialCheck.do";
			this.Server = Manager.ServerRoot["sim"];
			this.UserAgent = Manager.UserAgent["sim"];
			this.EncryptKey = Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static IngameTutorialCheckRequest Create()
		{
			return new IngameTutorialCheckRequest();
		}

		public static IngameTutorialCheckRequest Create(int igt_id)
		{
			return new IngameTutorialCheckRequest(igt_id);
		}

		protected override void SetupField(Connection __hc)
		{
			// The parameterless Create leaves igt_id at 0, so "0" is sent.
			__hc.AddField("igt_id", this.igt_id.ToString());
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			IngameTutorialCheckResponse IngameTutorialCheckResponse = new IngameTutorialCheckResponse(__reader);
			this.ResCode = IngameTutorialCheckResponse.res_code;
			this.ErrMsg = IngameTutorialCheckResponse.msg;
			return IngameTutorialCheckResponse;
		}
    }
}
