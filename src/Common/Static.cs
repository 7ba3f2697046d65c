/*
 * Central static hub for a Unity game client. It chooses per-service configuration (keys, URL
 * schemes, language, time zone, currency) from CurrentServiceId and the device language, and wraps
 * PlayerPrefs settings, either through the PrefKey enum and its parallel PrefKeyString table or
 * through keys prefixed with ServerID. It also builds asset file names, formats remaining times,
 * converts colors and hashes identifiers. It drives scene returns and asset-bundle error dialogs
 * through shared static flags and dialog fields. CurrentServiceId and ServerID must be assigned
 * before reading anything derived from them, because every dependent getter reads them on each
 * access.
 */
using UnityEngine;
using Peltevex.Sys.Scene;
using TALVORA.Text;
using System;
using TALVORA.Ab;
using System.Security.Cryptography;

namespace Peltevex.Common
{
	public static class Static
	{
		public const string OFFICIAL_URL_JP = "http://official.example/webview/";
		public const string OFFICIAL_URL_ZH_HANT = "http://official.example/zh/sp/";
		public const string OFFICIAL_URL_EN = "http://official-en.example/en/sp/";
		public const float DETAIL_PRESSED_TIMER = 0.5f;
		public const int SCREEN_BASE_W = 640;
		public const int SCREEN_BASE_H = 1136;
		
		public const string AnimTriggerEntry = "entry";
		public const string AnimTriggerOut = "out";

		/// <summary>
		/// Fallback volumes returned by the volume getters when no preference is stored yet.
		/// DEFAULT_VOLUME_VOICE_EN is chosen only by VolumeVoice, in the Development service on an
		/// English-language device.
		/// </summary>
		public const float DEFAULT_VOLUME_SE		= 10.0f;
		public const float DEFAULT_VOLUME_BGM		= 10.0f;
		public const float DEFAULT_VOLUME_VOICE		= 10.0f;
		public const float DEFAULT_VOLUME_VOICE_EN	= 0.0f;

		public const string BUNDLE_ID_DEV = "jp.example.dev.peltevex";
		public const string BUNDLE_ID_JP = "com.example.d2megaten";
		public const string BUNDLE_ID_ZHHANT_ANDROID = "com.example.d2megaten.zh_hant";
		public const string BUNDLE_ID_ZHHANT_IOS = "com.example.d2megaten.zhhant";
		public const string BUNDLE_ID_EN = "com.example.d2megaten.en";

		public const string SERVER_URL_JP = "https://game-ja.example/socialsv/";
		public const string SERVER_URL_EN = "https://game-en.example/socialsv/";
		public const string SERVER_URL_ZHHANT = "https://game-zh.example/socialsv/";

		/// <summary>
		/// Distribution target held in CurrentServiceId; every per-service switch below branches on
		/// these four values. A value outside them falls to each switch's default branch.
		/// </summary>
		public enum CoordinationServiceId
		{
			Development = 0,
			DistributionJa = 1,
			DistributionZh_hant = 2,
			DistributionEn = 3,
		}
		
		public enum Icon {
			None,
			HomeBanner,			//ホームバナー王
			CharaBustup,		//キャラ玉転
			CharaAll,			//キャラ王
			DevilSmall,			//小悪魔
			DevilMedium,		//中悪魔
			DevilLarge,			//大悪魔
			DevilPiece,			//悪魔のかけら
			DevilSoul,			//悪魔の魂
			DungeonSymbol,		//ダンジョンシンボル
			DungeonLogo,		//ダンジョンシンボル
			GachaSummonBanner,	//ガチャバナー
			GachaSummonTitle,	//ガチャタイトル
			GachaGenerateBanner,//悪魔生成バナー
			GachaExchangeBanner,//交換バナー
			GachaExchangeTitle,	//交換タイトル
			Item,				//アイテム
			Magatama,			//曲玉
			MagatamaEmpty,		//くっつく前の曲玉
			MagatamaSeries,		//曲玉シリーズ
			Skill,				//スキル
			SummonerBustup,		//召喚師玉転
			SummonerIcon,		//召喚師アイコン
			SummonerTall,		//召喚師王
			Facility,			//施設会話用
			SpecialCategory,	//サーバントチャレンジカテゴリー玉転
			SpecialCategoryBG,	//サーバントチャレンジカテゴリー背景
			SpecialDungeon,		//サーバントチャレンジダンジョンタイトル画像
			DramaIllustrated,	//ドラマビジュアルカット図
			DramaPict,			//ドラマピクトチャ
			SocietyBG,			//ソサエティ背景
			SocietyChara,		//ソサエティ玉転
			ParkAreaLarge,		//パークエリア大
			ParkAreaSmall,		//パークエリア小
			PackBanner,			//特売品バナー
			PackGrowup,			//特売品成長
			PackGacha,			//特売品ガチャ
			PackIcon,			//特売品アイコン
			ShopBanner,			//ショップバナー
			PvpTier,			//ランクアイコン
			PvpTierStar,		//ランクスターアイコン
			Notification,		//お知らせアイコン
			FaqSS,				//FAQ用説明画像
			LoginBonus,			//ログイン報酬バナー
			PvpRivalIcon,		//PvPライバルアイコン
			PvpRivalTall,		//PvPライバル召喚師
			ChallengeTaskClear,	//チャレンジタスククリア
			Buildup,			//育成
			EventMissionButton, //イベントバナーボタン
			EventMissionLogo,	//イベントバナーロゴ
			EventMissionBG,		//イベントバナーBG
			EventMissionItem,	//イベントミッション交換アイテム
			EventReadBack,		//読み返しタブのバナー
			SummonerPhone,		//召喚師スマホ画像
			ReadBackStory,		//読み返し共通背景バナー
			ReadBackDungeon,	//読み返しダンジョン背景
			SkillCard,		//召喚師スキルカード
			GachaSkillCardBanner,	//召喚師スキルカードガチャバナー
		}
		
		/// <summary>
		/// Appended to the hashed text in GetSecureID, so changing it changes every secure ID the
		/// client computes.
		/// </summary>
		public static string	ds				= null;
		public static string	BundleId;

