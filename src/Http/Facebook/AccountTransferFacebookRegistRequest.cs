/*
 * Describes one POST call that sends a Facebook user id, a uuid and a secure_id as form fields and
 * reads the reply as an AccountTransferFacebookRegistResponse. Both constructors end in Setting.
 * Setting fixes the endpoint, server, user agent, encryption key, timeout and method, then passes
 * the new instance to TALVORA.Http.Manager.Add, so calling a Create factory is all a caller does.
 */
namespace Peltevex.Http.Facebook
{
public class AccountTransferFacebookRegistRequest: TALVORA.Http.Request
{
	public string fb_user_id; // FacebookユーザーID
	public string uuid; // ゲーム保有のユニークID
	public string secure_id; // ゲーム保有のセキュアID
	/// <summary>
	/// Leaves all three fields null; because they are public, they can still be assigned before
	/// SetupField adds them.
	/// </summary>
	private AccountTransferFacebookRegistRequest()
	: base()
	{
		this.Setting();
	}
  
	private AccountTransferFacebookRegistRequest(string fb_user_id, string uuid, string secure_id)
 	: base()
	{
 		this.fb_user_id = fb_user_id; 
 		this.uuid = uuid; 
 		this.secure_id = secure_id; 
		// Runs after the assignments, so the instance is fully populated when Manager.Add receives
		// it.
		this.Setting();
	}

  	private void Setting()
	{
		this.Url = "common/facebook/AccountTransferFacebookRegist.do";
		this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
		this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		this.TimeoutTime = 5.0f;
		this.IsPostMethod = true;
 
		TALVORA.Http.Manager.Add(this);
 	}
    
	public static AccountTransferFacebookRegistRequest Create() 
	{
		return new AccountTransferFacebookRegistRequest();
	}

	public static AccountTransferFacebookRegistRequest Create(string fb_user_id, string uuid, string secure_id) 
	{
		return new AccountTransferFacebookRegistRequest(fb_user_id, uuid, secure_id);
	}

	/// <summary>
	/// Setups the field.
	/// </summary>
	/// <param name="__hc">could access</param>
	protected override void SetupField(TALVORA.Http.Connection __hc)
	{
		__hc.AddField("fb_user_id", fb_user_id);
		__hc.AddField("uuid", uuid);
		__hc.AddField("secure_id", secure_id);
	}

	protected override TALVORA.Http.Response Parse(string __text)
	{
		TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
		var resp = new AccountTransferFacebookRegistResponse(__reader);
		// Copies the parsed result code and message onto the request, so callers can check them
		// without casting the returned response.
		ResCode = resp.res_code;
		ErrMsg  = resp.msg;

		return resp;
	}
}

}// Http
