/*
 * Defines the client-side request and response types for several battle endpoints: talk selection,
 * gatekeeper battle entry and result, gatekeeper support damage, and PvP battle entry. Each
 * request is built through a static Create. A private constructor stores the arguments and calls
 * Setting, which sets the endpoint and connection options and registers the request with Manager.
 * SetupField writes the request's values as named text fields. Parse turns the reply text into the
 * matching response through a JSON Reader and copies its res_code and msg into ResCode and ErrMsg.
 * Every response constructor reads tokens in a loop and passes each key to __parseResponse. Keys
 * it does not recognise go to the base class.
 */
using System;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.Common.Json;
using System.Collections.Generic;

namespace Peltevex.Http.Battle
{
	/// <summary>
	/// 戦闘会話選択.
	/// </summary>
	public class BattleTalkResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// 会話一覧.
		/// </summary>
		public SCTalk[] talk_list;
		
		/// <summary>
		/// 要求契約書.
		/// </summary>
		public Item.SCItem need_contract;
		
		/// <summary>
		/// 現契約書数.
		/// </summary>
		public int current_contract;
		
		/// <summary>
		/// 要求アイテム.
		/// </summary>
		public Item.SCItem req_item;
		
		/// <summary>
		/// 獲得アイテム.
		/// </summary>
		public Item.SCBattleItem get_item;
		
		/// <summary>
		/// 現アイテム所持数.
		/// </summary>
		public int current_item_num;
		
		/// <summary>
		/// スコア値.
		/// </summary>
		public int score;
		
		/// <summary>
		/// 会話回復（後々合算計算する仕様なので配列）.
		/// </summary>
		public SCTalkRecover[] recover;
		
		/// <summary>
		/// 会話ダメージ（後々合算計算する仕様なので配列）.
		/// </summary>
		public SCTalkSacrifice[] damage;
		
		/// <summary>
		/// 結果(0=成功,1=失敗).
		/// </summary>
		public int result;
		
		/// <summary>
		/// 召喚獣所持制限(超過した場合true、最後にスカウトした召喚獣はスキル強奪失敗時に突き返す仕様).
		/// </summary>
		public bool is_card_max;
	