		/// <summary>
		/// Development and DistributionJa share the JA value, and DistributionZh_hant and
		/// DistributionEn share the INTL value. An unknown service returns an empty string. The
		/// other NOAH_* properties below follow the same mapping.
		/// </summary>
		public static string	NOAH_IOS_CONSUMER_KEY
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.DistributionJa:
					return "NOAH_IOS_CONSUMER_KEY_JA";
				case CoordinationServiceId.Development:
					return "NOAH_IOS_CONSUMER_KEY_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "NOAH_IOS_CONSUMER_KEY_INTL";
				case CoordinationServiceId.DistributionEn:
					return "NOAH_IOS_CONSUMER_KEY_INTL";
				default:
					return string.Empty;
				}
			}
		}

		public static string NOAH_IOS_SECRET_KEY
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "NOAH_IOS_SECRET_KEY_JA";
				case CoordinationServiceId.DistributionJa:
					return "NOAH_IOS_SECRET_KEY_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "NOAH_IOS_SECRET_KEY_INTL";
				case CoordinationServiceId.DistributionEn:
					return "NOAH_IOS_SECRET_KEY_INTL";
				default:
					return string.Empty;
				}
			}
		}

		public static string NOAH_IOS_ACTION_ID
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "NOAH_IOS_ACTION_ID_JA";
				case CoordinationServiceId.DistributionJa:
					return "NOAH_IOS_ACTION_ID_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "NOAH_IOS_ACTION_ID_INTL";
				case CoordinationServiceId.DistributionEn:
					return "NOAH_IOS_ACTION_ID_INTL";

				default:
					return string.Empty;
				}
			}
		}

		public static string NOAH_ANDROID_CONSUMER_KEY
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "NOAH_ANDROID_CONSUMER_KEY_JA";
				case CoordinationServiceId.DistributionJa:
					return "NOAH_ANDROID_CONSUMER_KEY_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "NOAH_ANDROID_CONSUMER_KEY_INTL";
				case CoordinationServiceId.DistributionEn:
					return "NOAH_ANDROID_CONSUMER_KEY_INTL";

				default:
					return string.Empty;
				}
			}
		}

		public static string NOAH_ANDROID_SECRET_KEY
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "NOAH_ANDROID_SECRET_KEY_JA";
				case CoordinationServiceId.DistributionJa:
					return "NOAH_ANDROID_SECRET_KEY_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "NOAH_ANDROID_SECRET_KEY_INTL";
				case CoordinationServiceId.DistributionEn:
					return "NOAH_ANDROID_SECRET_KEY_INTL";

				default:
					return string.Empty;
				}
			}
		}

		public static string NOAH_ANDROID_ACTION_ID
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "NOAH_ANDROID_ACTION_ID_JA";
				case CoordinationServiceId.DistributionJa:
					return "NOAH_ANDROID_ACTION_ID_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "NOAH_ANDROID_ACTION_ID_INTL";
				case CoordinationServiceId.DistributionEn:
					return "NOAH_ANDROID_ACTION_ID_INTL";

				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Unlike the NOAH keys, each service has its own value here, and Development has a
		/// separate DEV entry; an unknown service gives an empty string.
		/// </summary>
		public static string PNOTE_SECRET_KEY
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "PNOTE_SECRET_KEY_DEV";
				case CoordinationServiceId.DistributionJa:
					return "PNOTE_SECRET_KEY_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "PNOTE_SECRET_KEY_ZHHANT";
				case CoordinationServiceId.DistributionEn:
					return "PNOTE_SECRET_KEY_EN";
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Development and DistributionJa share one scheme, and the two international services get
		/// their own; AtomCustomScheme simply returns this value.
		/// </summary>
		public static string ATOM_CUSTOM_SCHEME
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "peltevex.atom";
				case CoordinationServiceId.DistributionJa:
					return "peltevex.atom";
				case CoordinationServiceId.DistributionZh_hant:
					return "peltevex.zh.atom";
				case CoordinationServiceId.DistributionEn:
					return "peltevex.en.atom";
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// All four known services return the same scheme; only an unrecognised service ID yields
		/// an empty string.
		/// </summary>
		public static string PLAYBIT_CUSTOM_SCHEME
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "peltevex.playbit";
				case CoordinationServiceId.DistributionJa:
					return "peltevex.playbit";
				case CoordinationServiceId.DistributionZh_hant:
					return "peltevex.playbit";
				case CoordinationServiceId.DistributionEn:
					return "peltevex.playbit";
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Independent of CurrentServiceId; the same value is returned for every service.
		/// </summary>
		public static string APPS_FLYER_KEY
		{
			get
			{
				return "APPS_FLYER_KEY";
			}
		}

		public static string			SMART_BEAT_APP_KEY
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "SMART_BEAT_APP_KEY_DEV";
				case CoordinationServiceId.DistributionJa:
					return "SMART_BEAT_APP_KEY_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "SMART_BEAT_APP_KEY_ZHHANT";
				case CoordinationServiceId.DistributionEn:
					return "SMART_BEAT_APP_KEY_EN";
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Unlike the neighbouring properties, the default branch returns the ZHHANT value, so
		/// DistributionZh_hant and any unknown service ID both get it rather than an empty string.
		/// </summary>
		public static string		SAFETYNET_API_KEY
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
				case CoordinationServiceId.DistributionJa:
					return "SAFETYNET_API_KEY_JA";
				case CoordinationServiceId.DistributionEn:
					return "SAFETYNET_API_KEY_EN";
				default:
					return "SAFETYNET_API_KEY_ZHHANT";
				}
			}
		}

		/// <summary>
		/// One value per known service and an empty string otherwise, the same shape as
		/// PNOTE_APP_KEY below.
		/// </summary>
		public static string		base64EncodedPublicKey
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "BASE64_PUBLIC_KEY_DEV";
				case CoordinationServiceId.DistributionJa:
					return "BASE64_PUBLIC_KEY_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "BASE64_PUBLIC_KEY_ZHHANT";
				case CoordinationServiceId.DistributionEn:
					return "BASE64_PUBLIC_KEY_EN";

				default:
					return string.Empty;
				}
			}
		}

		public static string		PNOTE_APP_KEY
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					return "PNOTE_APP_KEY_DEV";
				case CoordinationServiceId.DistributionJa:
					return "PNOTE_APP_KEY_JA";
				case CoordinationServiceId.DistributionZh_hant:
					return "PNOTE_APP_KEY_ZHHANT";
				case CoordinationServiceId.DistributionEn:
					return "PNOTE_APP_KEY_EN";
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Prefixes the key with ServerID, so each server keeps its own stored UUID. For example,
		/// ServerID "s1" gives the key "s1-Uuid". ServerID must be set before UUID is read or
		/// written.
		/// </summary>
		public static string PrefsKeyUUID
		{
			get
			{
				return ServerID + "-Uuid";
			}
		}

		/// <summary>
		/// Reads and writes PlayerPrefs under the server-specific key and returns an empty string
		/// when nothing is stored. Account, TransferID and TransferPassword below work the same way
		/// with their own suffixes.
		/// </summary>
		public static string UUID
		{
			get
			{
				return PlayerPrefs.GetString(PrefsKeyUUID, string.Empty);
			}

			set
			{
				PlayerPrefs.SetString(PrefsKeyUUID, value);
			}
		}

		public static string PrefsKeyAccount
		{
			get
			{
				return ServerID + "-Account";
			}
		}

		public static string Account
		{
			get
			{
				return PlayerPrefs.GetString(PrefsKeyAccount, string.Empty);
			}

			set
			{
				PlayerPrefs.SetString(PrefsKeyAccount, value);
			}
		}
		
		public static string PrefsKeyTransferID
		{
			get
			{
				return ServerID + "-TransferID";
			}
		}

		public static string TransferID
		{
			get
			{
				return PlayerPrefs.GetString(PrefsKeyTransferID, string.Empty);
			}

			set
			{
				PlayerPrefs.SetString(PrefsKeyTransferID, value);
			}
		}

		public static string PrefsKeyTransferPassword
		{
			get
			{
				return ServerID + "-TransferPassword";
			}
		}

		public static string TransferPassword
		{
			get
			{
				return PlayerPrefs.GetString(PrefsKeyTransferPassword, string.Empty);
			}

			set
			{
				PlayerPrefs.SetString(PrefsKeyTransferPassword, value);
			}
		}

		/// <summary>
		/// Unlike UUID and Account, these settings go through the PrefKey table, so their stored
		/// names are shared across all servers.
		/// </summary>
		public static string GdprVersion
		{
			get
			{
				return getPrefString(PrefKey.GdprVersion, string.Empty);
			}
			set
			{
				setPrefString(PrefKey.GdprVersion, value);
			}
		}

		public static bool Benchmark
		{
			get
			{
				return getPrefBool(PrefKey.Benchmark, false);
			}
			set
			{
				setPrefBool(PrefKey.Benchmark, value);
			}
		}

		/// <summary>
		/// Defaults to 1 when no result has been stored yet.
		/// </summary>
		public static int GraphicSettingResult
		{
			get
			{
				return getPrefInt(PrefKey.GraphicSettingResult, 1);
			}
			set
			{
				setPrefInt(PrefKey.GraphicSettingResult, value);
			}
		}

		public static bool DownloadAll
		{
			get
			{
				return getPrefBool(PrefKey.DownloadAll, false);
			}
			set
			{
				setPrefBool(PrefKey.DownloadAll, value);
			}
		}

		/// <summary>
		/// The four AutoStop flags default to true when unset, while AutoHelper and AutoAssist
		/// below default to false.
		/// </summary>
		public static bool IsAutoStopMaxDevil
		{
			get
			{
				return getPrefBool(PrefKey.AutoStopMaxDevil, true);
			}
			set
			{
				setPrefBool(PrefKey.AutoStopMaxDevil, value);
			}
		}

		public static bool IsAutoStopMaxMagatama
		{
			get
			{
				return getPrefBool(PrefKey.AutoStopMaxMagatama, true);
			}
			set
			{
				setPrefBool(PrefKey.AutoStopMaxMagatama, value);
			}
		}

		public static bool IsAutoStopMaxLvAll
		{
			get
			{
				return getPrefBool(PrefKey.AutoStopMaxLvAll, true);
			}
			set
			{
				setPrefBool(PrefKey.AutoStopMaxLvAll, value);
			}
		}

		public static bool IsAutoStopMaxLvSingle
		{
			get
			{
				return getPrefBool(PrefKey.AutoStopMaxLvSingle, true);
			}
			set
			{
				setPrefBool(PrefKey.AutoStopMaxLvSingle, value);
			}
		}

		public static bool IsAutoHelper
		{
			get
			{
				return getPrefBool(PrefKey.AutoHelper, false);
			}
			set
			{
				setPrefBool(PrefKey.AutoHelper, value);
			}
		}

		public static bool IsAutoAssist
		{
			get
			{
				return getPrefBool(PrefKey.AutoAssist, false);
			}
			set
			{
				setPrefBool(PrefKey.AutoAssist, value);
			}
		}

		/// <summary>
		/// SaveSetting writes this from server data and then reads it back to pick the frame rate.
		/// </summary>
		public static bool IsPowerSaving
		{
			get
			{
				return getPrefBool(PrefKey.PowerSaving, false);
			}
			set
			{
				setPrefBool(PrefKey.PowerSaving, value);
			}
		}

		public static bool PowerSavingResult
		{
			get
			{
				return getPrefBool(PrefKey.PowerSavingResult, false);
			}
			set
			{
				setPrefBool(PrefKey.PowerSavingResult, value);
			}
		}

		/// <summary>
		/// Guards that stop ReturnTitle and ReturnInit from starting a second scene change. Each is
		/// set after its change is requested, and nothing shown here clears them.
		/// </summary>
		public static bool isReturnTitle = false;
		public static bool isReturnInit = false;
		/// <summary>
		/// Invoked by ReturnTitle and ReturnInit just before the scene change, only when the return
		/// is actually performed.
		/// </summary>
		public static Action onReturn = null;

		public static bool			isDisableAR = false;

		public static string gdprVer;
		public static string adid;
		
		/// <summary>
		/// Stored PlayerPrefs names, indexed by the integer value of PrefKey. The two lists must
		/// stay in the same order, and a new key must be added at the same position in both. Some
		/// stored names differ from their enum names: GraphicsQuality is stored as "GFXQual" and
		/// DramaSkip as "DramaRead", so renaming an enum member does not move existing data.
		/// </summary>
		private static readonly string[]		PrefKeyString =
		{
			"GFXQual",	//Quality
			"GdprVersion",//GDPR same year check
			"Benchmark",//Benchmark result
			"GraphicSettingResult",//Graphic setting result
			"HelperSort",//Helper sort
			"HelperOrder",//Helper order
			"QuestLevel",//Quest level
			"ParkLevel",//Park level
			"DramaRead",//1p drama already read
			"PowerSaving",//powersaving flag
			"PowerSavingResult",//powersaving set result
			"QuestAutoModeType",// オート実行させるタイプ
			"BattleNormalTalkAuto",// 通常会話ギュビッとフラグ
			"BattleRareTalkAuto",// レア会話ギュビッとフラグ
			"SummonerListSort",//召喚師のソート状態
			"SummonerListOrder",//召喚師の並び順
			"PresentListSort",//プレゼントのソート状態
			"PresentListOrder",//プレゼントの並び順
			"BattleSpeed",//バトル再生倍率
			"ReverceVertical",//カメラ垂直入力反転
			"ReverceHorizontal",//カメラ水平入力反転
			"TextSpeed",//テキスト再生速度
			"VolumeBGM",//ボリューム:BGM
			"VolumeSE",//ボリューム:SE
			"VolumeVoice",//ボリューム:Voice
			"DeleteVoiceAuto",//ロード時古いボイスを削除
			"Vibration",//バイブレーション
			"PushAp",//プッシュ通知 : スタミナ
			"PushPp",//プッシュ通知 : AR回復
			"PushDp",//プッシュ通知 : 派遣完了
			"PushCpFull",//プッシュ通知 : CP
			"PushDispatchComplete",//プッシュ通知 : 派遣完了
			"PushPvpRivalRematch",//プッシュ通知 : ライバルからの再戦要求
			"PushSecretQuest",//プッシュ通知 : シークレットクエストの発見
			"PlayerAttr",	//Player attr
			"ChatMute",				//チャットミュートフラグ保存
			"ChFix",				//チャット固定チェック
			"ChatChannel",			//チャットチャンネル保存
			"DownloadAll",//Download flag
			"AutoStopMaxDevil",
			"AutoStopMaxMagatama",
			"AutoStopMaxLvAll",
			"AutoStopMaxLvSingle",
			"AutoHelper",
			"AutoAssist",
			"AutoMagatama",
			"DramaAuto",
			"ReportDate",
			"ReportNotShow",
			"MagatamaBundleSaleRarity1",
			"MagatamaBundleSaleRarity2",
			"MagatamaBundleSaleRarity3",
			"MagatamaBundleSaleRarity4",
			"ItemDevilSort",
			"ItemDevilOrder",
			"ItemDevilFilterType",
			"ItemDevilFilterIndex",
			"MainMenuExtraMenu",
			"ChatGuildMute",			//ギルドチャットミュートフラグ保存
			"ChatTabIndex",			//チャットタブ保存
			"GuildMemberSort",//ギルドメンバー情報ソート
			"GuildApplicantSort",
			"GuildLeadersetSort",
			"GuildRemoveSort",

			"GuildMemberOrder",//ギルドメンバー情報並び順
			"GuildApplicantOrder",
			"GuildLeadersetOrder",
			"GuildRemoveOrder",
		};

		public static bool isNetworkOut = true;
		
		/// <summary>
		/// Ordinal of each member is the index into PrefKeyString used by every getPref and setPref
		/// helper; reordering or inserting members without matching the array reads the wrong
		/// stored value.
		/// </summary>
		public enum PrefKey
		{
			GraphicsQuality,
			GdprVersion,//GDPRバージョン
			Benchmark,//ベンチマーク結果
			GraphicSettingResult,//過去の最大サイズ
			HelperSort,//Helper sort
			HelperOrder,//Helper order
			QuestLevel,//Quest level
			ParkLevel,//Park level
			DramaSkip,//1p drama already read
			PowerSaving,//powersaving flag
			PowerSavingResult,//powersaving set result
			QuestAutoModeType,// オート実行させるタイプ
			BattleNormalTalkAuto,// 通常会話ギュビッとフラグ
			BattleRareTalkAuto,// レア会話ギュビッとフラグ
			SummonerListSort,//召喚師のソート状態
			SummonerListOrder,//召喚師の並び順
			PresentListSort,//プレゼントのソート状態
			PresentListOrder,//プレゼントの並び順
			BattleSpeed,//バトル再生倍率
			ReverceVertical,//カメラ垂直入力反転
			ReverceHorizontal,//カメラ水平入力反転
			TextSpeed,//テキスト再生速度
			VolumeBGM,//ボリューム:BGM
			VolumeSE,//ボリューム:SE
			VolumeVoice,//ボリューム:Voice
			DeleteVoiceAuto,//ロード時古いボイスを削除
			Vibration,//バイブレーション
			PushAp,//プッシュ通知 : スタミナ
			PushPp,//プッシュ通知 : AR回復
			PushDp,//プッシュ通知 : 派遣完了
			PushCpFull,//プッシュ通知 : CP
			PushDispatchComplete,//プッシュ通知 : 派遣完了
			PushPvpRivalRematch,//プッシュ通知 : ライバルからの再戦要求
			PushSecretQuest,//プッシュ通知 : シークレットクエストの発見
			PlayerAttr,	//Player attr
			ChatMute,					//チャットミュートフラグ保存
			ChFix,						//チャット固定チェック
			ChatChannel,				//前回選択したチャットチャンネル/タブ
			DownloadAll,
			AutoStopMaxDevil,
			AutoStopMaxMagatama,
			AutoStopMaxLvAll,
			AutoStopMaxLvSingle,
			AutoHelper,
			AutoAssist,
			AutoMagatama,
			DramaAuto,
			ReportDate,
			ReportNotShow,
			MagatamaBundleSaleRarity1,
			MagatamaBundleSaleRarity2,
			MagatamaBundleSaleRarity3,
			MagatamaBundleSaleRarity4,
			ItemDevilSort,
			ItemDevilOrder,
			ItemDevilFilterType,
			ItemDevilFilterIndex,
			MainMenuExtraMenu,
			ChatGuildMute,					//ギルドチャットミュートフラグ保存
			ChatTabIndex,				//チャットタブ保存
			GuildMemberSort,//ギルドメンバー情報のソート
			GuildApplicantSort,//ギルド申請者のソート
			GuildLeadersetSort,//ギルド権限のソート
			GuildRemoveSort,//ギルド脱退のソート

			GuildMemberOrder,//ギルドメンバー情報並び順
			GuildApplicantOrder,//ギルド申請者の並び順
			GuildLeadersetOrder,//ギルド権限の並び順
			GuildRemoveOrder,//ギルド脱退の並び順
		}

		/// <summary>
		/// Each field is non-null while its dialog is showing. The error handlers check it so that
		/// repeated failures do not stack several dialogs.
		/// </summary>
		private static UI.DialogError.Control abLoadErrorDialog;
		private static UI.Dialog.Control abWriteErrorDialog;
		private static UI.DialogError.Control	abHashErrorDialog;

		/// <summary>
		/// Cache for SafeArea: the rect is read from Screen once, and later reads return the stored
		/// copy.
		/// </summary>
		static Rect safeArea;
		static bool isSafeAreaChecked = false;
		
		public static int			UserID { get; set; }					//ユーザーID

		//ギルドID
		static int guildId;
		/// <summary>
		/// A value of -1 is ignored and the current ID is kept; any other value, including 0, is
		/// stored. IsGuild is true only for IDs above 0.
		/// </summary>
		public static int			GuildID
		{
			get
			{
				return guildId;
			}
			set
			{
				if (value == -1)
				{
					return;
				}

				guildId = value;
			}
		}

		//ギルド参加中チェック
		public static bool			IsGuild
		{
			get
			{
				return guildId > 0;
			}
		}

		public static string		ServerRevision { get; set; }			//アセットバンドルのサーバリビジョン
		public static string		ServerBranch { get; set; }				//アセットバンドルのサーバブランチ
		public static string		TutorialPrefix { get; set; }			//チュートリアルのシーンのプレフィックス
		public static string		ServerID { get; set; }					//サーバーID
		public static string		WebURL { get; set; }					//情報取得サーバーURL
		/// <summary>
		/// WebURL is joined without adding a separator, so it must already end in "/" for these
		/// paths to come out as separate segments; all seven derived URLs share this rule.
		/// </summary>
		public static string		NoticeURL
		{
			get
			{
				return WebURL + "webinfo/";
			}
		}										//お知らせURL
		public static string		HelpURL
		{
			get
			{
				return WebURL + "help/";
			}
		}										//ヘルプURL
		public static string		CreditURL
		{
			get
			{
				return WebURL + "credit/";
			}
		}										//クレジットURL
		public static string		RuleURL
		{
			get
			{
				return WebURL + "rule/";
			}
		}										//ご利用規約URL
		public static string		CommerceURL
		{
			get
			{
				return WebURL + "law/";
			}
		}										//特定商取引法URL
		public static string		SupportURL
		{
			get
			{
				return WebURL + "support/";
			}
		}										//サポートURL
		public static string		GdprRuleURL
		{
			get
			{
				return WebURL + "gdpr_rule/";
			}
		}										//GDPR個人情報及びプライバシーポリシーURL
		public static string		GdprURL { get; set; }					//GDPR老画面URL
		public static string		StoreURL { get; set; }					//ストアリンクURL

		/// <summary>
		/// Falls back to DEFAULT_VOLUME_BGM (10) when the key is absent, and VolumeSE does the same
		/// with its own default.
		/// </summary>
		public static float VolumeBGM
		{
			get
			{
				return getPrefFloat(PrefKey.VolumeBGM, DEFAULT_VOLUME_BGM);
			}
			set
			{
				setPrefFloat(PrefKey.VolumeBGM, value);
			}
		}
		
		public static float VolumeSE
		{
			get
			{ 
				return getPrefFloat(PrefKey.VolumeSE, DEFAULT_VOLUME_SE);
			}
			set
			{
				setPrefFloat(PrefKey.VolumeSE, value);
			}
		}
		
		/// <summary>
		/// Chooses the default before reading the preference, so the default only matters on a
		/// device with no stored voice volume.
		/// </summary>
		public static float VolumeVoice 
		{
			get
			{
				// Starts at 10 and drops to 0 only for Development on an English device.
				// DistributionEn sets the same value of 10, so it behaves like the other services.
				float defaultVolume = DEFAULT_VOLUME_VOICE;

				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					if (Language == SystemLanguage.English)
					{
						defaultVolume = DEFAULT_VOLUME_VOICE_EN;
					}
					break;

				case CoordinationServiceId.DistributionJa:
					break;

				case CoordinationServiceId.DistributionZh_hant:
					break;

				case CoordinationServiceId.DistributionEn:
					defaultVolume = DEFAULT_VOLUME_VOICE;
					break;
				}

				return getPrefFloat(PrefKey.VolumeVoice, defaultVolume);
			}
			set
			{
				setPrefFloat(PrefKey.VolumeVoice, value);
			}
		}

		/// <summary>
		/// Reads the OS language on every call; the language-dependent properties below call it
		/// whenever their service-specific branch does not decide.
		/// </summary>
		public static SystemLanguage Language
		{
			get
			{
				return Application.systemLanguage;
			}
		}
		
		/// <summary>
		/// DistributionJa and DistributionEn are fixed regardless of device language.
		/// DistributionZh_hant gives "Ja" on a Japanese device and "Zh_hant" otherwise. Development
		/// and unknown IDs fall through to the device-language switch. LanguageServerCode and
		/// LanguageAssetBundleCode use the same decision table and must change together with this
		/// one.
		/// </summary>
		public static string LanguageString
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.DistributionJa:
					return "Ja";

				case CoordinationServiceId.DistributionEn:
					return "En";

				case CoordinationServiceId.DistributionZh_hant:
					switch (Language)
					{
					case SystemLanguage.Japanese:
						return "Ja";

					default:
						return "Zh_hant";
					}
				}

				// Fallback for Development: Japanese gives "Ja", English gives "En", and every
				// other language, not only Chinese, gives "Zh_hant".
				switch (Language)
				{
				case SystemLanguage.Japanese:
					return "Ja";
				
				case SystemLanguage.English:
					return "En";
				
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
				default:
					return "Zh_hant";
				}
			}
		}
		
		/// <summary>
		/// Numeric counterpart of LanguageString: Ja maps to 0, En to 1 and Zh_hant to 3; no code
		/// returns 2. GetLanguageMessage uses this number to pick its "&lt;lang=N&gt;" block. For
		/// example, an English device on Development yields 1.
		/// </summary>
		public static int LanguageServerCode
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.DistributionJa:
					return 0;

				case CoordinationServiceId.DistributionEn:
					return 1;

				case CoordinationServiceId.DistributionZh_hant:
					switch (Language)
					{
					case SystemLanguage.Japanese:
						return 0;

					default:
						return 3;
					}
				}

				switch (Language)
				{
				case SystemLanguage.Japanese:
					return 0;
				
				case SystemLanguage.English:
					return 1;
				
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
				default:
					return 3;
				}
			}
		}
		
		/// <summary>
		/// Same branching as LanguageString, returning the asset bundle library's language enum, so
		/// bundle language follows the same device and service rules.
		/// </summary>
		public static TALVORA.Ab.Define.Language LanguageAssetBundleCode
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.DistributionJa:
					return TALVORA.Ab.Define.Language.ja;

				case CoordinationServiceId.DistributionEn:
					return TALVORA.Ab.Define.Language.en;

				case CoordinationServiceId.DistributionZh_hant:
					switch (Language)
					{
					case SystemLanguage.Japanese:
						return TALVORA.Ab.Define.Language.ja;

					default:
						return TALVORA.Ab.Define.Language.zh_hant;
					}
				}

				switch (Language)
				{
				case SystemLanguage.Japanese:
					return TALVORA.Ab.Define.Language.ja;
				
				case SystemLanguage.English:
					return TALVORA.Ab.Define.Language.en;
				
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
				default:
					return TALVORA.Ab.Define.Language.zh_hant;
				}
			}
		}

		/// <summary>
		/// JA and ZH_hant services use JST and the EN service uses GMT. Only Development and
		/// unknown IDs break out to the language switch, where English gives GMT and every other
		/// language gives JST.
		/// </summary>
		public static TALVORA.Common.Time.TimeLocale TimeLocal
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					break;

				case CoordinationServiceId.DistributionJa:
					return TALVORA.Common.Time.TimeLocale.JST;

				case CoordinationServiceId.DistributionZh_hant:
					return TALVORA.Common.Time.TimeLocale.JST;

				case CoordinationServiceId.DistributionEn:
					return TALVORA.Common.Time.TimeLocale.GMT;
				}

				// The default label is shared with Japanese, so any language not listed also gets
				// JST.
				switch (Language)
				{
				case SystemLanguage.Japanese:
				default:
					return TALVORA.Common.Time.TimeLocale.JST;

				case SystemLanguage.English:
					return TALVORA.Common.Time.TimeLocale.GMT;

				case SystemLanguage.ChineseSimplified:
					return TALVORA.Common.Time.TimeLocale.JST;

				case SystemLanguage.ChineseTraditional:
					return TALVORA.Common.Time.TimeLocale.JST;
				}
			}
		}

		/// <summary>
		/// Fixed per distribution service. For Development, English gives "USD", either Chinese
		/// variant gives "TWD", and Japanese or any other language gives "JPY".
		/// </summary>
		public static string CurrencyCode
		{
			get
			{
				switch (CurrentServiceId)
				{
				case CoordinationServiceId.Development:
					break;

				case CoordinationServiceId.DistributionJa:
					return "JPY";

				case CoordinationServiceId.DistributionEn:
					return "USD";

				case CoordinationServiceId.DistributionZh_hant:
					return "TWD";
				}

				switch (Language)
				{
				case SystemLanguage.Japanese:
				default:
					return "JPY";

				case SystemLanguage.English:
					return "USD";

				case SystemLanguage.ChineseSimplified:
					return "TWD";

				case SystemLanguage.ChineseTraditional:
					return "TWD";
				}
			}
		}

		/// <summary>
		/// Picks the iOS or Android variant by the running platform, and that variant in turn
		/// depends on CurrentServiceId. Any other platform, including the editor, gets an empty
		/// string; NoahSecretKey and NoahActionId behave the same way.
		/// </summary>
		public static string NoahConsumerKey
		{
			get
			{
				switch (Application.platform)
				{
				case RuntimePlatform.IPhonePlayer:
					return NOAH_IOS_CONSUMER_KEY;

				case RuntimePlatform.Android:
					return NOAH_ANDROID_CONSUMER_KEY;

				default:
					return string.Empty;
				}
			}
		}
		
		public static string NoahSecretKey
		{
			get
			{
				switch (Application.platform)
				{
				case RuntimePlatform.IPhonePlayer:
					return NOAH_IOS_SECRET_KEY;

				case RuntimePlatform.Android:
					return NOAH_ANDROID_SECRET_KEY;

				default:
					return string.Empty;
				}
			}
		}
		
		public static string NoahActionId
		{
			get
			{
				switch (Application.platform)
				{
				case RuntimePlatform.IPhonePlayer:
					return NOAH_IOS_ACTION_ID;

				case RuntimePlatform.Android:
					return NOAH_ANDROID_ACTION_ID;

				default:
					return string.Empty;
				}
			}
		}

		public static string PnoteSecretKey
		{
			get
			{
				return PNOTE_SECRET_KEY;
			}
		}

		public static string AtomCustomScheme
		{
			get
			{
				return ATOM_CUSTOM_SCHEME;
			}
		}
		
		public static string AtomRewardMessage { get; set; }
		public static bool HasNewAtomRewardMessage { get; set; }

		public static string PlaybitCustomScheme
		{
			get
			{
				return PLAYBIT_CUSTOM_SCHEME;
			}
		}

		public static string PlaybitRewardMessage { get; set; }
		public static bool HasNewPlaybitRewardMessage { get; set; }

		/// <summary>
		/// Selects the branch in every per-service property above; an unset value is Development,
		/// the enum's zero member.
		/// </summary>
		public static CoordinationServiceId CurrentServiceId { get; set; }

		/// <summary>
		/// Reads Screen.safeArea only on first access and caches it. Later reads return that rect
		/// even if the screen's safe area has since changed.
		/// </summary>
		public static Rect SafeArea
		{
			get
			{
				if (isSafeAreaChecked == false)
				{
					Rect result = Screen.safeArea;
					safeArea = result;
					isSafeAreaChecked = true;
				}

				return safeArea;
			}
		}
		
		/// <summary>
		/// All typed pref helpers index PrefKeyString by the key's integer value, so a PrefKey
		/// member without a matching array entry throws IndexOutOfRangeException.
		/// </summary>
		public static int getPrefInt(PrefKey key, int defaultValue)
		{
			return PlayerPrefs.GetInt(PrefKeyString[(int)key], defaultValue);
		}
		
		public static void setPrefInt(PrefKey key, int value)
		{
			PlayerPrefs.SetInt(PrefKeyString[(int)key], value);
		}
		
		public static float getPrefFloat(PrefKey key, float defaultValue)
		{
			return PlayerPrefs.GetFloat(PrefKeyString[(int)key], defaultValue);
		}
		
		public static void setPrefFloat(PrefKey key, float value)
		{
			PlayerPrefs.SetFloat(PrefKeyString[(int)key], value);
		}
		
		public static string getPrefString(PrefKey key, string defaultValue)
		{
			return PlayerPrefs.GetString(PrefKeyString[(int)key], defaultValue);
		}
		
		public static void setPrefString(PrefKey key, string value)
		{
			PlayerPrefs.SetString(PrefKeyString[(int)key], value);
		}
		
		/// <summary>
		/// Booleans are stored as ints: the default is passed as 1 or 0, and any stored non-zero
		/// value reads back as true.
		/// </summary>
		public static bool getPrefBool(PrefKey key, bool defaultValue = false)
		{
			int result = PlayerPrefs.GetInt(PrefKeyString[(int)key], defaultValue == true ? 1 : 0);
			return (result == 0) == false;
		}
		
		public static void setPrefBool(PrefKey key, bool value)
		{
			PlayerPrefs.SetInt(PrefKeyString[(int)key], value == true ? 1 : 0);
		}
		
		/// <summary>
		/// Deletes the stored entry, so later reads return the caller's default again; hasPrefKey
		/// tells a stored value apart from a default.
		/// </summary>
		public static void removePref(PrefKey key)
		{
			PlayerPrefs.DeleteKey(PrefKeyString[(int)key]);
		}
		
		public static bool hasPrefKey(PrefKey key)
		{
			return PlayerPrefs.HasKey(PrefKeyString[(int)key]);
		}
		
		/// <summary>
		/// Example: name "a01" gives "dvl_mdl_a01.prefab".
		/// </summary>
		public static string GetDevilModelPath(string name)
		{
			return "dvl_mdl_" + name + ".prefab";
		}
		
		/// <summary>
		/// Builds an asset file name from a per-type prefix, the given name and ".png". For
		/// example, DevilSmall with "001" gives "dvl_ic_s_001.png". A type not handled by any case
		/// returns an empty string.
		/// </summary>
		public static string GetImageFilePath(Icon type, string name)
		{
			string path = string.Empty;
			switch (type)
			{
				case Icon.HomeBanner:
					path = "hom_bnr_" + name + ".png";
					break;
				
				case Icon.CharaBustup:
					path = "chr_ic_bu_" + name + ".png";
					break;
				
				case Icon.CharaAll:
					path = "chr_ic_a_" + name + ".png";
					break;
				
				case Icon.DevilSmall:
					path = "dvl_ic_s_" + name + ".png";
					break;
				
				case Icon.DevilMedium:
					path = "dvl_ic_m_" + name + ".png";
					break;
				
				case Icon.DevilLarge:
					path = "dvl_ic_l_" + name + ".png";
					break;
				
				// DevilPiece, DevilSoul and SkillCard return a fixed file name and ignore the name
				// argument.
				case Icon.DevilPiece:
					path = "item_ic_dvl_piece.png";
					break;
				
				case Icon.DevilSoul:
					path = "item_ic_dvl_soul.png";
					break;

				case Icon.DungeonSymbol:
					path = "dng_sym_" + name + ".png";
					break;
				
				case Icon.DungeonLogo:
					path = "dng_lg_" + name + ".png";
					break;
				
				case Icon.GachaSummonBanner:
					path = "gch_sum_bnr_" + name + ".png";
					break;
				
				case Icon.GachaSummonTitle:
					path = "gch_sum_ttl_" + name + ".png";
					break;
				
				case Icon.GachaGenerateBanner:
					path = "gch_gen_bnr_" + name + ".png";
					break;

				case Icon.GachaExchangeBanner:
					path = "gch_exc_bnr_" + name + ".png";
					break;
				
				case Icon.GachaExchangeTitle:
					path = "gch_exc_ttl_" + name + ".png";
					break;
				
				case Icon.Magatama:
					path = "mgtm_ic_" + name + ".png";
					break;
				
				// The suffix follows the name: with "7" the result is "mgtm_ic_7_empty.png".
				case Icon.MagatamaEmpty:
					path = "mgtm_ic_" + name + "_empty.png";
					break;
				
				case Icon.MagatamaSeries:
					path = "mgtm_ic_srs_" + name + ".png";
					break;
				
				case Icon.Item:
					path = "item_ic_" + name + ".png";
					break;
				
				case Icon.Skill:
					path = "skl_ic_" + name + ".png";
					break;
				
				case Icon.SummonerBustup:
					path = "smn_ic_bu_" + name + ".png";
					break;
				
				case Icon.SummonerIcon:
					path = "smn_ic_" + name + ".png";
					break;
				
				case Icon.SummonerTall:
					path = "smn_ic_t_" + name + ".png";
					break;

				case Icon.Facility:
					path = "fac_dlg_" + name + ".png";
					break;
				
				case Icon.SpecialCategory:
					path = "sp_dng_ctg_" + name + ".png";
					break;

				case Icon.SpecialCategoryBG:
					path = "sp_dng_ctg_bg_" + name + ".png";
					break;

				case Icon.SpecialDungeon:
					path = "sp_dng_" + name + ".png";
					break;

				case Icon.DramaIllustrated:
					path = "drm_illust_" + name + ".png";
					break;
					
				case Icon.DramaPict:
					path = "drama_pict_" + name + ".png";
					break;

				// SocietyBG and SocietyChara produce the same file name for the same name, so the
				// two types share assets.
				case Icon.SocietyBG:
					path = "society_" + name + ".png";
					break;
				
				case Icon.SocietyChara:
					path = "society_" + name + ".png";
					break;
				
				case Icon.ParkAreaLarge:
					path = "icon_park_list_" + name + ".png";
					break;
				
				case Icon.ParkAreaSmall:
					path = "icon_park_" + name + ".png";
					break;
				
				case Icon.PackBanner:
					path = "pck_bnr_" + name + ".png";
					break;
				
				case Icon.PackGrowup:
					path = "pck_grw_" + name + ".png";
					break;
				
				case Icon.PackGacha:
					path = "pck_gch_" + name + ".png";
					break;
				
				case Icon.PackIcon:
					path = "pck_ic_" + name + ".png";
					break;
				
				case Icon.ShopBanner:
					path = "shp_bnr_" + name + ".png";
					break;
				
				case Icon.PvpTier:
					path = "pvp_ic_tier_rank_" + name + ".png";
					break;
				
				// Example: name "3" gives "pvp_ic_tier_rank_3_star.png", which shares its prefix
				// with PvpTier.
				case Icon.PvpTierStar:
					path = "pvp_ic_tier_rank_" + name + "_star.png";
					break;

				case Icon.Notification:
					path = "hom_ic_" + name + ".png";
					break;

				case Icon.FaqSS:
					path = "faq_ss_" + name + ".png";
					break;

				case Icon.LoginBonus:
					path = "lgb_bnr_" + name + ".png";
					break;
					
				case Icon.PvpRivalIcon:
					path = "pvp_ic_rival_" + name + ".png";
					break;
					
				case Icon.PvpRivalTall:
					path = "pvp_ic_t_rival_" + name + ".png";
					break;

				case Icon.ChallengeTaskClear:
					path = "challenge_" + name + ".png";
					break;

				case Icon.Buildup:
					path = "buildup_ic_" + name + ".png";
					break;
				
				case Icon.EventMissionButton:
					path = "event_btn_" + name + ".png";
					break;
				
				case Icon.EventMissionLogo:
					path = "event_logo_" + name + ".png";
					break;

				case Icon.EventMissionBG:
					path = "event_bg_" + name + ".png";
					break;

				case Icon.EventMissionItem:
					path = "item_ic_event_" + name + ".png";
					break;

				case Icon.EventReadBack:
					path = "read_back_event_" + name + ".png";
					break;

				case Icon.SummonerPhone:
					path = "smn_phn_" + name + ".png";
					break;

				case Icon.ReadBackStory:
					path = "read_back_story_" + name + ".png";
					break;

				case Icon.ReadBackDungeon:
					path = "read_back_dungeon_" + name + ".png";
					break;

				// No prefix: the name alone plus ".png".
				case Icon.None:
					path = name + ".png";
					break;

				case Icon.SkillCard:
					path = "item_ic_skill_card.png";
					break;

				case Icon.GachaSkillCardBanner:
					path = "gch_skill_card_bnr_" + name + ".png";
					break;
			}
			return path;
		}

		/// <summary>
		/// Converts the Unix-style time with the library's Default locale rather than TimeLocal,
		/// then applies a standard .NET DateTime format string.
		/// </summary>
		public static string TimeToString(long time, string format)
		{
			return TALVORA.Common.Time.UnixTime.ConvertDateTime(time,
			                                                  TALVORA.Common.Time.TimeLocale.Default).ToString(format);
		}
		
		//ショップ販売品の支払い方法(price_type). サーバーのSHOP_PRICE_TYPE_*と同じ番号.
		public enum PriceType
		{
			CP			= 1,	//CP
			Gold		= 2,	//マッカ
			MAG			= 3,	//マグネタイト
			AP			= 4,	//名声
			PvP_Point	= 5,	//PvPポイント
			AppStore	= 6,	//ストア課金
		}

		//ショップ販売品のタグ(tag_type). サーバーのSHOP_TAG_TYPE_*と同じ番号.
		public enum TagType
		{
			Empty		= 0,	//なし
			Popular		= 1,	//人気
			Special		= 2,	//おすすめ
			EndTime		= 4,	//残り時間
			Limit		= 6,	//購入制限
			Coming		= 7,	//近日
		}

		//購入制限のリセット周期(reset_type). サーバーのSHOP_RESET_TYPE_*と同じ番号.
		public enum LimitResetType
		{
			None		= 0,	//なし
			Month		= 1,	//毎月
			Week		= 2,	//毎週
			Daily		= 3,	//毎日
			Custom		= 4,	//指定
		}

		//ショップ販売品の一覧の種類(list_type). タブ分けの番号(Http.Shop.SCProductItem.Type)の後に続く.
		public enum ListType
		{
			Outside		= 4,	//外部
			Return		= 5,	//払い戻し
		}

		//***セレクタ作ろうかと考えたけど割に合わないので既存の実装を流用してお茶を濁す***
		public enum TimeFormat
		{
			DHHMMSS,	//◯日HH:MM:SS
			HHMMSS,		//HH:MM:SS
			MMSS,		//MM:SS
			MSS,		//M:SS
			HHMM,		//HH:MM
			D,			//◯日
			SS,			//SS
		}

		/// <summary>
		/// Splits a millisecond duration into days, hours within the day, minutes within the hour
		/// and seconds within the minute, then formats the parts selected by the format.
		/// </summary>
		public static string RestTimeToString(long time, TimeFormat format)	//変換前の時間はmillimirisecond
		{
			// Worked example: 90,061,000 ms becomes 90,061 s. That gives hour 25 and day 1, so
			// totalHour 1, totalMinute 1501 - 1500 = 1, and totalSecond 90,061 - (90,000 + 60) =
			// 1.
			time /= (1000);
			long hour = time / (60 * 60);
			long day = time / (24 * 60 * 60);
			long totalHour = hour - day * 24;
			long totalMinute = time / 60 - 60 * hour;
			long totalSecond = time - ((60 * 60) * hour + 60 * totalMinute);

			//ゲーム的に負になることが無いと踏んで無視
			if (day < 0) day = 0;
			// Integer division truncates toward zero. So -5,000 ms yields 0 for every part except
			// seconds, which is -5 and is clamped to 0 here; negative input therefore prints as
			// zero.
			if (totalHour < 0) totalHour = 0;
			if (totalMinute < 0) totalMinute = 0;
			if (totalSecond < 0) totalSecond = 0;

			string result = string.Empty;
			switch (format)
			{
				// Day count comes from the "game_num_day" text entry with the day number, followed
				// by padded time. With the worked example this is the day text plus " 01:01:01".
				case TimeFormat.DHHMMSS:
					result = TALVORA.Text.Manager.GetText ("game_num_day",day) + " " + totalHour.ToString("00") + ":" + totalMinute.ToString("00") + ":" + totalSecond.ToString("00");
					break;

				case TimeFormat.HHMMSS:
					// Days fold back into hours, so the worked example prints "25:01:01", and
					// hours may exceed two digits.
					result = (totalHour + day * 24).ToString("00") + ":" + totalMinute.ToString("00") + ":" + totalSecond.ToString("00");
					break;

				case TimeFormat.MMSS:
					// Hours and days are dropped, so the worked example prints "01:01". MSS
					// differs only in leaving minutes unpadded.
					result = totalMinute.ToString("00") + ":" + totalSecond.ToString("00");
					break;

				case TimeFormat.MSS:
					result = totalMinute.ToString("0") + ":" + totalSecond.ToString("00");
					break;

				case TimeFormat.HHMM:
					result = (totalHour + day * 24).ToString("00") + ":" + totalMinute.ToString("00");
					break;

				case TimeFormat.D:
					result = TALVORA.Text.Manager.GetText ("game_num_day", day);
					break;

				case TimeFormat.SS:
					// Only the seconds within the minute, unpadded; the worked example gives "1",
					// not the total seconds.
					result = totalSecond.ToString();
					break;
			}
			return result;
		}
		
		//表示が切り替わるまでの時間がある程度一定の時間あるかを見たい場合のチェック
		public static bool IsRestTimeOneDay(long time)	//変換前の時間はmillimirisecond
		{
			// True only when at least 86,400,000 ms remain; 86,399,999 gives day 0 and returns
			// false.
			time /= (1000);
			
			//ゲーム的に負になることが無いと踏んで無視
			long day = time / (24 * 60 * 60);
			return day > 0;
		}

		//表示が切り替わるまでの時間がある程度一定の時間あるかを見たい場合のチェック
		public static bool IsRestTimeOneMin(long time)	//変換前の時間はmillimirisecond
		{
			// True once at least 60,000 ms remain; 59,999 ms truncates to 0 minutes.
			time /= 1000;

			long min = time / 60;
			return min > 0;
		}

		/// <summary>
		/// Maps part numbers 1 to 5 to localized text keys; any other number returns null, so
		/// callers must handle null.
		/// </summary>
		public static string GetMagatamaPartName ( int part )
		{
			string partName = null;
			switch( part )
			{
			case 1:
				partName = TALVORA.Text.Manager.GetText ("magatama_part_head");
				break;
			case 2:
				partName = TALVORA.Text.Manager.GetText ("magatama_part_arm_r");
				break;
			case 3:
				partName = TALVORA.Text.Manager.GetText ("magatama_part_arm_l");
				break;
			case 4:
				partName = TALVORA.Text.Manager.GetText ("magatama_part_body");
				break;
			case 5:
				partName = TALVORA.Text.Manager.GetText ("magatama_part_leg");
				break;
			}
			return partName;
		}

		//Unity側の色は255では無くfloatなので、思い切った真似をする①=Unity用の色変換
		public static UnityEngine.Color IntToColor(int value)
		{
			// Unpacks ARGB from the int, one byte per channel. For example, 0x80FF0000 gives alpha
			// 128, red 255, green 0 and blue 0. The mask discards the sign bits an arithmetic
			// shift carries in for negative values.
			byte alpha = (byte)(( value >> 24 ) & 0xff);
			byte red = (byte)(( value >> 16 ) & 0xff);
			byte green = (byte)(( value >> 8 ) & 0xff);
			byte blue = (byte)(( value >> 0 ) & 0xff);
			return new Color32(red, green, blue, alpha);
		}

		/// <summary>
		/// Hashes the account twice followed by ds with MD5 and returns the digest as hex. The
		/// bytes come from Encoding.Default, so non-ASCII input depends on that platform encoding.
		/// </summary>
		public static string GetSecureID(string account)
		{
			string result = string.Empty;
			
			MD5CryptoServiceProvider md = new MD5CryptoServiceProvider();

			byte[] hash = md.ComputeHash(System.Text.Encoding.Default.GetBytes(account + account + ds));
			for (int i = 0; i < hash.Length; ++i)
			{
				// "X2" writes each byte as two uppercase hex digits, so the 16-byte digest always
				// becomes a 32-character string.
				result += string.Format("{0:X2}", hash[i]);
			}

			return result;
		}

		/// <summary>
		/// Same MD5-to-uppercase-hex conversion as GetSecureID, applied to the password alone with
		/// no added text.
		/// </summary>
		public static string GetPasswordDigest(string password)
		{
			string result = string.Empty;

			MD5CryptoServiceProvider md = new MD5CryptoServiceProvider();

			byte[] hash = md.ComputeHash(System.Text.Encoding.Default.GetBytes(password));
			for (int i = 0; i < hash.Length; ++i)
			{
				result += string.Format("{0:X2}", hash[i]);
			}

			return result;
		}

		/// <summary>
		/// Shows one connection-failure dialog however many loads fail; while abLoadErrorDialog is
		/// set, further calls return at once.
		/// </summary>
		public static void OnAbLoadErrorReturnTitle(string path, Data data, System.Exception exception)
		{
			if (null != abLoadErrorDialog)
			{
				return;
			}
			
			string message = TALVORA.Text.Manager.GetText ("common_connect_failed");
			// On close the client returns to the title scene, and the field is cleared so a later
			// failure can show a new dialog.
			abLoadErrorDialog = new UI.DialogError.Control(message, 0, null, _ => {
				Static.ReturnTitle();
				abLoadErrorDialog = null;
			});
		}

		/// <summary>
		/// Shows a single write-failure dialog with one quit button; its callback quits the
		/// application.
		/// </summary>
		public static void OnAbWriteError(string path, Data data, System.Exception exception)
		{
			if (null != abWriteErrorDialog)
			{
				return;
			}

			abWriteErrorDialog = new UI.Dialog.Control(null, TALVORA.Text.Manager.GetText ("common_write_failed"), null, _value => {
				Application.Quit();
			}, UI.Dialog.Size.Auto, new[] {
				new UI.Dialog.Button(){
					size = UI.ButtonCommon.Size.Medium,
					color = UI.ButtonCommon.Color.Blue,
					text = TALVORA.Text.Manager.GetText("common_quit"),
				},
			});
		}

		/// <summary>
		/// Skips the change when the next scene is already "Title", so repeated error callbacks do
		/// not restart the transition.
		/// </summary>
		public static void ReturnTitle()
		{
			if (TALVORA.Scene.Manager.NextScene == null
				|| TALVORA.Scene.Manager.NextScene.sceneId.name != "Title")
			{
				// Blocked by either flag, so a pending ReturnInit also prevents a title return.
				if (isReturnTitle == false && isReturnInit == false)
				{
					if (null != onReturn)
					{
						onReturn();
					}
					// Changes scene with the stack cleared and unloading requested, using the
					// no-return-fade attribute; the flag is set afterwards to block repeats.
					Peltevex.Sys.Scene.Attribute attribute = Peltevex.Sys.Scene.Attribute.NoReturnFade;
					attribute.clearStack = true;
					attribute.unload = true;
					Peltevex.Sys.Scene.Manager.Change("Title", attribute, null);
					isReturnTitle = true;
				}
			}
		}

		/// <summary>
		/// Restarts from the "Logo" scene. Unlike ReturnTitle it checks only isReturnInit, so it
		/// can still run after a title return was requested, and setting the flag then blocks
		/// ReturnTitle as well.
		/// </summary>
		public static void ReturnInit()
		{
			if (TALVORA.Scene.Manager.NextScene == null
				|| TALVORA.Scene.Manager.NextScene.sceneId.name != "Logo")
			{
				if (isReturnInit == false)
				{
					if (null != onReturn)
					{
						onReturn();
					}
					Peltevex.Sys.Scene.Attribute attribute = Peltevex.Sys.Scene.Attribute.NoReturnFade;
					attribute.clearStack = true;
					attribute.unload = true;
					Peltevex.Sys.Scene.Manager.Change ("Logo", attribute, null);
					isReturnInit = true;
				}
			}
		}

		//設定をローカルに反映する
		public static void SaveSetting(Http.Setting.SCSetting sd)
		{
			// Copies the server settings record into local prefs, turning each int flag into a
			// bool by testing for non-zero. It then re-registers push notifications, applies the
			// graphics quality and sets the frame rate: 15 when power saving is on, 30 otherwise.
			setPrefInt (PrefKey.TextSpeed, sd.text_speed);
			// The DramaSkip key is stored under "DramaRead" in PrefKeyString.
			setPrefBool (PrefKey.DramaSkip, sd.skip_readed != 0);
			IsPowerSaving = (sd.power_saving != 0);
			setPrefFloat (PrefKey.VolumeBGM, sd.volume_bgm);
			setPrefFloat (PrefKey.VolumeSE, sd.volume_se);
			setPrefFloat (PrefKey.VolumeVoice, sd.volume_voice);
			setPrefBool (PrefKey.DeleteVoiceAuto, sd.delete_voice_auto != 0);
			setPrefBool (PrefKey.Vibration, sd.vibration != 0);
			setPrefBool (PrefKey.PushAp, sd.push_ap != 0);
			setPrefBool (PrefKey.PushPp, sd.push_pp != 0);
			setPrefBool (PrefKey.PushDp, sd.push_dp != 0);
			setPrefBool (PrefKey.PushCpFull, sd.push_cp_full != 0);
			setPrefBool (PrefKey.PushDispatchComplete, sd.push_dsp_comp != 0);
			setPrefBool (PrefKey.PushPvpRivalRematch, sd.push_rival != 0);
			setPrefBool (PrefKey.PushSecretQuest, sd.push_secret != 0);
			// Called after all push flags are written, so the registration runs with the new
			// values already stored.
			Peltevex.Game.Push.Register();

			//グラフィック画質設定
			Utility.ShaderSet.GraphicsQualityLevel quality = Utility.ShaderSet.GraphicsQualityLevel.High;
			// Only -1 to 2 are cast to the quality enum; any other server value falls back to
			// High. For example, 5 becomes High and 0 is cast directly.
			if (sd.quality >= -1 && sd.quality <= 2)
				quality = (Utility.ShaderSet.GraphicsQualityLevel) sd.quality;
			TALVORA.Common.Singleton<Context>.Instance.GraphicsQuality = quality;

			// FPSが変わるので再設定
			if (IsPowerSaving)
				Application.targetFrameRate = 15;
			else
				Application.targetFrameRate = 30;
		}

		public static bool PurgeAssetBundle()
		{
			return true;
		}

		public static void AssetBundleHashError(string path, Data data, System.Exception ex)
		{
			// Reacts only to the asset bundle library's exception with a Hash code; any other
			// exception, or null, does nothing here.
			TALVORA.Ab.Exception e = ex as TALVORA.Ab.Exception;
			if (e != null && e.code == TALVORA.Ab.Exception.Code.Hash)
			{
				if (null != abHashErrorDialog)
				{
					return;
				}

				// On close it restarts through ReturnInit rather than ReturnTitle, then clears the
				// field so a later hash error can show a new dialog.
				abHashErrorDialog = new UI.DialogError.Control(TALVORA.Text.Manager.GetText("common_ab_hash_error"), 0, null, _ => {
					Static.ReturnInit();
					abHashErrorDialog = null;
				});
			}
		}

		public static string GetPrice(string price)
		{
			return price;
		}

		public static bool CheckSurrogate(char _char)
		{
			// Returns true for characters that are not UTF-16 surrogate halves, letting callers
			// reject text containing characters outside the Basic Multilingual Plane.
			return char.IsSurrogate(_char) == false;
		}

		public static bool CheckChar(char _char)
		{
			// Uses char.IsLetterOrDigit, so Unicode letters and digits from any script pass, not
			// just ASCII.
			return char.IsLetterOrDigit(_char);
		}

		/// <summary>
		/// Writes all three values under ServerID-prefixed keys, so ServerID must already be set.
		/// </summary>
		public static void SetAccount(string account, string uuid, string transfer)
		{
			Account = account;
			UUID = uuid;
			TransferID = transfer;
			// Flushes PlayerPrefs to storage immediately instead of waiting for Unity's save on
			// quit.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Returns the text of the first "&lt;lang=N&gt;…&lt;/lang&gt;" block, where N is
		/// LanguageServerCode. If there is no opening tag, no closing tag after it, or the block is
		/// empty, the whole message is returned unchanged.
		/// </summary>
		public static string GetLanguageMessage(string msg)
		{
			string startTag = string.Format("<lang={0}>", LanguageServerCode);
			string endTag = "</lang>";

			// Example with code 1: "a<lang=1>Hi</lang>b". The tag starts at 1, and adding its 8
			// characters gives start 9. The closing tag is at 11, so length 2 returns "Hi".
			int start = msg.IndexOf(startTag);
            if (start < 0)
            {
                return msg;
            }

			start += startTag.Length;
			int end = msg.IndexOf(endTag, start);
			if (end < 0)
			{
				return msg;
			}

			int length = end - start;
			if (length <= 0)
			{
				return msg;
			}

			return msg.Substring(start, length);
		}
	}
}
