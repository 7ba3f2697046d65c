/*
 * Fetches facility data with a parameterless GET to Facility.do and parses the reply as
 * FacilityResponse. The only constructor runs Setting, which configures the call and hands the
 * instance to TALVORA.Http.Manager.Add.
 */
namespace Peltevex.Http.Facility
{
public class FacilityRequest: TALVORA.Http.Request
{
	private FacilityRequest()
	: base()
	{
		this.Setting();
	}
  
  	private void Setting()
	{
		this.Url = "Facility.do";
		this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
		this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		this.TimeoutTime = 5.0f;
		this.IsPostMethod = false;
 
		TALVORA.Http.Manager.Add(this);
 	}
    
	public static FacilityRequest Create() 
	{
		return new FacilityRequest();
	}

	/// <summary>
	/// Setups the field.
	/// </summary>
	/// <param name="__hc">could access</param>
	protected override void SetupField(TALVORA.Http.Connection __hc)
	{
	}

	/// <summary>
	/// The result code and message are lifted from the parsed response onto the request.
	/// </summary>
	protected override TALVORA.Http.Response Parse(string __text)
	{
		TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
		var resp = new FacilityResponse(__reader);
		ResCode = resp.res_code;
		ErrMsg  = resp.msg;

		return resp;
	}
}

}// Http
