/*
 * Builds a PartySet.do request naming a summoner, party, position, devil and is_set value, and
 * parses the reply into a PartySetResponse. The private constructor copies all five values before
 * Setting runs, so Manager.Add is reached with the fields in place. SetupField sends them as text
 * in the order summoner, party, pos, devil, is_set.
 */
using TALVORA;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Party
{
	public class PartySetRequest : TALVORA.Http.Request
	{
		public int		summoner;
		public int		party;
		public int		pos;
		public long		devil;
		/// <summary>
		/// is_set is an int, not a bool, so it is sent as a number: 1 becomes "1", not the "True"
		/// that bool.ToString would give.
		/// </summary>
		public int		is_set;

		private PartySetRequest() { Setting(); }
		private PartySetRequest( int summoner, int party, int pos, long devil, int is_set ) { this.summoner = summoner; this.party = party; this.pos = pos; this.devil = devil; this.is_set = is_set; Setting(); }

		private void Setting()
		{
			Url = "PartySet.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 5.0F;
			IsPostMethod = false;
			Manager.Add(this);
		}

		public static PartySetRequest Create() { return new PartySetRequest(); }
		public static PartySetRequest Create( int summoner, int party, int pos, long devil, int is_set ) { return new PartySetRequest(summoner, party, pos, devil, is_set); }

		protected override void SetupField(Connection __hc)
		{
			__hc.AddField("summoner", summoner.ToString());
			__hc.AddField("party", party.ToString());
			__hc.AddField("pos", pos.ToString());
			// devil is a long and is written with long.ToString, which keeps its full width.
			__hc.AddField("devil", devil.ToString());
			__hc.AddField("is_set", is_set.ToString());
		}

		protected override Response Parse(string __text)
		{
			Reader reader = new Reader(__text);
			PartySetResponse response = new PartySetResponse(reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}

	}
}
