/*
 * Builds the SpecialDungeon.do request with no query fields. The private constructor runs Setting,
 * which sets the endpoint, server, user agent, key, a timeout of 5 and the GET method, then
 * registers the request with TALVORA.Http.Manager.Add. Parse turns the reply into a
 * SpecialDungeonResponse and copies its res_code and msg.
 */
using TALVORA.Http;

namespace Peltevex.Http.SpecialDungeon
{
    public class SpecialDungeonRequest : Request
    {
		private SpecialDungeonRequest()
		{
			this.Setting();
		}

		private void Setting()
		{
			this.Url = "SpecialDungeon.do";
			this.Server = Manager.ServerRoot["sim"];
			this.UserAgent = Manager.UserAgent["sim"];
			this.EncryptKey = Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static SpecialDungeonRequest Create()
		{
			return new SpecialDungeonRequest();
		}

		protected override void SetupField(Connection __hc)
		{
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			SpecialDungeonResponse SpecialDungeonResponse = new SpecialDungeonResponse(__reader);
			this.ResCode = SpecialDungeonResponse.res_code;
			this.ErrMsg = SpecialDungeonResponse.msg;
			return SpecialDungeonResponse;
		}
	}
}
