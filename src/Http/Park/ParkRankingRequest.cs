/*
 * Builds a request for ParkRanking.do that carries an area id and a quest id, and turns the reply
 * text into a ParkRankingResponse. A static Create call constructs it. Setting fills in the
 * endpoint, server, user agent, key and timeout, then hands the request to Manager.Add. SetupField
 * writes both ids as text fields, and Parse copies the reply's res_code and msg into ResCode and
 * ErrMsg.
 */
using TALVORA;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Park
{
	public class ParkRankingRequest : TALVORA.Http.Request
	{
		public int		area_id;
		public int		quest_id;

		private ParkRankingRequest() { Setting(); }
		private ParkRankingRequest( int area_id, int quest_id ) { this.area_id = area_id; this.quest_id = quest_id; Setting(); }

		private void Setting()
		{
			Url = "ParkRanking.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 5.0F;
			IsPostMethod = false;
			Manager.Add(this);
		}

		/// <summary>
		/// The constructors are private, so these are the only way in. The empty form leaves both
		/// ids at 0, and SetupField then sends them as "0".
		/// </summary>
		public static ParkRankingRequest Create() { return new ParkRankingRequest(); }
		public static ParkRankingRequest Create( int area_id, int quest_id ) { return new ParkRankingRequest(area_id, quest_id); }

		protected override void SetupField(Connection __hc)
		{
			__hc.AddField("area_id", area_id.ToString());
			__hc.AddField("quest_id", quest_id.ToString());
		}

		protected override Response Parse(string __text)
		{
			Reader reader = new Reader(__text);
			ParkRankingResponse response = new ParkRankingResponse(reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}

	}
}
