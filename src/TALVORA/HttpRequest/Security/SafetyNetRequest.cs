using System;
using TALVORA.Common;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Security
{
/// <summary>
/// A sensible api request.<br />
/// 操作判定判定リクエスト.<br />
/// [server]:[/application]/SafetyNet.do<br />
/// ex)http://www.sample.com/SafetyNet.do
/// </summary>
public class SafetyNetRequest : TALVORA.Http.Request
{
	/********** require params ***********/
	/// <summary>
	/// Json web signature
	/// </summary>
	public string jws;

	/********** pararent ***********/
	private SafetyNetRequest() { Setting(); }
	private SafetyNetRequest(
		string jws
	) {
		this.jws = jws;

		Setting();
	}
	
	private void Setting() {
		// default setting
		Url = "SafetyNet.do";
		// The server root and user agent are taken from the "sim" entry, and bodies use the
		// account key. Like the other calls here, it times out after 5 and registers itself with
		// the HTTP manager while being constructed.
		Server = TALVORA.Http.Manager.ServerRoot["sim"];
		UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		TimeoutTime = 5;
		IsPostMethod = true;

		TALVORA.Http.Manager.Add(this);
	}

	// インスタンス生成
	public static SafetyNetRequest Create() { return new SafetyNetRequest(); }
	public static SafetyNetRequest Create(
		string jws
	) { return new SafetyNetRequest(
		jws
	); }

	//
	protected override void SetupField (TALVORA.Http.Connection __hc) {

		__hc.AddField ("jws", jws);
	}

	/// <summary>
	/// ResCode and ErrMsg are copied from the parsed body, so failure codes come from the JSON
	/// rather than the transport.
	/// </summary>
	protected override Response Parse (string __text)
	{
		var reader = new TALVORA.Common.Json.Reader(__text);
		var response = new SafetyNetResponse(reader);

		ResCode = response.res_code;
		ErrMsg = response.msg;

		return response;
	}
}

// MARK: - Response(レスポンス)

/// <summary>
/// A sensible api response.<br />
/// 操作判定判定レスポンス.<br />
/// 
/// </summary>
public class SafetyNetResponse : TALVORA.Http.Response
{
	/********** pararents ***********/
	public SafetyNetResponse(TALVORA.Common.Json.Reader __reader) {
		if( __reader == null ) {
			return;
		}
		// Reads tokens until the closing brace of the top-level object. Every key other than a
		// brace is passed to __parseResponse, which must consume that key's value, or the next
		// token read here would be a value instead of a key.
		for (; ; )
		{
    		var node = __reader.GetToken();
    		
			switch(node.type) {
				case TALVORA.Common.Json.Token.Type.ObjectBegin: {
					continue;		// continue for statement
				}

				case TALVORA.Common.Json.Token.Type.ObjectEnd: {
					break;			// break  for statement
				}

				default: {
	    		__parseResponse(node.GetString(), __reader);	// call virtual method
					continue;		// continue for statement
				}
			}// switch(node.type) {

			break;
		}// for (; ; )
	}

	/// __key is string of 'param name' transmitted to server.(sharp11)
	/// Be sure to add a __key string to the case statement each time you add a parameter..
	/// __key は サーバに送信する'パラメータ名' の文字列.(大文字小文字区別).
	/// パラメータを追加する度に、__keyナンチャラの case文に文字列を追加すること…
	protected override void __parseResponse (string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch (__key)
		{
			// ------------------------------
			default: {
				// ここに記述されていないparamNameは基底クラスで処理される
				base.__parseResponse(__key, __reader);
				break;
			}
		}// switch (__key)

	}// protected override void __parseResponse (string __key, TALVORA.Common.Json.Reader __reader)
};




















/// <summary>
/// A sensible api request.<br />
/// SafetyNetEntryオブジェクト取得 API リクエスト.<br />
/// [server]:[/application]/SafetyNetEntry.do<br />
/// ex)http://www.sample.com/SafetyNetEntry.do
/// </summary>
public class SafetyNetEntryRequest : TALVORA.Http.Request
{
	/********** pararent ***********/
	private SafetyNetEntryRequest() { Setting(); }
	
	private void Setting() {
		// default setting
		Url = "SafetyNetEntry.do";
		Server = TALVORA.Http.Manager.ServerRoot["sim"];
		UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		TimeoutTime = 5;
		// This call uses GET and sends no fields. The nonce it returns is what SNTestRequest later
		// posts back.
		IsPostMethod = false;

		TALVORA.Http.Manager.Add(this);
	}

	// インスタンス生成
	public static SafetyNetEntryRequest Create() { return new SafetyNetEntryRequest(); }

	//
	protected override void SetupField (TALVORA.Http.Connection __hc) {
	}

	protected override Response Parse (string __text)
	{
		var reader = new TALVORA.Common.Json.Reader(__text);
		var response = new SafetyNetEntryResponse(reader);

		ResCode = response.res_code;
		ErrMsg = response.msg;

		return response;
	}
}

// MARK: - Response(レスポンス)

/// <summary>
/// A sensible api response.<br />
/// SafetyNetEntryオブジェクト取得 APIレスポンス.<br />
/// 
/// </summary>
public class SafetyNetEntryResponse : TALVORA.Http.Response
{
	/// <summary>
	/// ノンス
	/// </summary>
	public string nonce;

	/********** pararents ***********/
	public SafetyNetEntryResponse(TALVORA.Common.Json.Reader __reader) {
		if( __reader == null ) {
			return;
		}
		for (; ; )
		{
    		var node = __reader.GetToken();
    		
			switch(node.type) {
				case TALVORA.Common.Json.Token.Type.ObjectBegin: {
					continue;		// continue for statement
				}

				case TALVORA.Common.Json.Token.Type.ObjectEnd: {
					break;			// break  for statement
				}

				default: {
	    		__parseResponse(node.GetString(), __reader);	// call virtual method
					continue;		// continue for statement
				}
			}// switch(node.type) {

			break;
		}// for (; ; )
	}

	/// __key is string of 'param name' transmitted to server.(sharp11)
	/// Be sure to add a __key string to the case statement each time you add a parameter..
	/// __key は サーバに送信する'パラメータ名' の文字列.(大文字小文字区別).
	/// パラメータを追加する度に、__keyナンチャラの case文に文字列を追加すること…
	protected override void __parseResponse (string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch (__key)
		{
			/// json:nonce
			case "nonce":{
				// Reads the next token as the value of "nonce". Any key not handled here falls to
				// the base class.
				nonce = __reader.GetToken().String;
				break;
			}

			// ------------------------------
			default: {
				// ここに記述されていないparamNameは基底クラスで処理される
				base.__parseResponse(__key, __reader);
				break;
			}
		}// switch (__key)

	}// protected override void __parseResponse (string __key, TALVORA.Common.Json.Reader __reader)
};






































/// <summary>
/// A sensible api request.<br />
/// 操作判定エントリリクエスト.<br />
/// [server]:[/application]/SNEntry.do<br />
/// ex)http://www.sample.com/SNEntry.do
/// </summary>
public class SNEntryRequest : TALVORA.Http.Request
{
	/********** require params ***********/
	/// <summary>
	/// 基本端末情報
	/// </summary>
	public string basic_info;

	/********** pararent ***********/
	private SNEntryRequest() { Setting(); }
	private SNEntryRequest(
		string basic_info
	) {
		this.basic_info = basic_info;

		Setting();
	}
	
	private void Setting() {
		// default setting
		Url = "SNEntry.do";
		Server = TALVORA.Http.Manager.ServerRoot["sim"];
		UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		TimeoutTime = 5;
		// basic_info is added through AddField even though the method is GET. How it is sent
		// depends on Connection.
		IsPostMethod = false;

		TALVORA.Http.Manager.Add(this);
	}

	// インスタンス生成
	public static SNEntryRequest Create() { return new SNEntryRequest(); }
	public static SNEntryRequest Create(
		string basic_info
	) { return new SNEntryRequest(
		basic_info
	); }

	//
	protected override void SetupField (TALVORA.Http.Connection __hc) {

		__hc.AddField ("basic_info", basic_info);
	}

	protected override Response Parse (string __text)
	{
		var reader = new TALVORA.Common.Json.Reader(__text);
		var response = new SNEntryResponse(reader);

		ResCode = response.res_code;
		ErrMsg = response.msg;

		return response;
	}
}

// MARK: - Response(レスポンス)

/// <summary>
/// A sensible api response.<br />
/// 操作判定エントリレスポンス.<br />
/// 
/// </summary>
public class SNEntryResponse : TALVORA.Http.Response
{
	/// <summary>
	/// ノンス
	/// </summary>
	public string nonce;

	/********** pararents ***********/
	public SNEntryResponse(TALVORA.Common.Json.Reader __reader) {
		if( __reader == null ) {
			return;
		}
		for (; ; )
		{
    		var node = __reader.GetToken();
    		
			switch(node.type) {
				case TALVORA.Common.Json.Token.Type.ObjectBegin: {
					continue;		// continue for statement
				}

				case TALVORA.Common.Json.Token.Type.ObjectEnd: {
					break;			// break  for statement
				}

				default: {
	    		__parseResponse(node.GetString(), __reader);	// call virtual method
					continue;		// continue for statement
				}
			}// switch(node.type) {

			break;
		}// for (; ; )
	}

	/// __key is string of 'param name' transmitted to server.(sharp11)
	/// Be sure to add a __key string to the case statement each time you add a parameter..
	/// __key は サーバに送信する'パラメータ名' の文字列.(大文字小文字区別).
	/// パラメータを追加する度に、__keyナンチャラの case文に文字列を追加すること…
	protected override void __parseResponse (string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch (__key)
		{
			/// json:nonce
			case "nonce":{
				nonce = __reader.GetToken().String;
				break;
			}

			// ------------------------------
			default: {
				// ここに記述されていないparamNameは基底クラスで処理される
				base.__parseResponse(__key, __reader);
				break;
			}
		}// switch (__key)

	}// protected override void __parseResponse (string __key, TALVORA.Common.Json.Reader __reader)
};

















/// <summary>
/// A sensible api request.<br />
/// 操作判定判定リクエスト.<br />
/// [server]:[/application]/SNTest.do<br />
/// ex)http://www.sample.com/SNTest.do
/// </summary>
public class SNTestRequest : TALVORA.Http.Request
{
	/********** require params ***********/
	/// <summary>
	/// Json web signature
	/// </summary>
	public string jws;
	/// <summary>
	/// 基本端末情報
	/// </summary>
	public string device_info;
	/// <summary>
	/// ステータスコード
	/// </summary>
	public int status_code;
	/// <summary>
	/// ノンス
	/// </summary>
	public string nonce;

	/********** pararent ***********/
	private SNTestRequest() { Setting(); }
	private SNTestRequest(
		string jws,
		string device_info,
		int status_code,
		string nonce
	) {
		this.jws = jws;
		this.device_info = device_info;
		this.status_code = status_code;
		this.nonce = nonce;

		Setting();
	}
	
	private void Setting() {
		// default setting
		Url = "SNTest.do";
		Server = TALVORA.Http.Manager.ServerRoot["sim"];
		UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
		EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
		TimeoutTime = 5;
		IsPostMethod = true;

		TALVORA.Http.Manager.Add(this);
	}

	// インスタンス生成
	public static SNTestRequest Create() { return new SNTestRequest(); }
	public static SNTestRequest Create(
		string jws,
		string device_info,
		int status_code,
		string nonce
	) { return new SNTestRequest(
		jws,
		device_info,
		status_code,
		nonce
	); }

	//
	protected override void SetupField (TALVORA.Http.Connection __hc) {

		__hc.AddField ("jws", jws);
		__hc.AddField ("device_info", device_info);
		// status_code is sent as its decimal text form, for example -1 becomes "-1".
		__hc.AddField ("status_code", status_code.ToString());
		__hc.AddField ("nonce", nonce);
	}

	protected override Response Parse (string __text)
	{
		var reader = new TALVORA.Common.Json.Reader(__text);
		var response = new SNTestResponse(reader);

		ResCode = response.res_code;
		ErrMsg = response.msg;

		return response;
	}
}

// MARK: - Response(レスポンス)

/// <summary>
/// A sensible api response.<br />
/// 操作判定判定レスポンス.<br />
/// 
/// </summary>
public class SNTestResponse : TALVORA.Http.Response
{
	/********** pararents ***********/
	public SNTestResponse(TALVORA.Common.Json.Reader __reader) {
		if( __reader == null ) {
			return;
		}
		for (; ; )
		{
    		var node = __reader.GetToken();
    		
			switch(node.type) {
				case TALVORA.Common.Json.Token.Type.ObjectBegin: {
					continue;		// continue for statement
				}

				case TALVORA.Common.Json.Token.Type.ObjectEnd: {
					break;			// break  for statement
				}

				default: {
	    		__parseResponse(node.GetString(), __reader);	// call virtual method
					continue;		// continue for statement
				}
			}// switch(node.type) {

			break;
		}// for (; ; )
	}

	/// __key is string of 'param name' transmitted to server.(sharp11)
	/// Be sure to add a __key string to the case statement each time you add a parameter..
	/// __key は サーバに送信する'パラメータ名' の文字列.(大文字小文字区別).
	/// パラメータを追加する度に、__keyナンチャラの case文に文字列を追加すること…
	protected override void __parseResponse (string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch (__key)
		{
			// ------------------------------
			default: {
				// ここに記述されていないparamNameは基底クラスで処理される
				base.__parseResponse(__key, __reader);
				break;
			}
		}// switch (__key)

	}// protected override void __parseResponse (string __key, TALVORA.Common.Json.Reader __reader)
};

}
