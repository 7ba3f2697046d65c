/*
 * Builds the parameterless ChallengeTask.do request on the "sim" server and parses its reply into
 * a ChallengeTaskResponse, copying the result code and message onto the request.
 */
namespace Peltevex.Http.ChallengeTask
{
	/// <summary>
	/// の取得
	/// </summary>
	public class ChallengeTaskRequest : TALVORA.Http.Request
	{
		private ChallengeTaskRequest()
			{
				Setting();
			}

		private void Setting()
		{
			Url = "ChallengeTask.do";

			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;

			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static ChallengeTaskRequest Create()
		{
			return new ChallengeTaskRequest();
		}

		/// <summary>
		/// Adds no fields, so the request has no parameters of its own.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var reader = new TALVORA.Common.Json.Reader(__text);
			var res = new ChallengeTaskResponse(reader);
			ResCode = res.res_code;
			ErrMsg = res.msg;
			return res;
		}
	}
}
