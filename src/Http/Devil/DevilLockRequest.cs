/*
 * Builds the request for DevilLock.do, which sends uniq and is_lock. Each Create overload runs a
 * constructor that ends in Setting. SetupField sends both values as strings, and Parse copies the
 * result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilLockRequest : TALVORA.Http.Request
  {
    /// <summary>
    /// uniq is a long, so values beyond the int range are sent in full.
    /// </summary>
    public long uniq = 0;
    public int is_lock = 0;


    private DevilLockRequest()
    {
      Setting();
    }


    private DevilLockRequest(long uniq, int is_lock)
    {
      // Both values are stored before Setting hands the request to Manager.Add.
      this.uniq = uniq;
      this.is_lock = is_lock;
      Setting();
    }

		private void Setting()
		{
			Url = "DevilLock.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

    public static DevilLockRequest Create()
    {
      return new DevilLockRequest();
    }


    public static DevilLockRequest Create(long uniq, int is_lock)
    {
      return new DevilLockRequest(uniq, is_lock);
    }


    protected override void SetupField(TALVORA.Http.Connection __hc)
    {
        // Fields are added in the order uniq, then is_lock. For example, Create(90000000001, 1)
        // sends "90000000001" and "1".
        __hc.AddField("uniq", uniq.ToString());
        __hc.AddField("is_lock", is_lock.ToString());
    }

    protected override TALVORA.Http.Response Parse(string __text)
    {
      Reader reader = new Reader(__text);
      DevilLockResponse response = new DevilLockResponse(reader);
      ResCode = response.res_code;
      ErrMsg = response.msg;
      return response;
    }
  }
}