		/// <summary>
		/// Builds the response by reading the JSON object from the reader. Each token inside the
		/// object is taken as a key, and __parseResponse then reads that key's value. The loop ends
		/// at the first ObjectEnd token.
		/// </summary>
		public BattleTalkResponse(Reader __reader)
		{
			// With a null reader nothing is parsed. The arrays and nested objects stay null, the
			// ints stay 0 and is_card_max stays false.
			if(__reader == null){
				return;
			}
			while(true){
				Token __token = __reader.GetToken();
				// The opening brace is skipped here, so the loop can start either before or just
				// after it.
				if(__token.type == Token.Type.ObjectBegin){
					continue;
				}
				if(__token.type == Token.Type.ObjectEnd){
					break;
				}
				// The next pass of the loop takes its token as a key, so __parseResponse must read
				// exactly one value each time or the key and value positions fall out of step.
				__parseResponse(__token.GetString(), __reader);
			}
		}
		private static Dictionary<string, int> __pathHash = null;
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			// Each case reads the value for one key. Plain values come from a single token, and
			// nested objects and arrays are read by their own constructors. Unmatched keys fall to
			// the default case.
			switch(__key){
				case "talk_list":
				{
					Token __token = __reader.GetToken();
					// When the first token is ArrayEnd or Null, or any token other than
					// ArrayBegin, it is read and ignored. talk_list then keeps its current value,
					// which is null for a new response.
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCTalk> __list = new List<SCTalk>();
						// Reads elements until the array's closing token.
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							// A None token stops the loop as ArrayEnd does. The elements read so
							// far are still stored in talk_list below.
							if(__token.type == Token.Type.None){
								break;
							}
							// A JSON null element becomes a null entry, so the indexes still match
							// the server's array.
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							// Any other token has already been read, and the SCTalk constructor
							// goes on reading from the reader at the next token.
							__list.Add(new SCTalk(__reader));
						}
						// The list becomes the field's array. For example, [null, {...}] gives an
						// array of length 2 whose first entry is null.
						talk_list = __list.ToArray();
					}
					break;
				}
				case "need_contract":
					// The nested object is read by the SCItem constructor straight from the
					// reader. Unlike the array cases, there is no Null check here.
					need_contract = new Peltevex.Http.Item.SCItem(__reader);
					break;
				case "current_contract":
					// Reads one token and takes its Int value.
					current_contract = __reader.GetToken().Int;
					break;
				case "req_item":
					req_item = new Peltevex.Http.Item.SCItem(__reader);
					break;
				case "get_item":
					get_item = new Peltevex.Http.Item.SCBattleItem(__reader);
					break;
				case "current_item_num":
					current_item_num = __reader.GetToken().Int;
					break;
				case "score":
					score = __reader.GetToken().Int;
					break;
				case "recover":
				{
					Token __token = __reader.GetToken();
					// Uses the same rules as talk_list: a leading Null or ArrayEnd leaves recover
					// unchanged, null elements are kept, and a None token ends the list early.
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCTalkRecover> __list = new List<SCTalkRecover>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new SCTalkRecover(__reader));
						}
						recover = __list.ToArray();
					}
					break;
				}
				case "damage":
				{
					Token __token = __reader.GetToken();
					// Uses the same rules as talk_list, with SCTalkSacrifice elements.
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCTalkSacrifice> __list = new List<SCTalkSacrifice>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new SCTalkSacrifice(__reader));
						}
						damage = __list.ToArray();
					}
					break;
				}
				case "result":
					result = __reader.GetToken().Int;
					break;
				case "is_card_max":
					// Reads one token and takes its Bool value.
					is_card_max = __reader.GetToken().Bool;
					break;
				default:
					// Keys not matched here are passed to the base Response parser, which still
					// has to read their values.
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
namespace Peltevex.Http.Battle
{
	/// <summary>
	/// 門番戦闘開始.
	/// </summary>
	public class GateDungeonBattleEntryRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// ダンジョン内のポジション番号(フロアの何番目にいるか).
		/// </summary>
		public int pos;
		
		/// <summary>
		/// メイン召喚士ID（社長シムIDではなく、M_SUMMONER.ID）.
		/// </summary>
		public int main_smn;
		
		/// <summary>
		/// サブ召喚士ID（社長シムIDではなく、M_SUMMONER.ID）.
		/// </summary>
		public int sub_smn;
		
		/// <summary>
		/// 戦闘時に選択した対戦相手種別(0=スカウト,1=護衛,2=殲滅,3=クリア済み).
		/// </summary>
		public int battle_type;
	
		/// <summary>
		/// リクエスト.
		/// </summary>
		private GateDungeonBattleEntryRequest()
		{
			// No arguments are given, so pos, main_smn, sub_smn and battle_type stay 0 and
			// SetupField sends "0" for each.
			Setting();
		}
		
		/// <summary>
		/// リクエスト.
		/// </summary>
		private GateDungeonBattleEntryRequest(int pos,int main_smn,int sub_smn,int battle_type)
		{
			// The fields are set before Setting is called, because Setting hands the request to
			// Manager.
			this.pos = pos;
			this.main_smn = main_smn;
			this.sub_smn = sub_smn;
			this.battle_type = battle_type;
			Setting();
		}
		
		/// <summary>
		/// リクエスト情報設定.
		/// </summary>
		private void Setting()
		{
			// The endpoint path is relative. The server root and user agent are looked up under
			// the "sim" key, and replies use the account encryption key.
			Url         = "GateDungeonBattleEntry.do";
			Server      = Manager.ServerRoot["sim"];
			UserAgent   = Manager.UserAgent["sim"];
			EncryptKey  = Manager.AccountEncryptKey;
			// Timeout is 5 seconds, and the request is sent as GET, not POST.
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			// The request registers itself during construction, so each Create call adds one more
			// request to Manager.
			Manager.Add(this);
		}
	
