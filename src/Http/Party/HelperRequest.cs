/*
 * Builds a Helper.do request for one quest id and parses the reply into a HelperResponse, copying
 * its result code and message onto the request. Setting runs after the id is stored and ends with
 * Manager.Add, so every setting is assigned before the request is handed over.
 */
using TALVORA;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Party
{
	public class HelperRequest : TALVORA.Http.Request
	{
		public int		quest_id;

		private HelperRequest() { Setting(); }
		private HelperRequest( int quest_id ) { this.quest_id = quest_id; Setting(); }

		private void Setting()
		{
			Url = "Helper.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 5.0F;
			IsPostMethod = false;
			Manager.Add(this);
		}

		public static HelperRequest Create() { return new HelperRequest(); }
		public static HelperRequest Create( int quest_id ) { return new HelperRequest(quest_id); }

		protected override void SetupField(Connection __hc)
		{
			// Create() without arguments leaves quest_id at 0, which is sent as "0".
			__hc.AddField("quest_id", quest_id.ToString());
		}

		protected override Response Parse(string __text)
		{
			Reader reader = new Reader(__text);
			HelperResponse response = new HelperResponse(reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}

	}
}
