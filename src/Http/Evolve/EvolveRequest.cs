/*
 * Fetches the data behind the evolve list and parses it. The reply holds the devil stock and its
 * limit, the party, dispatch and skill-edit id lists, the recipe items, money, a cost table, a
 * discount and an in-game tutorial. The request has no query fields, so Create only runs the
 * private constructor. Its Setting call sets the endpoint, a 10 timeout and the account key and
 * passes the request to Manager.Add. Parse feeds the reply text to EvolveResponse, which reads key
 * by key and leaves any field whose key is absent at its default.
 */
using System;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace Evolve {
  /// <summary>
	/// 進化上限突破超着玉一覧のリクエスト
	/// \brief 引き渡されるパラメータ
    /// <code>
    /// <request>
    /// <method>EvolveRequest</method>
    /// </request>
    /// </code>
	/// </summary>
	public class EvolveRequest : TALVORA.Http.Request {

		// コンストラクタ
		private EvolveRequest() {
			// Setting is the only initialisation, since there are no fields to assign before the
			// request is handed to Manager.Add.
			Setting();
		}

		// 初期値代入
		private void Setting() {
			Url = "Evolve.do";
			Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 10f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		// クエリ無しのコンストラクタ
		public static EvolveRequest Create() {
			// Create is the only public way to get an instance. Each call both builds a new
			// request and passes it to Manager.Add.
			return new EvolveRequest();
		}

		// HttpConnectionにフィールドを設定
		protected override void SetupField(TALVORA.Http.Connection __hc) {
		}

		// レスポンスをパース
		protected override Response Parse(string __text) {
			// The reader wraps the whole reply text, and EvolveResponse consumes it token by token
			// from the start. ResCode and ErrMsg are then copied from it.
			Reader __reader = new Reader(__text);
			EvolveResponse __var = new EvolveResponse(__reader);
			this.ResCode = __var.res_code;
			this.ErrMsg = __var.msg;
			return __var;
		}
	}

	/// <summary>
	/// Each array here is built only when its key holds an array. A key that is missing or not an
	/// array leaves the field null.
	/// </summary>
	public class EvolveResponse : TALVORA.Http.Response {
		/// <summary>
		/// 超着玉リストデータ
		/// </summary>
		public Peltevex.Http.Devil.SCDevil[] stock;
		/// <summary>
		/// 超着玉最大所持数
		/// </summary>
		public int devil_max;
		/// <summary>
		/// 編成登録情報
		/// </summary>
		public long[] parties;
		/// <summary>
		/// ダンジョン編成登録情報
		/// </summary>
		public long[] dungeon_parties;
		/// <summary>
		/// 防衛部隊編成登録情報
		/// </summary>
		public long[] defence_parties;
		/// <summary>
		/// 派遣中の悪魔
		/// </summary>
		public long[] dispatch_devils;
		/// <summary>
		/// スキル編集中の悪魔
		/// </summary>
		public long[] skl_edt_devils;
		/// <summary>
		/// 助っ人編成
		/// </summary>
		public long helper;
		/// <summary>
		/// 進化レシピ情報一覧
		/// </summary>
		public Peltevex.Http.Item.SCDevilItem[] devil_item;
		/// <summary>
		/// 必殺悪魔
		/// </summary>
		public Peltevex.Http.Item.SCItem money;
		/// <summary>
		/// 獲得金額の増減倍率配列
		/// </summary>
		public int[] cost_tbl;
		/// <summary>
		/// 割引率
		/// </summary>
		public int fac_discount;
		/// <summary>
		/// 2017年3月23日追記 ゲーム内チュートリアル
		/// ダンジョン初回起動時に実行するゲーム内チュートリアル
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;
		private static Dictionary<string, int> crp;
		/// <summary>
		/// With a null reader, every array and object field stays null, and devil_max, helper and
		/// fac_discount stay 0.
		/// </summary>
		public EvolveResponse(Reader __reader) {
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
				// stock keeps JSON null elements as null entries, so its length matches the array
				// in the reply even when some slots are null.
				case "stock":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						if(___token.type == Token.Type.ArrayBegin) {
							List<Peltevex.Http.Devil.SCDevil> ___array = new List<Peltevex.Http.Devil.SCDevil>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								if (___token.type == Token.Type.Null)
									___array.Add(null);
								else {
									___array.Add(new Peltevex.Http.Devil.SCDevil(__reader));
								}
							}
							stock = ___array.ToArray();
						}
						break;
					}
				case "devil_max":
					// devil_max is read on its own and is not checked against the stock length
					// here.
					devil_max = __reader.GetToken().Int;
					break;
				case "parties":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						// Id arrays convert each element with .Long and have no separate null
						// branch, unlike the object arrays. An empty array still gives a
						// zero-length array, not null.
						if(___token.type == Token.Type.ArrayBegin) {
							List<long> ___array = new List<long>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								___array.Add(___token.Long);
							}
							parties = ___array.ToArray();
						}
						break;
					}
				case "dungeon_parties":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						if(___token.type == Token.Type.ArrayBegin) {
							List<long> ___array = new List<long>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								___array.Add(___token.Long);
							}
							dungeon_parties = ___array.ToArray();
						}
						break;
					}
				case "defence_parties":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						if(___token.type == Token.Type.ArrayBegin) {
							List<long> ___array = new List<long>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								___array.Add(___token.Long);
							}
							defence_parties = ___array.ToArray();
						}
						break;
					}
				case "dispatch_devils":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						if(___token.type == Token.Type.ArrayBegin) {
							List<long> ___array = new List<long>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								___array.Add(___token.Long);
							}
							dispatch_devils = ___array.ToArray();
						}
						break;
					}
				case "skl_edt_devils":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						if(___token.type == Token.Type.ArrayBegin) {
							List<long> ___array = new List<long>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								___array.Add(___token.Long);
							}
							skl_edt_devils = ___array.ToArray();
						}
						break;
					}
				// helper is a single id read as a long; an absent key leaves it 0.
				case "helper":
					helper = __reader.GetToken().Long;
					break;
				case "devil_item":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						// devil_item elements are built by SCDevilItem on the same reader once the
						// loop has taken the element's first token.
						if(___token.type == Token.Type.ArrayBegin) {
							List<Peltevex.Http.Item.SCDevilItem> ___array = new List<Peltevex.Http.Item.SCDevilItem>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								if (___token.type == Token.Type.Null)
									___array.Add(null);
								else {
									___array.Add(new Peltevex.Http.Item.SCDevilItem(__reader));
								}
							}
							devil_item = ___array.ToArray();
						}
						break;
					}
				// This money key holds an object, read by SCItem from the shared reader.
				case "money":
					money = new Peltevex.Http.Item.SCItem(__reader);
					break;
				case "cost_tbl":
					{
						Token ___token = __reader.GetToken();
						if(___token.type == Token.Type.ArrayEnd) break;
						if(___token.type == Token.Type.None) break;
						// cost_tbl is read as ints. For example, [100, 150] gives cost_tbl.Length
						// 2 with cost_tbl[1] = 150.
						if(___token.type == Token.Type.ArrayBegin) {
							List<int> ___array = new List<int>();
							while (true) {
								___token = __reader.GetToken();
								if(___token.type == Token.Type.ArrayEnd) break;
								if(___token.type == Token.Type.None) break;
								___array.Add(___token.Int);
							}
							cost_tbl = ___array.ToArray();
						}
						break;
					}
				case "fac_discount":
					// fac_discount is taken as a plain int, with no scaling applied here.
					fac_discount = __reader.GetToken().Int;
					break;
				case "igt":
					// igt is parsed only when the key is present, so it stays null for replies
					// that carry no such entry.
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				default:
					// Unmatched keys go to the base Response parser instead of being skipped here.
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}
} // Evolve

} // Http

} // Peltevex
