/*
 * Sends one LearnExec.do request built from six numbers. A factory calls a private constructor,
 * which copies the arguments into public fields and then runs Setting. Setting fills in the
 * endpoint, server, user agent, account key and timeout, and hands the request to
 * TALVORA.Http.Manager.Add. SetupField later writes each field as a string form field, and Parse
 * turns the reply text into a LearnExecResponse.
 */
namespace Peltevex.Http.Learn
{
	public class LearnExecRequest : TALVORA.Http.Request
	{
		public long base_devil;
		public long ingredient_devil;
		public int devil_item_id;
		public int skill_card;
		public int skl_idx;
		public int skl_id;

		/// <summary>
		/// The parameterless form leaves all six fields at zero.
		/// </summary>
		private LearnExecRequest( )
		{
			Setting();
		}

		private LearnExecRequest( long base_devil, long ingredient_devil, int devil_item_id, int skill_card, int skl_idx, int skl_id )
		{
			this.base_devil = base_devil;
			this.ingredient_devil = ingredient_devil;
			this.devil_item_id = devil_item_id;
			this.skill_card = skill_card;
			this.skl_idx = skl_idx;
			this.skl_id = skl_id;
			// Setting runs last, so the fields already hold their values when the request is
			// passed to the manager.
			Setting();
		}

		private void Setting()
		{
			Url = "LearnExec.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5f;
			IsPostMethod = false;

			TALVORA.Http.Manager.Add( this );
		}

		public static LearnExecRequest Create( )
		{
			return new LearnExecRequest();
		}

		public static LearnExecRequest Create( long base_devil, long ingredient_devil, int devil_item_id, int skill_card, int skl_idx, int skl_id )
		{
			return new LearnExecRequest( base_devil, ingredient_devil, devil_item_id, skill_card, skl_idx, skl_id );
		}

		protected override void SetupField( TALVORA.Http.Connection __hc )
		{
			// Every field is sent, zeros included: an skl_idx of 0 goes out as "0".
			__hc.AddField("base_devil", base_devil.ToString());
			__hc.AddField("ingredient_devil", ingredient_devil.ToString());
			__hc.AddField("devil_item_id", devil_item_id.ToString());
			__hc.AddField("skill_card", skill_card.ToString());
			__hc.AddField("skl_idx", skl_idx.ToString());
			__hc.AddField("skl_id", skl_id.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			LearnExecResponse response = new LearnExecResponse(__reader);
			// After this, the request's ResCode and ErrMsg mirror what the response parsed.
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}
	}
}
