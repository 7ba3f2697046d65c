/*
 * Builds the request for DevilReviewSend.do, sending devil_id, msg and is_open, and parses the
 * reply into a DevilReviewSendResponse. The constructor assigns all three values and then calls
 * Setting, which ends with Manager.Add. SetupField sends the fields in the order devil_id, msg,
 * is_open. Parse copies the result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilReviewSendRequest : TALVORA.Http.Request
  {
    public int devil_id = 0;
    /// <summary>
    /// Has no initializer, unlike the two int fields, so the parameterless Create leaves it null.
    /// </summary>
    public string msg;
    public int is_open = 0;


    private DevilReviewSendRequest()
    {
      Setting();
    }


    private DevilReviewSendRequest(int devil_id, string msg, int is_open)
    {
      this.devil_id = devil_id;
      this.msg = msg;
      this.is_open = is_open;
      // All three fields are assigned before Setting, so the request is complete when Manager.Add
      // receives it.
      Setting();
    }

		private void Setting()
		{
			Url = "DevilReviewSend.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilReviewSendRequest Create()
    {
      return new DevilReviewSendRequest();
    }


    public static DevilReviewSendRequest Create(int devil_id, string msg, int is_open)
    {
      return new DevilReviewSendRequest(devil_id, msg, is_open);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        __hc.AddField("devil_id", devil_id.ToString());
        // msg is added as the string it holds, with no conversion. For example, Create(5, "hi", 1)
        // sends "5", "hi" and "1".
        __hc.AddField("msg", msg);
        __hc.AddField("is_open", is_open.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilReviewSendResponse response = new DevilReviewSendResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
