/*
 * Defines the server's numeric result codes as constant fields on one class, grouped in blocks of
 * a thousand per feature: 1000s general, 2000s word and transfer checks, 3000s gacha, and so on up
 * to the 45000s for guilds, then 99900, the 199000 block, 999900 and 999901. Nothing here picks or
 * computes a code; other code compares results against these names. Each value is a const int, so
 * it is compiled into every caller and changing a number needs those callers rebuilt. No two
 * constants share a value and none is 0, so all of them can appear together as switch case labels.
 */
namespace Peltevex.Server.Define
{
	/// <summary>
	/// Holds only const fields and no instance state. The class is not static, so `new ResCode()`
	/// compiles, but the object has nothing to read; reach the codes through the type name, as in
	/// ResCode.PARAMETER.
	/// </summary>
	public class ResCode
	{

		///////////////////////////////////////////////
		// 一般エラー  1000~2000番代は自由に使用できるエラーコード (他があれば、ここに追加するのは、していいの）
		///////////////////////////////////////////////
		public const int PARAMETER						= 1000;		//  リクエスト・パラメータエラー
		/// <summary>
		/// The general block runs 1000 to 1009 and has no negative *_ERROR base. Most later blocks
		/// open with one, such as -3000 or -5000, and PARAMETER 1000 takes that first slot here as
		/// an ordinary code.
		/// </summary>
		public const int FORCE_RELOGIN					= 1001;		//  強制再ログイン
		public const int BASE_DATA_NOT_EXIST				= 1002;		//  必須データ無し
		public const int DATA_NOT_EXIST					= 1003;		//  データ無し
		public const int DATA_NOT_USERS					= 1004;		//  データ不一致
		public const int EXPIRED							= 1005;		//  期限切れ
		public const int IS_LOCKED						= 1006;		//  ロック中
		public const int TIME_NOT_MATCH_SVCL				= 1007;		//  時刻が正しく設定されていない
		/// <summary>
		/// This code and the next are negative while their neighbours are positive. A range test
		/// such as 1000 &lt;= code &amp;&amp; code &lt; 2000 misses both, because -1008 fails the
		/// lower bound. Math.Abs(-1008) gives 1008 and keeps it inside the block, so a grouping by
		/// absolute value treats it with the other general codes.
		/// </summary>
		public const int UNLOCK_MENU						= -1008;		//  機能ロック中
		public const int UNSUPPORTED						= -1009;		//  非対応


		///////////////////////////////////////////////
		// NG ワード等のシステムワードチェック系	NGWord
		///////////////////////////////////////////////
		public const int NGWORD_ERROR            		= 2000;    //  NGワード
		/// <summary>
		/// 2001 to 2003 split word-check failures by field. Other features keep their own
		/// word-check values: CHAT_NGWORD 7002, MAP_ACTIVITY_NG_WORDS_INCLUDED 38006,
		/// GUILD_NAME_NGWORD 45012, GUILD_SUMMARY_NGWORD 45014 and GUILD_INFORMATION_NGWORD 45041.
		/// Handling every such failure therefore means listing all of them, not testing the 2000
		/// block alone.
		/// </summary>
		public const int NGWORD_DEFAULT           		= 2001;    //  NGワード共通
		public const int NGWORD_USER_NAME        		= 2002;    //  NGワード名前
		public const int NGWORD_PROFILE           		= 2003;    //  NGワードプロフィール
		/// <summary>
		/// 2004 to 2006 share the 2000 block with the word checks, although their names refer to
		/// transfer and UUID checks. A range test over 2000 to 2999 puts all of them in one group.
		/// </summary>
		public const int TRANSFER_PASSWORD_TERM_AFTER	= 2004; // 引き継ぎ用パスワード有効期限切れ
		public const int INVALID_USER_TRANSFER			= 2005; // データ引き継ぎの無効なユーザー
		public const int UUID_CHECK_ERROR				= 2006; // UUIDチェックエラー
		/// <summary>
		/// The gacha codes sit in the 3000s with no section header of their own. The base and the
		/// next three are negative (-3000 to -3003), 3004 onward are positive, and -3012 is
		/// negative again. For example, -3001 and 3008 are both gacha codes, but only 3008 passes
		/// code &gt;= 3000, so covering the whole set needs Math.Abs or an explicit list.
		/// </summary>
		public const int GACHA_ERROR							= -3000;    //  ガチャエラー
		public const int GACHA_INVALID_ID					= -3001;  //  リクエストされたガチャID情報が異常
		public const int GACHA_INVALID_TYPE					= -3002;  //  リクエストされたガチャTYPE情報が異常
		public const int GACHA_INVALID_LINEUP				= -3003;  //  ガチャエントリー
		/// <summary>
		/// No constant takes 3005 or 3006; the numbering steps from 3004 to 3007. A switch over
		/// these names has no case for those two values.
		/// </summary>
		public const int GACHA_FINISH							= 3004;  //  ガチャが終了
		public const int GACHA_CONTINUOUS_DISCOUNT_FINISH		= 3007;  //  ガチャ連続割引終了
		public const int GACHA_LIMIT_COUNT_OVER				= 3008;  //  回数制限超えた書き込みした
		public const int GACHA_STOCK_OVER						= 3009;  //  在庫制限越えた書き込みした
		public const int GACHA_EXCHANGE_NOT_HAVE_PIECE		= 3010;  //  交換所で交換石不足で交換しようとしてる
		public const int GACHA_CANNOT_ALL_TOGETHER			= 3011;  //  10連でなく全部引くオプションが来てるのに引ける数を超えてしまってる
		public const int GACHA_ERROR_TUTORIAL_NOT_FINISH		= -3012;	//  ガチャ、チュートリアルコンプリートしていない
		public const int GACHA_CANNOT_SINGLE					= 3013;  //  単発が売ろうとしたものがうれない


