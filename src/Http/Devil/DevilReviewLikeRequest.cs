/*
 * Builds the request for DevilReviewLike.do with a single msg_id field, and parses the reply into
 * a DevilReviewLikeResponse. Construction stores msg_id and ends in Setting. Parse copies the
 * response's result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilReviewLikeRequest : TALVORA.Http.Request
  {
    public long msg_id = 0;


    private DevilReviewLikeRequest()
    {
      Setting();
    }


    private DevilReviewLikeRequest(long msg_id)
    {
      // Stored first so that Setting, which calls Manager.Add, sees the final msg_id.
      this.msg_id = msg_id;
      Setting();
    }

		private void Setting()
		{
			Url = "DevilReviewLike.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilReviewLikeRequest Create()
    {
      return new DevilReviewLikeRequest();
    }


    public static DevilReviewLikeRequest Create(long msg_id)
    {
      return new DevilReviewLikeRequest(msg_id);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // Sends msg_id as its decimal text. For example, Create(42) sends "42", and Create() sends
        // "0".
        __hc.AddField("msg_id", msg_id.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilReviewLikeResponse response = new DevilReviewLikeResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
