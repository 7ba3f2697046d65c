/*
 * Builds the DramaQuest.do request, which sends one quest_id field. Create picks a constructor.
 * Setting fixes the endpoint, server, user agent, key and timeout and registers the instance with
 * TALVORA.Http.Manager. Parse reads the reply into a DramaQuestResponse and copies its result code
 * and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Drama {
	public class DramaQuestRequest : TALVORA.Http.Request {
		
		/// <summary>クエストID</summary>
		public int quest_id;
		
		/// <summary>コンストラクタ</summary>
		private DramaQuestRequest() {
			this.Setting();
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		private DramaQuestRequest(int quest_id) {
			// quest_id is stored before Setting, so the registered instance already carries it.
			this.quest_id = quest_id;
			this.Setting();
			return;
		}
		
		/// <summary>生成直後の初期設定</summary>
		private void Setting() {
			this.Url = "DramaQuest.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
			return;
		}
		
		/// <summary>生成データ取得</summary>
		public static DramaQuestRequest Create() {
			return new DramaQuestRequest();
		}
		
		/// <summary>生成データ取得</summary>
		public static DramaQuestRequest Create(int quest_id) {
			return new DramaQuestRequest(quest_id);
		}
		
		/// <summary>Requestに送るデータを格納する</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			// The parameterless Create leaves quest_id at 0, so quest_id=0 is sent unless the
			// field is set before the fields are built.
			__hc.AddField("quest_id", this.quest_id.ToString());
			return;
		}
		
		/// <summary>レスポンスの解析</summary>
		protected override TALVORA.Http.Response Parse(string __text) {
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			DramaQuestResponse response = new DramaQuestResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		}
	}
}
