/*
 * Requests stock and party data from "Magatama.do", sending is_equip as its only field. The
 * constructors are private, so instances come from Create. Setting selects AccountEncryptKey, a 10
 * second timeout and a non-POST method, then calls Manager.Add. MagatamaResponse fills its fields
 * with one key loop: object arrays keep null elements as null entries, and long arrays convert
 * every element with t.Long. Any other key is passed to Response.
 */
using System;
using System.Text;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
namespace Peltevex.Http.Magatama
{
	public class MagatamaRequest : Request
	{
		/// <summary>0:保管のみ／1:装備のる有り</summary>
		public int is_equip;
		
		/// <summary>生成</summary>
		MagatamaRequest()
		{
		    Setting();
		}
		
		/// <summary>生成</summary>
		/// <param name="is_equip">0:保管のみ／1:装備のる有り</param>
		MagatamaRequest(int is_equip)
		{
		    // Stored before Setting so Manager.Add receives a filled request.
		    this.is_equip = is_equip;
		    Setting();
		}

		/// <summary>設定</summary>
		private void Setting()
		{
		    Url = "Magatama.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = Manager.AccountEncryptKey;
            // This request allows 10 seconds before timing out.
            TimeoutTime = 10.0f;
            IsPostMethod = false;
		    Manager.Add(this);
		}
		
		/// <summary>生成</summary>
		public static MagatamaRequest Create()
		{
		    // is_equip stays 0 here, so SetupField sends "0" unless the field is set first.
		    return new MagatamaRequest();
		}
		
		/// <summary>生成</summary>
		/// <param name="is_equip">0:保管のみ／1:装備のる有り</param>
		public static MagatamaRequest Create(int is_equip)
		{
		    // The value is passed through unchecked; SetupField sends it with ToString, e.g. 1
		    // becomes "1".
		    return new MagatamaRequest(is_equip);
		}
		
		/// <summary>SetupField</summary>
		protected override void SetupField(Connection __hc)
		{
		    // 装備の有無
		    __hc.AddField("is_equip", is_equip.ToString());
		}

		/// <summary>パース</summary>
		/// <param name="__text">パースするテキスト</param>
		protected override Response Parse(string __text)
		{
            // The reply is read from its opening brace by MagatamaResponse's key loop.
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            MagatamaResponse __ret = new MagatamaResponse(__reader);
            // Copies the parsed result code and message onto the request.
            ResCode = __ret.res_code;
            ErrMsg = __ret.msg;
            return __ret;
		}
	}
	
	/// <summary>
	/// Reply to Magatama.do: devil stock, party id lists, helper id, stock limits, money and
	/// tutorial data, each filled only if its key appears.
	/// </summary>
	public class MagatamaResponse : TALVORA.Http.Response
	{
		/// <summary>悪魔倉庫 (データがある悪魔のみ格納される。)</summary>
		public Peltevex.Http.Devil.SCDevil[] stock;
		/// <summary>悪魔倉庫の最大数</summary>
		public int devil_max;
		/// <summary>パーティ情報 (未設定の箇所はNULLで返却される。常に5件)</summary>
		public long[] parties;
		/// <summary>ダンジョンのパーティ情報 1 (未設定の箇所はNULLで返却される。常に5件) ?step=1</summary>
		public long[] dungeon_parties;
		/// <summary>防衛隊のパーティ情報 2 (未設定の箇所はNULLで返却される。常に5件) ?step=2</summary>
		public long[] defence_parties;
		/// <summary>お助け悪魔 (未設定の場合、-1を返却)</summary>
		public long helper;
		/// <summary>玉倉庫の最大数</summary>
		public int mgtm_max;
		/// <summary>玉倉庫 (装備している玉も備蓄されている玉も含まれる。)</summary>
		public SCMagatama[] mgtms;
		/// <summary>新しいマグネタイトID配列</summary>
		public long[] new_mgtms;
		/// <summary>所持しているマッカ数</summary>
		public Peltevex.Http.Item.SCItem money;
		/// <summary> 錬成割引の％数</summary>
		public int fac_discount;
		/// <summary>イン・ゲーム・チュートリアルの情報</summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;
		/// <summary>イン・ゲーム・チュートリアルで獲得したマグネタイトID</summary>
		public long in_game_tutorial_mgtm;
		/// <summary>チュートリアル用の玉IDリスト</summary>
		public long[] tutorial_mgtms;
		/// <summary>売却ボーナス％数</summary>
		public int sell_bonus_rate;
		
