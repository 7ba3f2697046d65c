/*
 * Builds the parameterless DramaFetchAll.do request. Setting fixes the endpoint, server, user
 * agent, key and a timeout of 5 and registers the instance with TALVORA.Http.Manager, and Parse
 * wraps the reply in a DramaFetchAllResponse whose result code and message are copied onto the
 * request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Drama {
	public class DramaFetchAllRequest : TALVORA.Http.Request {
		
		/// <summary>コンストラクタ</summary>
		private DramaFetchAllRequest() {
			this.Setting();
			return;
		}
		
		/// <summary>生成直後の初期設定</summary>
		private void Setting() {
			this.Url = "DramaFetchAll.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
			return;
		}
		
		/// <summary>生成データ取得</summary>
		public static DramaFetchAllRequest Create() {
			return new DramaFetchAllRequest();
		}
		
		/// <summary>Requestに送るデータを格納する</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			// No form fields are sent; the request carries only its endpoint and connection
			// settings.
			return;
		}
		
		/// <summary>レスポンスの解析</summary>
		protected override TALVORA.Http.Response Parse(string __text) {
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			DramaFetchAllResponse response = new DramaFetchAllResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		}
	}
}