		///////////////////////////////////////////////
		// ショップ関係	Shop
		///////////////////////////////////////////////
		public const int SHOP_ERROR                          	= -4000;    //  ショップエラー
		/// <summary>
		/// Shop codes appear in three places: -4000 to 4003 here, LIMITED_OFFER_* at 28000 to
		/// 28003, and SHOP_* again at 30000 to 30003. The SHOP_ prefix alone does not tell which
		/// thousand a code falls in. For example, SHOP_FINISH is 4001 but
		/// SHOP_CANNOT_BUY_ANYTHING_OTHER_THAN_CASH is 30000.
		/// </summary>
		public const int SHOP_FINISH							= 4001; // 購入可能なものはキャッシュしかなかった時の予約表書込み
		public const int SHOP_OVER_LIMIT						= 4002; // 商品の制限が手元金額を超えていた購入表書込み
		public const int SHOP_CANNOT_CARD_LIMIT				= 4003; // 持ち物の制限が無い商品で持ち物限制限を超える


		///////////////////////////////////////////////
		// アイテム関係	Item
		///////////////////////////////////////////////
		public const int ITEM_ERROR                          	= -5000;    //  アイテムエラー
		/// <summary>
		/// From here most feature blocks follow one pattern: a negative round base named *_ERROR,
		/// then positive details counting up from the base's absolute value plus one. Here that
		/// runs from 5001 to ITEM_GD_LOCK 5011.
		/// </summary>
		public const int ITEM_LESS                            	= 5001;  //  アイテム不足
		public const int ITEM_CANNOT_USE						= 5002; // アイテムが使用できない状況
		public const int ITEM_EFFECT_HAS_EXPIRED				= 5003; // アイテムの効果が切れて使えない
		public const int ITEM_PVP_NOT_OPEN					= 5004; // バトルまだひらいてない
		public const int ITEM_NO_SUMMONER_TO_RESET			= 5005; // 亡者守護がいない
		public const int ITEM_NO_SKILL_TO_RESET				= 5006; // リセットする技がない
		public const int ITEM_AWAKE_QUEST_UNOPENED			= 5007; // 覚醒の試練を経験してない
		public const int ITEM_CANNOT_USED_HOLDING_EVENT		= 5008; // 開催期間外なので使えません
		public const int ITEM_ALREADY_USE						= 5009; // すでに使用しています
		public const int ITEM_EFFECT_TYPE_DIFFERENT			= 5010; // 使用されているアイテムの効果タイプが違う
		public const int ITEM_GD_LOCK							= 5011; // ゴートドロップ生成ロック中は外しようがない

		///////////////////////////////////////////////
		// プレゼント関係	Present
		///////////////////////////////////////////////
		public const int PRESENT_ERROR                      	= -6000;    //  プレゼントエラー
		/// <summary>
		/// This is distinct from the general EXPIRED 1005 and from TRANSFER_PASSWORD_TERM_AFTER
		/// 2004. A caller that tests only 1005 for an expiry does not catch 6001.
		/// </summary>
		public const int PRESENT_EXPIRED						= 6001; // プレゼント期限切れ
		public const int PRESENT_CANNOT_RECV_FULL				= 6002; // 受け取れる最大数を超えてる
		public const int PRESENT_CAN_NOT_BE_ACQUIRED			= 6003; // 受け取れるにチェックを入れておくのに。
		public const int PRESENT_RECEIVED						= 6004; // 受け取り済み


		///////////////////////////////////////////////
		// チャット Chat
		///////////////////////////////////////////////
		public const int CHAT_GROUPROOM_CREATE_ALREADY_EXIST	= 7000; //グルールーム作成失敗(既に存在してる)
		public const int CHAT_GROUPROOM_CREATE_COOLTIME		= 7001; //グルールーム作成失敗(待機時間中)
		public const int CHAT_NGWORD             				= 7002; //NGワードが含まれている。
		public const int CHAT_GROUPROOM_PASSWORD_ERROR		= 7003; //グループルームのパスワード間違い
		public const int CHAT_NO_RIGHT_TO_SPEAK				= 7004; //発言権がない。
		public const int CHAT_NOT_IN_THE_ROOM			        = 7005; //ルームに入っていない。
		public const int CHAT_CHANNEL_OUT_OF_RANGE		        = 7006; //上限以外のチャンネルに移動しようとした。
		public const int CHAT_NO_ROOM			                = 7007; //ルーム情報が無い
		public const int CHAT_AUTHENTICATION_FAILURE			= 7008; // 認証失敗

		///////////////////////////////////////////////
		// チュートリアル	Tutorial
		///////////////////////////////////////////////
		public const int TUTORIAL_ERROR                      	= -9000;    //  チュートリアルエラー
		/// <summary>
		/// -9001 and -9002 are negative like the -9000 base, while 9003 to 9007 are positive.
		/// Several features report an unfinished tutorial with their own value: this -9002,
		/// GACHA_ERROR_TUTORIAL_NOT_FINISH -3012, FACILITY_CANNOT_LEVEL_UP_TUTORIAL_NOT_FINISH
		/// -18005 and GATE_DUNGEON_TUTORIAL_DUNGEON_NOT_CLEAR 17016. They are four separate values,
		/// not one.
		/// </summary>
		public const int TUTORIAL_INVALID_STEP           		= -9001;  //  リクエストされたステップ番号は今のユーザー状態より先にしか進めない
		public const int TUTORIAL_NOT_FINISH             		= -9002;  //  チュートリアル未終了なのに指定のメニュー行ってる
		public const int TUTORIAL_INTRODUCTION_FINISHED	    = 9003; // 導入は完了しています
		public const int TUTORIAL_UNLIKE_SERVER			    = 9004; // クリアしたチュートリアルステップがサーバーと一致しない
		public const int TUTORIAL_NO_PASSED_STEP			    = 9005; // 会話未終了のステップデータが指定されている
		public const int TUTORIAL_NUMBER_OF_CARDS_MISMATCH	    = 9006; // カードの枚数が合わない
		public const int TUTORIAL_FINISHED				    = 9007; // チュートリアルは完了しています

		///////////////////////////////////////////////
		// ユーザー	User
		///////////////////////////////////////////////
		public const int USER_ERROR                          	= -10000;    //  ユーザーエラー
		/// <summary>
		/// 10001 to 10004 come as less and full pairs for two values. The kinds in TimeRecover are
		/// numbered 1 to 3 and share no value with any code here, so the two sets cannot be told
		/// apart by type, only by which constants are compared.
		/// </summary>
		public const int USER_STAMINA_LESS                   		= 10001;   //  スタミナ不足
		public const int USER_STAMINA_FULL                   		= 10002;   //  スタミナ満タン
		public const int USER_POWER_LESS                   		= 10003;   //  PVP権利不足
		public const int USER_POWER_FULL                   		= 10004;   //  PVP権利満タン

