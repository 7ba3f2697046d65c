/*
 * Builds the request for DevilDescription.do, sending one id field, and parses the reply into a
 * DevilDescriptionResponse. Both Create overloads end in Setting through their constructors.
 * SetupField writes id as a field, and Parse copies the result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilDescriptionRequest : TALVORA.Http.Request
  {
    public int id = 0;


    private DevilDescriptionRequest()
    {
      Setting();
    }


    private DevilDescriptionRequest(int id)
    {
      // id is assigned before Setting runs, so it already holds the caller's value when the
      // request reaches Manager.Add.
      this.id = id;
      Setting();
    }

		private void Setting()
		{
			Url = "DevilDescription.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilDescriptionRequest Create()
    {
      return new DevilDescriptionRequest();
    }


    public static DevilDescriptionRequest Create(int id)
    {
      return new DevilDescriptionRequest(id);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // id is read when SetupField runs, not at Create. For example, Create() followed by
        // setting id to 7 sends "7", and leaving it unset sends "0".
        __hc.AddField("id", id.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilDescriptionResponse response = new DevilDescriptionResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
