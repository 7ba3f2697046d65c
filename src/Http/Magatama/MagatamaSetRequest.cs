/*
 * Sends a GET to MagatamaSet.do naming a devil_uniq, a part and a magatama id, and turns the reply
 * into a MagatamaSetResponse. Each constructor ends in Setting, which fixes the endpoint and
 * connection settings and registers the request with the manager. SetupField writes the three
 * values as string fields, and Parse copies the reply's code and message onto the request.
 */
namespace Peltevex.Http.Magatama {

//----------------------------------------
// リクエスト生成クラス.
//----------------------------------------
public class MagatamaSetRequest : TALVORA.Http.Request {

//■変数宣言欄
public long devil_uniq;
public int part;
public long mgtm;

private MagatamaSetRequest() {
	this.Setting();
}

private MagatamaSetRequest(long devil_uniq, int part, long mgtm) {
	this.devil_uniq = devil_uniq;
	this.part = part;
	this.mgtm = mgtm;
	this.Setting();
}

private void Setting() {
	Url = "MagatamaSet.do";
	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
	UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
	EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
	TimeoutTime = 5.0f;
	IsPostMethod = false;
	TALVORA.Http.Manager.Add(this);
}

/// <summary>
/// The parameterless form leaves all three values at 0, and SetupField still sends each of them as
/// "0".
/// </summary>
public static MagatamaSetRequest Create() {
	return new MagatamaSetRequest();
}

public static MagatamaSetRequest Create(long devil_uniq, int part, long mgtm) {
	return new MagatamaSetRequest(devil_uniq, part, mgtm);
}

//------------------------------
// 変数設定.
//------------------------------
protected override void SetupField(TALVORA.Http.Connection __hc) {
//■格納変数生成欄
__hc.AddField("devil_uniq", devil_uniq.ToString());
__hc.AddField("part", part.ToString());
__hc.AddField("mgtm", mgtm.ToString());
}

//------------------------------
// decrypt から呼ばれるパース関数 (レスポンスのパースのみ).
//------------------------------
protected override TALVORA.Http.Response Parse(string __text) {

	TALVORA.Common.Json.Reader rd = new TALVORA.Common.Json.Reader(__text);

	MagatamaSetResponse r = new MagatamaSetResponse(rd);
	this.ResCode = r.res_code;
	this.ErrMsg = r.msg;
	return r;
}

}
}