		/// <summary>
		/// Profile and name each get separate codes for empty and for over-length: 10007 and 10008
		/// for the profile, 10009 and 10010 for the name. Word-check hits on the same fields use
		/// NGWORD_PROFILE 2003 and NGWORD_USER_NAME 2002 instead. USER_GD_POINT_FULL 10011 comes
		/// after these input checks rather than beside the other full codes.
		/// </summary>
		public const int USER_BIRTHDAY_INVALID					= 10005; // 生年月日の指定が異常
		public const int USER_PROFILE_INVALID					= 10006; // プロフィール
		public const int USER_PROFILE_EMPTY					= 10007; // プロフィール空
		public const int USER_PROFILE_LENGTH					= 10008; // プロフィール文字数制限超え
		public const int USER_NAME_EMPTY						= 10009; // 名前空
		public const int USER_NAME_LENGTH						= 10010; // 名前文字数制限超え
		public const int USER_GD_POINT_FULL					= 10011;   //  GDポイント満タン


		///////////////////////////////////////////////
		// カード	Card
		///////////////////////////////////////////////
		public const int CARD_ERROR                       	= -11000;    //  カードエラー
		/// <summary>
		/// The card block is the largest, with the -11000 base followed by details from 11001 to
		/// 11052. 11009 is not assigned, so there are 51 detail constants: eight from 11001 to
		/// 11008 and 43 from 11010 to 11052.
		/// </summary>
		public const int CARD_EXP_ADD_ERROR                   	= 11001;  //  カード経験値付与エラー
		public const int CARD_CANNOT_SELL						= 11002; // 売れないカードの売却
		public const int CARD_CANNOT_SELL_LEADER			    = 11003; // リーダー悪魔の売却
		public const int CARD_CANNOT_SELL_PARTY				= 11004; // パーティー悪魔の売却
		public const int CARD_CANNOT_SELL_LOCK				= 11005; // ロックされた悪魔の売却
		public const int CARD_CANNOT_COMBINE_PARTY			    = 11006; // パーティー悪魔の強化
		public const int CARD_CANNOT_COMBINE_LOCK			    = 11007; // ロックされた悪魔の強化
		public const int CARD_CANNOT_EVOLVE_LIMIT			    = 11008; // 悪魔の最大進化ランク
		public const int CARD_CANNOT_EVOLVE_LESS			    = 11010; // 悪魔の進化素材グラマラが足りない
		public const int CARD_CANNOT_EVOLVE_LEVEL			    = 11011; // 悪魔の進化必要レベル
		public const int CARD_CANNOT_FUSION_LOCK			    = 11012; // ロックされた悪魔の合体
		public const int CARD_CANNOT_FUSION_BUY				= 11013; // 購入済みの悪魔の合体
		public const int CARD_CANNOT_FUSION_HELPER			    = 11014; // ヘルパー悪魔の合体
		public const int CARD_CANNOT_FUSION_GATE_PLAYING 		= 11015;	// ゲート応援部隊悪魔の合体
		public const int CARD_CANNOT_EVOLVE_GATE_PLAYING 		= 11016;	// ゲート応援部隊悪魔の進化
		public const int CARD_CANNOT_COMBINE_GATE_PLAYING 	= 11017;	// ゲート応援部隊悪魔の強化
		public const int CARD_CANNOT_LEARN_GATE_PLAYING 		= 11018;	// ゲート応援部隊悪魔のスキル習得
		public const int CARD_CANNOT_LEARN_LOCK			 	= 11019;	// ロックされた悪魔のスキル習得
		public const int CARD_CANNOT_LEARN_HELPER			 	= 11020;	// ヘルパー悪魔のスキル習得
		public const int CARD_CANNOT_LEARN_POINT_LESS			= 11021;	// 継承経験値不足
		public const int CARD_CANNOT_LEARN_LEVEL_MAX			= 11022;	// 継承経験値不足
		public const int CARD_CANNOT_AWAKE_GATE_PLAYING		= 11023;	// ゲート応援部隊悪魔の悪魔の覚醒
		public const int CARD_CANNOT_AWAKE_ALREADY_AWAKE		= 11024;	// 覚醒済みの悪魔を覚醒させよとしていた
		public const int CARD_CANNOT_MULTI_FUSION_BUY			= 11025;	// 初回限定セット達合体させようとしていた
		public const int CARD_CANNOT_CONSUME_DEFENSE			= 11026;	// アリーナ防衛戦悪魔消費系
		public const int CARD_RECEIVE_EXCEEDING_LIMIT 		= 11027;	// 受け取れる上限を超えた書き込みをした
		public const int CARD_NOT_HAVE_AWAKEN_SECRET_TICKET	= 11028;	// 秘チケもたず 交換チケットを使おうとしていた
		public const int CARD_AWAKENING_MATERIAL_IS_NOT_SET 	= 11029;	// 覚醒素材を選択していない
		public const int CARD_NOT_EXP_ITEM                  	= 11030;	// 魔玉経験値選択しようとしたのに魔玉経験値と指定されてなかった
		public const int CARD_FUSION_CANNOT_COMBINATIONS    	= 11031;	// 絶対合成できないカード同士がまざってる
		public const int CARD_FUSION_CANNOT_FIND_RESULT_COALESCENCE 	= 11032;	// 合成条件はあるのに合成不可の書き込みがきている
		public const int CARD_NOT_HAVE_SKILL					= 11033;	// 持ってないスキル進化チケットを使おうとしている
		/// <summary>
		/// The declaration wraps onto the next line, and its value is 11034, in step with its
		/// neighbours 11033 and 11035.
		/// </summary>
		public const int CARD_LEARN_MATERIAL_NOT_HAVE_SKILL
																= 11034;	// 実体がないスキル素材を使おうとする
		public const int CARD_FUSION_CANNOT_PLAYER_LEVEL		= 11035;	// そのままでは実体にデータ書き込み出来ないパターンの悪魔を生成しようとした
		public const int CARD_FUSION_CANNOT_MAKE_DEVIL		= 11036;		// 実体を生成していない悪魔を使用しようとした
		public const int CARD_FUSION_CANNOT_BECAUSE_QUEST_NOT_CLEARED	= 11037;	// クエストクリア必須系の合体できず
		public const int CARD_FUSION_CANNOT_BECAUSE_NOT_ENOUGH_FLOORS	= 11038;	// 階層達成必須系の合体できず
		public const int CARD_FUSION_CANNOT_ENTRIES_INSUFFICIENT			= 11039;	// 合体素材条件を満たしていない悪魔を使用しようとした
		public const int CARD_ENHANCE_MATERIAL_CARDS_EXCEEDS_UPPER_LIMIT = 11040;		// 悪魔育成 強化の強化素材枚数が上限を超えている
		public const int CARD_ENHANCE_MATERIAL_ITEMS_INSUFFICIENT = 11041;		// 悪魔育成 強化の強化素材アイテムが足りていない
		public const int CARD_ENHANCE_MATERIAL_NOT_SELECTED   = 11042;		// 悪魔育成 強化の強化素材が一つも選ばれていない
		public const int CARD_FUSION_2_ONLY_DONE				= 11043;		// 合体素材が二つ出ないといけないのに2つ以外の書き込みをした
		public const int CARD_FUSION_MATERIAL_NOT_ENOUGH		= 11044;		// ランダム合体で1枚しか素材場合ない書き込みをした
		public const int CARD_FUSION_LEVEL_NOT_ENOUGH			= 11045;		// LEVEL条件のランダム合体で1枚しか素材場合ない書き込みをした
		public const int CARD_LEARN_SKILL_MATERIAL_CARDS_EXCEEDS_UPPER_LIMIT	= 11046;	// 悪魔育成 スキル習得スキル継承素材枚数が上限を超えている
		public const int CARD_SPECIFIED_NUMBER_EXCEEDS_MAXIMUM_LIMIT 			= 11047; // 悪魔を指定の枚数以上送ろうとしてる
		public const int CARD_RARE_MAXIMUM									= 11048; // レアリティがこれ以上上がらない
		public const int CARD_LEARN_NOT_SKILL_SUCCESSION_FRAME				= 11049; // スキル継承出来ない枠にスキル継承しようとした
		public const int CARD_LEARN_NOT_INHERITANCE_POINT_MATERIAL				= 11050; // スキル継承できない素材で強化しようとした
		public const int CARD_LEARN_ITEM_MISSING				= 11051; // スキル維持に必要なアイテムが足りない
		public const int CARD_LEARN_INVALID_SKILL				= 11052; // 強化アイテムデータが不正
		///////////////////////////////////////////////
		// 悪魔隊、用のエラー番号	Party
		///////////////////////////////////////////////
		public const int PARTY_ERROR                        	= -12000;    //  悪魔隊エラー
		public const int PARTY_EDIT_ERROR                   	= 12001;  //  悪魔隊編成エラー
		/// <summary>
		/// Several blocks hold separate codes for the same gate-playing condition:
		/// PARTY_CANNOT_EDIT_GATE_PLAYING 12002, CARD_CANNOT_*_GATE_PLAYING 11015 to 11018 and
		/// 11023, QUEST_START_CANNOT_GATE_PLAYING 13004, and MAGATAMA_CANNOT_*_GATE_PLAYING 34005
		/// and 34006. Code that treats this condition in one way must list every one of these
		/// values.
		/// </summary>
		public const int PARTY_CANNOT_EDIT_GATE_PLAYING		= 12002;  //  ゲート応援部隊悪魔を編成しようとしていた
		public const int PARTY_SAME_DEVIL				= 12003;  //  何らかの指定で悪魔リスト上に同じ悪魔がいないといけないのに違った
		///////////////////////////////////////////////
		// クエスト	Quest
		///////////////////////////////////////////////
		public const int QUEST_ERROR                        	= -13000;    //  クエストエラー
		public const int QUEST_START_ERROR                  	= 13001;  //  クエストスタートエラー
		public const int QUEST_END_ERROR                    	= 13002;  //  クエストエンドエラー
		public const int QUEST_START_CANNOT_TERM				= 13003;  //  期間外にクエストを始めた
		public const int QUEST_START_CANNOT_GATE_PLAYING		= 13004;	//  開始時点でゲート応援部隊悪魔を含んだ編成
		public const int QUEST_NO_SUBSTITUTION				= 13005;	// 肩代わりできないのにそれを要求している
		public const int QUEST_CHOICE_CANNOT_CHOSEN			= 13006;	// 選択できない書き込みをしている
		public const int QUEST_NOT_HAVE_SUMMONER_QUEST		= 13007;	// 使って良い召喚士のクエスト引数じゃない
		public const int QUEST_INVALID_SUMMONER				= 13008;	// 正しくない召喚士
		public const int QUEST_INVALID_DEVIL				= 13009;	// 正しくない悪魔
		/// <summary>
		/// -13010 closes the quest block with a negative value, while 13001 to 13009 are positive.
		/// It fails code &gt;= 13000 and belongs to the 13000s only by absolute value.
		/// </summary>
		public const int QUEST_CANNOT_USE_ITEM			= -13010;	// アイテム使用してからのクエストをしようとしている
		///////////////////////////////////////////////
		// バトル（オート戦闘に関わるチェック）	Battle
		///////////////////////////////////////////////
		public const int BATTLE_ERROR                        	= -14000;    //  戦闘エラー
		/// <summary>
		/// Battle details run 14001 to 14014 with no gaps after the -14000 base.
		/// BATTLE_TWO_MORE_SAME_DEVILS 14007 and PARTY_SAME_DEVIL 12003 are different values in
		/// different blocks.
		/// </summary>
		public const int BATTLE_START_ERROR                  	= 14001;  //  戦闘開始エラー
		public const int BATTLE_ASSIST_NO_TARGET				= 14002; // アシストしようにも対象がいない
		public const int BATTLE_TALK_CANNOT_MORE				= 14003; // 会話回数を使い切った
		public const int BATTLE_TALK_CHOICE_NOT_SELECTED		= 14004; // 会話せんたくしなかった
		public const int BATTLE_TALK_NOT_TALKING				= 14005; // 会話してない
		public const int BATTLE_TALK_NOT_FULL_DEVILS			= 14006; // ほんとは3体いるはずなのにそうなっていない
		public const int BATTLE_TWO_MORE_SAME_DEVILS			= 14007; // 2体以上同じ悪魔がいた
		public const int BATTLE_FAILED_LOTTERY_REWARD			= 14008; // 掛け金どしょっぱずれ抽選外れ
		public const int BATTLE_TALK_COULD_NOT_FIND_TOPIC		= 14009; // 話題が見つからない
		public const int BATTLE_ASSIST_DEVIL_NOT_HAVE			= 14010; // アシスト悪魔もってないのがつたわってきた
		public const int BATTLE_TALK_NOT_FIND_QUESTION		= 14011; // 質問が見つからない
		public const int BATTLE_ASSIST_INCORRECT_DESIGNATION	= 14012; // 攻撃をしていない段階からアシストを要求してる
		public const int BATTLE_TALK_DEVIL_FULL				= 14013; // 悪魔満室
		public const int BATTLE_PARTY_EMPTY					= 14014; // 悪魔が届いていない