		/// <summary>
		/// Maps each of the 15 keys handled by __parseResponse to 0–14 in field declaration order;
		/// one static table serves all instances.
		/// </summary>
		static Dictionary<string, int> fieldIndex=new Dictionary<string, int>(){{"stock",0},{"devil_max",1},{"parties",2},{"dungeon_parties",3},{"defence_parties",4},{"helper",5},{"mgtm_max",6},{"mgtms",7},{"new_mgtms",8},{"money",9},{"fac_discount",10},{"igt",11},{"in_game_tutorial_mgtm",12},{"tutorial_mgtms",13},{"sell_bonus_rate",14}};

		
		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public MagatamaResponse(Reader __reader)
		{
			// A null reader leaves every field at its default.
			if (__reader == null)
            {
                return;
            }
            // Reads keys until ObjectEnd; ObjectBegin is skipped so parsing works with or without
            // the brace consumed.
            while (true)
            {
				Token __t = __reader.GetToken();
                if (__t.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                else if (__t.type == Token.Type.ObjectEnd)
                {
                    break;
                }
                // キーを取得
                string __key = __t.GetString();
				__parseResponse(__key, __reader);
            }
		}

		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key) {
				case "stock":
					{
						// Only ArrayBegin produces an array; ArrayEnd, EOF or a single null token
						// leave stock null.
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<Peltevex.Http.Devil.SCDevil> __list = new List<Peltevex.Http.Devil.SCDevil>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								// Null devils are kept as null entries, so positions match the
								// source array.
								if (t.type == Token.Type.Null) {__list.Add(null); continue;}
								__list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
							}
							stock = __list.ToArray();
						}
					}
					break;
				case "devil_max":
					devil_max = __reader.GetToken().Int;
					break;
				case "parties":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<long> __list = new List<long>();
							while (true) {
								// There is no Null check: every element token, null included, goes
								// through t.Long, so five slots give a five-entry array.
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								__list.Add(t.Long);
							}
							parties = __list.ToArray();
						}
					}
					break;
				case "dungeon_parties":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<long> __list = new List<long>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								__list.Add(t.Long);
							}
							// Same handling as parties: one entry per element token, in source
							// order.
							dungeon_parties = __list.ToArray();
						}
					}
					break;
				case "defence_parties":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<long> __list = new List<long>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								__list.Add(t.Long);
							}
							// Same handling as parties: one entry per element token, in source
							// order.
							defence_parties = __list.ToArray();
						}
					}
					break;
				case "helper":
					// helper is read as long.
					helper = __reader.GetToken().Long;
					break;
				case "mgtm_max":
					mgtm_max = __reader.GetToken().Int;
					break;
				case "mgtms":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<SCMagatama> __list = new List<SCMagatama>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								if (t.type == Token.Type.Null) {__list.Add(null); continue;}
								// Each SCMagatama is parsed on the shared reader after its
								// ObjectBegin has been consumed above.
								__list.Add(new SCMagatama(__reader));
							}
							mgtms = __list.ToArray();
						}
					}
					break;
				case "new_mgtms":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<long> __list = new List<long>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								__list.Add(t.Long);
							}
							// Like parties, the array is assigned only after ArrayEnd or EOF; []
							// gives an empty array.
							new_mgtms = __list.ToArray();
						}
					}
					break;
				case "money":
					// money is a nested SCItem object, not a plain number.
					money = new Peltevex.Http.Item.SCItem(__reader);
					break;
				case "fac_discount":
					fac_discount = __reader.GetToken().Int;
					break;
				case "igt":
					// igt is a nested object parsed by its own constructor.
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				case "in_game_tutorial_mgtm":
					in_game_tutorial_mgtm = __reader.GetToken().Long;
					break;
				case "tutorial_mgtms":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<long> __list = new List<long>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								__list.Add(t.Long);
							}
							// One entry per element token, converted with t.Long.
							tutorial_mgtms = __list.ToArray();
						}
					}
					break;
				case "sell_bonus_rate":
					// sell_bonus_rate and fac_discount are read as ints.
					sell_bonus_rate = __reader.GetToken().Int;
					break;
				default:
					// Keys not listed here go to Response's __parseResponse.
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
