/*
 * Sends a GET to MagatamaRemove.do with a devil_uniq and a part number, and turns the reply into a
 * MagatamaRemoveResponse. Each constructor ends in Setting, which fixes the endpoint, server, key,
 * 5-second timeout and method, and then registers the request with the manager. SetupField later
 * writes the values as string fields, and Parse copies the reply's code and message back onto the
 * request.
 */
namespace Peltevex.Http.Magatama {

//----------------------------------------
// リクエスト生成クラス.
//----------------------------------------
public class MagatamaRemoveRequest : TALVORA.Http.Request {

//■変数宣言欄
public long devil_uniq;
public int part;

private MagatamaRemoveRequest() {
	this.Setting();
}

private MagatamaRemoveRequest(long devil_uniq, int part) {
	// The values are stored before Setting runs, so the request is already filled in when Setting
	// hands it to Manager.Add.
	this.devil_uniq = devil_uniq;
	this.part = part;
	this.Setting();
}

private void Setting() {
	Url = "MagatamaRemove.do";
	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
	UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
	EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
	TimeoutTime = 5.0f;
	IsPostMethod = false;
	TALVORA.Http.Manager.Add(this);
}

public static MagatamaRemoveRequest Create() {
	return new MagatamaRemoveRequest();
}

public static MagatamaRemoveRequest Create(long devil_uniq, int part) {
	return new MagatamaRemoveRequest(devil_uniq, part);
}

//------------------------------
// 変数設定.
//------------------------------
protected override void SetupField(TALVORA.Http.Connection __hc) {
//■格納変数生成欄
__hc.AddField("devil_uniq", devil_uniq.ToString());
__hc.AddField("part", part.ToString());
}

//------------------------------
// decrypt から呼ばれるパース関数 (レスポンスのパースのみ).
//------------------------------
protected override TALVORA.Http.Response Parse(string __text) {

	TALVORA.Common.Json.Reader rd = new TALVORA.Common.Json.Reader(__text);

	MagatamaRemoveResponse r = new MagatamaRemoveResponse(rd);
	this.ResCode = r.res_code;
	this.ErrMsg = r.msg;
	return r;
}

}
}
