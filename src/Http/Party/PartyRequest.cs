/*
 * Builds a Party.do request with quest, menu and gd_id numbers and parses the reply into a
 * PartyResponse. Construction runs Setting after the fields are stored, and Parse copies the
 * reply's res_code and msg onto the request.
 */
using TALVORA;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Party
{
	public class PartyRequest : TALVORA.Http.Request
	{
		public int		quest_id;
		public int		menu_id;
		public int		gd_id;

		private PartyRequest() { Setting(); }
		private PartyRequest( int quest_id, int menu_id, int gd_id ) { this.quest_id = quest_id; this.menu_id = menu_id; this.gd_id = gd_id; Setting(); }

		private void Setting()
		{
			Url = "Party.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			// The timeout here is 10.0F, twice the 5.0F used by every other request class in this
			// document.
			TimeoutTime = 10.0F;
			IsPostMethod = false;
			Manager.Add(this);
		}

		public static PartyRequest Create() { return new PartyRequest(); }
		public static PartyRequest Create( int quest_id, int menu_id, int gd_id ) { return new PartyRequest(quest_id, menu_id, gd_id); }

		protected override void SetupField(Connection __hc)
		{
			// All three ids are always sent in this order; an id left at its default goes out as
			// "0".
			__hc.AddField("quest_id", quest_id.ToString());
			__hc.AddField("menu_id", menu_id.ToString());
			__hc.AddField("gd_id", gd_id.ToString());
		}

		protected override Response Parse(string __text)
		{
			Reader reader = new Reader(__text);
			PartyResponse response = new PartyResponse(reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}

	}
}
