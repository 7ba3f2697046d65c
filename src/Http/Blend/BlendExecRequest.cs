/*
 * Builds the BlendExec.do request on the "sim" server, sending before_item_id and after_item_id as
 * fields, and turns the JSON reply into a BlendExecResponse whose result code and message are
 * copied onto the request.
 */
namespace Peltevex.Http.Blend
{
	/// <summary>
	/// 錬金実行
	/// </summary>
	public class BlendExecRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// 錬金に使用する素材アイコンを押した時のID
		/// </summary>
		public int before_item_id;

		/// <summary>
		/// 錬金後に生成されるアイテムを選択する前のID
		/// </summary>
		public int after_item_id;

		private BlendExecRequest()
			{
				Setting();
			}

		/// <summary>
		/// The ids are stored before Setting runs, so the request is complete when Setting hands it
		/// to the manager.
		/// </summary>
		private BlendExecRequest(int before_item_id, int after_item_id)
			{
				this.before_item_id = before_item_id;
				this.after_item_id = after_item_id;
				Setting();
			}

		/// <summary>
		/// Fills the endpoint, server, user agent, key and a timeout value of 5.0 as a GET request,
		/// then registers this request with TALVORA.Http.Manager.Add as its last step.
		/// </summary>
		private void Setting()
		{
			Url = "BlendExec.do";

			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;

			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static BlendExecRequest Create()
		{
			return new BlendExecRequest();
		}

		/// <summary>
		/// The constructors are private, so Create is the only way to get an instance; the
		/// no-argument form sends both ids as 0.
		/// </summary>
		public static BlendExecRequest Create(int before_item_id, int after_item_id)
		{
			return new BlendExecRequest(before_item_id, after_item_id);
		}

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// Ints are sent as decimal text, e.g. 12 becomes "12".
			__hc.AddField("before_item_id", before_item_id.ToString());
			__hc.AddField("after_item_id", after_item_id.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var reader = new TALVORA.Common.Json.Reader(__text);
			var res = new BlendExecResponse(reader);
			// ResCode and ErrMsg come from the parsed response, so they are only set once Parse
			// has run.
			ResCode = res.res_code;
			ErrMsg = res.msg;
			return res;
		}
	}
}
