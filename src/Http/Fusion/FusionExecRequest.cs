/*
 * Builds a GET request to FusionExec.do that sends two long identifiers and an int id, and turns
 * the JSON reply into a FusionExecResponse. Both constructors end in Setting, which takes server,
 * user agent and key from TALVORA.Http.Manager, sets a 5-second timeout and registers the instance
 * with the manager.
 */
namespace Peltevex.Http.Fusion
{
    
public class FusionExecRequest : TALVORA.Http.Request
{
    public long uniq_a;
    public long uniq_b;
    public int id;
    FusionExecRequest()
    {
      this.Setting();
    }
    FusionExecRequest(long uniq_a, long uniq_b, int id)
    {
      this.uniq_a = uniq_a;
      this.uniq_b = uniq_b;
      this.id = id;
      this.Setting();
    }
    void Setting()
    {
      Url = "FusionExec.do";
      this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
      UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
      EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
      TimeoutTime = 5F;
      IsPostMethod = false;
      TALVORA.Http.Manager.Add(this);
    }
    public static FusionExecRequest Create()
    {
      return new FusionExecRequest();
    }
    public static FusionExecRequest Create(long uniq_a, long uniq_b, int id)
    {
      return new FusionExecRequest(uniq_a, uniq_b, id);
    }
    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
      // Values go out as decimal text, so uniq_a = 1001 is sent as "1001"; after the parameterless
      // Create all three fields send "0" unless they are assigned first.
      __hc.AddField("uniq_a", uniq_a.ToString());
      __hc.AddField("uniq_b", uniq_b.ToString());
      __hc.AddField("id", id.ToString());
    }
    protected override TALVORA.Http.Response Parse(string __text)
    {
      TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
      FusionExecResponse response = new FusionExecResponse(__reader);
      // Copies the status code and message from the parsed body onto the request itself before the
      // response object is returned.
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return (response);
    }
}
}