		/// <summary>
		/// リクエスト生成.
		/// </summary>
		public static GateDungeonBattleEntryRequest Create()
		{
			// The constructors are private, so Create is the only way to build this request.
			return new GateDungeonBattleEntryRequest();
		}
		
		/// <summary>
		/// リクエスト生成.
		/// </summary>
		public static GateDungeonBattleEntryRequest Create(int pos,int main_smn,int sub_smn,int battle_type)
		{
			return new GateDungeonBattleEntryRequest(pos,main_smn,sub_smn,battle_type);
		}
		
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// Each int is sent as its decimal text under a field named after it. For example, pos
			// 3 becomes pos=3.
			__hc.AddField("pos",pos.ToString());
			__hc.AddField("main_smn",main_smn.ToString());
			__hc.AddField("sub_smn",sub_smn.ToString());
			__hc.AddField("battle_type",battle_type.ToString());
		}
		
		protected override TALVORA.Http.Response Parse(string __text)
		{
			// The reply text is wrapped in a Reader, and the response constructor reads the whole
			// object from it.
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			GateDungeonBattleEntryResponse __res = new GateDungeonBattleEntryResponse(__reader);
			// res_code and msg come from the base Response. They are copied onto the request so
			// that ResCode and ErrMsg reflect this reply.
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}
	}
}
namespace Peltevex.Http.Battle
{
	/// <summary>
	/// 門番戦闘開始.
	/// </summary>
	public class GateDungeonBattleEntryResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// アシストしてくれた社長.
		/// </summary>
		public User.SCUser assist_target;
		
		/// <summary>
		/// 自分パーティ.
		/// </summary>
		public SCParty[] parties;
		
		/// <summary>
		/// 敵一覧.
		/// </summary>
		public SCDevilEnemy[] enemies;
		
		/// <summary>
		/// アシストキュー.
		/// </summary>
		public SCAssist[] assist_queue;
		
		/// <summary>
		/// 撃破波数.
		/// </summary>
		public int wave_max;
		
		/// <summary>
		/// 現在の撃破ウェーブ.
		/// </summary>
		public int wave;
		
		/// <summary>
		/// 持ちアイテム（アイテム効果を反映済み）.
		/// </summary>
		public Http.Item.SCBattleItem[] item;
		
		/// <summary>
		/// 会話情報.
		/// </summary>
		public SCTalkTarget talk;
		
		/// <summary>
		/// 戦闘表示変更フラグ.
		/// </summary>
		public bool is_change;
		
		/// <summary>
		/// 会話情報あるか.
		/// </summary>
		public bool is_talk;
		
		/// <summary>
		/// 戦闘の継続有無.
		/// </summary>
		public bool is_continue;
		
		/// <summary>
		/// ゲートキーパーに与えたダメージ.
		/// </summary>
		public long totalGkDamage;
		
		/// <summary>
		/// ステージ名.
		/// </summary>
		public string stage_name;
		
		/// <summary>
		/// 攻略アドバイス.
		/// </summary>
		public string advice;
		
		/// <summary>
		/// 敵マスタ.
		/// </summary>
		public SCEnemySource[] enemy_src;
		
		/// <summary>
		/// ゲートキーパーを含めたステージ数.
		/// </summary>
		public int stage_pos;

		/// <summary>
		/// サポートしてくれているユーザ.
		/// </summary>
		public SCSummonerSupport[] smn_skl_support_list;

		/// <summary>
		/// プレイヤー召喚士.
		/// </summary>
		public Http.Summoner.SCSummoner soc_btl_summoner;
	
		/// <summary>
		/// デバッグ.
		/// </summary>
		public SCBattleBD btl_bd;
	
