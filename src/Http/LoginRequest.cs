/*
 * Describes the login call. LoginRequest collects account, device, language and version values,
 * writes them as fields for "Login.do", and turns the reply text into a LoginResponse. The
 * constructors are private, so instances come from Create. Every constructor ends in Setting,
 * which fixes the endpoint, takes server and user agent from Manager's "sim" entries, selects
 * DefaultEncryptKey, a 5 second timeout and a non-POST method, and then calls Manager.Add.
 * SetupField and Parse override Request: the first writes the nine fields, and the second reads
 * the reply through LoginResponse's key loop. LoginResponse copies each known key into a public
 * field and passes any other key to Response's own __parseResponse.
 */
using System;
using System.Text;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
namespace Peltevex.Http
{
	public class LoginRequest : Request
	{
		/// <summary>platform</summary>
		public enum Os
		{
			Android = 0,
			iOS = 1,
		}

		/// <summary>アカウント</summary>
		public string account;
		/// <summary>uuid</summary>
		public string uuid;
		/// <summary>secure_id</summary>
		public string secure_id;
		/// <summary>check_code</summary>
		public string check_code;
		/// <summary>言語</summary>
		public int lang;
		/// <summary>platform</summary>
		public int platform;
		/// <summary>国</summary>
		public string country;
		/// <summary>アセットバンドルバージョン</summary>
		public string asset_bundle_version;
		/// <summary>
		/// Sent as the last field by SetupField.
		/// </summary>
		public string bundle_id;
		
		/// <summary>生成</summary>
		LoginRequest()
		{
		    // Private, so Create() is the only way to get a request whose fields are all left at
		    // their defaults (null strings, zero ints).
		    Setting();
		}
		
		/// <summary>生成</summary>
		/// <param name="account">アカウント</param>
		/// <param name="uuid">uuid</param>
		/// <param name="secure_id">secure_id</param>
		/// <param name="check_code">check_code</param>
		/// <param name="lang">言語</param>
		/// <param name="platform">platform</param>
		/// <param name="country">国</param>
		/// <param name="asset_bundle_version">アセットバンドルバージョン</param>
		LoginRequest(
		    string account
		  , string uuid
		  , string secure_id
		  , string check_code
		  , int lang
		  , int platform
		  , string country
		  , string asset_bundle_version
		  , string bundle_id
		  )
		{
		    // All fields are assigned before Setting runs, so the request is already filled in
		    // when Setting hands it to Manager.Add.
		    this.account = account;
		    this.uuid = uuid;
		    this.secure_id = secure_id;
		    this.check_code = check_code;
		    this.lang = lang;
		    this.platform = platform;
		    this.country = country;
		    this.asset_bundle_version = asset_bundle_version;
		    this.bundle_id = bundle_id;
		    Setting();
		}

		/// <summary>設定</summary>
		private void Setting()
		{
		    Url = "Login.do";
            // Server and UserAgent are looked up in Manager's tables under "sim" each time a
            // request is constructed.
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            // Login uses Manager.DefaultEncryptKey.
            EncryptKey = Manager.DefaultEncryptKey;
            // 5 second timeout; IsPostMethod false means this call is not sent as POST.
            TimeoutTime = 5.0f;
            IsPostMethod = false;
		    // Manager.Add comes last, after every setting above, so the request is passed on
		    // complete.
		    Manager.Add(this);
		}
		
		/// <summary>生成</summary>
		public static LoginRequest Create()
		{
		    // Returns a request with empty fields; the public fields must be set before SetupField
		    // writes them.
		    return new LoginRequest();
		}
		
		/// <summary>生成</summary>
		/// <param name="account">アカウント</param>
		/// <param name="uuid">uuid</param>
		/// <param name="secure_id">secure_id</param>
		/// <param name="check_code">check_code</param>
		/// <param name="lang">言語</param>
		/// <param name="platform">platform</param>
		/// <param name="country">国</param>
		/// <param name="asset_bundle_version">アセットバンドルバージョン</param>
		public static LoginRequest Create(
		    string account
		  , string uuid
		  , string secure_id
		  , string check_code
		  , int lang
		  , int platform
		  , string country
		  , string asset_bundle_version
		  , string bundle_id
		  )
		{
		    // Arguments are passed straight through in declaration order, ending with bundle_id.
		    return new LoginRequest(account, uuid, secure_id, check_code, lang, platform, country, asset_bundle_version, bundle_id);
		}
		
