/*
 * Requests the tutorial map without sending any form fields. It registers with the manager through
 * Setting like the other tutorial calls, but with a timeout of 15 instead of 5. Parse hands the
 * reply to TutorialMapResponse and copies its res_code and msg onto the request.
 */
using Json = TALVORA.Common.Json;

namespace Peltevex
{
	namespace Http
	{
		namespace Tutorial
		{
			public class TutorialMapRequest : TALVORA.Http.Request
			{
			private TutorialMapRequest()
			{
				Setting();
			}

			private void Setting()
			{
				Url = "TutorialMap.do";
				Server = TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 15;
				IsPostMethod = false;
				TALVORA.Http.Manager.Add(this);
			}

			public static TutorialMapRequest Create()
			{
				return new TutorialMapRequest();
			}

			protected override void SetupField(TALVORA.Http.Connection __hc)
			{
			}

			protected override TALVORA.Http.Response Parse(string __text)
			{
				Json.Reader __reader = new Json.Reader(__text);
				TutorialMapResponse __res = new TutorialMapResponse(__reader);
				ResCode = __res.res_code;
				ErrMsg = __res.msg;
				return __res;
			}
			}
		}
	}
}