		/// <summary>
		/// Uses the same token loop as the other responses. A null reader gives an empty response,
		/// and each key's value is read by __parseResponse.
		/// </summary>
		public GateDungeonBattleEntryResponse(Reader __reader)
		{
			if(__reader == null){
				return;
			}
			while(true){
				Token __token = __reader.GetToken();
				if(__token.type == Token.Type.ObjectBegin){
					continue;
				}
				if(__token.type == Token.Type.ObjectEnd){
					break;
				}
				__parseResponse(__token.GetString(), __reader);
			}
		}
		private static Dictionary<string, int> __pathHash = null;
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key){
				case "assist_target":
					// The nested user object is read by the SCUser constructor. There is no Null
					// check here.
					assist_target = new Http.User.SCUser(__reader);
					break;
				case "parties":
				{
					Token __token = __reader.GetToken();
					// Array values follow one rule throughout: a leading Null or ArrayEnd leaves
					// the field unchanged, null elements are kept as null, and a None token ends
					// the list early.
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCParty> __list = new List<SCParty>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new SCParty(__reader));
						}
						parties = __list.ToArray();
					}
					break;
				}
				case "enemies":
				{
					Token __token = __reader.GetToken();
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCDevilEnemy> __list = new List<SCDevilEnemy>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new SCDevilEnemy(__reader));
						}
						enemies = __list.ToArray();
					}
					break;
				}
				case "assist_queue":
				{
					Token __token = __reader.GetToken();
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCAssist> __list = new List<SCAssist>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new SCAssist(__reader));
						}
						assist_queue = __list.ToArray();
					}
					break;
				}
				case "wave_max":
					wave_max = __reader.GetToken().Int;
					break;
				case "wave":
					wave = __reader.GetToken().Int;
					break;
				case "item":
				{
					Token __token = __reader.GetToken();
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<Http.Item.SCBattleItem> __list = new List<Http.Item.SCBattleItem>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new Http.Item.SCBattleItem(__reader));
						}
						item = __list.ToArray();
					}
					break;
				}
				case "talk":
					// The talk object is read into talk whatever is_talk holds. The two keys are
					// read separately.
					talk = new SCTalkTarget(__reader);
					break;
				case "is_change":
					is_change = __reader.GetToken().Bool;
					break;
				case "is_talk":
					is_talk = __reader.GetToken().Bool;
					break;
				case "is_continue":
					is_continue = __reader.GetToken().Bool;
					break;
				case "totalGkDamage":
					// totalGkDamage is a long, so it is read with Long and not Int.
					totalGkDamage = __reader.GetToken().Long;
					break;
				case "stage_name":
					// stage_name and advice take the token's String value as it is.
					stage_name = __reader.GetToken().String;
					break;
				case "advice":
					advice = __reader.GetToken().String;
					break;
				case "enemy_src":
				{
					Token __token = __reader.GetToken();
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCEnemySource> __list = new List<SCEnemySource>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new SCEnemySource(__reader));
						}
						enemy_src = __list.ToArray();
					}
					break;
				}
				case "stage_pos":
					stage_pos = __reader.GetToken().Int;
					break;
				case "smn_skl_support_list":
				{
					Token __token = __reader.GetToken();
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCSummonerSupport> __list = new List<SCSummonerSupport>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new SCSummonerSupport(__reader));
						}
						smn_skl_support_list = __list.ToArray();
					}
					break;
				}
				case "soc_btl_summoner":
					// The summoner object is read by its own constructor, the same as the other
					// nested objects.
					soc_btl_summoner = new Http.Summoner.SCSummoner (__reader);
					break;
				case "btl_bd":
					btl_bd = new SCBattleBD(__reader);
					break;
				default:
					// Any key not listed here goes to the base parser, including whatever fills
					// res_code and msg for Parse.
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
namespace Peltevex.Http.Battle
{
	/// <summary>
	/// 門番戦闘終了.
	/// </summary>
	public class GateDungeonBattleResultRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// ダンジョン内のポジション番号(フロアの何番目にいるか).
		/// </summary>
		public int stage;
		
		/// <summary>
		/// 戦闘結果(0=勝利,1=敗北).
		/// </summary>
		public int result;
		
		/// <summary>
		/// アシストしてくれた社長ID(社長シムIDではなく、PLAYER.ID)（フレンドとその他混在、種別を\\区切りで指定（ex:2\\12345,4\\23456,2\\41234,4\\51234).
		/// </summary>
		public long[] assist;
		
		/// <summary>
		/// スキルコンボ情報.
		/// </summary>
		public string an_info;
		