		///////////////////////////////////////////////
		// 友達	Friend
		///////////////////////////////////////////////
		public const int FRIEND_ERROR                        	= -15000;    //  友人エラー
		public const int FRIEND_OFFER_CANNOT_OWN         		= 15001;  // 自分に対するオファーは出来ませんでした
		public const int FRIEND_OFFER_CANNOT_FRIEND      		= 15002;  // 既に存在している友人関係への申請
		public const int FRIEND_ACCEPT_CANNOT            		= 15003;  // 承認出来ませんでした
		public const int FRIEND_ACCEPT_CANNOT_FULL           	= 15004;  // 承認出来ませんでした(自分の枠が満員)
		public const int FRIEND_SEARCH_CANNOT            		= 15005;  // コードで召喚士検索出来ない
		public const int FRIEND_SEARCH_MINE              		= 15006;  // コードで召喚士検索「自分」はエラー
		public const int FRIEND_NOT_FRIEND               		= 15007;  // 友達ではない
		public const int FRIEND_NOT_DATA_OPPONENT        		= 15008;  // 相手の召喚士が戦闘中等によりデータを取得出来ませんでした

		/// <summary>
		/// The blank line above does not mark a gap in the numbers; the friend codes continue
		/// straight from 15008 to 15009 and run without a break to 15016.
		/// </summary>
		public const int FRIEND_CODE_HAS_BEEN_CREATED			= 15009;  // 召喚士コードは存在しません
		public const int FRIEND_USERS_AND_CARD_NOT_MATCH		= 15010;  // ガチャの結果、悪魔がおかしい
		public const int FRIEND_HAS_ALREADY_BEEN_RECEIVED		= 15011;  // すでに友達申請受付済
		public const int FRIEND_SEARCH_NOT_EXIST				= 15012;  // 検索した結果、相手が存在しない
		public const int FRIEND_OFFER_NOT_EXIST				= 15013;  // オファー対象ユーザーが存在しない
		public const int FRIEND_OFFFER_CANNOT_LIMIT			= 15014;  // オファー上限
		public const int FRIEND_ACCEPT_CANNOT_FULL_OTHER		= 15015;  // 承認しようとしたけど相手枠が満員だった
		public const int FRIEND_OFFER_CANNOT_FULL_RECV_OTHER	= 15016;  // フレンド申請を受け入れたものの、相手の受け入れ上限数を超えてしまっている
		///////////////////////////////////////////////
		// 悪魔交換所（トレードショップ）	TradeShop
		///////////////////////////////////////////////
		public const int TRADESHOP_ERROR                     	= -16000;    //  悪魔交換所エラー
		/// <summary>
		/// Trade shop has only this single detail after its -16000 base.
		/// </summary>
		public const int TRADESHOP_CANNOT_LIMIT				= 16001;  //  上限を超えた交換


