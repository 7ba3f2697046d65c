/*
 * Sends a POST to MagatamaSell.do listing magatama ids and a playing_id, and turns the reply into
 * a MagatamaSellResponse. Setting, run by each constructor, fixes the endpoint and connection
 * settings and registers the request with the manager. SetupField writes the values out, and Parse
 * copies the reply's code and message onto the request.
 */
namespace Peltevex.Http.Magatama {

//----------------------------------------
// リクエスト生成クラス.
//----------------------------------------
public class MagatamaSellRequest : TALVORA.Http.Request {

//■変数宣言欄
public long[] mgtms;
public long playing_id;

private MagatamaSellRequest() {
	this.Setting();
}

private MagatamaSellRequest(long[] mgtms, long playing_id) {
	this.mgtms = mgtms;
	this.playing_id = playing_id;
	this.Setting();
}

private void Setting() {
	Url = "MagatamaSell.do";
	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
	UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
	EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
	TimeoutTime = 5.0f;
	IsPostMethod = true;
	TALVORA.Http.Manager.Add(this);
}

public static MagatamaSellRequest Create() {
	return new MagatamaSellRequest();
}

public static MagatamaSellRequest Create(long[] mgtms, long playing_id) {
	return new MagatamaSellRequest(mgtms, playing_id);
}

//------------------------------
// 変数設定.
//------------------------------
protected override void SetupField(TALVORA.Http.Connection __hc) {
//■格納変数生成欄
if (mgtms != null) {
// Each id is sent as its own field under the same mgtms key, so {5, 9} gives mgtms=5 and mgtms=9;
// a null or empty array sends no mgtms field at all.
for (int i = 0; i < mgtms.Length; i++) {
__hc.AddField("mgtms", mgtms[i].ToString());
}
}
__hc.AddField("playing_id", playing_id.ToString());
}

//------------------------------
// decrypt から呼ばれるパース関数 (レスポンスのパースのみ).
//------------------------------
protected override TALVORA.Http.Response Parse(string __text) {

	TALVORA.Common.Json.Reader rd = new TALVORA.Common.Json.Reader(__text);

	MagatamaSellResponse r = new MagatamaSellResponse(rd);
	this.ResCode = r.res_code;
	this.ErrMsg = r.msg;
	return r;
}

}
}
