/*
 * Builds the parameterless Buildup.do request on the "sim" server and parses its reply into a
 * BuildupResponse, copying the result code and message onto the request.
 */
namespace Peltevex.Http.Buildup
{
	/// <summary>
	/// 育成
	/// </summary>
	public class BuildupRequest : TALVORA.Http.Request
	{
		private BuildupRequest()
			{
				Setting();
			}

		private void Setting()
		{
			Url = "Buildup.do";

			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;

			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static BuildupRequest Create()
		{
			return new BuildupRequest();
		}

		/// <summary>
		/// Adds no fields, so the request is sent without parameters of its own.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var reader = new TALVORA.Common.Json.Reader(__text);
			var res = new BuildupResponse(reader);
			ResCode = res.res_code;
			ErrMsg = res.msg;
			return res;
		}
	}
}
