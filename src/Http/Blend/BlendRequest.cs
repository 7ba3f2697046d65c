/*
 * Builds the parameterless Blend.do request on the "sim" server and parses its reply into a
 * BlendResponse, copying the result code and message onto the request.
 */
namespace Peltevex.Http.Blend
{
	/// <summary>
	/// 錬金
	/// </summary>
	public class BlendRequest : TALVORA.Http.Request
	{
		private BlendRequest()
			{
				Setting();
			}

		private void Setting()
		{
			Url = "Blend.do";

			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;

			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static BlendRequest Create()
		{
			return new BlendRequest();
		}

		/// <summary>
		/// Adds no fields, so the request carries only what the base class and Setting provide.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var reader = new TALVORA.Common.Json.Reader(__text);
			var res = new BlendResponse(reader);
			ResCode = res.res_code;
			ErrMsg = res.msg;
			return res;
		}
	}
}
