/*
 * Builds the request for DevilCardCapacityUpExec.do, which sends no fields, and parses its reply
 * into a DevilCardCapacityUpExecResponse. Create calls the private constructor, whose Setting call
 * fixes the URL, server, user agent, key, a 5 second timeout and GET. Parse copies the result code
 * and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilCardCapacityUpExecRequest : TALVORA.Http.Request
  {

    private DevilCardCapacityUpExecRequest()
    {
      Setting();
    }

		private void Setting()
		{
			Url = "DevilCardCapacityUpExec.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			// Manager.Add receives the request only after every setting above is in place.
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilCardCapacityUpExecRequest Create()
    {
      return new DevilCardCapacityUpExecRequest();
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilCardCapacityUpExecResponse response = new DevilCardCapacityUpExecResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
