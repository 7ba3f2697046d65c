/*
 * Builds the evolve request for one base devil with its ingredient devils and devil items, and
 * parses the outcome. Create stores the four values through a private constructor. Setting then
 * fixes the endpoint, server, user agent, account key and a 5 timeout, and passes the request to
 * Manager.Add. SetupField writes the base devil as one field and each array as repeated fields.
 * Parse reads the reply into an EvolveExecResponse with the remaining money, the evolved devil and
 * optional limited bonus data.
 */
using System;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace Evolve {
  /// <summary>
	/// 実行のリクエスト
	/// \brief 引き渡されるパラメータ
    /// <code>
    /// <request>
    /// <method>EvolveExecRequest</method>
    /// <base_devil>long</base_devil>
    /// <ingredient_devils>long</ingredient_devils>
    /// <devil_item_id>int</devil_item_id>
    /// <devil_item_num>int</devil_item_num>
    /// </request>
    /// </code>
	/// </summary>
	public class EvolveExecRequest : TALVORA.Http.Request {

		// クエリ
		public long base_devil;
		/// <summary>
		/// 超着玉ハントを同時にできなくなったので，ingredient_devilsは
		/// キャラクター素材を想定(進化レシピIDを素材指定する場合は，
		/// devil_item_idアイテム悪魔IDを指定)
		/// </summary>
		public long[] ingredient_devils;
		/// <summary>
		/// 進化素材のアイテム悪魔ID
		/// </summary>
		public int[] devil_item_id;
		/// <summary>
		/// 進化素材のアイテム悪魔所持数
		/// </summary>
		public int[] devil_item_num;

		// コンストラクタ
		private EvolveExecRequest() {
			Setting();
		}
		// コンストラクタ
		private EvolveExecRequest(long base_devil, long[] ingredient_devils, int[] devil_item_id, int[] devil_item_num) {
			this.base_devil = base_devil;
			this.ingredient_devils = ingredient_devils;
			this.devil_item_id = devil_item_id;
			this.devil_item_num = devil_item_num;
			Setting();
		}

		// 初期値代入
		private void Setting() {
			Url = "EvolveExec.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		// クエリ無しのコンストラクタ
		public static EvolveExecRequest Create() {
			return new EvolveExecRequest();
		}

		// クエリ有りのコンストラクタ
		public static EvolveExecRequest Create(long base_devil, long[] ingredient_devils, int[] devil_item_id, int[] devil_item_num) {
			return new EvolveExecRequest(base_devil, ingredient_devils, devil_item_id, devil_item_num);
		}

		// HttpConnectionにフィールドを設定
		protected override void SetupField(TALVORA.Http.Connection __hc) {
			__hc.AddField("base_devil", base_devil.ToString());
			// Each array element becomes its own field under the same name, in array order, and a
			// null or empty array adds no field. For example, ingredient_devils {11, 12} adds
			// ingredient_devils=11 and ingredient_devils=12.
			if(ingredient_devils!=null){
				for(int __i = 0; __i < ingredient_devils.Length; __i++) {
					__hc.AddField("ingredient_devils", ingredient_devils[__i].ToString());
				}
			}
			// devil_item_id and devil_item_num are written as two separate runs of fields, and
			// nothing here checks that their lengths match.
			if(devil_item_id!=null){
				for(int __i = 0; __i < devil_item_id.Length; __i++) {
					__hc.AddField("devil_item_id", devil_item_id[__i].ToString());
				}
			}
			if(devil_item_num!=null){
				for(int __i = 0; __i < devil_item_num.Length; __i++) {
					__hc.AddField("devil_item_num", devil_item_num[__i].ToString());
				}
			}
		}

		// レスポンスをパース
		protected override Response Parse(string __text) {
			Reader __reader = new Reader(__text);
			EvolveExecResponse __var = new EvolveExecResponse(__reader);
			// The response's res_code and msg are copied so the request itself carries the result
			// code and error message.
			this.ResCode = __var.res_code;
			this.ErrMsg = __var.msg;
			return __var;
		}
	}

	public class EvolveExecResponse : TALVORA.Http.Response {
		/// <summary>
		/// 残り必殺悪魔数
		/// </summary>
		public int money;
		/// <summary>
		/// 進化結果の悪魔情報
		/// </summary>
		public Peltevex.Http.Devil.SCDevil result_devil;
		/// <summary>
		/// 2017年6月27日追記
		/// 悪魔情報※種別が数量限定悪魔の場合　status:2
		/// </summary>
		public Peltevex.Http.Devil.SCDevil devil_status;
		/// <summary>
		/// 数量限定悪魔情報
		/// </summary>
		public Peltevex.Http.LoginBonus.SCLoginBonusLimited limited_bonus;
		/// <summary>
		/// 2017年12月13日追記 
		/// 評価ワンクリックダイアログ131をするかどうかのフラグ true:する false:しない
		/// </summary>
		public bool is_review;
		public EvolveExecResponse(Reader __reader) {
			if (__reader==null) return;
			while (true) {
				Token t = __reader.GetToken();
				if(t.type == Token.Type.ObjectBegin) continue;
				if(t.type == Token.Type.ObjectEnd) break;
				__parseResponse(t.GetString(), __reader);
			}
		}
		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
				case "money":
					// money is an int in this response, while EvolveResponse reads a key of the
					// same name as an SCItem object.
					money = __reader.GetToken().Int;
					break;
				case "result_devil":
					// The SCDevil and SCLoginBonusLimited constructors get the reader with no
					// token read first here, so each nested constructor consumes the whole value
					// itself.
					result_devil = new Peltevex.Http.Devil.SCDevil(__reader);
					break;
				case "devil_status":
					devil_status = new Peltevex.Http.Devil.SCDevil(__reader);
					break;
				case "limited_bonus":
					limited_bonus = new Peltevex.Http.LoginBonus.SCLoginBonusLimited(__reader);
					break;
				case "is_review":
					is_review = __reader.GetToken().Bool;
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}
} // Evolve

} // Http

} // Peltevex
