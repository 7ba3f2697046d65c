/*
 * Builds the ChallengeTaskReceive.do request on the "sim" server, sending id and is_category as
 * fields, and parses the reply into a ChallengeTaskReceiveResponse, copying the result code and
 * message onto the request.
 */
namespace Peltevex.Http.ChallengeTask
{
	/// <summary>
	/// 報酬受け取り
	/// </summary>
	public class ChallengeTaskReceiveRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// 対象となる挑戦状、または挑戦状カテゴリのID(通常は任意の挑戦状のID0)
		/// </summary>
		public int id;

		/// <summary>
		/// 挑戦状カテゴリを対象にしているか(true:挑戦状カテゴリ false:挑戦状)
		/// </summary>
		public int is_category;

		private ChallengeTaskReceiveRequest()
			{
				Setting();
			}

		/// <summary>
		/// Both values are stored before Setting registers the request with the manager.
		/// </summary>
		private ChallengeTaskReceiveRequest(int id, int is_category)
			{
				this.id = id;
				this.is_category = is_category;
				Setting();
			}

		private void Setting()
		{
			Url = "ChallengeTaskReceive.do";

			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;

			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static ChallengeTaskReceiveRequest Create()
		{
			return new ChallengeTaskReceiveRequest();
		}

		/// <summary>
		/// is_category is an int here, so callers pass a number, which is sent as its decimal text,
		/// e.g. 1 becomes "1".
		/// </summary>
		public static ChallengeTaskReceiveRequest Create(int id, int is_category)
		{
			return new ChallengeTaskReceiveRequest(id, is_category);
		}

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id", id.ToString());
			// The fields are added in a fixed order: id first, then is_category.
			__hc.AddField("is_category", is_category.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var reader = new TALVORA.Common.Json.Reader(__text);
			var res = new ChallengeTaskReceiveResponse(reader);
			ResCode = res.res_code;
			ErrMsg = res.msg;
			return res;
		}
	}
}
