/*
 * Builds a GET request to ReadBack.do with an id field and parses its reply into a
 * ReadBackResponse. Instances come only from Create, and each one is configured and registered
 * with Manager while it is being constructed.
 */
using TALVORA.Http;

namespace Peltevex.Http.ReadBack
{
		public class ReadBackRequest : Request
		{
				public int id;
				private ReadBackRequest ()
				{
						Setting ();
				}

				private ReadBackRequest (int id)
				{
						this.id = id;
						Setting ();
				}

				void Setting ()
				{
						Url = "ReadBack.do";
						Server = Manager.ServerRoot ["sim"];
						UserAgent = Manager.UserAgent ["sim"];
						EncryptKey = Manager.AccountEncryptKey;
						// タイムアウト時間
						TimeoutTime = 10;
						IsPostMethod = false;
						Manager.Add (this);
				}

				public static ReadBackRequest Create ()
				{
						return new ReadBackRequest ();
				}

				public static ReadBackRequest Create (int id)
				{
						return new ReadBackRequest (id);
				}

				protected override void SetupField (Connection __hc)
				{
						// Create() without an id sends id=0, because the field keeps its default.
						__hc.AddField ("id", id.ToString ());
				}

				protected override Response Parse (string __text)
				{
						TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader (__text);
						ReadBackResponse __res = new ReadBackResponse (__reader);
						// ResCode and ErrMsg mirror the parsed response's res_code and msg.
						ResCode = __res.res_code;
						ErrMsg = __res.msg;
						return(__res);
				}
		}
}