		/// <summary>
		/// 使用したアイテムの情報.
		/// </summary>
		public string item_use;
		
		/// <summary>
		/// 敵の残りHP、敵IDと残りHPをコロン区切りで指定（ex:1011:1021:0.ただB系は:0とゼロ埋めの必要なし.
		/// </summary>
		public string df_info;
		
		/// <summary>
		/// パーティのそれぞれの残りHP情報,\\にて区切る（バーチャルID数と同じだけゼロ埋め）.
		/// </summary>
		public string dvhp_info;
		
		/// <summary>
		/// スコア　ゲートキーパーへのダメージ量.
		/// </summary>
		public long damage;
		
		/// <summary>
		/// 主の残りターンで召喚獣交代をした回数（0だと記録しない）.
		/// </summary>
		public int smn_change;
		
		/// <summary>
		/// スコア　敵に与えた最大ダメージ量.
		/// </summary>
		public long max_damage;
		
		/// <summary>
		/// スコア　戦闘終了までのターン数.
		/// </summary>
		public int turn;
		
		/// <summary>
		/// スコア　自分によるパワーアップ回数.
		/// </summary>
		public int p_act;
		
		/// <summary>
		/// スコア　敵によるパワーアップ回数.
		/// </summary>
		public int e_act;
		
		/// <summary>
		/// スコア　戦闘に参加したメンバー数（0の場合を考慮して1~3が入る）.
		/// </summary>
		public int mem_cnt;
		
		/// <summary>
		/// PLAYER_FLOORテーブル更新エラー発生フラグ（バトル結果で0/1チェックをリクエストDTOに渡して確認する）.
		/// </summary>
		public int dtcr_err;
	
		/// <summary>
		/// リクエスト.
		/// </summary>
		private GateDungeonBattleResultRequest()
		{
			// Every field stays at its default here: numbers are 0, and assist and the four
			// strings are null.
			Setting();
		}
		
		/// <summary>
		/// リクエスト.
		/// </summary>
		private GateDungeonBattleResultRequest(int stage,int result,long[] assist,string an_info,string item_use,string df_info,string dvhp_info,long damage,int smn_change,long max_damage,int turn,int p_act,int e_act,int mem_cnt,int dtcr_err)
		{
			// All fifteen arguments are stored before Setting runs, because Setting registers the
			// request with Manager.
			this.stage = stage;
			this.result = result;
			this.assist = assist;
			this.an_info = an_info;
			this.item_use = item_use;
			this.df_info = df_info;
			this.dvhp_info = dvhp_info;
			this.damage = damage;
			this.smn_change = smn_change;
			this.max_damage = max_damage;
			this.turn = turn;
			this.p_act = p_act;
			this.e_act = e_act;
			this.mem_cnt = mem_cnt;
			this.dtcr_err = dtcr_err;
			Setting();
		}
		
		/// <summary>
		/// リクエスト情報設定.
		/// </summary>
		private void Setting()
		{
			Url         = "GateDungeonBattleResult.do";
			Server      = Manager.ServerRoot["sim"];
			UserAgent   = Manager.UserAgent["sim"];
			EncryptKey  = Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			// This request is sent as POST, unlike the entry requests, which use GET.
			IsPostMethod = true;
			Manager.Add(this);
		}
	
		/// <summary>
		/// リクエスト生成.
		/// </summary>
		public static GateDungeonBattleResultRequest Create()
		{
			return new GateDungeonBattleResultRequest();
		}
		
