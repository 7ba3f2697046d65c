/*
 * Holds the client's process-wide game state as one Unity singleton. Its static fields and
 * properties keep base data parsed from server JSON, along with login, lock, tutorial and
 * illustration-layout state. Startup runs in order: OnSingletonAwake configures HTTP and picks the
 * server root from the bundle id, then Start caps and applies graphics quality and attaches Boot.
 * SetBaseData routes each data block into the property setters, which drop nulls and sort most
 * tables by key so the Find methods can binary-search them. The Prize helpers turn a prize's type
 * and id into a name, description or icon by looking up those tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common;
using Peltevex.Utility;
using Peltevex.Http;
using GraphicsQualityLevel = Peltevex.Utility.ShaderSet.GraphicsQualityLevel;

namespace Peltevex.Common
{
	public class Context : Singleton<Context>
	{
		public enum Resolution
		{
			Low = 0,
			Middle,
			High
		}

		/**
		 * ローカルファイル読み込みデータ
		 */
		public class DevilIllust
		{
			/// <summary>
			/// Offset for one illustration part. Apply adds posX, posY and rot and multiplies by
			/// scl, so the neutral entry is (0, 0, 1, 0).
			/// </summary>
			public class Transform
			{	//	Apply対象はキャラ.
				public float posX;
				public float posY;
				public float scl;
				public float rot;

				public Transform(float posX, float posY, float scl, float rot)
				{
					this.posX = posX;
					this.posY = posY;
					this.scl = scl;
					this.rot = rot;
				}
			}

			/// <summary>
			/// Matched by GetDevilIllust against the part name passed by the caller; the first
			/// entry in the list with an equal name wins.
			/// </summary>
			public string name;
			public Transform trs;

			public DevilIllust(string name, float posX, float posY, float scl, float rot)
			{
				this.name = name;
				this.trs = new Transform(posX, posY, scl, rot);
			}

			//	trsと、引数partsの座標＆スケール＆回転を足して、partsに設定する
			//（Canvas直下にデビル全パーツ一括配置で、Partsで、絶対座標で算出・位置合わせされているものを想定）.
			public void Apply(RectTransform rtrs)
			{
				//	位置.
				var ap = rtrs.anchoredPosition;
				// Offsets add to the current anchored position, so calling Apply twice on the same
				// RectTransform moves it twice. For example, (10, 5) plus posX -4 and posY 2 gives
				// (6, 7).
				ap.x += this.trs.posX;
				ap.y += this.trs.posY;
				rtrs.anchoredPosition = ap;
				//	回転.
				var le = rtrs.localEulerAngles;
				// Rotation is added on z only. A part at 15 degrees with rot 10 ends at 25.
				le.z += this.trs.rot;
				rtrs.localEulerAngles = le;
				//	スケール.
				var ls = rtrs.localScale;
				// Uniform scale is multiplied into x and y and leaves z untouched. A part scaled
				// 0.5 with scl 2 ends at 1.
				ls.x *= this.trs.scl;
				ls.y *= this.trs.scl;
				rtrs.localScale= ls;
			}
		}
		/// <summary>
		/// Keyed by illustration-set name. Each list may hold several entries with the same part
		/// name, because EntryDevilIllustTransform appends without checking.
		/// </summary>
		public static Dictionary<string, List<DevilIllust>> dvlIlstTrs=new Dictionary<string, List<DevilIllust>>();

		/**
		 * ロード情報
		 */
		public static bool isLogin = false;
		public static Http.Load.SCDevil[] loadDevils;

		/**
		 * Tips
		 */
		public static Http.Load.SCTips[] tips;
		public static int tipsLv;

		/**
		 * AR告知データ
		 */
		public static Http.Load.SCAREventData ar_event;

		public static int[] igt_list = null;

		public static Http.Devil.SCCapacityUp capacity_up = null;

		public static bool isAgeEntry = false;
		public static int purchaseLimit = 0;

		/// <summary>
		/// CanGetLoginBonus reads this as a millisecond offset from local midnight, not as a full
		/// timestamp.
		/// </summary>
		public static long login_bonus_ts = 0;	//	ログインボーナスの何時.
		/// <summary>
		/// Unix milliseconds, converted to a local time through GetLocalDateTime.
		/// </summary>
		public static long home_ts=0;	//	ホーム時刻(UsertopをAPIで叩いたときの値).

		public static bool isArSupported=false;	//	AR対応端末.

		/// <summary>
		/// Stays null until Start loads it, so TexDummy returns null when read earlier.
		/// </summary>
		private static Texture texDummy=null;
		public static Texture TexDummy { get { return Context.texDummy; } }

		public Common.TouchPoint.Control touchPointCtrl = null;
		/// <summary>
		/// Pairs a bundle name with the shaders loaded from it. AddPrerequisites uses the name to
		/// skip a bundle it has already added.
		/// </summary>
		private struct PrerequisiteEntry
		{
			public string name_;
			public Shader[] shaders_;

			public PrerequisiteEntry(string name, Shader[] shaders)
			{
				name_ = name;
				shaders_ = shaders;
			}
		};

		/// <summary>
		/// Starts as an empty array rather than null, so the Length checks and Array.Resize in
		/// AddPrerequisites work on the first call.
		/// </summary>
		private PrerequisiteEntry[] prerequisites_ = new PrerequisiteEntry[0];

		/// <summary>
		/// Starts at Unknown so that the first real level assigned from Start counts as a change,
		/// and is then saved and used to initialize ShaderSet.
		/// </summary>
		private GraphicsQualityLevel graphicsQuality_ = GraphicsQualityLevel.Unknown;
		/// <summary>
		/// The GraphicsQuality setter clamps to this value, and the comparison uses enum order, so
		/// higher levels must sort after lower ones.
		/// </summary>
		private GraphicsQualityLevel graphicsQualityMax_ = GraphicsQualityLevel.High;
		private Http.Devil.SCBD[] devils_;
		private Http.Devil.SCBDDevilRace[] devil_races_;
		private Http.DevilSkill.SCBD[] devil_skills_;
		private Http.DevilSkill.SCBDSkillLevelAffect[] devil_skill_level_;
		private Http.SCData[] skill_attrs_;
		private Http.Summoner.SCBD[] summoners_;
		private Http.SummonerSkill.SCBD[] summoner_skills_;
		private Http.Item.SCBD[] items_;
		private Http.Magatama.SCBD[] magatama_;
		private Http.Magatama.SCBDMagatamaEffect[] magatamaEffect_;
		private Http.Magatama.SCBDMagatamaSeries[] magatamaSeries_;
		private Http.Magatama.SCBDMagatamaParam magatamaParam_;
		private Http.Magatama.SCBDMagatamaPart[] magatamaPart_;
		private Http.Battle.SCAIPointTable[] ai_point_table_;
		private int[] devil_level_;
		private Http.Fusion.SCBDRecipe[] fusionRecipes_;
		private Http.Dungeon.SCGDSchedule[] gd_scheduel_;
		private Http.SCData[] ai_name_;
		private Http.Devil.SCSpeak[] dvl_speak_;
		private Http.Devil.SCBDVoice[] dvl_vo_;
		private Http.Event.SCBD[] events_;
		private Http.Battle.SCBDBadStatus[] bad_status_;
		private Http.Pvp.SCBDPvpTier[] pvpTier_;
		private Http.Pvp.SCBDPvpWinBonus[] pvpWinBonus_;
		private Http.Item.SCBDStamina[] stamina_;
		private Http.Prize.SCBDPrize[] prize_;

		private string piece_how_to_get_;
		private Http.Item.SCBDBox[] lot_;
		private Http.Fusion.SCChart fusionChart_;
		private String[] devilRaceNames_;
		/// <summary>
		/// Bitmask in which lock type n is bit n-1. UpdateLockFlag replaces it and IsLock reads it.
		/// </summary>
		private long lockFlag_ = 0;

		/// <summary>
		/// Keyed by uniq through UpdateRepeatAutoSkill, which keeps at most one entry per uniq.
		/// </summary>
		private List<RepeatAutoSkill> repeatAutoSkills = new List<RepeatAutoSkill>();

		public Context()
		{
		}

		protected override void OnSingletonAwake()
		{
			// Caps rendering at 30 frames per second for the whole app.
			Application.targetFrameRate = 30;

			Verbose<Utility.Verbose>.Enabled = true;

			CriFsUtility.SetPathSeparator(string.Empty);

			TALVORA.Http.Manager.SetUserAgent("sim", "DORBETOR Web Client for D2SMTL 2018");
			TALVORA.Http.Manager.SetUserAgent("chat", "DORBETOR Web Client for D2SMTL 2018");
			// Sets the default encryption key that the HTTP manager uses for requests that don't
			// set their own.
			TALVORA.Http.Manager.DefaultEncryptKey = "<ENCRYPT_KEY>";

			// Must be set before SwitchCountryAPI, which chooses the server root and service id
			// from this value.
			Static.BundleId = BundleVersion.GetBundleIdentifier();

			SwitchCountryAPI();
		}
		/// <summary>
		/// Sets the "root" server and Static.CurrentServiceId from the bundle id. The two spellings
		/// in the third group both map to the same server.
		/// </summary>
		private static void SwitchCountryAPI()
		{
			switch (Static.BundleId)
			{
			case "com.dorbetor.d2megaten":
				TALVORA.Http.Manager.SetServerRoot("root", "https://api-a.example/socialsv/");
				Static.CurrentServiceId = Static.CoordinationServiceId.DistributionJa;
				break;
			case "com.dorbetor.d2megaten.en":
				TALVORA.Http.Manager.SetServerRoot("root", "https://api-b.example/socialsv/");
				Static.CurrentServiceId = Static.CoordinationServiceId.DistributionEn;
				break;
			case "com.dorbetor.d2megaten.zh_hant":
			case "com.dorbetor.d2megaten.zhhant":
				TALVORA.Http.Manager.SetServerRoot("root", "https://api-c.example/socialsv/");
				Static.CurrentServiceId = Static.CoordinationServiceId.DistributionZh_hant;
				break;
			// For any other bundle id the build is treated as Development, and the server comes
			// from the device language instead.
			default:
				Static.CurrentServiceId = Static.CoordinationServiceId.Development;
				switch (Static.Language)
				{
				case SystemLanguage.Japanese:
				// Japanese and every language not listed below share the first server root.
				default:
					TALVORA.Http.Manager.SetServerRoot("root", "https://api-a.example/socialsv/");
					break;
				case SystemLanguage.English:
					TALVORA.Http.Manager.SetServerRoot("root", "https://api-b.example/socialsv/");
					break;
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
					TALVORA.Http.Manager.SetServerRoot("root", "https://api-c.example/socialsv/");
					break;
				}
				break;
			}
		}

		/// <summary>
		/// These compare overloads give ascending order by id, type or ai_type. The pair forms sort
		/// the arrays and the (record, key) forms drive the binary searches, so each table's sort
		/// and search must use the same key.
		/// </summary>
		public static int compare(Http.SCData x0, Http.SCData x1)
		{
			return x0.id - x1.id;
		}

		public static int compare(Http.SCData x, int id)
		{
			return x.id - id;
		}

		public static int compare(Http.Item.SCBD x0, Http.Item.SCBD x1)
		{
			return x0.id - x1.id;
		}

		public static int compare(Http.Item.SCBD x, int id)
		{
			return x.id - id;
		}

		public static int compare(Http.DevilSkill.SCBDSkillLevelAffect x0, Http.DevilSkill.SCBDSkillLevelAffect x1)
		{
			return x0.type - x1.type;
		}

		public static int compare(Http.DevilSkill.SCBDSkillLevelAffect x, int type)
		{
			return x.type - type;
		}

		public static int compare(Http.Battle.SCAIPointTable x0, Http.Battle.SCAIPointTable x1)
		{
			return x0.ai_type - x1.ai_type;
		}

		public static int compare(Http.Magatama.SCBDMagatamaEffect x0, int type)
		{
			return x0.type - type;
		}
		public static int compare(Http.Magatama.SCBDMagatamaEffect x0, Http.Magatama.SCBDMagatamaEffect x1)
		{
			return x0.type - x1.type;
		}

		/// <summary>
		/// Releases the voice player when the singleton goes away.
		/// </summary>
		protected override void OnSingletonDestroy()
		{
			Peltevex.Sys.Sound.Voice.Player.Dispose();
		}

		/// <summary>
		/// Frees loaded assets that nothing references any more.
		/// </summary>
		private void onLowMemory()
		{
			Resources.UnloadUnusedAssets();
		}

		private void onStart()
		{
		}
		private void onRestart()
		{
		}
		private void onResume()
		{
		}
		private void onPause()
		{
		}
		private void onStop()
		{
		}
		private void onDestroy()
		{
		}

		/// <summary>
		/// Handler for icons embedded in text. The icon name gets ".png" appended and the image is
		/// requested into the given RawImage.
		/// </summary>
		private static void OnCreateTextWithIconRawImage(TALVORA.uGUI.TextWithRawImage txt, RawImage rimg, string name)
		{
			Peltevex.Common.UI.ImageLoader.Request(rimg, name + ".png");
		}

		/// <summary>
		/// Binary-searches stamina_ by id and returns null when no entry matches.
		/// </summary>
		public static Http.Item.SCBDStamina FindStaminaItem(int id)
		{
			return Search.binarySearch(Context.Instance.stamina_, id, compare);
		}

		void Start()
		{
			// Direct3D 11 and Metal always allow High. Other APIs drop to Low when the shader
			// level is 30 or below.
			switch (SystemInfo.graphicsDeviceType)
			{
				case UnityEngine.Rendering.GraphicsDeviceType.Direct3D11:
				case UnityEngine.Rendering.GraphicsDeviceType.Metal:
					GraphicsQualityMax = GraphicsQualityLevel.High;
					break;
				default:
					if (SystemInfo.graphicsShaderLevel <= 30)
						GraphicsQualityMax = GraphicsQualityLevel.Low;
					else
						GraphicsQualityMax = GraphicsQualityLevel.High;
					break;
			}
			// Runs after the cap is set, so a stored preference above the cap is clamped when it
			// is applied.
			GraphicsQuality = (GraphicsQualityLevel)Static.getPrefInt(Static.PrefKey.GraphicsQuality, 2);

			// Routes icon images created inside text to OnCreateTextWithIconRawImage.
			TALVORA.uGUI.TextManager.onCreateRawImage = OnCreateTextWithIconRawImage;

			texDummy= Resources.Load("Images/dummy")as Texture;

			// Added last, so Boot starts after quality, the text hook and the dummy texture are
			// already set up.
			this.gameObject.AddComponent<Boot>();
		}

		public GraphicsQualityLevel GraphicsQuality
		{
			get { return graphicsQuality_; }
			// Every set reapplies QualitySettings for the clamped level, even when the level is
			// unchanged.
			set
			{
				// Clamps to the cap. For example, asking for High with a cap of Low yields Low.
				GraphicsQualityLevel v = graphicsQualityMax_ < value ? graphicsQualityMax_ : value;

				switch (v)
				{
					case GraphicsQualityLevel.High:
						QualitySettings.pixelLightCount = 4;
						QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
						QualitySettings.shadowResolution = ShadowResolution.High;
						QualitySettings.shadows = ShadowQuality.All;
						QualitySettings.blendWeights = BlendWeights.FourBones;
						break;
					case GraphicsQualityLevel.Normal:
						QualitySettings.pixelLightCount = 4;
						QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
						QualitySettings.shadowResolution = ShadowResolution.Medium;
						QualitySettings.shadows = ShadowQuality.HardOnly;
						QualitySettings.blendWeights = BlendWeights.FourBones;
						break;
					case GraphicsQualityLevel.Low:
						QualitySettings.pixelLightCount = 1;
						QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
						QualitySettings.shadowResolution = ShadowResolution.Low;
						QualitySettings.shadows = ShadowQuality.Disable;
						QualitySettings.blendWeights = BlendWeights.FourBones;
						break;
					case GraphicsQualityLevel.Lowest:
						QualitySettings.pixelLightCount = 1;
						QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
						QualitySettings.shadowResolution = ShadowResolution.Low;
						QualitySettings.shadows = ShadowQuality.Disable;
						QualitySettings.blendWeights = BlendWeights.TwoBones;
						break;
				}

				// The preference is saved and ShaderSet is initialized only when the level
				// actually changes, so setting the same level again skips both.
				if (v != graphicsQuality_)
				{
					graphicsQuality_ = v;
					Static.setPrefInt(Static.PrefKey.GraphicsQuality, (int)graphicsQuality_);

					Utility.ShaderSet.initialize(graphicsQuality_);
				}
			}
		}
		public GraphicsQualityLevel GraphicsQualityMax
		{
			get { return graphicsQualityMax_; }
			// Lowering the cap pulls the stored level down and saves it. This setter doesn't
			// reapply QualitySettings or ShaderSet.
			set
			{
				graphicsQualityMax_ = value;

				if (graphicsQualityMax_ < graphicsQuality_)
				{
					graphicsQuality_ = graphicsQualityMax_;
					Static.setPrefInt(Static.PrefKey.GraphicsQuality, (int)graphicsQuality_);
				}
			}
		}

		/// <summary>
		/// Does nothing for null data or for a name that is already registered. Otherwise it loads
		/// every Shader in the bundle data and appends one entry, growing the array by one.
		/// </summary>
		public void AddPrerequisites(string name, TALVORA.Ab.Data data)
		{
			if (null == data)
			{
				return;
			}

			for (int i = 0; i < prerequisites_.Length; ++i)
			{
				if (name == prerequisites_[i].name_)
				{
					return;
				}
			}

			Shader[] shaders = TALVORA.Ab.Manager.LoadAllAssets<Shader>(data);

			// A null shader result adds no entry, so a later call with the same name will try to
			// load again.
			if (null != shaders)
			{
				System.Array.Resize(ref prerequisites_, prerequisites_.Length + 1);
				prerequisites_[prerequisites_.Length - 1] = new PrerequisiteEntry(name, shaders);
			}
		}

		/// <summary>
		/// Toggles the child object named "clear_camera" under this object. It does nothing when
		/// that child is absent.
		/// </summary>
		public void SetEnableClearCamera(bool enable)
		{
			Transform trs = transform.Find("clear_camera");

			if (null == trs)
			{
				return;
			}

			trs.gameObject.SetActive(enable);
		}

		/// <summary>
		/// Returns false when the "clear_camera" child is absent; otherwise returns its own active
		/// flag, not its active state in the hierarchy.
		/// </summary>
		public bool GetEnableClearCamera()
		{
			Transform trs = transform.Find("clear_camera");

			if (null == trs)
			{
				return false;
			}

			return trs.gameObject.activeSelf;
		}

		// ログインボーナス.
		public static bool CanGetLoginBonus()
		{
			// The home time from the last user-top call fixes which day the bonus reset is
			// measured from.
			DateTime home = GetLocalDateTime(home_ts);
			// Midnight of the home day. The Utc kind is only a label on the time already converted
			// to the service locale.
			DateTime today = new DateTime(home.Year, home.Month, home.Day, 0, 0, 0, 0, DateTimeKind.Utc);
			// Reset moment equals midnight plus login_bonus_ts milliseconds. For example, an
			// offset of 14400000 gives 04:00 on the home day.
			DateTime next = today.AddMilliseconds(login_bonus_ts);
			// If the home time is already past that reset, the next reset is the next day. Home at
			// 10:00 with a 04:00 reset gives 04:00 tomorrow.
			if (home > next)
			{
				next = next.AddDays(1);
			}
			// The bonus is due once the current client time, in the same locale, reaches that
			// reset.
			DateTime now = GetLocalDateTime(TALVORA.Common.Time.Manager.clientTime);
			return now >= next;
		}

		public static DateTime GetLocalDateTime(long unixTimeMilliseconds)
		{
			TALVORA.Common.Time.TimeLocale locale;
			// Picks the time zone from the service. Japanese and Traditional Chinese distribution
			// use JST, other distribution uses GMT, and Development decides by device language.
			switch (Static.CurrentServiceId)
			{
				case Static.CoordinationServiceId.Development:
					switch (Static.Language)
					{
						case SystemLanguage.ChineseTraditional:
						case SystemLanguage.Japanese:
							locale = TALVORA.Common.Time.TimeLocale.JST;
							break;
						default:
							locale = TALVORA.Common.Time.TimeLocale.GMT;
							break;
					}
					break;
				case Static.CoordinationServiceId.DistributionJa:
				case Static.CoordinationServiceId.DistributionZh_hant:
					locale = TALVORA.Common.Time.TimeLocale.JST;
					break;
				default:
					locale = TALVORA.Common.Time.TimeLocale.GMT;
					break;
			}
			return TALVORA.Common.Time.UnixTime.ConvertDateTime(unixTimeMilliseconds, locale);
		}

		/// <summary>
		/// Write-only so that SetBaseData can store the fusion chart; GetFusionChart reads it back.
		/// </summary>
		private static Peltevex.Http.Fusion.SCChart fusion_chart { set { Context.Instance.fusionChart_ = value; } }

		//デビル.
		public static Http.Devil.SCBD[] devil
		{ get { return Context.Instance.devils_; } set { if (null != value) { Context.Instance.devils_ = value; Array.Sort(Context.Instance.devils_, compare); } } }
		/// <summary>
		/// Sorted by id on assignment, which FindDevilRaceName's binary search depends on. A null
		/// assignment is ignored and keeps the old table.
		/// </summary>
		public static Http.Devil.SCBDDevilRace[] devil_race
		{ get { return Context.Instance.devil_races_; } set { if (null != value) { Context.Instance.devil_races_ = value; Array.Sort(Context.Instance.devil_races_, compare); } } }

		public static string[] DevilRaceNames
		{
			get
			{
				// Built once, on first read, from devil_race in its sorted order. Later reads
				// return the same cached array.
				if (null == Context.Instance.devilRaceNames_)
				{
					List<string> names = new List<string>();
					for (int i = 0; i < devil_race.Length; ++i)
					{
						names.Add(devil_race[i].name);
					}
					Context.Instance.devilRaceNames_ = names.ToArray();
				}
				return Context.Instance.devilRaceNames_;
			}
		}

		/// <summary>
		/// Ids come out in the array's sorted order, because the devil setter sorts by id.
		/// </summary>
		public static int[] GetDevilIdAll()
		{
			return Context.Instance.devils_.Select( a => a.id ).ToArray();
		}

		/// <summary>
		/// Binary search over devils_, sorted by id in the devil setter. Returns null when no devil
		/// has that id.
		/// </summary>
		public static Http.Devil.SCBD FindDevil( int id )
		{			return Search.binarySearch( Context.Instance.devils_, id, compare );		}

		/// <summary>
		/// Returns null, not an empty string, when the id isn't found.
		/// </summary>
		public static string FindDevilRaceName(int id)
		{
			Http.SCData r = Search.binarySearch(Context.Instance.devil_races_, id, compare);
			return r != null ? r.name : null;
		}
		/// <summary>
		/// Linear scan, because the table is sorted by id rather than sort_id. Returns null when no
		/// race matches.
		/// </summary>
		public static string FindDevilRaceNameBySortId(int sort_id)
		{
			for (int i = 0, l = Context.Instance.devil_races_.Length; i < l; i++)
			{
				if (Context.Instance.devil_races_[i].sort_id == sort_id)
					return Context.Instance.devil_races_[i].name;
			}

			return null;
		}

		/// <summary>
		/// Returns 0 when no race has the given sort_id.
		/// </summary>
		public static int FindDevilRaceIdBySortId(int sort_id)
		{
			for (int i = 0, maxi = Context.Instance.devil_races_.Length; i < maxi; i++)
			{
				if (Context.Instance.devil_races_[i].sort_id == sort_id)
				{
					return Context.Instance.devil_races_[i].id;
				}
			}

			return 0;
		}

		/// <summary>
		/// Captures a name so that comp can be passed to Array.Find as a predicate. Matching is
		/// exact and case-sensitive.
		/// </summary>
		private struct PredicateName
		{
			private string name_;
			public PredicateName(string name)
			{
				name_ = name;
			}

			public bool comp(Http.SCData data)
			{	return (data.name == name_);
			}

		};

		/// <summary>
		/// Returns 0 when no race has that exact name.
		/// </summary>
		public static int GetDevilRaceID(string name)
		{

			PredicateName s = new PredicateName(name);
			Http.SCData data = Array.Find(Context.Instance.devil_races_, s.comp);
			if (null == data)
			{
				return 0;
			}

			return data.id;
		}

		public static int GetDevilMaxLevel(int rarity)
		{
			Http.Const.SCConst consts = Context.consts;
			// Rarity is 1-based here: rarity 1 reads index 0 of devil_max_lv.
			int devil_rarity = rarity - 1;

			// Out-of-range rarity, including 0 or below, falls back to the first entry instead of
			// throwing.
			if (devil_rarity < 0 || devil_rarity >= consts.devil_max_lv.Length)
			{
				return consts.devil_max_lv[0];
			}

			return consts.devil_max_lv[devil_rarity];
		}

		/// <summary>
		/// Null counts as not at max. A level at or above the rarity's cap counts as max.
		/// </summary>
		public static bool IsDevilMaxLevel(Http.Devil.SCDevil devil)
		{
			if (null == devil)
			{
				return false;
			}

			int max_lv = GetDevilMaxLevel(devil.rarity);

			if (devil.lv < max_lv)
			{
				return false;
			}

			return true;
		}

		//デビル技能.
		public static Http.DevilSkill.SCBD[] devil_skill { get { return Context.Instance.devil_skills_; } set { if (null != value) { Context.Instance.devil_skills_ = value; Array.Sort(Context.Instance.devil_skills_, compare); } } }
		/// <summary>
		/// Sorted by type, the key FindDevilSkillLevel searches on.
		/// </summary>
		public static Http.DevilSkill.SCBDSkillLevelAffect[] devil_skill_level { get { return Context.Instance.devil_skill_level_; } set { if (null != value) { Context.Instance.devil_skill_level_ = value; Array.Sort(Context.Instance.devil_skill_level_, compare); } } }
		/// <summary>
		/// Binary search by id over the table the devil_skill setter sorted. Returns null when no
		/// skill matches.
		/// </summary>
		public static Http.DevilSkill.SCBD FindDevilSkill(int id)
		{	return Search.binarySearch(Context.Instance.devil_skills_, id, compare);	}

		public static Http.DevilSkill.SCBDSkillLevelAffect FindDevilSkillLevel(int type)
		{	return Search.binarySearch(Context.Instance.devil_skill_level_, type, compare);	}

		/// <summary>
		/// Sorted by id for FindSkillAttr.
		/// </summary>
		public static Http.SCData[] devil_skill_attr{ get { return Context.Instance.skill_attrs_; } set { if (null != value) { Context.Instance.skill_attrs_ = value; Array.Sort( Context.Instance.skill_attrs_, compare); } } }

		public static string FindSkillAttr(int id)
		{
			Http.SCData r = Search.binarySearch(Context.Instance.skill_attrs_, id, compare);
			return r != null ? r.name : null;
		}

		/// <summary>
		/// Each of these three setters ignores null and sorts by id, so FindSummoner,
		/// FindSummonerSkill and FindItem can binary-search.
		/// </summary>
		public static Http.Summoner.SCBD[] summoner { get { return Context.Instance.summoners_; } set { if (null != value) { Context.Instance.summoners_ = value; Array.Sort( Context.Instance.summoners_, compare); } } }
		public static Http.SummonerSkill.SCBD[] summoner_skill { get { return Context.Instance.summoner_skills_; } set { if (null != value) { Context.Instance.summoner_skills_ = value; Array.Sort( Context.Instance.summoner_skills_, compare); } } }
		public static Http.Item.SCBD[] items { get { return Context.Instance.items_; } set { if (null != value) { Context.Instance.items_ = value; Array.Sort( Context.Instance.items_, compare); } } }

		/// <summary>
		/// Plain auto-property, so a null assignment from SetBaseData does replace the stored
		/// value.
		/// </summary>
		public static Http.Const.SCConst consts { get; set; }

		/// <summary>
		/// Sorted by ai_type on assignment.
		/// </summary>
		public static Http.Battle.SCAIPointTable[] ai_point_table { get { return Context.Instance.ai_point_table_; } set { if (null != value) { Context.Instance.ai_point_table_ = value; Array.Sort( Context.Instance.ai_point_table_, compare); } } }
		/// <summary>
		/// The setters from here on ignore null but keep server order; their lookups scan linearly
		/// or index directly.
		/// </summary>
		public static int[] devil_level { get { return Context.Instance.devil_level_; } set { if (null != value) { Context.Instance.devil_level_ = value; } } }
		public static Http.Dungeon.SCGDSchedule[] gd_scheduel { get { return Context.Instance.gd_scheduel_; } set { if (null != value) { Context.Instance.gd_scheduel_ = value; } } }
		public static Http.SCData[] ai_name { get { return Context.Instance.ai_name_; } set { if (null != value) { Context.Instance.ai_name_ = value; } } }
		public static Http.Devil.SCSpeak[] dvl_speak { get { return Context.Instance.dvl_speak_; } set { if (null != value) { Context.Instance.dvl_speak_ = value; } } }
		public static Http.Devil.SCBDVoice[] dvl_vo { get { return Context.Instance.dvl_vo_; } set { if (null != value) { Context.Instance.dvl_vo_ = value; } } }
		public static Http.DevilSale.SCDevilSaleData devil_sale_data { get; set; }
		public static Http.Event.SCBD[] events { get { return Context.Instance.events_; } set { if (null != value) { Context.Instance.events_ = value; } } }
		public static Http.Battle.SCBDBadStatus[] bad_status { get { return Context.Instance.bad_status_; } set { if (null != value) { Context.Instance.bad_status_ = value; } } }
		/// <summary>
		/// These setters store whatever they get, including null.
		/// </summary>
		public static Http.Pvp.SCBDPvpTier[] pvpTier { get { return Context.Instance.pvpTier_; } set { Context.Instance.pvpTier_ = value; } }
		public static Http.Pvp.SCBDPvpWinBonus[] pvpWinBonus { get { return Context.Instance.pvpWinBonus_; } set { Context.Instance.pvpWinBonus_ = value; } }
		public static Http.Item.SCBDStamina[] stamina { get { return Context.Instance.stamina_; } set { Context.Instance.stamina_ = value; } }
		public static Http.Prize.SCBDPrize[] prize { get { return Context.Instance.prize_; } set { Context.Instance.prize_ = value; } }
		public static string piece_how_to_get { get { return Context.Instance.piece_how_to_get_; } set { Context.Instance.piece_how_to_get_ = value; } }
		public static Http.Item.SCBDBox[] lot { get { return Context.Instance.lot_; } set { Context.Instance.lot_ = value; } }

		// 召喚師.
		public static Http.Summoner.SCBD FindSummoner(int id)
		{			return Search.binarySearch( Context.Instance.summoners_, id, compare );		}
		// 召喚師技能.
		public static Http.SummonerSkill.SCBD FindSummonerSkill(int id)
		{			return Search.binarySearch( Context.Instance.summoner_skills_, id, compare );		}

		// アイテム.
		public static Http.Item.SCBD FindItem( int id )
		{			return Search.binarySearch( Context.Instance.items_, id, compare );		}

		//マガタマ.
		public static Http.Magatama.SCBD[] magatama { get { return Context.Instance.magatama_; } set { if (null != value) { Context.Instance.magatama_ = value; Array.Sort( Context.Instance.magatama_, compare); } } }
		/// <summary>
		/// Binary search by id over the table the magatama setter sorted. Returns null when not
		/// found.
		/// </summary>
		public static Http.Magatama.SCBD FindMagatama( int id )
		{	return Search.binarySearch( Context.Instance.magatama_, id, compare );	}
		//マガタマ効果.
		public static Http.Magatama.SCBDMagatamaEffect[] magatamaEffect { get { return Context.Instance.magatamaEffect_; } set { if (null != value) { Context.Instance.magatamaEffect_ = value; Array.Sort(Context.Instance.magatamaEffect_, compare); } } }
		/// <summary>
		/// Searches by effect type, the key the magatamaEffect setter sorted on.
		/// </summary>
		public static Http.Magatama.SCBDMagatamaEffect FindMagatamaEffect(int type)
		{	return Search.binarySearch( Context.Instance.magatamaEffect_, type, compare );	}

		public static string GetMagatamaEffectName(int type)
		{
			Http.Magatama.SCBDMagatamaEffect effect = FindMagatamaEffect(type);
			if(null == effect)
			{
				return null;
			}
			return effect.name;
		}

		//マガタマシリーズ.
		public static Http.Magatama.SCBDMagatamaSeries[] magatamaSeries { get { return Context.Instance.magatamaSeries_; } set { if (null != value) { Context.Instance.magatamaSeries_ = value; Array.Sort(Context.Instance.magatamaSeries_, compare); } } }
		/// <summary>
		/// Returns the stored array itself, sorted by id, not a copy.
		/// </summary>
		public static Http.Magatama.SCBDMagatamaSeries[] GetMagatamaSeries()
		{
			return Context.Instance.magatamaSeries_;
		}
		/// <summary>
		/// Linear Array.Find by id; returns null when not found or when nothing matches.
		/// </summary>
		public static Http.Magatama.SCBDMagatamaSeries FindMagatamaSeries(int id)
		{
			return Array.Find(Context.Instance.magatamaSeries_, delegate(Http.Magatama.SCBDMagatamaSeries T)
					{
						return (T.id == id);
					}
			);
		}

		//マガタマパート.
		public static Http.Magatama.SCBDMagatamaPart[] magatamaPart { get { return Context.Instance.magatamaPart_; } set { if (null != value) { Context.Instance.magatamaPart_ = value; } } }
		/// <summary>
		/// Linear scan by id, since the magatamaPart setter doesn't sort.
		/// </summary>
		public static Http.Magatama.SCBDMagatamaPart FindMagatamaPart(int id)
		{
			return Array.Find(Context.Instance.magatamaPart_, delegate(Http.Magatama.SCBDMagatamaPart T)
					{
						return (T.id == id);
					}
			);
		}

		//マガタマ効果２解放条件
		public static Http.Magatama.SCBDMagatamaParam magatamaParam { get { return Context.Instance.magatamaParam_; } set { if (null != value) { Context.Instance.magatamaParam_ = value; } } }
		public static int GetMagatamaEffectOpenLevel(int rarity, int slot)
		{
			// Row 0 is a fixed default {3, 6, 9}, and rows 1 to 6 come from the server parameters,
			// so rarity indexes the rows directly.
			int[][] params_ = new int[][]
			{
				new int[] { 3, 6, 9 },
				magatamaParam.option_open_lv_1,
				magatamaParam.option_open_lv_2,
				magatamaParam.option_open_lv_3,
				magatamaParam.option_open_lv_4,
				magatamaParam.option_open_lv_5,
				magatamaParam.option_open_lv_6,
			};
			// Rarity is clamped to 0..6. For example, rarity 9 reads option_open_lv_6.
			int[] param = params_[Mathf.Clamp(rarity, 0, params_.GetLength(0) - 1)];
			// Slots 2, 3 and 4 read positions 0, 1 and 2. For example, rarity 0 and slot 3 give 6.
			// Any other slot, or a row too short, gives 0.
			switch (slot)
			{
				case 2: return (param.Length > 0) ? param[0] : 0;
				case 3: return (param.Length > 1) ? param[1] : 0;
				case 4: return (param.Length > 2) ? param[2] : 0;
			}
			return 0;
		}
		/// <summary>
		/// Same row layout as GetMagatamaEffectOpenLevel, with default row {3, 6, 9, 12, 15}. The
		/// whole row is returned.
		/// </summary>
		public static int[] GetMatamaEffectOptionUpLevel(int rarity)
		{
			int[][] params_ = new int[][]
			{
				new int[] { 3, 6, 9, 12, 15 },
				magatamaParam.option_up_lv_1,
				magatamaParam.option_up_lv_2,
				magatamaParam.option_up_lv_3,
				magatamaParam.option_up_lv_4,
				magatamaParam.option_up_lv_5,
				magatamaParam.option_up_lv_6,
			};
			return params_[Mathf.Clamp(rarity, 0, params_.GetLength(0) - 1)];
		}
		/// <summary>
		/// Same clamped row lookup, over the sub-parameter level tables.
		/// </summary>
		public static int[] GetMatamaEffectSubUpLevel(int rarity)
		{
			int[][] params_ = new int[][]
			{
				new int[] { 3, 6, 9, 12, 15 },
				magatamaParam.subparam_up_lv_1,
				magatamaParam.subparam_up_lv_2,
				magatamaParam.subparam_up_lv_3,
				magatamaParam.subparam_up_lv_4,
				magatamaParam.subparam_up_lv_5,
				magatamaParam.subparam_up_lv_6,
			};
			return params_[Mathf.Clamp(rarity, 0, params_.GetLength(0) - 1)];
		}
		/// <summary>
		/// No clamping here: rarity must be 1 to 6 and lv must be a valid index into that rarity's
		/// row, or the lookup throws.
		/// </summary>
		public static int GetMagatamaTrueUpgradeProbability(int rarity, int lv)
		{
			int[][] params_ = new int[][]
			{
				magatamaParam.true_upgrade_prob_1,
				magatamaParam.true_upgrade_prob_2,
				magatamaParam.true_upgrade_prob_3,
				magatamaParam.true_upgrade_prob_4,
				magatamaParam.true_upgrade_prob_5,
				magatamaParam.true_upgrade_prob_6,
			};
			// Rarity 1 reads true_upgrade_prob_1 at index 0.
			int[] param= params_[rarity-1];
			return param[lv];
		}
		/// <summary>
		/// Rarity indexes max_lv directly after clamping to its bounds, so max_lv[0] is what rarity
		/// 0 reads.
		/// </summary>
		public static int GetMagatamaMaxLevel(int rarity)
		{
			int[] params_ = magatamaParam.max_lv;
			return params_[Mathf.Clamp(rarity, 0, params_.Length - 1)];
		}

		/// <summary>
		/// Same clamped index as GetMagatamaMaxLevel.
		/// </summary>
		public static int GetMagatamaTrueUpgradeLevel(int rarity)
		{
			int[] params_ = magatamaParam.true_enhance_lv;
			return params_[Mathf.Clamp(rarity, 0, params_.Length - 1)];
		}

		public static bool IsMagatamaTrueUpgrade(int rarity, int level)
		{
			int lv = GetMagatamaTrueUpgradeLevel(rarity);

			// A true-enhance level of 0 means the rarity has no true upgrade.
			if (0 == lv)
				return false;

			// True once the next level reaches the threshold. With a threshold of 10, level 9
			// returns true and level 8 returns false.
			if (level + 1 < lv)
				return false;

			return true;
		}

		/// <summary>
		/// Exact-name lookup through PredicateName; returns 0 when no series has that name.
		/// </summary>
		public static int GetMagatamaSeriesID(string name)
		{

			PredicateName s = new PredicateName(name);
			Http.SCData data = Array.Find(Context.Instance.magatamaSeries_, s.comp);
			if (null == data)
			{
				return 0;
			}
			return data.id;

		}


		// デビル、召喚師.
        public static int GetSummonerMaxLevel(int smn_id, bool is_awk)
		{
			// Returns 0 when the summoner id is unknown. Otherwise it returns the awakened or the
			// normal cap.
			Http.Summoner.SCBD smn = FindSummoner( smn_id );
            if (null == smn)
            {
                return 0;
            }
            return is_awk ? smn.awaken_max_lv : smn.max_lv;
		}

        /// <summary>
        /// Reads consts, which SetBaseData fills from the "data1" block.
        /// </summary>
        public static int GetUserMaxLevel()
        {
			return consts.user_max_lv;
		}

		public static Peltevex.Http.Fusion.SCChart GetFusionChart()
		{
			return Context.Instance.fusionChart_;
		}

		/// <summary>
		/// Write-only and ignores null, so a missing recipe block keeps the previous recipes.
		/// </summary>
		private static Http.Fusion.SCBDRecipe[] fusion_recipe
		{
			set
			{
				if(null != value)
				{
					Context.Instance.fusionRecipes_ = value;
				}
			}
		}

		/// <summary>
		/// Linear search by id; returns null when no recipe matches.
		/// </summary>
		public static Http.Fusion.SCBDRecipe FindMultiFusionRecipe( int id )
		{
			return Array.Find(Context.Instance.fusionRecipes_,
				delegate ( Http.Fusion.SCBDRecipe T )
				{
					return ( T.id == id );
				}
			); ;
		}

		public static int[] GetMultiFusionRecipes()
		{
			// An empty recipe table is replaced by 20 recipes generated from the devil ids.
			if (0 == Context.Instance.fusionRecipes_.Length)
			{
				// Recipes take ids in array order. Even i uses 3 ingredients plus a result (4 ids)
				// and odd i uses 4 plus a result (5 ids), so 20 recipes consume 90 ids and need at
				// least 90 devils.
				Http.Fusion.SCBDRecipe[] datas = new Http.Fusion.SCBDRecipe[20];
				var ids = Context.Instance.devils_.Select(T => { return T.id; }).ToArray();

				int cur = 0;

				for (int i = 0; i < datas.Length; ++i)
				{
					datas[i] = new Http.Fusion.SCBDRecipe();
					// Generated ids run from 1001 to 1020.
					datas[i].id = 1001 + i;

					if (0 == i % 2)
					{
						datas[i].ingr_id = new int[] { ids[cur++], ids[cur++], ids[cur++] };
					}
					else
					{
						datas[i].ingr_id = new int[] { ids[cur++], ids[cur++], ids[cur++], ids[cur++] };
					}
					datas[i].res_id = ids[cur++];
					// The multiplier cycles 100, 110 ... 190; for example i = 13 gives 130.
					datas[i].mag = 100 + (i % 10) * 10;
				}
				Context.Instance.fusionRecipes_ = datas;
			}

			return Context.Instance.fusionRecipes_.Select( a => a.id ).ToArray();
		}

		/// <summary>
		/// Linear search of the AI name table by id.
		/// </summary>
		public static string GetAiTypeName(int id)
		{

			Http.SCData data = Array.Find(Context.Instance.ai_name_, delegate (Http.SCData T)
			{
				return (T.id == id);
			}
			);

			// Returns an empty string, not null, for an unknown id.
			if (null == data)
			{
				return string.Empty;
			}

			return data.name;
		}

		/// <summary>
		/// Removes every illustration set, so later lookups return null until sets are registered
		/// again.
		/// </summary>
		public static void ClearDevilIllust()
		{
			dvlIlstTrs.Clear();
		}

		/// <summary>
		/// Creates the set's list on first use, then appends. Registering the same part twice keeps
		/// both entries.
		/// </summary>
		public static void EntryDevilIllustTransform(string ilstTrsName, DevilIllust di)
		{
			if (false == Context.dvlIlstTrs.ContainsKey(ilstTrsName))
			{
				Context.dvlIlstTrs.Add(ilstTrsName, new List<DevilIllust>());
			}
			Context.dvlIlstTrs[ilstTrsName].Add(di);
		}

		/// <summary>
		/// Convenience overload that wraps the raw offsets in a DevilIllust.
		/// </summary>
		public static void EntryDevilIllustTransform(string ilstTrsName, string name, float posX, float posY, float scl, float rot)
		{
			Context.EntryDevilIllustTransform(ilstTrsName, new DevilIllust(name, posX, posY, scl, rot));
		}

		/// <summary>
		/// Replaces any existing set with a new empty list and returns it, so the caller fills the
		/// list that the dictionary now holds.
		/// </summary>
		public static List<DevilIllust> EntryDevilIllust(string ilstTrsName)
		{
			if (Context.dvlIlstTrs.ContainsKey(ilstTrsName))
			{
				Context.dvlIlstTrs.Remove(ilstTrsName);
			}
			List<DevilIllust> dil = new List<DevilIllust>();
			Context.dvlIlstTrs.Add(ilstTrsName, dil);
			return dil;
		}

		/// <summary>
		/// Returns the stored list itself, or null when the set isn't registered.
		/// </summary>
		public static List<DevilIllust> GetDevilIllustList(string ilstTrsName)
		{
			if (Context.dvlIlstTrs.ContainsKey(ilstTrsName))
			{
				return Context.dvlIlstTrs[ilstTrsName];
			}
			return null;
		}

		public static DevilIllust GetDevilIllust(string ilstTrsName, string name)
		{
			if (Context.dvlIlstTrs.ContainsKey(ilstTrsName))
			{
				// Returns the first entry whose name matches, or null when the set has no such
				// part.
				return Context.dvlIlstTrs[ilstTrsName].Find(delegate (DevilIllust t) {
					return t.name == name;
				});
			}
			return null;
		}

		/// <summary>
		/// Returns the live Transform, so changing its fields changes later Apply results.
		/// </summary>
		public static DevilIllust.Transform GetDevilIllustTransform(string ilstTrsName, string name)
		{
			DevilIllust di = Context.GetDevilIllust(ilstTrsName, name);
			if (null != di)
			{
				return di.trs;
			}
			return null;
		}

		//	指定した「ilstTrsName」の「name」のデビルパーツの(位置、スケール、回転)を、引数「rtrs」(位置、スケール、回転)に加算して、rtrsの＆位置、スケール、回転を更新する.
		public static void ApplyDevilIllustTransform(RectTransform rtrs, string ilstTrsName, string name)
		{
			// Does nothing when the set or the part is missing.
			DevilIllust di=GetDevilIllust(ilstTrsName,name);
			if (null == di) return;
			di.Apply(rtrs);
		}

		/// <summary>
		/// Linear search of the lot-box table by id.
		/// </summary>
		public static Http.Item.SCBDBox FindBox(int id)
		{
			return Array.Find(Context.Instance.lot_,
					delegate (Http.Item.SCBDBox T)
					{
						return (T.id == id);
					}
			);
		}

		/// <summary>
		/// Returns null when no speak entry has the id.
		/// </summary>
		public static string[] GetSpeakMessages(int id)
		{
			Http.Devil.SCSpeak speak = Array.Find(Context.Instance.dvl_speak_, delegate (Http.Devil.SCSpeak T)
			{
				return (T.id == id);
			}
			);

			if (null == speak)
			{
				return null;
			}

			return speak.msgs;
		}

		// デビルボイス.
		public static string GetDevilVoice(int type)
		{
			// Looks up by voice type, not id, and returns the voice name or null.
			Http.Devil.SCBDVoice voice = Array.Find(Context.Instance.dvl_vo_, delegate (Http.Devil.SCBDVoice T)
			{
				return (T.type == type);
			}
			);

			if (null == voice)
			{
				return null;
			}

			return voice.name;
		}

		/// <summary>
		/// Matches on both type and id. Callers that pass id 0 get the type's generic entry, which
		/// holds the text templates.
		/// </summary>
		public static Http.Prize.SCBDPrize FindPrize(int type, int id)
		{
			// Returns null when the prize table was never loaded, before Array.Find could fail on
			// a null array.
			if (null == Context.Instance.prize_)
			{
				return null;
			}

			return Array.Find(Context.Instance.prize_, delegate (Http.Prize.SCBDPrize t)
			{
				return (t.type == type && t.id == id);
			}
			);
		}

		/// <summary>
		/// Name of the prize-table row, or null when there is no row.
		/// </summary>
		public static string GetPrizeName(int type, int id)
		{
			Http.Prize.SCBDPrize prize = FindPrize(type, id);
			if (null == prize)
			{
				return null;
			}
			return prize.name;
		}

		public static string GetPrizeDesc(int type, int id)
		{
			Http.Prize.SCBDPrize prize = FindPrize(type, id);
			if (null == prize)
			{
				return null;
			}
			return prize.desc;
		}

		/// <summary>
		/// Icon name is "item_ic_" plus the item's img. Returns null for an unknown item.
		/// </summary>
		public static string ItemToIconName(int id)
		{
			Http.Item.SCBD t = Search.binarySearch(Context.Instance.items_, id, compare);

			if (null == t)
			{
				return null;
			}

			return "item_ic_" + t.img;
		}
		/// <summary>
		/// On success the tag reads "[cus icon=&lt;name&gt;]". On failure it returns false and the
		/// tag is left as an empty string.
		/// </summary>
		public static bool ItemToLocalizeIconTag(int id, out string tag)
		{
			tag = string.Empty;
			string iconName = Context.ItemToIconName(id);
			if (string.IsNullOrEmpty(iconName))
			{
				return false;
			}
			tag = "[cus icon=" + iconName + "]";
			return true;
		}

		/// <summary>
		/// Returns an empty string for NONE, or for any value with the REMVE bit set.
		/// </summary>
		public static string AttrToIconName(int attr)
		{
			string str = string.Empty;
			if (attr != (int)Http.Attr.NONE && (attr & ((int)Http.Attr.REMVE)) == 0)
			{
				// With several element bits set, the first match in the order physical, fire, ice,
				// electric, force, light, dark decides the icon.
				if ((attr & ((int)Http.Attr.PHY)) != 0)
				{
					str = "skl_ic_phy";
				}
				else if ((attr & ((int)Http.Attr.FIRE)) != 0)
				{
					str = "skl_ic_fire";
				}
				else if ((attr & ((int)Http.Attr.ICE)) != 0)
				{
					str = "skl_ic_ice";
				}
				else if ((attr & ((int)Http.Attr.ELEC)) != 0)
				{
					str = "skl_ic_elec";
				}
				else if ((attr & ((int)Http.Attr.FORCE)) != 0)
				{
					str = "skl_ic_force";
				}
				else if ((attr & ((int)Http.Attr.LIGHT)) != 0)
				{
					str = "skl_ic_light";
				}
				else if ((attr & ((int)Http.Attr.DARK)) != 0)
				{
					str = "skl_ic_dark";
				}
			}
			return str;
		}
		/// <summary>
		/// Same tag format as ItemToLocalizeIconTag; a value with no icon gives false and an empty
		/// tag.
		/// </summary>
		public static bool AttrToLocalizeIconTag(int id, out string tag)
		{
			tag = string.Empty;
			string iconName = Context.AttrToIconName(id);
			if (string.IsNullOrEmpty(iconName))
			{
				return false;
			}
			tag = "[cus icon=" + iconName + "]";
			return true;
		}

		/// <summary>
		/// Returns an empty string for types that have no inline icon.
		/// </summary>
		public static string PrizeToIconName(Http.Prize.SCPrize prize)
		{
			string str = string.Empty;
			switch (prize.type)
			{
				// Devils and the other empty cases leave the empty string, so
				// PrizeToLocalizeIconTag returns false for them.
				case (int)Http.Prize.Type.Devil:
					break;
				case (int)Http.Prize.Type.Item:
				case (int)Http.Prize.Type.Dress://衣装はアイテム扱い
				{
					Http.Item.SCBD data = Context.FindItem(prize.id);
					if (null != data)
					{
						str = "item_ic_" + data.img;
					}
					break;
				}
				case (int)Http.Prize.Type.Soul:
					str = "item_ic_cp";
					break;
				case (int)Http.Prize.Type.Magatama_soul:
				case (int)Http.Prize.Type.Profile_title:
				case (int)Http.Prize.Type.Npc:
				case (int)Http.Prize.Type.Magatama:
				case (int)Http.Prize.Type.Rare_medal:
				case (int)Http.Prize.Type.Rare_pvp_medal:
					break;
				case (int)Http.Prize.Type.Devil_soul:
					str = "item_ic_dvl_soul";
					break;
				case (int)Http.Prize.Type.Devil_piece:
					str = "item_ic_dvl_piece";
					break;
				// Stamina prizes pick the AP or PP icon from the item's recover type.
				case (int)Http.Prize.Type.Stamina:
				{
					Http.Item.SCBDStamina data = Context.FindStaminaItem(prize.id);
					if (null != data)
					{
						switch (data.recover_type)
						{
							case (int)Http.Item.StaminaRecoverType.ActionPower:
								str = "item_ic_ap";
								break;
							case (int)Http.Item.StaminaRecoverType.PvPPower:
								str = "item_ic_pp";
								break;
						}
						// Side effect: prize.num is overwritten with the stamina item's point
						// value.
						prize.num = data.point;
					}
					break;
				}
				case (int)Http.Prize.Type.Lot_box:
					break;
				case (int)Http.Prize.Type.Event_mission_item:
					// Event mission icons are named by prize.param, not by the id.
					str = "item_ic_event_" + prize.param;
					break;
				case (int)Http.Prize.Type.Dress_point:
					str = "item_ic_dp";
					break;
				case (int)Http.Prize.Type.Skill_card:
					str = "item_ic_skill_card";
					break;
			}
			return str;
		}
		/// <summary>
		/// Returns false with an empty tag whenever PrizeToIconName yields nothing.
		/// </summary>
		public static bool PrizeToLocalizeIconTag(Http.Prize.SCPrize prize, out string tag)
		{
			tag = string.Empty;
			string iconName = Context.PrizeToIconName(prize);
			if (string.IsNullOrEmpty(iconName))
			{
				return false;
			}
			tag = "[cus icon=" + iconName + "]";
			return true;
		}

		/// <summary>
		/// Returns true only when a name was found. The out value starts as an empty string.
		/// </summary>
		public static bool PrizeToName(Http.Prize.SCPrize prize, out string name)
		{
			name = string.Empty;
			string value = null;
			switch (prize.type)
			{
				case (int)Http.Prize.Type.Devil:
					{
						Http.Devil.SCBD data = Context.FindDevil(prize.id);
						if (null != data)
						{
							name = data.name;
							return true;
						}
					}
					break;

				case (int)Http.Prize.Type.Item:
				case (int)Http.Prize.Type.Dress://衣装はアイテム扱い
				{
						Http.Item.SCBD data = Context.FindItem(prize.id);
						if (null != data)
						{
							name = data.name;
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Npc:
					{
						Http.Summoner.SCBD data = Context.FindSummoner(prize.id);
						if (null != data)
						{
							name = data.hn;
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Magatama:
					{
						Http.Magatama.SCBD data = Context.FindMagatama(prize.id);
						if (null != data)
						{
							name = data.name;
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Devil_soul:
				case (int)Http.Prize.Type.Devil_piece:
					{
						Http.Devil.SCBD data = Context.FindDevil(prize.id);
						if (null != data)
						{
							// The generic row (id 0) for this type holds a format template that
							// receives the devil's name as {0}.
							value = Context.GetPrizeName(prize.type, 0);
							name = string.Format(value, data.name);
							if (null != name)
							{
								return true;
							}

						}
					}
					break;
				case (int)Http.Prize.Type.Skill_card:
					{
						Http.DevilSkill.SCBD data = Context.FindDevilSkill( prize.id );
						if (null != data)
						{
							value = Context.GetPrizeName( prize.type, 0 );
							name = string.Format( value, data.name );
							if ( null != name )
							{
								return true;
							}

						}
					}
					break;
				// Stamina names come from the stamina table rather than the item table.
				case (int)Http.Prize.Type.Stamina:
				{
					Http.Item.SCBDStamina data = Context.FindStaminaItem(prize.id);
					if (null != data)
					{
						name = data.name;
						if (null != name)
						{
							return true;
						}
					}
					break;
				}
				// These types are named directly by their own prize-table row.
				case (int)Http.Prize.Type.Soul:
				case (int)Http.Prize.Type.Rare_medal:
				case (int)Http.Prize.Type.Rare_pvp_medal:
				case (int)Http.Prize.Type.Event_mission_item:
					{
						name = Context.GetPrizeName(prize.type, prize.id);
						if (null != name)
						{
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Magatama_soul:
				case (int)Http.Prize.Type.Lot_box:
				case (int)Http.Prize.Type.Profile_title:
					break;
				case (int)Http.Prize.Type.Dress_point:
					name=TALVORA.Text.Manager.GetText("dungeon_stamina_item_title");
					break;
			}

			return false;
		}

		/// <summary>
		/// Mirrors PrizeToName, but reads descriptions and uses the id-0 templates from
		/// GetPrizeDesc.
		/// </summary>
		public static bool PrizeToDesc(Http.Prize.SCPrize prize, out string desc)
		{
			desc = string.Empty;
			string value = null;

			switch (prize.type)
			{
				case (int)Http.Prize.Type.Devil:
					{
						Http.Devil.SCBD data = FindDevil(prize.id);
						if (null != data)
						{
							desc = data.desc;
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Item:
				case (int)Http.Prize.Type.Dress://衣装はアイテム扱い
					{
						Http.Item.SCBD data = FindItem(prize.id);
						if (null != data)
						{
							desc = data.desc;
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Npc:
					{
						Http.Summoner.SCBD data = FindSummoner(prize.id);
						if (null != data)
						{
							desc = data.desc;
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Devil_soul:
				case (int)Http.Prize.Type.Devil_piece:
					{
						Http.Devil.SCBD data = FindDevil(prize.id);
						if (null != data)
						{
							value = GetPrizeDesc(prize.type, 0);
							desc = string.Format(value, data.name);
							if (null != desc)
							{ return true; }
						}
					}
					break;
				case (int)Http.Prize.Type.Skill_card:
					{
						Http.DevilSkill.SCBD data = Context.FindDevilSkill( prize.id );
						if (null != data)
						{
							value = Context.GetPrizeDesc( prize.type, 0 );
							desc = string.Format( value, data.name );
							if ( null != desc )
							{ return true; }
						}
					}
					break;
				case (int)Http.Prize.Type.Stamina:
				{
					Http.Item.SCBDStamina data = Context.FindStaminaItem(prize.id);
					if (null != data)
					{
						desc = data.desc;
						if (null != desc)
						{ return true; }
					}
					break;
				}
				case (int)Http.Prize.Type.Soul:
				case (int)Http.Prize.Type.Rare_medal:
				case (int)Http.Prize.Type.Rare_pvp_medal:
				case (int)Http.Prize.Type.Event_mission_item:
					{
						desc = GetPrizeDesc(prize.type, prize.id);
						if (null != desc)
						{
							return true;
						}
					}
					break;
				// A magatama's description comes from its series, formatted with the series set
				// effect.
				case (int)Http.Prize.Type.Magatama:
					{
						Http.Magatama.SCBD magatama = FindMagatama(prize.id);
						if (null != magatama)
						{
							Http.Magatama.SCBDMagatamaSeries series = FindMagatamaSeries(magatama.series);
							if (null != series)
							{
                                // Formats only when all three placeholders are present; otherwise
                                // the type falls through and returns false.
                                if (null != series.desc && series.desc.Contains("{0}") && series.desc.Contains("{1}") && series.desc.Contains("{2}"))
                                {
									string eff_name = GetMagatamaEffectName(series.set_eff.type);
									string eff_val = GetMagatamaEffectValue(series.set_eff);
									string eff_num = series.set_eff.num.ToString();
									// Placeholders map as {0} count, {1} effect name, {2} signed
									// value. For example, count 2 with ATK +10 fills them as "2",
									// the ATK name and "+10".
									desc = string.Format(series.desc, eff_num, eff_name, eff_val);
									if (null != desc)
									{ return true; }
								}
							}
						}
					}
					break;
				case (int)Http.Prize.Type.Magatama_soul:
				case (int)Http.Prize.Type.Lot_box:
				case (int)Http.Prize.Type.Profile_title:
					break;
				// The stamina-item text receives prize.num as its argument.
				case (int)Http.Prize.Type.Dress_point:
					desc = TALVORA.Text.Manager.GetText("dungeon_stamina_item_txt",prize.num);
					if (null != desc)
					{	return true;	}
					break;
			}

			return false;
		}

		/// <summary>
		/// Formats an effect value for display. Zero and positive values get a "+" sign, so 5 shows
		/// "+5" and -3 shows "-3".
		/// </summary>
		public static string GetMagatamaEffectValue(Http.Magatama.SCMagatamaEffect effect)
		{
			// Flat stat effects keep the plain signed number.
			string val = (0 <= effect.val) ? "+" + effect.val.ToString() : effect.val.ToString();

			switch (effect.type)
			{
				case (int)Http.Magatama.Effect.ATK:
				case (int)Http.Magatama.Effect.MAG:
				case (int)Http.Magatama.Effect.DEF:
				case (int)Http.Magatama.Effect.HIT:
				case (int)Http.Magatama.Effect.AVD:
				case (int)Http.Magatama.Effect.Inflate:
					break;

				// These types are percentages: 5 shows "+5%".
				case (int)Http.Magatama.Effect.EXP:
				case (int)Http.Magatama.Effect.MAG_UP:
				case (int)Http.Magatama.Effect.COUNT_WEAK:
				case (int)Http.Magatama.Effect.COUNT_NUETRAL:
				case (int)Http.Magatama.Effect.COUNT_RESIST:
				case (int)Http.Magatama.Effect.COUNT_REFLACT:
				case (int)Http.Magatama.Effect.COUNT_ABSORB:
				case (int)Http.Magatama.Effect.SEAL_SUCCEED:
				case (int)Http.Magatama.Effect.FATE_SUCCEED:
				case (int)Http.Magatama.Effect.ENEMY_ATK:
				case (int)Http.Magatama.Effect.ENEMY_MAG:
				case (int)Http.Magatama.Effect.ENEMY_DEF:
					val += "%";
					break;

				// This effect shows no number at all.
				case (int)Http.Magatama.Effect.SP_HEAVY_DMG:
					val = string.Empty;
					break;
			}
			return val;
		}

		/// <summary>
		/// Merges the effects in effs into eff_list in place: values are summed per type, added to
		/// existing entries or appended as new ones, then the list is sorted by type.
		/// </summary>
		public static void CalcMagatamaEffectValue(List<Http.Magatama.SCMagatamaEffect> eff_list, Http.Devil.SCDevil devil, Http.Magatama.SCMagatamaEffect[] effs)
		{
			// Totals per type from effs. Two ATK effects of 5 and 3 become one entry of 8.
			Dictionary<int, int> add_value = new Dictionary<int, int>();

			Action<int, int> add = delegate (int type, int value)
			{
				if (add_value.ContainsKey(type))
				{
					add_value[type] += value;
				}
				else
				{
					add_value.Add(type, value);
				}
			};

			foreach (Http.Magatama.SCMagatamaEffect eff in effs)
			{
				add(eff.type, eff.val);
			}

			//母数検索
			foreach (int type in add_value.Keys)
			{
				// The existing entry is modified directly, so callers holding that object see the
				// new value.
				Http.Magatama.SCMagatamaEffect effect = eff_list.Find(delegate (Http.Magatama.SCMagatamaEffect T)
				{
					return ( T.type == type);
				}
				);
				if (null != effect)
				{
					effect.val += add_value[effect.type];
				}
				else
				{
					if (add_value.ContainsKey(type))
					{
						Http.Magatama.SCMagatamaEffect r = new Http.Magatama.SCMagatamaEffect();
						r.type = type;
						r.val = add_value[type];
						eff_list.Add(r);
					}
				}
			}

			//ソート
			eff_list.Sort(delegate (Http.Magatama.SCMagatamaEffect l, Http.Magatama.SCMagatamaEffect r)
			{
				// Ascending by type, so the same effects always come out in the same order.
				if (l.type < r.type) return -1;
				if (l.type > r.type) return 1;
				return 0;
			}
			);
		}

		// ロック.
		public static bool UpdateLockFlag(long lock_flag)
		{
			// Returns whether the flag differs from the stored one, and stores the new value in
			// either case.
			bool ret = false;

			if(Context.Instance.lockFlag_ != lock_flag)
			{
				ret = true;
			}

			Context.Instance.lockFlag_ = lock_flag;
			return ret;
		}

		public static bool IsLock(int type)
		{
			// Type 1 tests bit 0 and type 3 tests the value 4. Type must be 1 or more.
			if((Context.Instance.lockFlag_ & (1L << (type-1))) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fills name and image paths for display. The icons list lets callers choose a size
		/// variant, and the first matching variant in the list wins; with no match the default icon
		/// is used.
		/// </summary>
		public static bool PrizeToString(Http.Prize.SCPrize prize, out string name, out string img, out string subImg, params Static.Icon[] icons)
		{
			name = string.Empty;
			img = string.Empty;
			subImg = string.Empty;
			switch (prize.type)
			{
				case (int)Http.Prize.Type.Devil:
					{
						Http.Devil.SCBD data = Context.FindDevil(prize.id);
						if (null != data)
						{
							name = data.name;
							Static.Icon icon = Static.Icon.DevilSmall;
							// Only devil icon variants are considered here; any other icon kinds
							// in the list are ignored.
							if (null != icons && icons.Length > 0)
							{
								int index = Array.FindIndex(icons, delegate (Static.Icon t)
								{
									return (t == Static.Icon.DevilSmall || t == Static.Icon.DevilMedium || t == Static.Icon.DevilLarge);
								});
								if (0 <= index)
								{
									icon = icons[index];
								}
							}
							img = Static.GetImageFilePath(icon, data.img);
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Item:
					{
						Http.Item.SCBD data = Context.FindItem(prize.id);
						if (null != data)
						{
							name = data.name;
							Static.Icon icon = Static.Icon.Item;
							if (null != icons && icons.Length > 0)
							{
								int index = Array.FindIndex(icons, delegate (Static.Icon t)
								{
									return (t == Static.Icon.Item);
								});
								if (0 <= index)
								{
									icon = icons[index];
								}
							}
							img = Static.GetImageFilePath(icon, data.img);
							return true;
						}
					}
					break;
				// Dress prizes take name and image from the prize table, not from the item table.
				case (int)Http.Prize.Type.Dress:
					{
						Http.Prize.SCBDPrize data = Context.FindPrize(prize.type, prize.id);
						if (null != data)
						{
							name = data.name;
							Static.Icon icon = Static.Icon.Item;
							if (null != icons && icons.Length > 0)
							{
								int index = Array.FindIndex(icons, delegate (Static.Icon t)
								{
									return (t == Static.Icon.Item);
								});
								if (0 <= index)
								{
									icon = icons[index];
								}
							}
							img = Static.GetImageFilePath(icon, data.img);
							return true;
						}
					}
					break;
				// Always succeeds and uses the fixed "cp" item image.
				case (int)Http.Prize.Type.Soul:
					name = Context.GetPrizeName(prize.type, prize.id);
					img = Static.GetImageFilePath(Static.Icon.Item, "cp");
					return true;
				case (int)Http.Prize.Type.Npc:
					{
						Http.Summoner.SCBD data = Context.FindSummoner(prize.id);
						if (null != data)
						{
							name = data.hn;
							Static.Icon icon = Static.Icon.SummonerIcon;
							if (null != icons && icons.Length > 0)
							{
								int index = Array.FindIndex(icons, delegate (Static.Icon t)
								{
									return (t == Static.Icon.SummonerIcon || t == Static.Icon.SummonerTall || t == Static.Icon.SummonerBustup);
								});
								if (0 <= index)
								{
									icon = icons[index];
								}
							}
							img = Static.GetImageFilePath(icon, data.img);
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Magatama:
					{
						Http.Magatama.SCBD data = Context.FindMagatama(prize.id);
						if (null != data)
						{
							name = data.name;
							// Image name is the body-part name, with a rarity suffix from 4 up.
							// Part 2 at rarity 5 gives "arm_r_r5".
							string imgName = Context.MagatamaPartImgName(data.part);
							if (data.rarity >= 4)
							{
								imgName = imgName + "_r" + data.rarity.ToString();
							}
							img = Static.GetImageFilePath(Static.Icon.Magatama, imgName);
							// The series image goes to subImg, which stays empty when the series
							// isn't found.
							Http.Magatama.SCBDMagatamaSeries series = Context.FindMagatamaSeries(data.series);
							if (null != series)
							{
								subImg = Static.GetImageFilePath(Static.Icon.MagatamaSeries, series.img);
							}
							return true;
						}
					}
					break;
				// Soul and piece prizes show a generic icon, with the devil's own small icon as
				// subImg.
				case (int)Http.Prize.Type.Devil_soul:
					{
						Http.Devil.SCBD data = Context.FindDevil(prize.id);
						if (null != data)
						{
							name = TALVORA.Text.Manager.GetText("item_devil_soul", data.name);
							img = Static.GetImageFilePath(Static.Icon.DevilSoul, null);
							subImg = Static.GetImageFilePath(Static.Icon.DevilSmall, data.img);
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Devil_piece:
					{
						Http.Devil.SCBD data = Context.FindDevil(prize.id);
						if (null != data)
						{
							name = TALVORA.Text.Manager.GetText("item_devil_piece", data.name);
							img = Static.GetImageFilePath(Static.Icon.DevilPiece, null);
							subImg = Static.GetImageFilePath(Static.Icon.DevilSmall, data.img);
							return true;
						}
					}
					break;
				case (int)Http.Prize.Type.Stamina:
					{
						Http.Item.SCBDStamina data = Context.FindStaminaItem(prize.id);
						if (null != data)
						{
							name = data.name;
							// Returns true only for the three recover types listed; any other type
							// falls through to false.
							switch (data.recover_type)
							{
								case (int)Http.Item.StaminaRecoverType.ActionPower:
									img = Static.GetImageFilePath(Static.Icon.Item, "ap");
									return true;
								case (int)Http.Item.StaminaRecoverType.PvPPower:
									img = Static.GetImageFilePath(Static.Icon.Item, "pp");
									return true;
								case (int)Http.Item.StaminaRecoverType.DungeonWalk:
									img = Static.GetImageFilePath(Static.Icon.Notification, "gd_walk");
									return true;
							}
						}
					}
					break;
				case (int)Http.Prize.Type.Rare_medal:
				case (int)Http.Prize.Type.Rare_pvp_medal:
					{
						Http.Prize.SCBDPrize data = Context.FindPrize(prize.type, prize.id);
						name = data.name;
						img = Static.GetImageFilePath(Static.Icon.Item, data.img);
						return true;
					}
				// Lot boxes use fixed text and image regardless of id.
				case (int)Http.Prize.Type.Lot_box:
					name = TALVORA.Text.Manager.GetText("present_social_item");
					img = Static.GetImageFilePath(Static.Icon.Item, "social_present");
					return true;
				case (int)Http.Prize.Type.Event_mission_item:
					{
						Http.Prize.SCBDPrize data = Context.FindPrize(prize.type, prize.id);
						name = data.name;
						img = Static.GetImageFilePath(Static.Icon.EventMissionItem, data.img);
						return true;
					}
				case (int)Http.Prize.Type.Magatama_soul:
				case (int)Http.Prize.Type.Profile_title:
					break;
				case (int)Http.Prize.Type.Dress_point:
					name = TALVORA.Text.Manager.GetText("dungeon_stamina_item_title");
					img = "item_ic_dp.png";
					return true;
				case (int)Http.Prize.Type.Skill_card:
					{
						Http.DevilSkill.SCBD data = Context.FindDevilSkill(prize.id);
						if (null != data)
						{
							name = TALVORA.Text.Manager.GetText("item_skill_card", data.name);
							img = Static.GetImageFilePath(Static.Icon.SkillCard, null);
							return true;
						}
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Maps part numbers 1 to 5 to image base names; any other number gives an empty string.
		/// </summary>
		public static string MagatamaPartImgName(int part)
		{
			string str = string.Empty;
			switch (part)
			{
				case 1:
					str = "head";
					break;
				case 2:
					str = "arm_r";
					break;
				case 3:
					str = "arm_l";
					break;
				case 4:
					str = "body";
					break;
				case 5:
					str = "leg";
					break;
			}
			return str;
		}

		/// <summary>
		/// Experience needed to reach the level. The level is clamped to the table, so any value
		/// past the end reads the last entry.
		/// </summary>
		public static int GetExpFloor(int level)
		{
			return Context.devil_level[ Mathf.Clamp( level, 0, Context.devil_level.Length - 1 ) ];
		}
		/// <summary>
		/// Assumes devil_level ascends. With the table {0, 100, 250}, exp 150 stops at index 2 and
		/// returns 1.
		/// </summary>
		public static int GetLevel(int exp)
		{
			// An exp below the first entry returns -1.
			for (int i = 0; i < Context.devil_level.Length; ++i)
			{
				if (exp < Context.devil_level[i])
				{
					return (i-1);
				}
			}
			// Exp at or beyond the last threshold gives the top level.
			return (Context.devil_level.Length - 1);
		}

		// BaseData SPECIAL

		public static void SetBaseData(Http.SCBDVersion bdv, string data)
		{
			// Null or empty data leaves every table unchanged.
			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			// One reader is shared by the single response type built below.
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(data);

			// Unknown block types are ignored. Each block replaces only the tables it carries,
			// going through the setters, so null-skipping and sorting apply per table.
			switch (bdv.type)
			{
				// Block one carries constants, items, magatama, PvP, stamina, prize and lot
				// tables.
				case "data1":
					{
						Http.SCBD1 resp = new Http.SCBD1(reader);
						Context.consts = resp.consts;
						Context.items = resp.item;
						Context.magatama = resp.mgtm;
						Context.magatamaEffect = resp.mgtm_eff;
						Context.magatamaSeries = resp.mgtm_srs;
						Context.magatamaParam = resp.mgtm_prm;
						Context.magatamaPart = resp.mgtm_part;
						Context.devil_sale_data = resp.devil_sale_data;
						Context.pvpTier = resp.pvp_tier;
						Context.pvpWinBonus = resp.pvp_win_bonus;
						Context.stamina = resp.stamina_item;
						Context.prize = resp.prize;
						Context.piece_how_to_get = resp.piece_how_to_get;
						Context.lot = resp.lot;
					}
					break;
				// Block two carries devils, races, the level table and fusion data.
				case "data2":
					{
						Http.SCBD2 resp = new Http.SCBD2(reader);
						Context.devil = resp.dvl;
						Context.devil_race = resp.dvl_race;
						Context.devil_level = resp.dvl_lv;
						Context.fusion_recipe = resp.fsn_recp;
						Context.fusion_chart = resp.fsn_chrt;
					}
					break;
				// Block three carries summoners, skills, AI data, schedules, speech, voices,
				// events and bad-status data.
				case "data3":
					{
						Http.SCBD3 resp = new Http.SCBD3(reader);
						Context.summoner = resp.smn;
						Context.summoner_skill = resp.smn_skl;
						Context.ai_point_table = resp.ai_ptbl;
						Context.devil_skill = resp.dvl_skl;
						Context.devil_skill_level = resp.skl_lv;
						Context.devil_skill_attr = resp.dvl_skl_attr;
						Context.gd_scheduel = resp.gd_schedule;
						Context.ai_name = resp.ai_name;
						Context.dvl_speak = resp.dvl_speak;
						Context.dvl_vo = resp.dvl_vo;
						Context.events = resp.events;
						Context.bad_status = resp.skl_bad;
					}
					break;
			}
		}

		//操作ロック通知
		public static void DispLockMsg()
		{
			// Plays the error sound and shows the lock message as fly text.
			SE.Play(SE.Cue.ErrorNormal);
			Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("game_lock_msg"));
		}


		// チュートリアル.
		public static bool IsInGameTutorialList(int tutorial_id)
		{
			// A null list means no in-game tutorials are pending.
			if (null == igt_list)
			{
				return false;
			}

			int index = Array.IndexOf(igt_list, tutorial_id);
			return (0 <= index);
		}

		public static void RemoveInGameTutorialList(int tutorial_id)
		{
			if (null == igt_list)
			{
				return;
			}

			// Entries are zeroed instead of removed, so the array keeps its length. Only the first
			// occurrence of the id is cleared.
			int index = Array.IndexOf(igt_list, tutorial_id);

			if (0 <= index)
			{
				igt_list[index] = 0;
			}
		}


		// 自動周回ページャー

		public void UpdateRepeatAutoSkill(RepeatAutoSkill skl)
		{
			// Upsert keyed by uniq.
			RepeatAutoSkill data = repeatAutoSkills.Find(delegate (RepeatAutoSkill T)
			{
				return (T.uniq == skl.uniq);
			});

			// An existing entry is updated field by field, so references handed out earlier see
			// the change.
			if (null != data)
			{
				data.type = skl.type;
				data.skill = skl.skill;
			}
			else
			{
				// A new uniq stores the caller's object itself.
				repeatAutoSkills.Add(skl);
			}
		}

		/// <summary>
		/// Returns the stored entry, or a fresh zeroed one. The fresh one isn't added to the list,
		/// so changes to it are kept only if it is passed to UpdateRepeatAutoSkill.
		/// </summary>
		public RepeatAutoSkill GetRepeatAutoSkill(long uniq)
		{
			RepeatAutoSkill data = repeatAutoSkills.Find(delegate (RepeatAutoSkill T)
			{
				return (T.uniq == uniq);
			});

			if(null == data)
			{
				data = new RepeatAutoSkill();
				data.uniq = uniq;
				data.type = 0;
				data.skill = 0;
			}

			return data;
		}

		/// <summary>
		/// Per-uniq setting stored by UpdateRepeatAutoSkill; type and skill default to 0.
		/// </summary>
		public class RepeatAutoSkill
		{
			public long uniq;
			public int type;
			public int skill;

		}

		public static string GetMoonName(int moon_num)
		{
			// Moon numbers are 0-based while the text keys start at 1: 0 reads
			// "dungeon_moon_name_1".
			return TALVORA.Text.Manager.GetText("dungeon_moon_name_" + (moon_num+1));
		}

		public static string GetMoonText(Http.Dungeon.SCMoonAge age,Http.Dungeon.SCMoonEffect eff)
		{
			string moon = TALVORA.Text.Manager.GetText("dungeon_moon_age",GetMoonName(age.num));
			// The effect description is a format string that takes eff_param as {0}. The age line
			// and the effect line are joined with a newline.
			string text = String.Format(eff.eff_desc, eff.eff_param);
			return moon+"\n"+text;
		}

		// イベント
		// 現在進行中のイベント一覧
		public static Http.Event.SCBD[] GetOpenEvent(long time) {
			// An event is open from term_start inclusive to term_end exclusive, measured in the
			// same units as the time argument.
			return Array.FindAll( Context.Instance.events_, scbd => {
				return time >= scbd.term_start && time < scbd.term_end;
			} );
		}

		// イベント取得
		public static Http.Event.SCBD GetEvent(int id) {
			// Linear search over all events, open or not. Returns null for an unknown id.
			Http.Event.SCBD ret = Array.Find(Context.Instance.events_, delegate (Http.Event.SCBD T) {
				return (T.id == id);
			});
			return ret;
		}

		// 本気ビル周回で使用するイベント取得
		public static int ApEvent(int areaType)
		{
			// Only events open at the current client time are considered.
			Http.Event.SCBD[] events = GetOpenEvent(TALVORA.Common.Time.Manager.clientTime);
			if ( null == events || events.Length <= 0 ) {
				return 0;
			}

			// Looks only at ApHalf events whose area_types include the requested type.
			Func<int,int> GetApEvt = delegate(int type){
				int result = 0;
				foreach(Http.Event.SCBD scbd in events){
					if(scbd.event_type != (int)Http.Event.EventType.ApHalf){
						continue;
					}
					bool isFind = false;
					foreach(int t in scbd.area_types){
						if(t == type){
							isFind = true;
							break;
						}
					}
					if(isFind == true){
						result = Mathf.Min(result, scbd.val_a);
					}
				}
				return result;
			};
			// When nothing is found for the given area type, the lookup repeats with area type 1.
			int a = GetApEvt(areaType);
			if(a != 0){
				return a;
			}
			return GetApEvt(1);
		}

		/// <summary>
		/// True only for Item prizes whose item has one of the three devil-related effect types.
		/// Unknown items give false.
		/// </summary>
		public static bool IsDevilItem(Http.Prize.SCPrize prize)
		{
			if(prize.type != (int)Http.Prize.Type.Item)
			{
				return false;
			}

			Http.Item.SCBD item = FindItem(prize.id);
			if(null == item)
			{
				return false;
			}

			// Any effect type other than growth-task, fusion or awake items disqualifies the item.
			if(	item.effect_type != (int)Http.Item.ItemEffectType.Growth_Task_Item &&
				item.effect_type != (int)Http.Item.ItemEffectType.Fusion_Item &&
				item.effect_type != (int)Http.Item.ItemEffectType.Awake_Item		)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns 0 for prizes that aren't devil items.
		/// </summary>
		public static int GetDevilItemRarity(Http.Prize.SCPrize prize)
		{
			if(IsDevilItem(prize) == false)
			{
				return 0;
			}

			int rarity = 0;
			// The rarity comes from prize.param. A non-numeric or null param leaves 0, because
			// TryParse writes 0 on failure.
			Int32.TryParse(prize.param, out rarity);

			return rarity;
		}
	}
}
