/*
 * Builds the Drama.do request that asks for one drama by path and text language. The two values go
 * out as the lang and path form fields, in that order. Setting runs from both constructors, fixes
 * the endpoint, server, user agent, key and timeout, and registers the instance with
 * TALVORA.Http.Manager. Parse returns a DramaResponse and copies its result code and message onto
 * the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Drama {
	public class DramaRequest : TALVORA.Http.Request {
		
		/// <summary>String型はBase64エンコードすること</summary><br />
		/// <summary>lang @ref Peltevex_Const_Lang_GameText</summary>
		public int lang;
		
		/// <summary>パス</summary>
		public string path;
		
		/// <summary>コンストラクタ</summary>
		private DramaRequest() {
			this.Setting();
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		private DramaRequest(int lang, string path) {
			// Both values are stored before Setting runs, so the instance is complete when it is
			// registered.
			this.lang = lang;
			this.path = path;
			this.Setting();
			return;
		}
		
		/// <summary>生成直後の初期設定</summary>
		private void Setting() {
			this.Url = "Drama.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
			return;
		}
		
		/// <summary>生成データ取得</summary>
		public static DramaRequest Create() {
			return new DramaRequest();
		}
		
		/// <summary>生成データ取得</summary>
		public static DramaRequest Create(int lang, string path) {
			return new DramaRequest(lang, path);
		}
		
		/// <summary>Requestに送るデータを格納する</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			__hc.AddField("lang", this.lang.ToString());
			// path is added as stored, without conversion; lang is sent as its decimal text.
			__hc.AddField("path", this.path);
			return;
		}
		
		/// <summary>レスポンスの解析</summary>
		protected override TALVORA.Http.Response Parse(string __text) {
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			DramaResponse response = new DramaResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		}
	}
}
