/*
 * Builds a GET request to PvpDefensePartySet.do that sends one summoner id and a list of devil
 * ids, and parses the reply into a PvpDefensePartySetResponse whose result code and message are
 * copied onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp
{

	public class PvpDefensePartySetRequest : Request
	{
		public long summoner = 0;
		public long[] devil = null;

		private PvpDefensePartySetRequest()
		{
			this.Setting();
		}

		private PvpDefensePartySetRequest(long summoner, long[] devil)
		{
			this.summoner = summoner;
			this.devil = devil;
			this.Setting();
		}
		
		private void Setting()
		{
			Url = "PvpDefensePartySet.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}
		
		public static PvpDefensePartySetRequest Create()
		{
			return new PvpDefensePartySetRequest();
		}

		public static PvpDefensePartySetRequest Create(long summoner, long[] devil)
		{
			return new PvpDefensePartySetRequest(summoner, devil);
		}
		
		protected override void SetupField(Connection __hc)
		{
			__hc.AddField("summoner", summoner.ToString());
			// Each devil id becomes its own "devil" field in array order, so { 5, 9 } adds two
			// devil fields, "5" then "9". A null or empty array adds no devil field, while
			// summoner is sent every time.
			if (devil != null)
			{
				for (int i = 0; i < devil.Length; ++i)
				{
					__hc.AddField("devil", devil[i].ToString());
				}
			}
		}

		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			PvpDefensePartySetResponse __res = new PvpDefensePartySetResponse(__reader);
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}

	}
	
}
