/*
 * Defines the Enhance.do request: Create constructs it, the constructor fills in server, user
 * agent, key, timeout and method and registers it with TALVORA.Http.Manager, and Parse turns the
 * reply text into an EnhanceResponse.
 */
namespace Peltevex.Http.Enhance {

public class EnhanceRequest : TALVORA.Http.Request {

	private EnhanceRequest(){
		// Construction itself registers the request through Manager.Add, so every Create call adds
		// a new instance.
		Setting();
	}
	private void Setting(){
		Url = "Enhance.do";
		Server = TALVORA.Http.Manager.ServerRoot[ "sim" ];
		UserAgent = TALVORA.Http.Manager.UserAgent[ "sim" ];
		EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		TimeoutTime = 10;
		IsPostMethod = false; // POST送信するか
		TALVORA.Http.Manager.Add( this );
	}

	public static EnhanceRequest Create() {
		return new EnhanceRequest();
	}

	override protected void SetupField( TALVORA.Http.Connection __hc ){
	}

	override protected TALVORA.Http.Response Parse( string __text ) {
		TALVORA.Common.Json.Reader json = new TALVORA.Common.Json.Reader( __text );
		EnhanceResponse response = new EnhanceResponse( json );
		ResCode = response.res_code;
		ErrMsg = response.msg;
		return response;
	}
}

}