		/// <summary>
		/// リクエスト生成.
		/// </summary>
		public static GateDungeonBattleResultRequest Create(int stage,int result,long[] assist,string an_info,string item_use,string df_info,string dvhp_info,long damage,int smn_change,long max_damage,int turn,int p_act,int e_act,int mem_cnt,int dtcr_err)
		{
			return new GateDungeonBattleResultRequest(stage,result,assist,an_info,item_use,df_info,dvhp_info,damage,smn_change,max_damage,turn,p_act,e_act,mem_cnt,dtcr_err);
		}
		
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("stage",stage.ToString());
			__hc.AddField("result",result.ToString());
			// A null assist array sends no assist field at all.
			if(assist != null){
				for(int i = 0;i < assist.Length;i++){
					// Each element is sent under the same name "assist", once per element. For
					// example, {5, 7} sends assist=5 and then assist=7, and an empty array sends
					// nothing.
					__hc.AddField("assist",assist[i].ToString());
				}
			}
			// The four string fields are passed as they are, including null when they were never
			// set.
			__hc.AddField("an_info",an_info);
			__hc.AddField("item_use",item_use);
			__hc.AddField("df_info",df_info);
			__hc.AddField("dvhp_info",dvhp_info);
			// damage and max_damage are longs and are sent as their full decimal text.
			__hc.AddField("damage",damage.ToString());
			__hc.AddField("smn_change",smn_change.ToString());
			__hc.AddField("max_damage",max_damage.ToString());
			__hc.AddField("turn",turn.ToString());
			__hc.AddField("p_act",p_act.ToString());
			__hc.AddField("e_act",e_act.ToString());
			__hc.AddField("mem_cnt",mem_cnt.ToString());
			__hc.AddField("dtcr_err",dtcr_err.ToString());
		}
		
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			// The reply is read into GateDungeonBattleResultResponse, and its code and message are
			// copied as in the other requests.
			GateDungeonBattleResultResponse __res = new GateDungeonBattleResultResponse(__reader);
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}
	}
}
namespace Peltevex.Http.Battle
{
	/// <summary>
	/// 門番戦闘終了.
	/// </summary>
	public class GateDungeonBattleResultResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// ゲーム内チュートリアル.
		/// </summary>
		public Http.Tutorial.SCInGameTutorial igt;
		
		/// <summary>
		/// 戦闘結果報酬.
		/// </summary>
		public Http.Result.SCReward reward;
		
		/// <summary>
		/// フロア攻略報酬内容.
		/// </summary>
		public Http.Prize.SCPrize floor_reward;
		
		/// <summary>
		/// 戦闘プレイで加算されたDP.
		/// </summary>
		public int add_dp;
		
		/// <summary>
		/// ダンジョンフロア共通情報.
		/// </summary>
		public Http.Dungeon.SCFloorContext ctx;
		
		/// <summary>
		/// 攻略ボーナス召喚獣経験値.
		/// </summary>
		public int bonus_exp;
		
		/// <summary>
		/// 攻略ボーナスゴールド.
		/// </summary>
		public int bonus_gold;
		
		/// <summary>
		/// 攻略ボーナスプレイヤー経験値.
		/// </summary>
		public int bonus_player_exp;
		
		/// <summary>
		/// 魔石所持制限判定(true:魔石所持数超過、false:超過していない).
		/// </summary>
		public bool is_magatama_max;
		
		/// <summary>
		/// 召喚獣所持制限判定(true:召喚獣所持数超過、false:超過していない).
		/// </summary>
		public bool is_card_max;
		
		/// <summary>
		/// 新たに採番されたプレイング情報の発行ID.
		/// </summary>
		public long playing_id;
		
		/// <summary>
		/// 社長.
		/// </summary>
		public Http.User.SCUser usr;
		
		/// <summary>
		/// 魔石売却したかどうか.
		/// </summary>
		public bool is_magatama_sell;
		
		/// <summary>
		/// ステップアップした召喚獣数（団長までやって中断したら0）.
		/// </summary>
		public int update_step_num;
	