		///////////////////////////////////////////////
		// ゲートダンジョン（将来的に他のもいれる可能性を考慮し	GateDungeon -> Dungeonのラベルへ)
		///////////////////////////////////////////////
		public const int GATE_DUNGEON_ERROR                  			= -17000;    // ゲートダンジョンエラー
		public const int GATE_DUNGEON_PLAYING_DATA_EMPTY		 		= 17001; // ゲートダンジョングローバルにプレイデータ無し
		public const int GATE_DUNGEON_END						= 17002; // 正攻法で帰ろうとしてなかった
		public const int GATE_DUNGEON_INVALID_FLOOR				= 17003; // ゲートダンジョン このフロアは戦えない
		/// <summary>
		/// -17004 is the only negative detail among 17001 to 17021. A range test over 17000 to
		/// 17999 drops it, while Math.Abs(-17004), which gives 17004, places it between 17003 and
		/// 17005.
		/// </summary>
		public const int GATE_DUNGEON_PLAYING_OLD				= -17004; // 預け先サーバーで再ログインした
		public const int GATE_DUNGEON_HEAL_SPOT_ALREADY_USED	= 17005; // 使えない状況で回復ポイントを使おうとした
		public const int GATE_DUNGEON_FAILED_LOST_PRIZE_DRAW	= 17006; // 宝箱落ちなしでそれを欲しがっている
		public const int GATE_DUNGEON_CANNOT_VENGEANCE		= 17007; // 仇が取れない状態で仇を取しろといっている
		public const int GATE_DUNGEON_GATEKEEPER_NOT_EXIST	= 17008; // 門番データが存在しない
		public const int GATE_DUNGEON_PARTY_INFO_COULD_NOT_GENERATED = 17009;	// パーティ情報が生成できなかった
		public const int GATE_DUNGEON_UNABLE_TO_PLAY			= 17010;	// ゲートダンジョンをプレイできる状態にない
		public const int GATE_DUNGEON_NOT_HAVE_DP				= 17011;	// 止まるのにDP足りない
		public const int GATE_DUNGEON_CANNOT_MOVE_BOSS_NOT_DEFEATED	= 17012;	// ボス討伐フラグたってない時に次に進もうとした
		public const int GATE_DUNGEON_CANNOT_FIND_TREASURE_BOX		= 17013;	// 宝箱に到達していないのに宝箱を開けようとしている
		public const int GATE_DUNGEON_NO_TREASURE_BOX				= 17014;	// 宝箱が用意されていない
		public const int GATE_DUNGEON_PARTY_DESIGNATION_WRONG = 17015;	// 指定されたパーティナンバーが存在しない
		public const int GATE_DUNGEON_TUTORIAL_DUNGEON_NOT_CLEAR = 17016;	// チュートリアルが完了していません。
		public const int GATE_DUNGEON_PARTY_ALREADY_ANNIHILATIONG = 17017;	// 指定パーティー編成が既に使用されていて、壊滅経験あり
		public const int GATE_DUNGEON_SPECIFIED_PARTY_NOT_EXIST = 17018;	// 指定されたパーティが作成されていない
		public const int GATE_DUNGEON_GK_BATTLE_TIMEOUT		= 17019;	// 突破モード門番戦闘タイムアウト
		public const int GATE_DUNGEON_PLAYING_FINISHED				= 17020;	// プレイ終了済
		public const int GATE_DUNGEON_GATE_KEY_LESS = 17021;						// ゲートキー不足

