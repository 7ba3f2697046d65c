/*
 * Builds a GET request to MultiFusionExec.do that sends a recipe id and a list of long
 * identifiers, and turns the JSON reply into a MultiFusionExecResponse. Construction goes through
 * Setting, which fills in server, user agent and key from TALVORA.Http.Manager, sets a 5-second
 * timeout and registers the instance with the manager.
 */
namespace Peltevex.Http.Fusion
{
    
public class MultiFusionExecRequest : TALVORA.Http.Request
{
    public int recipe_id;
    public long[] uniqs;
    MultiFusionExecRequest()
    {
      this.Setting();
    }
    MultiFusionExecRequest(int recipe_id, long[] uniqs)
    {
      this.recipe_id = recipe_id;
      this.uniqs = uniqs;
      this.Setting();
    }
    void Setting()
    {
      Url = "MultiFusionExec.do";
      this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
      UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
      EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
      TimeoutTime = 5F;
      IsPostMethod = false;
      TALVORA.Http.Manager.Add(this);
    }
    public static MultiFusionExecRequest Create()
    {
      return new MultiFusionExecRequest();
    }
    public static MultiFusionExecRequest Create(int recipe_id, long[] uniqs)
    {
      return new MultiFusionExecRequest(recipe_id, uniqs);
    }
    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
      // recipe_id is sent every time, as "0" after the parameterless Create unless it is assigned.
      __hc.AddField("recipe_id", recipe_id.ToString());
      // A null uniqs sends no uniqs field at all, and an empty array sends none either.
      if (uniqs != null)
      {
        for (int __i = 0; __i < uniqs.Length; ++__i)
        {
          // The same field name is repeated once per element in array order, so {7, 9} adds
          // uniqs=7 and then uniqs=9.
          __hc.AddField("uniqs", uniqs[__i].ToString());
        }
      }
    }
    protected override TALVORA.Http.Response Parse(string __text)
    {
      TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
      MultiFusionExecResponse response = new MultiFusionExecResponse(__reader);
      // Copies the status code and message from the parsed body onto the request before the
      // response is returned.
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return (response);
    }
}
}
