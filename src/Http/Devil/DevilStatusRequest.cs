/*
 * Builds the request for DevilStatus.do, sending devil_id, level and archetype, and parses the
 * reply into a DevilStatusResponse holding an SCDevil. The constructor stores the three values and
 * then runs Setting, which passes the request to Manager.Add. Parse copies the result code and
 * message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilStatusRequest : TALVORA.Http.Request
  {
    public int devil_id = 0;
    public int level = 0;
    public int archetype = 0;


    private DevilStatusRequest()
    {
      Setting();
    }


    private DevilStatusRequest(int devil_id, int level, int archetype)
    {
      this.devil_id = devil_id;
      this.level = level;
      this.archetype = archetype;
      // The three values are assigned before Setting, so they are set when the request reaches
      // Manager.Add.
      Setting();
    }

		private void Setting()
		{
			Url = "DevilStatus.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilStatusRequest Create()
    {
      return new DevilStatusRequest();
    }


    public static DevilStatusRequest Create(int devil_id, int level, int archetype)
    {
      return new DevilStatusRequest(devil_id, level, archetype);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // All three ints are sent as decimal text, in this order. For example, Create(12, 30, 2)
        // sends "12", "30" and "2", and Create() sends "0" for each.
        __hc.AddField("devil_id", devil_id.ToString());
        __hc.AddField("level", level.ToString());
        __hc.AddField("archetype", archetype.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilStatusResponse response = new DevilStatusResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
