/*
 * Builds the GateDungeon.do request that sends one dungeon id. Create picks a constructor. Setting
 * fixes the endpoint, server, user agent, key and timeout and registers the instance with
 * TALVORA.Http.Manager. SetupField sends the id field, and Parse turns the reply into a
 * GateDungeonResponse and copies its result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Dungeon {
	public class GateDungeonRequest : TALVORA.Http.Request {
		
		/// <summary>ダンジョンID</summary>
		public int id;
		
		/// <summary>コンストラクタ</summary>
		private GateDungeonRequest() {
			this.Setting();
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		private GateDungeonRequest(int id) {
			// id is stored before Setting registers the instance; the parameterless Create leaves
			// it at 0.
			this.id = id;
			this.Setting();
			return;
		}
		
		/// <summary>生成直後の初期設定</summary>
		private void Setting() {
			this.Url = "GateDungeon.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
			return;
		}
		
		/// <summary>生成データ取得</summary>
		public static GateDungeonRequest Create() {
			return new GateDungeonRequest();
		}
		
		/// <summary>生成データ取得</summary>
		public static GateDungeonRequest Create(int id) {
			return new GateDungeonRequest(id);
		}
		
		/// <summary>Requestに送るデータを格納する</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			__hc.AddField("id", this.id.ToString());
			return;
		}
		
		/// <summary>レスポンスの解析</summary>
		protected override TALVORA.Http.Response Parse(string __text) {
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			GateDungeonResponse response = new GateDungeonResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		}
	}
}
