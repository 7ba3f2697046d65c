/*
 * Fetches friend data with a parameterless GET to Friend.do and parses the reply as
 * FriendResponse. The only constructor runs Setting, which configures the call and passes it to
 * TALVORA.Http.Manager.Add.
 */
namespace Peltevex.Http.Friend
{
public class FriendRequest: TALVORA.Http.Request
{
	private FriendRequest()
	: base()
	{
		this.Setting();
	}
  
  	private void Setting()
	{
		this.Url = "Friend.do";
		this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
		this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		this.TimeoutTime = 5.0f;
		this.IsPostMethod = false;
 
		TALVORA.Http.Manager.Add(this);
 	}
    
	public static FriendRequest Create() 
	{
		return new FriendRequest();
	}

	/// <summary>
	/// Setups the field.
	/// </summary>
	/// <param name="__hc">could access</param>
	protected override void SetupField(TALVORA.Http.Connection __hc)
	{
	}

	/// <summary>
	/// Copies the parsed result code and message onto the request after parsing.
	/// </summary>
	protected override TALVORA.Http.Response Parse(string __text)
	{
		TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
		var resp = new FriendResponse(__reader);
		ResCode = resp.res_code;
		ErrMsg  = resp.msg;

		return resp;
	}
}

}// Http
