/*
 * Sends a POST request whose body lists long ids as repeated "uniq" fields, and turns the reply
 * text into a DevilWatchResponse. Callers build it through Create, whose private constructors end
 * in Setting; Setting fills in the URL, the server and user agent from the manager's "sim"
 * entries, the account key, a 5 second timeout and POST, then passes the request to
 * TALVORA.Http.Manager.Add. SetupField writes the ids, and Parse reads the JSON reply.
 */
namespace Peltevex.Http.Devil
{
	public class DevilWatchRequest : TALVORA.Http.Request  
	{	
		public long[] uniq;
		
		private DevilWatchRequest() 		
		{
			Setting();	
		}
		
		private DevilWatchRequest(long[] uniq) 		
		{
			// uniq is assigned before Setting runs, so the ids are already in place when the
			// request is handed to the manager.
			this.uniq = uniq;
			Setting();	
		}

		private void Setting()
		{	
			this.Url           	 = "DevilWatch.do";
			this.Server        	 = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent       = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey      = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime     = 5f;
			this.IsPostMethod    = true;
			
			TALVORA.Http.Manager.Add(this);
		}

		public static DevilWatchRequest Create()
		{
			return new DevilWatchRequest();
		}

		public static DevilWatchRequest Create(long[] uniq)
		{
			return new DevilWatchRequest(uniq);
		}

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// A null uniq, as from the parameterless Create, adds no field at all. The array {3,
			// 7} adds "uniq"="3" and then "uniq"="7", in array order.
			if (this.uniq != null) {
				for (int i = 0; i < this.uniq.Length; i++) {
					__hc.AddField("uniq", this.uniq[i].ToString());
				}
			}
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader (__text);
			DevilWatchResponse response = new DevilWatchResponse(reader);
			
			// The status code and message are copied onto the request, so callers can read the
			// result without casting the response.
			this.ResCode = response.res_code;
			this.ErrMsg   = response.msg;
	
			return response;
		}
	}

	public class DevilWatchResponse : TALVORA.Http.Response
	{
		/**
		 * Constructor
		 * @param __reader Json.Reader
		 */
		public DevilWatchResponse (TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
				return;

			// Each token that is not a brace is taken as a key. The switch below has only a
			// default case, so every key goes to TALVORA.Http.Response.
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken ();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
					continue;
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
					break;
				__parseResponse (token.GetString (), __reader);
			}
		}
		/**
		 * Parse __key Value
		 * @param __key key
		 * @param __reader Json.Reader
		 */
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key) {
			default:
				base.__parseResponse (__key, __reader);
				break;
			}
		}
	}
}
