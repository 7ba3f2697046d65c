/*
 * Builds the request for DevilReview.do, which sends one devil_id and expects the comment lists,
 * ranking lists and tutorial data in DevilReviewResponse. The constructor stores devil_id and then
 * calls Setting. Parse copies the result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilReviewRequest : TALVORA.Http.Request
  {
    public int devil_id = 0;


    private DevilReviewRequest()
    {
      Setting();
    }


    private DevilReviewRequest(int devil_id)
    {
      // devil_id is set before Setting, so Manager.Add receives the request with its value in
      // place.
      this.devil_id = devil_id;
      Setting();
    }

		private void Setting()
		{
			Url = "DevilReview.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilReviewRequest Create()
    {
      return new DevilReviewRequest();
    }


    public static DevilReviewRequest Create(int devil_id)
    {
      return new DevilReviewRequest(devil_id);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // The field is read when SetupField runs. Create() leaves it at 0, so "0" is sent unless
        // devil_id is assigned first.
        __hc.AddField("devil_id", devil_id.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilReviewResponse response = new DevilReviewResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
