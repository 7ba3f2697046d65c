/*
 * Builds the request for DevilSummonAR.do with a single id field, and parses the reply into a
 * DevilSummonARResponse. The constructor stores id and then calls Setting, which fixes the
 * endpoint and passes the request to Manager.Add. Parse copies the result code and message onto
 * the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilSummonARRequest : TALVORA.Http.Request
  {
    public int id = 0;


    private DevilSummonARRequest()
    {
      Setting();
    }


    private DevilSummonARRequest(int id)
    {
      // id is stored before Setting, so Manager.Add sees the caller's value.
      this.id = id;
      Setting();
    }

		private void Setting()
		{
			Url = "DevilSummonAR.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilSummonARRequest Create()
    {
      return new DevilSummonARRequest();
    }


    public static DevilSummonARRequest Create(int id)
    {
      return new DevilSummonARRequest(id);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // The field is read when SetupField runs. Create() sends "0" unless id is assigned first.
        __hc.AddField("id", id.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilSummonARResponse response = new DevilSummonARResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
