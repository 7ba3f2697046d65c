/*
 * Builds a PartyLeaderSet.do request carrying one summoner number and parses the reply into a
 * PartyLeaderSetResponse. The private constructors store the field, then Setting fills in the
 * endpoint, server, user agent, encryption key and a 5.0F timeout and calls Manager.Add. Parse
 * copies res_code and msg into ResCode and ErrMsg.
 */
using TALVORA;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Party
{
	public class PartyLeaderSetRequest : TALVORA.Http.Request
	{
		public int		summoner;

		private PartyLeaderSetRequest() { Setting(); }
		private PartyLeaderSetRequest( int summoner ) { this.summoner = summoner; Setting(); }

		private void Setting()
		{
			Url = "PartyLeaderSet.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 5.0F;
			IsPostMethod = false;
			Manager.Add(this);
		}

		public static PartyLeaderSetRequest Create() { return new PartyLeaderSetRequest(); }
		public static PartyLeaderSetRequest Create( int summoner ) { return new PartyLeaderSetRequest(summoner); }

		protected override void SetupField(Connection __hc)
		{
			// Create() without arguments leaves summoner at 0, and it goes out as "0".
			__hc.AddField("summoner", summoner.ToString());
		}

		protected override Response Parse(string __text)
		{
			Reader reader = new Reader(__text);
			PartyLeaderSetResponse response = new PartyLeaderSetResponse(reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}

	}
}
