/*
 * Builds a HelperSet.do request that carries a single long uniq value and parses the reply into a
 * HelperSetResponse, whose result code and message are copied onto the request. Setting configures
 * the endpoint, server, user agent, key and a 5.0F timeout, and calls Manager.Add last.
 */
using TALVORA;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Party
{
	public class HelperSetRequest : TALVORA.Http.Request
	{
		public long		uniq;

		private HelperSetRequest() { Setting(); }
		private HelperSetRequest( long uniq ) { this.uniq = uniq; Setting(); }

		private void Setting()
		{
			Url = "HelperSet.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = 5.0F;
			IsPostMethod = false;
			Manager.Add(this);
		}

		public static HelperSetRequest Create() { return new HelperSetRequest(); }
		public static HelperSetRequest Create( long uniq ) { return new HelperSetRequest(uniq); }

		protected override void SetupField(Connection __hc)
		{
			// uniq is a long and is written out in full, so 9000000000 is sent as "9000000000".
			__hc.AddField("uniq", uniq.ToString());
		}

		protected override Response Parse(string __text)
		{
			Reader reader = new Reader(__text);
			HelperSetResponse response = new HelperSetResponse(reader);
			ResCode = response.res_code;
			ErrMsg = response.msg;
			return response;
		}

	}
}