		/// <summary>
		/// Same token loop as the other responses: a null reader gives an empty response, and each
		/// key's value is read in __parseResponse.
		/// </summary>
		public GateDungeonBattleResultResponse(Reader __reader)
		{
			if(__reader == null){
				return;
			}
			while(true){
				Token __token = __reader.GetToken();
				if(__token.type == Token.Type.ObjectBegin){
					continue;
				}
				if(__token.type == Token.Type.ObjectEnd){
					break;
				}
				__parseResponse(__token.GetString(), __reader);
			}
		}
		private static Dictionary<string, int> __pathHash = null;
		/// <summary>
		/// This response has no array fields. Every value is either a single token or a nested
		/// object read by its own constructor.
		/// </summary>
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key){
				case "igt":
					igt = new Http.Tutorial.SCInGameTutorial(__reader);
					break;
				case "reward":
					reward = new Http.Result.SCReward(__reader);
					break;
				case "floor_reward":
					floor_reward = new Http.Prize.SCPrize(__reader);
					break;
				case "add_dp":
					add_dp = __reader.GetToken().Int;
					break;
				case "ctx":
					ctx = new Http.Dungeon.SCFloorContext(__reader);
					break;
				case "bonus_exp":
					bonus_exp = __reader.GetToken().Int;
					break;
				case "bonus_gold":
					bonus_gold = __reader.GetToken().Int;
					break;
				case "bonus_player_exp":
					bonus_player_exp = __reader.GetToken().Int;
					break;
				case "is_magatama_max":
					is_magatama_max = __reader.GetToken().Bool;
					break;
				case "is_card_max":
					is_card_max = __reader.GetToken().Bool;
					break;
				case "playing_id":
					// playing_id is read as a long.
					playing_id = __reader.GetToken().Long;
					break;
				case "usr":
					usr = new Http.User.SCUser(__reader);
					break;
				case "is_magatama_sell":
					is_magatama_sell = __reader.GetToken().Bool;
					break;
				case "update_step_num":
					update_step_num = __reader.GetToken().Int;
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
namespace Peltevex.Http.Battle
{
	/// <summary>
	/// ゲートキーパー支援ダメージ情報の取得.
	/// </summary>
	public class GateKeeperSupportDamageRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// リクエスト.
		/// </summary>
		private GateKeeperSupportDamageRequest()
		{
			// Only a parameterless constructor exists, because this request carries no values.
			Setting();
		}
		
		/// <summary>
		/// リクエスト情報設定.
		/// </summary>
		private void Setting()
		{
			Url         = "GateKeeperSupportDamage.do";
			Server      = Manager.ServerRoot["sim"];
			UserAgent   = Manager.UserAgent["sim"];
			EncryptKey  = Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			Manager.Add(this);
		}
	
		/// <summary>
		/// リクエスト生成.
		/// </summary>
		public static GateKeeperSupportDamageRequest Create()
		{
			return new GateKeeperSupportDamageRequest();
		}
		
		/// <summary>
		/// Nothing is added, so the request goes out with no fields.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}
		
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			// The reply is read into GateKeeperSupportDamageResponse, and ResCode and ErrMsg are
			// taken from it.
			GateKeeperSupportDamageResponse __res = new GateKeeperSupportDamageResponse(__reader);
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}
	}
}
namespace Peltevex.Http.Battle
{
	/// <summary>
	/// ゲートキーパー支援ダメージ情報の取得.
	/// </summary>
	public class GateKeeperSupportDamageResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// マルチプレイヤー.
		/// </summary>
		public SCGateKeeperSupport[] users;
		
		/// <summary>
		/// 支援ダメージ.
		/// </summary>
		public long damage;
	
		/// <summary>
		/// Same token loop as the other responses: the object ends at ObjectEnd, and a null reader
		/// leaves users null and damage 0.
		/// </summary>
		public GateKeeperSupportDamageResponse(Reader __reader)
		{
			if(__reader == null){
				return;
			}
			while(true){
				Token __token = __reader.GetToken();
				if(__token.type == Token.Type.ObjectBegin){
					continue;
				}
				if(__token.type == Token.Type.ObjectEnd){
					break;
				}
				__parseResponse(__token.GetString(), __reader);
			}
		}
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key){
				case "users":
				{
					// A leading Null or ArrayEnd leaves users unchanged. Otherwise each element is
					// read by SCGateKeeperSupport, with null elements kept and a None token ending
					// the list.
					Token __token = __reader.GetToken();
					if(__token.type == Token.Type.ArrayEnd);
					else if(__token.type == Token.Type.Null);
					else if(__token.type == Token.Type.ArrayBegin){
						List<SCGateKeeperSupport> __list = new List<SCGateKeeperSupport>();
						while(true){
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd){
								break;
							}
							if(__token.type == Token.Type.None){
								break;
							}
							if(__token.type == Token.Type.Null){
								__list.Add(null);
								continue;
							}
							__list.Add(new SCGateKeeperSupport(__reader));
						}
						users = __list.ToArray();
					}
					break;
				}
				case "damage":
					// damage is read as a long.
					damage = __reader.GetToken().Long;
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
namespace Peltevex.Http.Battle
{
	/// <summary>
	/// 対戦バトル開始.
	/// </summary>
	public class PvpBattleEntryRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// 呼び出しユーザのID.
		/// </summary>
		public int user_id;
		
