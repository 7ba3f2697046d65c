/*
 * Sends a facility id by GET to FacilityHarvest.do and parses the reply as
 * FacilityHarvestResponse, which carries user and facility data. Setting configures the call and
 * registers the instance through TALVORA.Http.Manager.Add from inside the constructor.
 */
namespace Peltevex.Http.Facility
{
public class FacilityHarvestRequest: TALVORA.Http.Request
{
	public int id; // 施設ID
	/// <summary>
	/// With this constructor id stays 0, so "0" is sent unless the public field is set afterwards.
	/// </summary>
	private FacilityHarvestRequest()
	: base()
	{
		this.Setting();
	}
  
	private FacilityHarvestRequest(int id)
 	: base()
	{
 		this.id = id; 
		this.Setting();
	}

  	private void Setting()
	{
		this.Url = "FacilityHarvest.do";
		this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
		this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		this.TimeoutTime = 5.0f;
		this.IsPostMethod = false;
 
		TALVORA.Http.Manager.Add(this);
 	}
    
	public static FacilityHarvestRequest Create() 
	{
		return new FacilityHarvestRequest();
	}

	public static FacilityHarvestRequest Create(int id) 
	{
		return new FacilityHarvestRequest(id);
	}

	/// <summary>
	/// Setups the field.
	/// </summary>
	/// <param name="__hc">could access</param>
	protected override void SetupField(TALVORA.Http.Connection __hc)
	{
		// The int is sent as its decimal text; for example 12 becomes "12".
		__hc.AddField("id", id.ToString());
	}

	protected override TALVORA.Http.Response Parse(string __text)
	{
		TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
		var resp = new FacilityHarvestResponse(__reader);
		ResCode = resp.res_code;
		ErrMsg  = resp.msg;

		return resp;
	}
}

}// Http
