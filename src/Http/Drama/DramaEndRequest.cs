/*
 * Builds the DramaEnd.do request that reports the outcome of a drama: a path plus three integer
 * lists for select IDs, select results and bond points. Instances are made only through Create.
 * Both constructors finish in Setting, which fixes the endpoint, server, user agent, key and
 * timeout and registers the instance with TALVORA.Http.Manager. SetupField turns the fields into
 * form fields, and Parse turns the reply into a DramaEndResponse and copies its result code and
 * message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Drama {
	public class DramaEndRequest : TALVORA.Http.Request {
		
		/// <summary>String型はBase64エンコードすること</summary><br />
		/// <summary>パス</summary>
		public string path;
		
		/// <summary>すべてのselectのID、途中で病院に行っていなければ１回のみ</summary>
		public int[] id;
		
		/// <summary>すべてのselect結果、顛末と同じページのものはすべて含めて送る</summary>
		public int[] select;
		
		/// <summary>選択肢とセットで選ばれた絆ポイントを参加しているキャラの数だけ送る、選択肢が発生しない顛末ではキャラ数０</summary>
		public int[] lnc_pt;
		
		/// <summary>コンストラクタ</summary>
		private DramaEndRequest() {
			this.Setting();
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		private DramaEndRequest(string path, int[] id, int[] select, int[] lnc_pt) {
			this.path = path;
			this.id = id;
			this.select = select;
			this.lnc_pt = lnc_pt;
			// The fields are assigned before Setting, so they already hold their values when
			// Manager.Add receives the instance.
			this.Setting();
			return;
		}
		
		/// <summary>生成直後の初期設定</summary>
		private void Setting() {
			this.Url = "DramaEnd.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
			return;
		}
		
		/// <summary>生成データ取得</summary>
		public static DramaEndRequest Create() {
			return new DramaEndRequest();
		}
		
		/// <summary>生成データ取得</summary>
		public static DramaEndRequest Create(string path, int[] id, int[] select, int[] lnc_pt) {
			return new DramaEndRequest(path, id, select, lnc_pt);
		}
		
		/// <summary>Requestに送るデータを格納する</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			__hc.AddField("path", this.path);
			// Each array element becomes its own repeated field under the same name; for id = {3,
			// 7}, two fields, id=3 and id=7, are added. A null array adds nothing, and path is
			// added as stored.
			if(this.id != null) {
				for(int cnt0 = 0; cnt0 < this.id.Length; cnt0++) {
					__hc.AddField("id", this.id[cnt0].ToString());
				}
			}
			if(this.select != null) {
				for(int cnt0 = 0; cnt0 < this.select.Length; cnt0++) {
					__hc.AddField("select", this.select[cnt0].ToString());
				}
			}
			if(this.lnc_pt != null) {
				for(int cnt0 = 0; cnt0 < this.lnc_pt.Length; cnt0++) {
					__hc.AddField("lnc_pt", this.lnc_pt[cnt0].ToString());
				}
			}
			return;
		}
		
		/// <summary>レスポンスの解析</summary>
		protected override TALVORA.Http.Response Parse(string __text) {
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			DramaEndResponse response = new DramaEndResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		}
	}
}
