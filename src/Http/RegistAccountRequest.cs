/*
 * Describes the RegistAccount.do call and turns its JSON reply into a RegistAccountResponse. Both
 * Create overloads go through a private constructor that ends in Setting. Setting fixes the
 * endpoint, server, user agent, key and a 5-second timeout, then passes the request to
 * Manager.Add. SetupField and Parse override Request; Parse also copies the reply's result code
 * and message onto the request.
 */
using UnityEngine;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http
{
public class RegistAccountRequest : TALVORA.Http.Request
{
	// OS種別コード（0:android 1:ios）
	public enum Os
	{
		Android = 0,
		iOS = 1,
	}

	private RegistAccountRequest():base(){
		Setting();
	}
	private RegistAccountRequest(	int	__platform, // OS種別コード（0:android 1:ios）
		string	__country, // 地域コード
		int	__lang, // 言語コード
		string	__bundle_id // バンドルID
	):base(){
		// The fields are assigned before Setting runs, so the request already holds its values
		// when Manager.Add receives it.
		this.platform = __platform;
		this.country = __country;
		this.lang = __lang;
		this.bundle_id = __bundle_id;
		Setting();
	}
			
	private void Setting(){
		Url = "RegistAccount.do";
		Server = Manager.ServerRoot["sim"];
		UserAgent = Manager.UserAgent["sim"];
		EncryptKey = Manager.DefaultEncryptKey;
		TimeoutTime = 5.0f;
		IsPostMethod = false;
		Manager.Add(this);
	}
	/// <summary>
	/// Here the fields stay 0 or null, and they must be set on the returned object.
	/// </summary>
	public static RegistAccountRequest Create(){
		return new RegistAccountRequest();
	}
	public static RegistAccountRequest Create(	int	__platform, // OS種別コード（0:android 1:ios）
		string	__country, // 地域コード
		int	__lang, // 言語コード
		string	__bundle_id // バンドルID
	){
		return new RegistAccountRequest(
			__platform, // OS種別コード（0:android 1:ios）
			__country, // 地域コード
			__lang, // 言語コード
			__bundle_id // バンドルID
	);
    }
	
	protected override void SetupField( TALVORA.Http.Connection __hc ){
		// Ints are sent as decimal text, e.g. (int)Os.iOS gives "1".
		__hc.AddField("platform", platform.ToString());
		__hc.AddField("country", country);
		__hc.AddField("lang", lang.ToString());
		__hc.AddField("bundle_id", bundle_id);
	}

	protected override TALVORA.Http.Response Parse( string __text ){
		TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader( __text );
		RegistAccountResponse response = new RegistAccountResponse(reader);
		
		ResCode = response.res_code;
		ErrMsg = response.msg;
		
		return response;
	}
	
	public int platform;// OS種別コード（0:android 1:ios）
	public string country;// 地域コード
	public int lang;// 言語コード
	public string bundle_id;// バンドルID
}
	
	
}
