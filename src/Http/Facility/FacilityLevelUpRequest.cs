/*
 * Sends a facility id by GET to FacilityLevelUp.do and parses the reply as
 * FacilityLevelUpResponse. Configuration and registration with TALVORA.Http.Manager.Add happen
 * inside the constructor through Setting.
 */
namespace Peltevex.Http.Facility
{
public class FacilityLevelUpRequest: TALVORA.Http.Request
{
	public int id; // 施設ID
	/// <summary>
	/// Here id keeps its default of 0 until the caller assigns it.
	/// </summary>
	private FacilityLevelUpRequest()
	: base()
	{
		this.Setting();
	}
  
	private FacilityLevelUpRequest(int id)
 	: base()
	{
 		this.id = id; 
		this.Setting();
	}

  	private void Setting()
	{
		this.Url = "FacilityLevelUp.do";
		this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
		this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		this.TimeoutTime = 5.0f;
		this.IsPostMethod = false;
 
		TALVORA.Http.Manager.Add(this);
 	}
    
	public static FacilityLevelUpRequest Create() 
	{
		return new FacilityLevelUpRequest();
	}

	public static FacilityLevelUpRequest Create(int id) 
	{
		return new FacilityLevelUpRequest(id);
	}

	/// <summary>
	/// Setups the field.
	/// </summary>
	/// <param name="__hc">could access</param>
	protected override void SetupField(TALVORA.Http.Connection __hc)
	{
		// Written as the decimal string of id; for example 7 becomes "7".
		__hc.AddField("id", id.ToString());
	}

	protected override TALVORA.Http.Response Parse(string __text)
	{
		TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
		var resp = new FacilityLevelUpResponse(__reader);
		ResCode = resp.res_code;
		ErrMsg  = resp.msg;

		return resp;
	}
}

}// Http