		/// <summary>
		/// メイン召喚者のID.
		/// </summary>
		public int main_smn;
		
		/// <summary>
		/// サブ召喚者のID.
		/// </summary>
		public int sub_smn;
		
		/// <summary>
		/// メインの編成順.
		/// </summary>
		public int main_idx;
		
		/// <summary>
		/// サブの編成順.
		/// </summary>
		public int sub_idx;
		
		/// <summary>
		/// 対戦相手のユーザID.
		/// </summary>
		public int rival_id;
		
		/// <summary>
		/// 防衛ログID.
		/// </summary>
		public long log_id;
		
		/// <summary>
		/// 防衛テスト設定.
		/// </summary>
		public int is_defense_test;
	
		/// <summary>
		/// リクエスト.
		/// </summary>
		private PvpBattleEntryRequest()
		{
			Setting();
		}
		
		/// <summary>
		/// リクエスト.
		/// </summary>
		private PvpBattleEntryRequest(int user_id,int main_smn,int sub_smn,int main_idx,int sub_idx,int rival_id,long log_id,int is_defense_test)
		{
			// All eight arguments are stored before Setting registers the request with Manager.
			this.user_id = user_id;
			this.main_smn = main_smn;
			this.sub_smn = sub_smn;
			this.main_idx = main_idx;
			this.sub_idx = sub_idx;
			this.rival_id = rival_id;
			this.log_id = log_id;
			this.is_defense_test = is_defense_test;
			Setting();
		}
		
		/// <summary>
		/// リクエスト情報設定.
		/// </summary>
		private void Setting()
		{
			// This is a GET request with the same server, user agent, key and 5-second timeout as
			// the other requests.
			Url         = "PvpBattleEntry.do";
			Server      = Manager.ServerRoot["sim"];
			UserAgent   = Manager.UserAgent["sim"];
			EncryptKey  = Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			Manager.Add(this);
		}
	
		/// <summary>
		/// リクエスト生成.
		/// </summary>
		public static PvpBattleEntryRequest Create()
		{
			return new PvpBattleEntryRequest();
		}
		
		/// <summary>
		/// リクエスト生成.
		/// </summary>
		public static PvpBattleEntryRequest Create(int user_id,int main_smn,int sub_smn,int main_idx,int sub_idx,int rival_id,long log_id,int is_defense_test)
		{
			return new PvpBattleEntryRequest(user_id,main_smn,sub_smn,main_idx,sub_idx,rival_id,log_id,is_defense_test);
		}
		
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// Every value, including the long log_id, is sent as decimal text under its field
			// name.
			__hc.AddField("user_id",user_id.ToString());
			__hc.AddField("main_smn",main_smn.ToString());
			__hc.AddField("sub_smn",sub_smn.ToString());
			__hc.AddField("main_idx",main_idx.ToString());
			__hc.AddField("sub_idx",sub_idx.ToString());
			__hc.AddField("rival_id",rival_id.ToString());
			__hc.AddField("log_id",log_id.ToString());
			// is_defense_test is an int, so it is sent as a number, not as true or false.
			__hc.AddField("is_defense_test",is_defense_test.ToString());
		}
		
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			// The reply is read into PvpBattleEntryResponse, and its res_code and msg are copied
			// onto the request.
			PvpBattleEntryResponse __res = new PvpBattleEntryResponse(__reader);
			ResCode = __res.res_code;
			ErrMsg = __res.msg;
			return __res;
		}
	}
}
