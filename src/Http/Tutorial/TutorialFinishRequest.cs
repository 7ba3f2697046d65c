/*
 * Marks a tutorial step as finished on the server and reads back an in-game tutorial entry. Create
 * copies the step number in before Setting configures the "sim" endpoint, the account key, a
 * timeout of 5 and GET, and registers the request. The parameterless Create sends step as "0"
 * unless it is set first. Parse builds a TutorialFinishResponse and copies res_code and msg onto
 * the request.
 */
using Json = TALVORA.Common.Json;

namespace Peltevex
{
	namespace Http
	{
		namespace Tutorial
		{
			public class TutorialFinishRequest : TALVORA.Http.Request
			{
				public int step;

			private TutorialFinishRequest()
			{
				Setting();
			}

			private TutorialFinishRequest(int step)
			{
				this.step = step;
				Setting();
			}

			private void Setting()
			{
				Url = "TutorialFinish.do";
				Server = TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5;
				IsPostMethod = false;
				TALVORA.Http.Manager.Add(this);
			}

			public static TutorialFinishRequest Create()
			{
				return new TutorialFinishRequest();
			}

			public static TutorialFinishRequest Create(int step)
			{
				return new TutorialFinishRequest(step);
			}

			protected override void SetupField(TALVORA.Http.Connection __hc)
			{
				__hc.AddField("step", step.ToString());
			}

			protected override TALVORA.Http.Response Parse(string __text)
			{
				Json.Reader __reader = new Json.Reader(__text);
				TutorialFinishResponse __res = new TutorialFinishResponse(__reader);
				ResCode = __res.res_code;
				ErrMsg = __res.msg;
				return __res;
			}
			}

			public class TutorialFinishResponse : TALVORA.Http.Response
			{
				public SCInGameTutorial igt;

			public TutorialFinishResponse(Json.Reader __reader)
			{
				// igt stays null when the reader is null or the reply has no igt key.
				if(__reader == null) return;
				while(true)
				{
					Json.Token __jtk = __reader.GetToken();
					if(__jtk.type == Json.Token.Type.ObjectBegin) continue;
					if(__jtk.type == Json.Token.Type.ObjectEnd) break;
					__parseResponse(__jtk.GetString(), __reader);
				}
			}
			protected override void __parseResponse(string __key, Json.Reader __reader)
			{
				switch (__key)
				{
					case "igt":
						// The igt value is parsed by SCInGameTutorial, which also skips any keys
						// it does not know.
						igt = new SCInGameTutorial(__reader);
						break;
					default:
						base.__parseResponse(__key, __reader);
						break;
				}
			}
			}
		}
	}
}
