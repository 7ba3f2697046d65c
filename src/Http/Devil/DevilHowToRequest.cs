/*
 * Builds the request for DevilHowTo.do, sending one id field, and parses the reply into a
 * DevilHowToResponse. Construction ends in Setting, and Parse copies the result code and message
 * onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilHowToRequest : TALVORA.Http.Request
  {
    public int id = 0;


    private DevilHowToRequest()
    {
      Setting();
    }


    private DevilHowToRequest(int id)
    {
      this.id = id;
      Setting();
    }

		private void Setting()
		{
			Url = "DevilHowTo.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			// This request sets EncryptKey to string.Empty, while every other request in this
			// namespace uses Manager.AccountEncryptKey.
			EncryptKey = string.Empty;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilHowToRequest Create()
    {
      return new DevilHowToRequest();
    }


    public static DevilHowToRequest Create(int id)
    {
      return new DevilHowToRequest(id);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // The field is sent as id.ToString(). With the parameterless Create it is "0" unless id is
        // changed first.
        __hc.AddField("id", id.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilHowToResponse response = new DevilHowToResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
