/*
 * Sends one LearnPointGetExec.do request made of a base id and three arrays. A factory calls a
 * private constructor, which stores the arguments and runs Setting to fill in the endpoint,
 * server, user agent, account key and timeout and pass the request to TALVORA.Http.Manager.Add.
 * SetupField flattens the arrays into repeated form fields, and Parse turns the reply into a
 * LearnPointGetExecResponse.
 */
namespace Peltevex.Http.Learn
{
	public class LearnPointGetExecRequest : TALVORA.Http.Request
	{
		public long base_devil;
		public long[] ingredient_devils;
		public int[] devil_item_id;
		public int[] devil_item_num;

		private LearnPointGetExecRequest( )
		{
			Setting();
		}

		private LearnPointGetExecRequest( long base_devil, long[] ingredient_devils, int[] devil_item_id, int[] devil_item_num )
		{
			this.base_devil = base_devil;
			// The arrays are stored by reference, not copied, so SetupField reads whatever they
			// hold when it runs.
			this.ingredient_devils = ingredient_devils;
			this.devil_item_id = devil_item_id;
			this.devil_item_num = devil_item_num;
			Setting();
		}

		private void Setting()
		{
			Url = "LearnPointGetExec.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5f;
			IsPostMethod = false;

			TALVORA.Http.Manager.Add( this );
		}

		public static LearnPointGetExecRequest Create( )
		{
			return new LearnPointGetExecRequest();
		}

		public static LearnPointGetExecRequest Create( long base_devil, long[] ingredient_devils, int[] devil_item_id, int[] devil_item_num )
		{
			return new LearnPointGetExecRequest( base_devil, ingredient_devils, devil_item_id, devil_item_num );
		}

		protected override void SetupField( TALVORA.Http.Connection __hc )
		{
			__hc.AddField("base_devil", base_devil.ToString());
			// A null array sends nothing under that name. Otherwise each element becomes its own
			// field with the same name: ingredient_devils {5, 9} yields two "ingredient_devils"
			// fields, 5 then 9, in array order.
			if (ingredient_devils != null) {
				for (int ingredient_devils_i = 0; ingredient_devils_i < ingredient_devils.Length; ++ingredient_devils_i) {
			__hc.AddField("ingredient_devils", ingredient_devils[ingredient_devils_i].ToString());
				}
			}
			// All devil_item_id values are written before any devil_item_num value, and each run
			// keeps its own array order.
			if (devil_item_id != null) {
				for (int devil_item_id_i = 0; devil_item_id_i < devil_item_id.Length; ++devil_item_id_i) {
			__hc.AddField("devil_item_id", devil_item_id[devil_item_id_i].ToString());
				}
			}
			if (devil_item_num != null) {
				for (int devil_item_num_i = 0; devil_item_num_i < devil_item_num.Length; ++devil_item_num_i) {
			__hc.AddField("devil_item_num", devil_item_num[devil_item_num_i].ToString());
				}
			}
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			LearnPointGetExecResponse response = new LearnPointGetExecResponse(__reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}
	}
}