		///////////////////////////////////////////////
		// 施設	Facility
		///////////////////////////////////////////////
		public const int FACILITY_ERROR                    		= -18000;    //  施設エラー
		public const int FACILITY_LOCK                         	= 18001;  //  施設ロック中
		public const int FACILITY_CANNOT_UPGRADE              	= 18002;  //  施設進化不可
		public const int FACILITY_NOT_EXIST                   	= 18003;  //  施設データがない
		public const int FACILITY_CANNOT_LEVEL_UP				= 18004;  // 施設レベルアップ不可
		/// <summary>
		/// Like -17004 in the gate dungeon block, this detail is negative while its neighbours
		/// 18001 to 18004 are positive.
		/// </summary>
		public const int FACILITY_CANNOT_LEVEL_UP_TUTORIAL_NOT_FINISH = -18005;  // チュートリアル未完了でレベルアップが要求された

		///////////////////////////////////////////////
		// イベント	Event
		///////////////////////////////////////////////
		public const int EVENT_OUT_OF_TERM						= 19000;	// 助製甲級
		public const int EVENT_POINT_REWARD_CANNOT_ACCEPT_REWARDS = 19001;	// 特定ポイント報酬受取不可
		public const int EVENT_ITEM_NOT_ENOUGH					= 19002;	// 必要量に満たないアイテムで報酬を受け取ろうとした
		public const int EVENT_MISSION_HAS_NOT_OCCURRED			= 19003;	// 発生していないミッションの報酬を交換しようとした

		///////////////////////////////////////////////
		// 悪魔の魂 devil_soul.c	Soul　
		///////////////////////////////////////////////
		public const int DEVIL_SOUL_NOT_HAVE_A_CARD				= 20000;	// 十柱を持っていない
		public const int DEVIL_SOUL_NOT_HAVE_A_SOUL				= 20001;	// 送ろうとした悪魔が会館を押せていない
		public const int DEVIL_SOUL_NOT_HAVE_A_NUMBER_OF_SOUL	= 20002;	// 十魂を持っていない

		///////////////////////////////////////////////
		// ノア機構 noah_account.c
		///////////////////////////////////////////////
		public const int NOAH_ACCOUNT_ACQUISITION_ERROR				= 21000;	// 獲得数量不正

		///////////////////////////////////////////////
		// 図鑑 pictures.c	Pictures
		///////////////////////////////////////////////
		public const int PICTURES_CANNOT_SUMMON_A_DEMON				= 22000;	// 召喚が出来ない
		public const int PICTURES_NOT_REGISTERED					= 22001;	// 召喚の前に図鑑を記入されていない
		public const int PICTURES_NO_CARD_ALL_BOOKS					= 22002;	// 「ぜんぶ図鑑」が存在しない
		public const int PICTURES_NOT_HAVE_CARD						= 22003;	// 持っていない悪魔を図鑑に登録しようとしている
		public const int PICTURES_INVALID_CARDS						= 22004;	// 不正なカード
		public const int PICTURES_CANNOT_REGISTERED_CARD			= 22005;	// 登録できない悪魔
		public const int PICTURES_LOCKING_CARDS						= 22006;	// 登録数足りないけど図鑑にいれようとしている

		///////////////////////////////////////////////
		// ドロップ処理 stamina.c	Stamina
		///////////////////////////////////////////////
		public const int STAMINA_TYPE_NOT_PRESENT					= 23000;	// スタミナタイプがない

		///////////////////////////////////////////////
		// ドロップ処理 player.c	Prize
		///////////////////////////////////////////////
		public const int PRIZE_TYPE_NOT_SUPPORTED					= 24000;	// 指定のプライズタイプは定義されていない

		///////////////////////////////////////////////
		// 召喚士スキル player_skill_table.dat	SummonerSkill
		///////////////////////////////////////////////
		public const int SUMMONER_SKILL_IMPOSSIBLE_TO_MASTER		= 25000;	// 習得出来ない召喚士スキル
		public const int SUMMONER_SKILL_ALREADY_HAVE				= 25001;	// 習得済みの召喚士スキル
		public const int SUMMONER_SKILL_MANDATORY_SKILLS_NOT_LEARNED= 25002;	// 祖先スキルを習得していない
		public const int SUMMONER_SKILL_POINT_SHORTAGE				= 25003;	// 召喚士スキルポイント不足
		public const int SUMMONER_SKILL_UNAWARENESS					= 25004;	// 存在しない召喚士スキルを要求された

		///////////////////////////////////////////////
		// 召喚士覚醒 player_skill_award_table.dat	SummonerAwaken
		///////////////////////////////////////////////
		public const int SUMMONER_AWAKEN_DO_NOT_HAVE_SUMMONER		= 26000;	// 覚醒対象の召喚士をもっていない
		public const int SUMMONER_AWAKEN_AROUSED					= 26001;	// 開放済みの召喚士・召喚士スキルの覚醒を要求された
		public const int SUMMONER_NOT_CLEARED_QUEST				= 26002;	// クエストクリアをしていないので成長できない

