/*
 * Builds the request that links an account with a Facebook user id, and parses the reply. Create
 * passes fb_user_id, platform and lang through a private constructor before Setting sets the
 * endpoint path and passes the request to Manager.Add. Unlike the other requests in this document,
 * it uses DefaultEncryptKey instead of AccountEncryptKey. SetupField sends the id as given and the
 * two ints as decimal text, and Parse copies res_code and msg onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace Facebook {
  /// <summary>
	/// Facebook認証情報連携のリクエスト
	/// </summary>
	public class AccountTransferFacebookRequest : TALVORA.Http.Request {

		// クエリ
		public string fb_user_id;
		public int platform;
		public int lang;

		// コンストラクタ
		private AccountTransferFacebookRequest() {
			Setting();
		}
		// コンストラクタ
		private AccountTransferFacebookRequest(string fb_user_id, int platform, int lang) {
			this.fb_user_id = fb_user_id;
			this.platform = platform;
			this.lang = lang;
			Setting();
		}

		// 初期値代入
		private void Setting() {
			Url = "common/facebook/AccountTransferFacebook.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.DefaultEncryptKey;
			TimeoutTime = 5f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		// クエリ無しのコンストラクタ
		public static AccountTransferFacebookRequest Create() {
			return new AccountTransferFacebookRequest();
		}

		// クエリ有りのコンストラクタ
		public static AccountTransferFacebookRequest Create(string fb_user_id, int platform, int lang) {
			return new AccountTransferFacebookRequest(fb_user_id, platform, lang);
		}

		// HttpConnectionにフィールドを設定
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			__hc.AddField("fb_user_id", fb_user_id);
			// platform and lang are ints sent as text, so the no-argument Create sends "0" for
			// both.
			__hc.AddField("platform", platform.ToString());
			__hc.AddField("lang", lang.ToString());
		}

		// レスポンスをパース
		protected override Response Parse(string __text) {
			Reader __reader = new Reader(__text);
			AccountTransferFacebookResponse __var = new AccountTransferFacebookResponse(__reader);
			this.ResCode = __var.res_code;
			this.ErrMsg = __var.msg;
			return __var;
		}
	}

} // Facebook

} // Http

} // Peltevex
