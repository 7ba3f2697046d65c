/*
 * Builds the request for DevilReviewInfo.do, sending one msg_id, and parses the reply into a
 * DevilReviewInfoResponse. Create runs a constructor that stores msg_id and then calls Setting.
 * Parse copies the result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilReviewInfoRequest : TALVORA.Http.Request
  {
    public long msg_id = 0;


    private DevilReviewInfoRequest()
    {
      Setting();
    }


    private DevilReviewInfoRequest(long msg_id)
    {
      // Assigned ahead of Setting, so the request is complete when passed to Manager.Add.
      this.msg_id = msg_id;
      Setting();
    }

		private void Setting()
		{
			Url = "DevilReviewInfo.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilReviewInfoRequest Create()
    {
      return new DevilReviewInfoRequest();
    }


    public static DevilReviewInfoRequest Create(long msg_id)
    {
      return new DevilReviewInfoRequest(msg_id);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // The field is read at SetupField time, so a msg_id changed after Create is the one sent.
        __hc.AddField("msg_id", msg_id.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilReviewInfoResponse response = new DevilReviewInfoResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