		///////////////////////////////////////////////
		// ブレンド blend.c	Blend
		///////////////////////////////////////////////
		public const int BLEND_SPECIFIED_COMBINATION_CANNOT_BE_MIXED= 27000;	// 指定の組み合わせではブレンド出来ない

		///////////////////////////////////////////////
		// 商店 shop.c	Shop
		///////////////////////////////////////////////
		public const int LIMITED_OFFER_CANNOT_BUY_ANYTHING_OTHER_THAN_CASH	= 28000;	//現金以外の支払方法の購入時はエラー
		public const int LIMITED_OFFER_CANNOT_PURCHASE_ERROR				= 28001;	//購入できないエラー。
		public const int LIMITED_OFFER_CANNOT_BUY_CASH_THIS_PROCESS			= 28002;	//今回の処理で商品購入できないエラー。 // 同じ週で同一商品を2回以上購入してきて2回目以降は弾く場合に利用
		public const int LIMITED_OFFER_CANNOT_PURCHASE						= 28003;   //購入不可商品

		// 魔ショップ daily_shop.c 	DailyShop
		public const int DAILY_SHOP_NOT_PRODUCT_CAN_PURCHASE		= 29000;	// 買えるものがなかったのに買おうとした
		public const int DAILY_SHOP_PURCHASED						= 29001;	// 上限超えて買おうとした

		// ショップ daily_shop.c 	ShopProduct
		public const int SHOP_CANNOT_BUY_ANYTHING_OTHER_THAN_CASH 	= 30000;	//現金以外の支払い方法の時は
		public const int SHOP_CASH_PRODUCTS_CANNOT_PURCHASED_THIS_PROCESS 	= 30001;	//今回の処理では購入できない(購入上限チェックにひっかった)
		/// <summary>
		/// -30002 is negative between the positive 30001 and 30003, so it belongs with them only by
		/// absolute value.
		/// </summary>
		public const int SHOP_CONTINUE_BONUS_END 					= -30002;	//今回の処理では購入できない(購入上限チェックにひっかった)
		public const int SHOP_CANNOT_BUY_REWARD_CASH	= 30003;	//リワードキャッシュ所持あり、リストは現金。

		///////////////////////////////////////////////
		// パーク park.c	Park
		///////////////////////////////////////////////
		public const int PARK_NOT_PLAYED							= 31000;	// プレイされていない
		public const int PARK_CANNOT_TERM							= 31001;	// 期間外だよ

		///////////////////////////////////////////////
		// PVP	
		///////////////////////////////////////////////
		public const int PVP_CANNOT_FIGHT							= 32000; // アリーナバトル出来ない
		public const int PVP_NO_ATTACKED_LOGS						= 32001; // 攻撃されていない
		public const int PVP_CANNOT_FIGHT_THIS_ENEMY_YET			= 32002; // 攻撃してはいけない
		public const int PVP_CANNOT_FIGHT_WITHOUT_LONG_TIME		= 32003; // 攻撃可能時間
		public const int PVP_OUTSIDE_PERIOD						= 32004; // 期間外
		public const int PVP_NOT_FIND_ENEMY_PARTY					= 32005; // PVP敵討つの見つからない
		public const int PVP_NO_OPPONENT							= 32006; // PVP敵討つ見つからない
		public const int PVP_OPPONENT_NOT_READY					= 32007; // 相手パーティースロット見つからない
		public const int PVP_SEASON_HAS_SWITCHED					= 32008; // シーズンが切り替わっていたので今の検索枠では探せない
		public const int PVP_DECK_CANNOT_EMPTY						= 32009; //デッキが空だよ

		///////////////////////////////////////////////
		// magatama.c	Magatama
		///////////////////////////////////////////////
		public const int MAGATAMA_NOT_HAVE						= 34000;	// 魔玉権利選択時に持ってない魔玉を要求してきた
		public const int MAGATAMA_MAX_LEVEL						= 34001;	// 魔玉レベエルが既に満了
		public const int MAGATAMA_NOT_MATCH						= 34002;	// 魔玉装備時に悪魔が合わなくて装備できない
		public const int MAGATAMA_ANOTHER_DEVIL_EQUIPPED			= 34003;	// 魔玉装備時に選択された魔玉は別の悪魔に装備されている
		public const int MAGATAMA_CANNOT_SOLD						= 34004;	// 売却不可
		public const int MAGATAMA_CANNOT_EQUIP_GATE_PLAYING		= 34005;	// ゲート応援部隊悪魔への魔玉装備
		public const int MAGATAMA_CANNOT_ENHANCE_GATE_PLAYING		= 34006;	// ゲート応援部隊悪魔の魔玉強化


		///////////////////////////////////////////////
		// challenge_task.c	ChallengTask
		///////////////////////////////////////////////
		public const int CHALLENGE_TASK_HAS_NOT_OCCURRED 	= 35000;		// 発生されていない挑戦状を受け取ろうとしている


		///////////////////////////////////////////////
		// dispatch.c	ChallengTask
		///////////////////////////////////////////////
		public const int DISPATCH_MULTIPLE_ENTRIES_SET_SAME_SLOT 	= 36000;		// ディスパッチ複数枠選択時に同じ枠を選択している
		public const int DISPATCH_HAVE_NOT_ACCOMPLISHED_MISSION 	= 36001;		// ディスパッチミッションを達成していない


		///////////////////////////////////////////////
		// fusion_rare_bonus.c	fusion_rare_bonus
		///////////////////////////////////////////////
		public const int FUSION_RESULTS_DIFFERENT 	= 37000;		// 合成結果が違林怪いう


