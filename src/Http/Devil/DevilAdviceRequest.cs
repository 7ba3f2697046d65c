/*
 * Builds the request for DevilAdvice.do and turns its reply into a DevilAdviceResponse. Create
 * runs the private constructor, which configures the request in Setting. Parse later reads the
 * reply text and copies the result code and message back onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilAdviceRequest : TALVORA.Http.Request
  {

    private DevilAdviceRequest()
    {
      Setting();
    }

		private void Setting()
		{
			Url = "DevilAdvice.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			// Setting is the last step of construction, so the request is fully configured when it
			// is passed to Manager.Add.
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilAdviceRequest Create()
    {
      return new DevilAdviceRequest();
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilAdviceResponse response = new DevilAdviceResponse(reader);
      // ResCode and ErrMsg mirror the response's res_code and msg, so the outcome can be read from
      // the request as well as from the returned response.
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
