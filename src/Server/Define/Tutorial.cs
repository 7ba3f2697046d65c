namespace Peltevex.Server.Define
{
	/// <summary>
	/// Step numbers the client and server must agree on. Values 1 to 6 are the opening tutorial in
	/// order, 101 and up are one-off in-game guides grouped by hundreds, and 1000 and up are
	/// dungeon guides. These are const fields, so code built against them holds the literal value;
	/// changing a number needs client and server rebuilt together.
	/// </summary>
	public class Tutorial
	{
		//-----------------------------------
		// チュートリアル
		//-----------------------------------
		public const int NONE = 0;	// なし(初回起動時はこれ)
		/// <summary>
		/// The opening tutorial steps rise by one in play order, from NONE (0) to FINISH (6), so a
		/// saved step can be compared with less-than or greater-than to tell what has been passed.
		/// </summary>
		public const int INPUT_NAME		= 1;	// 名前入力画面
		public const int BATTLE		= 2;	// 戦闘チュートリアル
		public const int MAP			= 3;	// マップチュートリアル
		public const int FACILITY		= 4;	// 施設強化チュートリアル
		public const int SOCIETY		= 5;	// 協会強化チュートリアル
		/// <summary>
		/// FINISH is the highest opening-tutorial value. A stored step at or above 6 means the
		/// opening flow is done, as long as no new step is put between 5 and 6.
		/// </summary>
		public const int FINISH		= 6;	// チュートリアル終了

		//-----------------------------------
		// インゲーム
		//-----------------------------------
		//管理
		public const int INGAME_MAP			= 101;   // マップ初回タップ
		/// <summary>
		/// Values in the 100s cover the management screens. Gaps such as 105, 114 and 116 to 119
		/// are never assigned here, so any one of them can be used for a new guide in this group.
		/// </summary>
		public const int INGAME_GACHA			= 102;   // ガチャ以外から来た時
		public const int INGAME_GACHA_FACILITY	= 103;   // ガチャ施設
		public const int INGAME_MAINMENU_COMP	= 104;   // 図鑑キャラ補充
		public const int INGAME_FRIEND_LIST	= 106;   // 友達リスト
		public const int INGAME_PRESENT		= 107;   // プレゼントボックス
		public const int INGAME_MISSION		= 108;   // ミッション
		public const int INGAME_EXCHANGE		= 109;   // 交換所
		public const int INGAME_PROFILE		= 110;   // プロフィール
		public const int INGAME_ITEM			= 111;   // アイテム
		public const int INGAME_CHAT			= 112;   // チャット
		public const int INGAME_PRESENT_SOCIAL	= 113;   // プレゼントソーシャル
		public const int INGAME_CHALLENGE_TASK	= 115;   // 挑戦状
		public const int INGAME_AR_INFO		= 120;   // ARの説明
		public const int INGAME_AR				= 121;   // ARナビ初起動
		public const int INGAME_MISSION_SUMMONER	= 122;   // 召喚師ミッション

		//編成
		public const int INGAME_PARTY_EDIT		= 200;   // 編成
		/// <summary>
		/// Values in the 200s cover party editing. 206 to 219 are left unused before the summoner
		/// entries begin at 220.
		/// </summary>
		public const int INGAME_DEVIL_DETAIL		= 201;   // 悪魔詳細
		public const int INGAME_LEADER_EDIT		= 202;   // ダンジョン編成長編成
		public const int INGAME_COOP_EDIT			= 203;   // ダンジョン編成協力者編成
		public const int INGAME_BATTLE_PARTY		= 204;   // 戦闘で見れる編成
		public const int INGAME_PARTY_MULTI_EDIT	= 205;   // マルチ編成
		public const int INGAME_SUMMONER_DETAIL	= 220;	// 召喚師詳細
		public const int INGAME_DEVIL_REVIEW		= 221;	// 悪魔レビュー
		public const int INGAME_SUMMONER_DETAIL_AWAKEN	= 222;	// 召喚師詳細覚醒

		//成長
		public const int INGAME_FUSION			= 300;   // 合体
		/// <summary>
		/// Values in the 300s cover the growth screens. 321, 324, 327 and 329 are never assigned,
		/// so numbers here are not contiguous.
		/// </summary>
		public const int INGAME_BUILDUP		= 301;   // 强化選択画面
		public const int INGAME_BUILDUP_ENHANCE	= 302;   // 强化
		public const int INGAME_BUILDUP_EVOLVE	= 303;   // 进化
		public const int INGAME_BUILDUP_AWAKEN	= 304;   // 覚醒
		public const int INGAME_BUILDUP_LEARN		= 305;   // 技继承
		public const int INGAME_BUILDUP_MAGATAMA	= 306;   // 魔玉選択
		public const int INGAME_DISPATCH			= 307;   // ディスパッチ
		public const int INGAME_FACILITY_UPGRADE	= 308;   // 施設强化説明
		public const int INGAME_BLEND			= 309;   // ブレンド
		public const int INGAME_HARVEST		= 310;   // 供物
		public const int INGAME_DAILY_SHOP	 	= 311;   // 魔ショップ
		public const int INGAME_SHOP			= 312;   // 商店
		public const int INGAME_BUILDUP_AWAKEN_NG	= 313;   // 覚醒ぱ魔玉選択
		public const int INGAME_MAGATAMA_STRENGTHENING	= 314;   // 魔玉强化習得パス選択
		public const int INGAME_FAME_SHOP			= 315;   // 名声ショップ
		public const int INGAME_DEVIL_FUSION_MULTI = 316;   // 一応
		public const int INGAME_DEVIL_SELL			= 317;   // 悪魔売却
		public const int INGAME_SKILL_LEARN_MULTI	= 318;   // スキル習得一覧
		public const int INGAME_MAGATAMA_SET_EFFECT	= 319;   // 魔玉セット効果
		public const int INGAME_MAGATAMA_SELL		= 320;   // 魔玉売却
		public const int INGAME_PICTURES			= 322;   // 図鑑
		public const int INGAME_PICTURES_SUMMONS	= 323;   // 召喚
		public const int INGAME_BUILDUP_MAGATAMA_NG	= 325;   // 魔玉進化素材不足
		public const int INGAME_BUILDUP_AWAKEN_MP = 326;   // 覚醒ページ
		public const int INGAME_BUILDUP_EVOLVE_FACILITY = 328;   // 进化施設補正
		public const int INGAME_SKILL_CARD = 330;   // スキルカード
		public const int INGAME_SKILL_CARD_GET = 331;   // スキルカード入手

		//探索
		public const int INGAME_GATEDUNGEON	= 400;   // ゲートダンジョン初回
		/// <summary>
		/// Values in the 400s cover exploration guides. 410, 412 and 417 are never assigned in this
		/// group.
		/// </summary>
		public const int INGAME_AWAKEN_QUEST	= 401;   // 転の試練ダンジョン選択ボタン
		public const int INGAME_MAGATAMA_QUEST	= 402;   // 魔玉の試練ダンジョン初回
		public const int INGAME_DEVIL_TALK		= 403;   // 悪魔会話		探索
		public const int INGAME_DEVIL_ANALYSE	= 404;   // 悪魔分析		探索
		public const int INGAME_AUTO_BATTLE	= 405;   // オート戦闘		探索
		public const int INGAME_BATTLE_RESULT	= 406;   // リザルト		探索
		public const int INGAME_BATTLE_LONG_PRESS	= 407;   // ステータス		探索
		public const int INGAME_BATTLE_TARGET	= 408;   // ターゲット選択	探索
		public const int INGAME_COOP_SELECT	= 409;   // 救援者選択		探索
		public const int INGAME_BATTLE_ASSIST	= 411;   // アシスト		探索
		/// <summary>
		/// This value is 500, although it sits in the 400s exploration group. Code that picks a
		/// guide's group from its hundreds digit puts it with the arena entries at 501 and 502.
		/// </summary>
		public const int INGAME_FRIEND_OFFER	= 500;   // 選択ボタン
		public const int INGAME_BATTLE_ITEM_USE	= 413;   // アイテム使用		探索
		public const int INGAME_MAGATAMA_GET	= 414;   // 魔玉解説の取得		探索
		public const int INGAME_AWAKEN_GET		= 415;   // 転の試練でドロップ		探索
		public const int INGAME_BATTLE_MP		= 416;   // MPについて		探索
		public const int INGAME_LEVELING_QUEST	= 418;	// 育成クエストボタン
		public const int INGAME_GUILD_OPENED_MAP	= 430;	// ギルドマップ

		// 外伝
		public const int INGAME_SECRET_QUEST_APPEAR = 450;  // 外伝が開放・一覧に現れた時	外伝
		/// <summary>
		/// The side-story guides use 450 to 455, inside the exploration range. 453 and 454 are
		/// general dungeon guides that share this span.
		/// </summary>
		public const int INGAME_SECRET_QUEST_MAP	= 451;  // 外伝初めてマップに入った時	外伝
		public const int INGAME_SECRET_QUEST_BATTLE = 452;  // 外伝戦闘中(各外伝の最初)	外伝
		public const int INGAME_QUEST_DIFFICULTY_CHANGE = 453;  // ダンジョン難易度変更可能時	探索
		public const int INGAME_QUEST_AUTO_REPEAT = 454;	// オート周回が可能になった時
		public const int INGAME_SECRET_QUEST_LIST = 455;	// 外伝一覧が解禁された時
		public const int INGAME_ARENA = 460;	// アリーナ
		/// <summary>
		/// The arena guides use 460 to 466, one number for each tab or action.
		/// </summary>
		public const int INGAME_ARENA_BATTLE = 461;	// アリーナバトル送信
		public const int INGAME_ARENA_DEFENSE_PARTY = 462;	// アリーナ防衛パーティー編成
		public const int INGAME_ARENA_BATTLE_TAB = 463;	// アリーナバトルタブ
		public const int INGAME_ARENA_RIVAL_TAB = 464;	// アリーナライバルタブ
		public const int INGAME_ARENA_DEFENSE_LOG_TAB = 465;	// アリーナ防衛戦ログタブ
		public const int INGAME_ARENA_RANKING_TAB = 466;	// ランキングタブ

		//ゲート(塔・階層クエスト)
		public const int INGAME_TOWER = 470;	// ゲート
		/// <summary>
		/// The gate guides use 470 to 473, after INGAME_TOWER at 470.
		/// </summary>
		public const int INGAME_TOWER_ROOT_SELECT = 471;	// ゲートルート選択
		public const int INGAME_TOWER_GIMMICK = 472;	// ゲートギミック選択
		public const int INGAME_TOWER_PARTY = 473;	// ゲートパーティー編成


		// 限定外伝
		public const int INGAME_LIMITED_SECRET_QUEST_BATTLE = 480;  // 限定外伝戦闘中(各外伝の最初)

		// 英雄の塔
		public const int INGAME_HERO_QUEST_BATTLE = 490;	// 限定外伝戦闘中

		// ジンダイ
		public const int INGAME_ECLIPSE = 491;	// ジンダイ


		// アリーナ挑ナンドモ150%
		public const int INGAME_ARENA_ADDITION_150 = 501;  // アリーナ特性ゲロ挑ナンドモ150%	アリーナ

		// アリーナ魔法陣
		public const int INGAME_ARENA_MAGIC_CIRCLE = 502;  // アリーナ魔法陣		アリーナ

		// ギルド
		public const int INGAME_GUILD_OPENED_HOME = 600;	// ギルドHOME
		/// <summary>
		/// 601 is never assigned in the guild group.
		/// </summary>
		public const int INGAME_GUILD_SYMBOL = 602;	// ギルド紋章
		/// <summary>
		/// The comment marks this guide as one the client does not send to the server. It is still
		/// an int in the same value space, so its number must not clash with a step that is sent.
		/// </summary>
		public const int INGAME_GUILD = 603;	// ギルド ※サーバー側には送らない


		//アカニン分析
		public const int INGAME_DEVIL_ANALYSE_AVOID = 900;  // アカニン分析回避
		/// <summary>
		/// 900 to 912 hold further in-battle and map guides. 904 is never assigned.
		/// </summary>
		public const int INGAME_DEVIL_ANALYSE_REPEL	= 901;  // アカニン分析反射
		public const int INGAME_DEVIL_ANALYSE_DRAIN	= 902;  // アカニン分析吸収
		public const int INGAME_BATTLE_COOP	= 903;  // 協力者メッセージ手前		探索
		public const int INGAME_DEVIL_ANALYSE_PHYSICAL = 905;  // 物理技持ち	探索
		public const int INGAME_ACTIVITY = 906;      // 活動記録
		public const int INGAME_DO_ORDER_1 = 907;     // 遂行するのだ1
		public const int INGAME_DO_ORDER_2 = 908;     // 遂行するのだ2
		public const int INGAME_DO_ORDER_1B = 909;     // 遂行するのだ1 追加
		/// <summary>
		/// This is the only step in the 900s with no comment. Its name is its only description
		/// here.
		/// </summary>
		public const int INGAME_DEVIL_ANALYSE_MISS = 910;
		public const int INGAME_GUILD_CREATE = 911;		// ギルド創設画面
		public const int INGAME_GUILD_SEARCH = 912;		// ギルド検索画面

		//-----------------------------------
		// ダンジョン
		//-----------------------------------
		public const int DUNGEON_START			= 1000;   // ダンジョン開始
		/// <summary>
		/// The first dungeon guide set starts at 1000. 1003 is never assigned.
		/// </summary>
		public const int DUNGEON_POINT			= 1001;   // 歩き
		public const int DUNGEON_ENCOUNT		= 1002;   // エンカウント
		public const int DUNGEON_DOOR			= 1004;   // 扉
		public const int DUNGEON_HEAL_SPOT		= 1005;   // 回復ポイント
		public const int DUNGEON_DROP_ITEM		= 1006;   // アイテムドロップ
		public const int DUNGEON_RESULT		= 1007;   // リザルト
		/// <summary>
		/// A second dungeon guide set starts at 1100. 1104 is never assigned.
		/// </summary>
		public const int DUNGEON_START_2		= 1100;   // ダンジョン開始2
		public const int DUNGEON_MAP			= 1101;   // マップ
		public const int DUNGEON_ENCOUNT_HP	= 1102;   // 悪魔のHP
		public const int DUNGEON_BOSS_BEFORE	= 1103;   // ボス戦前
		public const int DUNGEON_BOSS_RESULT	= 1105;   // ボス戦リザルト
		public const int DUNGEON_FLOOR_RESULT	= 1106;   // 階層リザルト
		public const int DUNGEON_GATEKEEPER	= 1107;   // 門番
		public const int DUNGEON_GATEKEEPER_BATTLE = 1108;   // 門番戦闘
		public const int DUNGEON_MOON			= 1109;   // モーブレ
		public const int DUNGEON_SOCIAL_BATTLE = 1110;   // バトルイベント
		public const int DUNGEON_SOCIAL_BOX	= 1111;   // ボックスイベント
		public const int DUNGEON_SOCIAL_TRAP	= 1112;   // トラップ
		public const int DUNGEON_DAMAGE_ZONE	= 1113;   // ダメージゾーン解説
		public const int DUNGEON_DARK_ZONE 	 	= 1114;	// 闇のゾーン解説
		public const int DUNGEON_BATTLE_LOSE	= 1115;	// 戦闘敗北
		/// <summary>
		/// This holds 1117, the same value as DUNGEON_NEW_TRAP_START below. The two names cannot be
		/// told apart at run time, and C# will not accept both as case labels in one switch.
		/// </summary>
		public const int DUNGEON_NEW_TRAP		= 1117;	// 新トラップ
		/// <summary>
		/// 1116 is declared after 1117, so lines in this block are not in numeric order.
		/// </summary>
		public const int DUNGEON_DP_ZERO		= 1116;	// DP0
		/// <summary>
		/// Same value as DUNGEON_NEW_TRAP (1117). 1118 to 1121 follow it in sequence for the rest
		/// of the new-trap flow.
		/// </summary>
		public const int DUNGEON_NEW_TRAP_START	= 1117;    // 新トラップ初めて開始
		public const int DUNGEON_NEW_TRAP_START_OTHER = 1118;		// 新トラップその他で開始
		public const int DUNGEON_NEW_TRAP_CANCEL	= 1119;		// 棄権
		public const int DUNGEON_NEW_TRAP_GOOD	= 1120;		// 最高スコア
		public const int DUNGEON_NEW_TRAP_BAD		= 1121;		// 最低スコア

		/// <summary>
		/// The floor-open steps go up by 2 as the floor goes up by 2, so floor n maps to 1205 + n
		/// (3 gives 1211, 9 gives 1217). The even numbers in between are never assigned here.
		/// </summary>
		public const int DUNGEON_FLOOR_OPEN_3 = 1211;		// 3階層開放
		public const int DUNGEON_FLOOR_OPEN_5 = 1213;		// 5階層開放
		public const int DUNGEON_FLOOR_OPEN_7 = 1215;		// 7階層開放
		public const int DUNGEON_FLOOR_OPEN_9 = 1217;		// 9階層開放

	}
}