		/// <summary>SetupField</summary>
		protected override void SetupField(Connection __hc)
		{
		    // アカウント
		    __hc.AddField("account", account);
		    // uuid
		    __hc.AddField("uuid", uuid);
		    // secure_id
		    __hc.AddField("secure_id", secure_id);
		    // check_code
		    __hc.AddField("check_code", check_code);
		    // 言語
		    __hc.AddField("lang", lang.ToString());
		    // platform
		    __hc.AddField("platform", platform.ToString());
		    // 国
		    __hc.AddField("country", country);
		    // アセットバンドルバージョン
		    __hc.AddField("asset_bundle_version", asset_bundle_version);
		    // String fields are added as they are, while lang and platform were converted with
		    // ToString above, e.g. lang 2 is sent as "2".
		    __hc.AddField("bundle_id", bundle_id);
		}

		/// <summary>パース</summary>
		/// <param name="__text">パースするテキスト</param>
		protected override Response Parse(string __text)
		{
            // The whole reply text is wrapped in one Reader, and LoginResponse's constructor
            // consumes it starting at the opening brace.
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            LoginResponse __ret = new LoginResponse(__reader);
            // res_code and msg are Response fields filled during parsing; copying them onto
            // ResCode and ErrMsg exposes the server's result on the request itself.
            ResCode = __ret.res_code;
            ErrMsg = __ret.msg;
            return __ret;
		}
	}
	
	/// <summary>
	/// Reply to Login.do: session, user, tutorial, version and offer data, each filled only if its
	/// key is present in the reply.
	/// </summary>
	public class LoginResponse : TALVORA.Http.Response
	{
		/// <summary>疎通用のセッションID</summary>
		public string sid;
		/// <summary>ユーザーID</summary>
		public int user_id;
		/// <summary>ユーザ名</summary>
		public string user_name;
		/// <summary>悪魔帳レベル名</summary>
		public string rank_name;
		/// <summary>性別</summary>
		public int gnd;
		/// <summary>チュートリアルステップ</summary>
		public int tutorial_step;
		/// <summary>チュートリアルのクエスト名</summary>
		public string tutorial_quest_name;
		/// <summary>チュートリアルのクエストID</summary>
		public int tutorial_quest_id;
		/// <summary>リソースの各バージョン</summary>
		public SCBDVersion[] basedata_version;
		/// <summary>ヒントレベル</summary>
		public int tips_lv;
		/// <summary>イン・ゲーム・チュートリアルステップのリスト</summary>
		public int[] igt_list;
		/// <summary>玉貯蔵庫拡張情報</summary>
		public Peltevex.Http.Devil.SCCapacityUp capacity_up;
		/// <summary>悪魔数</summary>
		public int devil_num;
		/// <summary> 年齢入力フラグ</summary>
		public bool is_age_entry;
		/// <summary>ランダムな動画名</summary>
		public string[] rand_names;
		/// <summary>チュートリアルプレフィックス</summary>
		public string tutorial_prefix;
		/// <summary>最新バージョン</summary>
		public string latest_version;
		/// <summary>ログインボーナスのタイムスタンプ</summary>
		public long login_bonus_ts;
		/// <summary>オファーガチャの情報</summary>
		public Peltevex.Http.Offer.SCOfferGacha ofr_gch;
		/// <summary>次のオファーガチャの情報</summary>
		public Peltevex.Http.Offer.SCOfferGachaNext next_ofr_gch;
		/// <summary>ek</summary>
		public string ek;
		/// <summary>GMからのメッセージ</summary>
		public string gm_msg;
		/// <summary>ARが禁止かどうか</summary>
		public bool disable_ar;
		/// <summary>アカウント</summary>
		public string account;
		/// <summary>端末ユニークなID</summary>
		public string uuid;
		
