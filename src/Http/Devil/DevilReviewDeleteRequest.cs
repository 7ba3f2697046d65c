/*
 * Builds the request for DevilReviewDelete.do, sending a single msg_id, and parses its reply into
 * a DevilReviewDeleteResponse. The constructor stores msg_id and then calls Setting. Parse copies
 * the response's res_code and msg onto ResCode and ErrMsg.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilReviewDeleteRequest : TALVORA.Http.Request
  {
    public long msg_id = 0;


    private DevilReviewDeleteRequest()
    {
      Setting();
    }


    /// <summary>
    /// msg_id is stored before Setting, so the value is present when Manager.Add receives the
    /// request.
    /// </summary>
    private DevilReviewDeleteRequest(long msg_id)
    {
      this.msg_id = msg_id;
      Setting();
    }

		private void Setting()
		{
			Url = "DevilReviewDelete.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilReviewDeleteRequest Create()
    {
      return new DevilReviewDeleteRequest();
    }


    public static DevilReviewDeleteRequest Create(long msg_id)
    {
      return new DevilReviewDeleteRequest(msg_id);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // msg_id is a long, and its full ToString text is sent. With the parameterless Create it
        // is "0" unless the field is set first.
        __hc.AddField("msg_id", msg_id.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilReviewDeleteResponse response = new DevilReviewDeleteResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