		///////////////////////////////////////////////
		// MAP	
		///////////////////////////////////////////////
		public const int MAP_NOT_RELEASED 								= 38000;		// MAP開放されていない
		public const int MAP_ACTIVITY_NO_ORIGINAL_REMARKS				= 38001;		// 活動記録にデフォルトメッセージなし
		public const int MAP_ACTIVITY_CANNOT_SEND_TODAY 				= 38002;		// 本日活動メッセージ送信済
		public const int MAP_ACTIVITY_CANNOT_SEND_PERSON 				= 38003;		// 同じ人に活動メッセージ送信済
		public const int MAP_ACTIVITY_MESSAGE_EMPTY 					= 38004;		// 活動記録メッセージが送られてこない
		public const int MAP_ACTIVITY_MESSAGE_COUNT_OVER 				= 38005;		// デフォルト283メッセージ数超過
		public const int MAP_ACTIVITY_NG_WORDS_INCLUDED 				= 38006;		// NGワードが含まれている
		/// <summary>
		/// 39000 sits under the MAP header but fills a thousand of its own, outside the 38000 to
		/// 38006 map range. It is also unrelated to the USER_ERROR -10000 block despite its USER_
		/// prefix.
		/// </summary>
		public const int USER_INFO_NOT_OPEN 							= 39000;		// 他人に教えることが出来ない情報を見ようとした

		///////////////////////////////////////////////
		// SOCIETY	
		///////////////////////////////////////////////
		public const int SOCIETY_ALREADY_HIGHEST_RANK					= 40000;		// 協会ランク、既に最高ランク
		public const int SOCIETY_NOT_HAVE_ENOUGH_FAME_POINTS			= 40001;		// 名声ポイントが足りない

		///////////////////////////////////////////////
		// helper	
		///////////////////////////////////////////////
		public const int HELPER_NO_FAME_POINT_REWARD					= 41000;		// ヘルパー、報酬が無い

		///////////////////////////////////////////////
		// card_review	
		///////////////////////////////////////////////
		public const int CARD_REVIEW_ALREADY_BEEN_ASKED				= 42000;		// 悪魔レビュー、依頼済み
		public const int CARD_REVIEW_NOT_PUBLISH_CARDS					= 42001;		// 悪魔レビュー、悪魔未公開
		public const int CARD_REVIEW_CANNOT_SPEAK						= 42002;		// 悪魔レビュー、依頼出来ない
		public const int CARD_REVIEW_DEVIL_NOT_EXIST					= 42003;		// 悪魔レビュー、悪魔存在しない

		///////////////////////////////////////////////
		// mission
		///////////////////////////////////////////////
		public const int MISSION_CANNOT_ACCEPT_REWARDS					= 43000;		// ミッション、報酬受け取れない


		///////////////////////////////////////////////
		// devil_advice
		///////////////////////////////////////////////
		public const int DEVIL_ADVICE_DEVIL_NOT_EXIST					= 44000;		// 悪魔アドバイス、悪魔存在しない

		///////////////////////////////////////////////
		// guild	
		///////////////////////////////////////////////
		public const int GUILD_ERROR 									= -45000;		// ギルドエラー
		/// <summary>
		/// Guild details come in groups of ten by name: 45001 to 45004, 45010 to 45014, 45020 to
		/// 45024, 45040 and 45041, then 45070 and 45080 alone. Values between these groups have no
		/// constant, so a switch over the names has no case for, say, 45005 or 45030.
		/// </summary>
		public const int GUILD_NOT_BELONG_MYSELF						= 45001;		// ギルドに所属していません。
		public const int GUILD_BELONG_ALREADY							= 45002;		// すでに所属しています。
		public const int GUILD_NOT_BELONG_TARGET						= 45003;		// 対象者はギルドに所属していません
		public const int GUILD_NOT_MANAGER								= 45004;		// 権限がありません。（マスター・サブマスターではない）
		public const int GUILD_NAME_INPUT_ERROR								= 45010;		// ギルド名の入力エラー
		public const int GUILD_NAME_EXIST								= 45011;		// ギルド名は存在します
		public const int GUILD_NAME_NGWORD								= 45012;		// ギルド名はNGワードです
		public const int GUILD_SUMMARY_INPUT_ERROR						= 45013;		// ギルド概要の入力エラー
		public const int GUILD_SUMMARY_NGWORD							= 45014;		// ギルド概要はNGワードです
		public const int GUILD_CANNOT_JOIN_FULL							= 45020;		// ギルドに参加出来付労、上限に到達しています
		public const int GUILD_REQUEST_CANNOT_SEND_OPENTYPE				= 45021;		// 申請を送ろうとしたギルドは、公開設定が申請許諾制ではありせん。
		public const int GUILD_REQUEST_CANNOT_SEND_FULL					= 45022;		// 申請が3件、申請を送れません。
		public const int GUILD_REQUEST_CANNOT_ACCEPT_FULL				= 45023;		// 申請を承認しましたが、上限に達していて、承認出来ません。
		public const int GUILD_REQUEST_NOT_EXIST						= 45024;		// 申請が存在しません
		public const int GUILD_INFORMATION_INPUT_ERROR					= 45040;		// ギルド告知の入力エラー
		public const int GUILD_INFORMATION_NGWORD						= 45041;		// ギルド告知はNGワードです
		public const int GUILD_GUARDIAN_CANNOT_SET						= 45070;		// リーダーカードを設定出来ない
		public const int GUILD_AVATOR_CANNOT_SET						= 45080;		// アバター設定出来ない

		///////////////////////////////////////////////
		// CLIENT	
		///////////////////////////////////////////////
		public const int CLIENT_ERROR                        			= 99900;    //  クライアントエラー


		///////////////////////////////////////////////
		// PlayBit 199000~199999	
		///////////////////////////////////////////////
		public const int PLAYBIT_ERROR                  				= 199000; // プレイビットエラー
		/// <summary>
		/// Both PlayBit codes are positive and lie in the 199000 to 199999 range the header names.
		/// CLIENT_ERROR 99900 sits between the guild block and this one. CALL_OBRENIA 999900 and
		/// CALL_JALVIVIAY 999901 are the largest values in the class, so any test by magnitude
		/// ranks them above every feature block.
		/// </summary>
		public const int PLAYBIT_ERROR_105              				= 199001; // プレイビット、コードが白以外の時、適当にエラー返し（よくわからない


		///////////////////////////////////////////////
		// CALL_OBRENIA	
		///////////////////////////////////////////////
		public const int CALL_OBRENIA								= 999900; // 何によらずとりあえずここをレスポンスしとく。

		/// <summary>
		/// This value comes right after CALL_OBRENIA (999900). It has no comment.
		/// </summary>
		public const int CALL_JALVIVIAY								= 999901;

	}


}