		/// <summary>
		/// Maps each of the 25 keys handled by __parseResponse to 0–24, in the same order as the
		/// field declarations; being static, one table serves all instances.
		/// </summary>
		static Dictionary<string, int> fieldIndex=new Dictionary<string, int>(){{"sid",0},{"user_id",1},{"user_name",2},{"rank_name",3},{"gnd",4},{"tutorial_step",5},{"tutorial_quest_name",6},{"tutorial_quest_id",7},{"basedata_version",8},{"tips_lv",9},{"igt_list",10},{"capacity_up",11},{"devil_num",12},{"is_age_entry",13},{"rand_names",14},{"tutorial_prefix",15},{"latest_version",16},{"login_bonus_ts",17},{"ofr_gch",18},{"next_ofr_gch",19},{"ek",20},{"gm_msg",21},{"disable_ar",22},{"account",23},{"uuid",24}};

		
		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public LoginResponse(Reader __reader)
		{
			// A null reader leaves every field at its default.
			if (__reader == null)
            {
                return;
            }
            // Reads keys until ObjectEnd; ObjectBegin is skipped, so parsing works whether or not
            // the opening brace was already consumed.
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

		/// <summary>
		/// Each case must consume exactly one value, so the loop in the constructor lands on the
		/// next key.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key) {
				case "sid":
					sid = __reader.GetToken().String;
					break;
				case "user_id":
					user_id = __reader.GetToken().Int;
					break;
				case "user_name":
					user_name = __reader.GetToken().String;
					break;
				case "rank_name":
					rank_name = __reader.GetToken().String;
					break;
				case "gnd":
					gnd = __reader.GetToken().Int;
					break;
				case "tutorial_step":
					tutorial_step = __reader.GetToken().Int;
					break;
				case "tutorial_quest_name":
					tutorial_quest_name = __reader.GetToken().String;
					break;
				case "tutorial_quest_id":
					tutorial_quest_id = __reader.GetToken().Int;
					break;
				case "basedata_version":
					{
						// Only ArrayBegin produces an array; ArrayEnd, EOF or a single null token
						// leave basedata_version null.
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<SCBDVersion> __list = new List<SCBDVersion>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								// Null entries are kept so indices match the source array.
								if (t.type == Token.Type.Null) {__list.Add(null); continue;}
								__list.Add(new SCBDVersion(__reader));
							}
							basedata_version = __list.ToArray();
						}
					}
					break;
				case "tips_lv":
					tips_lv = __reader.GetToken().Int;
					break;
				case "igt_list":
					{
						// Unlike the object arrays, there is no Null check here: every element
						// token is converted with t.Int, giving one entry per element.
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<int> __list = new List<int>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								__list.Add(t.Int);
							}
							igt_list = __list.ToArray();
						}
					}
					break;
				case "capacity_up":
					capacity_up = new Peltevex.Http.Devil.SCCapacityUp(__reader);
					break;
				case "devil_num":
					devil_num = __reader.GetToken().Int;
					break;
				case "is_age_entry":
					// is_age_entry and disable_ar are read with Token.Bool.
					is_age_entry = __reader.GetToken().Bool;
					break;
				case "rand_names":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<string> __list = new List<string>();
							while (true) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								// Each element is taken with t.String, so the array keeps the
								// source order and length.
								__list.Add(t.String);
							}
							rand_names = __list.ToArray();
						}
					}
					break;
				case "tutorial_prefix":
					tutorial_prefix = __reader.GetToken().String;
					break;
				case "latest_version":
					latest_version = __reader.GetToken().String;
					break;
				case "login_bonus_ts":
					// login_bonus_ts is read as long, like other timestamps in this document.
					login_bonus_ts = __reader.GetToken().Long;
					break;
				case "ofr_gch":
					// ofr_gch and next_ofr_gch are nested objects, each parsed by its own
					// constructor on the shared reader.
					ofr_gch = new Peltevex.Http.Offer.SCOfferGacha(__reader);
					break;
				case "next_ofr_gch":
					next_ofr_gch = new Peltevex.Http.Offer.SCOfferGachaNext(__reader);
					break;
				case "ek":
					ek = __reader.GetToken().String;
					break;
				case "gm_msg":
					gm_msg = __reader.GetToken().String;
					break;
				case "disable_ar":
					disable_ar = __reader.GetToken().Bool;
					break;
				case "account":
					account = __reader.GetToken().String;
					break;
				case "uuid":
					uuid = __reader.GetToken().String;
					break;
				default:
					// Keys not listed here go to Response's __parseResponse.
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
