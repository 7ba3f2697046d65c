/*
 * Builds the SpecialDungeonList.do request, carrying one int type as a query field. Either Create
 * overload calls a private constructor that runs Setting and registers the request with
 * TALVORA.Http.Manager.Add. Parse reads the reply into a SpecialDungeonListResponse.
 */
using TALVORA.Http;

namespace Peltevex.Http.SpecialDungeon
{
    public class SpecialDungeonListRequest : Request
    {
		public int type;

		private SpecialDungeonListRequest()
		{
			this.Setting();
		}

		private SpecialDungeonListRequest(int type)
		{
			// Stored before Setting runs, so the value is already in place when the request is
			// registered.
			this.type = type;
			this.Setting();
		}

		private void Setting()
		{
			this.Url = "SpecialDungeonList.do";
			this.Server = Manager.ServerRoot["sim"];
			this.UserAgent = Manager.UserAgent["sim"];
			this.EncryptKey = Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static SpecialDungeonListRequest Create()
		{
			return new SpecialDungeonListRequest();
		}

		public static SpecialDungeonListRequest Create(int type)
		{
			return new SpecialDungeonListRequest(type);
		}

		protected override void SetupField(Connection __hc)
		{
			// The parameterless Create leaves type at 0, which is sent as "0".
			__hc.AddField("type", this.type.ToString());
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			SpecialDungeonListResponse SpecialDungeonListResponse = new SpecialDungeonListResponse(__reader);
			this.ResCode = SpecialDungeonListResponse.res_code;
			this.ErrMsg = SpecialDungeonListResponse.msg;
			return SpecialDungeonListResponse;
		}
    }
}
