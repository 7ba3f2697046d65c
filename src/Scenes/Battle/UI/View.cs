/*
 * Battle-screen UI hub: a MonoBehaviour split over partial files that builds its sub-views under
 * serialized root transforms in Initialize and then forwards battle state to them through small
 * wrapper methods. Initialize must run first, since most wrappers dereference views it creates,
 * and the PVP, gate, secret, switching and social views are created only when the matching mode is
 * on. Coroutines such as EnterSystemUI, StaySystemUI, the wipe and summoner-cut sequences and the
 * fade routines are stepped by the caller, and several drive other enumerators by hand with
 * MoveNext. Shared flags (showedPlayer, isShowedStatus_, mIsAutoLock, frontTouchCounter_) make
 * repeated show and hide calls no-ops and gate the auto and speed button animations. OnDestroy
 * removes this object's event listeners and clears the "battle" UI group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Peltevex.Sys.Sound;
using TALVORA.Ab;
using Peltevex.Http.Const;
using Peltevex.Utility;
using Peltevex.Http;
using Peltevex.Http.SummonerSkill;
using Peltevex.Http.Summoner;
using Peltevex.Scenes.Gacha;
using Peltevex.Game.Battle;
using Peltevex.Http.Battle;
using Peltevex.Scenes.Battle.Talk;
using static Peltevex.Common.Static;
using System.Linq;

namespace Peltevex.Scenes.Battle.UI
{
	// UI用ラベルとかそういうのをカプセル化したり、スリムにするためのもの
	public partial class View : MonoBehaviour
	{
		/// <summary>
		/// Passed as the item gap to SummonerSkillCast.initialize together with 0.25f;
		/// BattleInfoGap plays the same role for battleInfo_ together with 0.2f.
		/// </summary>
		public const float SummonerSkillGap = 51.0f;
		public const float BattleInfoGap = 28.0f;
		/// <summary>
		/// Seconds used by FadeOut, the parameterless FadeIn and the wait after the wipe in
		/// StartWipeAndWave; at 0.5, a frame 0.25 s into FadeOut draws black at alpha 0.5.
		/// </summary>
		public const float FadeTime = 0.5f;
		const float BattleStartActionDispTime = 2f;


		/// <summary>
		/// Public rather than serialized-private like its neighbours, and it must be assigned
		/// before Initialize, which calls initialize on it; addBattleInfo, AddBattleInfo and
		/// clearBattleInfo all write through it.
		/// </summary>
		public BattleInfo battleInfo_ = null;  // バトルの名称情報へのテキスト
		/// <summary>
		/// Index last passed to UpdateTargetView, or -1 while the target marker is hidden;
		/// comparing against it decides whether the marker replays OnActive and is re-bound.
		/// </summary>
		private int bkTargetIndex_ = -1;
		[SerializeField]
		private StatusView viewStatus = default;  // 状態表示
		[SerializeField]
		private Transform trsActionRoot = default;
		[SerializeField]
		private Transform trsTurnTelopRoot = default;
		[SerializeField]
		private Transform trsAnalyzeRoot_ = default;
		[SerializeField]
		private Transform trsMPPopRoot_ = default;
		[SerializeField]
		private Transform trsPressturnRoot_ = default;
		[SerializeField]
		private Transform trsCommandRoot_ = default;
		[SerializeField]
		private Transform trsSummonerRoot_ = default;
		[SerializeField]
		private Transform trsAutoRoot_ = default;
		[SerializeField]
		private Transform trsSpeedRoot_ = default;
		[SerializeField]
		private Transform trsMenuRoot_ = default;
		[SerializeField]
		private Transform trsAutoSituationRoot_ = default;
		[SerializeField]
		private Transform trsSituationRoot_ = default;
		[SerializeField]
		private Transform trsBonusTelopRoot_ = default;
		[SerializeField]
		private Transform trsUserTurnRoot_ = default;
		[SerializeField]
		private Transform trsSmnSuppoertRoot_ = default;
		[SerializeField]
		private Transform trsSecretRoot_ = default;
		[SerializeField]
		private Transform trsTopRoot_ = default;
		[SerializeField]
		private Transform trsWaveMoveRoot_ = default;
		[SerializeField]
		private Transform trsAssistRoot_ = default;
		[SerializeField]
		private Transform trsSmnSkillCastRoot_ = default;
    [SerializeField]
    private Transform trsGkTotalDamageRoot_ = default;
    [SerializeField]
    private Transform trsGkRemTurnRoot_ = default;
    [SerializeField]
    private Transform trsSecretIncRoot_ = default;
    [SerializeField]
    private Transform trsWaveInfoRoot_ = default;
		[SerializeField]
		private Transform trsPvpUntilActiveRoot_ = default;
    [SerializeField]
    private Transform trsPvpRemTurnRoot_ = default;
		[SerializeField]
		private Transform trsPvpUntilActiveAutoRoot_ = default;
    [SerializeField]
    private Transform trsPvpRemTurnAutoRoot_ = default;

    [SerializeField]
    private UnityEngine.UI.CanvasScaler cvsScaler_ = default;
    [SerializeField]
    private Common.UI.SetCanvasBounds cvsBounds_ = default;
    [SerializeField]
    private GameObject tutorial_auto_target;
		[SerializeField]
		private GameObject tutorial_speed_target;
		/// <summary>
		/// Full-screen overlay; the fade coroutines animate its alpha, and the ScreenColor setter
		/// keeps its GameObject active only while the colour is not Color.clear.
		/// </summary>
		[SerializeField]
		private Image fade_;                          // フェードアウト用
		[SerializeField]
		private EventTrigger backTouchHandler_ = default;
		/// <summary>
		/// Shown only while frontTouchCounter_ is above zero, as driven by the
		/// EventFrontTouchHandler listener registered in Initialize.
		/// </summary>
		[SerializeField]
		private EventTrigger frontTouchHandler_ = default;
		[SerializeField]
		private BattleSimpleInfo battleSimpleInfo_ = default;
		[SerializeField]
		private BuffView mPlayerBuffView = default;
		[SerializeField]
		private BuffView mEnemyBuffView = default;
		[SerializeField]
		private Transform mBattleStartRoot = default;
		[SerializeField]
		private GameObject mBlurObj = default;
		[SerializeField]
		private WaveWipeControl mWaveWipe = default;
		[SerializeField]
		private Transform mTalkIconRoot = default;
		[SerializeField]
		private Transform enemyHPRoot_ = default;
		[SerializeField]
		private Transform damageRoot_ = default;
		[SerializeField]
		private Transform trsEffTarget_ = default;
		/// <summary>
		/// Per-enemy effect anchors indexed by ModelDevil.Index and by target index;
		/// RefreshTargetEffectRoots places them, TargetEffectSwap exchanges two positions, and the
		/// EventEnemyTargetObj listener hands out this same array reference.
		/// </summary>
		[SerializeField]
		private GameObject[] gobEffTargets_ = default;
		/// <summary>
		/// Toggled all together by SetEnemyTouchPanelActive, so each element must be non-null.
		/// </summary>
		[SerializeField]
		private GameObject[] gobEnemyTouchPanels_ = default;
		[SerializeField]
		private WaveFadeView waveFadeView_ = default;

		private BonusTelopView bonusTelop_ = null;
		private Peltevex.Scenes.Battle.UI.Situation.View battleSituation_ = null;
		private PressturnEffectView pressturnEffect_ = null;

		private SummonerSupportView summonerSupportView_ = null;

		/// <summary>
		/// Rare and boss views are created anew on each WaveMovePlay call, replacing the stored
		/// reference; the social one is created once in Initialize for social battles and only
		/// replayed.
		/// </summary>
		private WaveMoveView waveMoveRareView_ = null;
		private WaveMoveView waveMoveBossView_ = null;
		private WaveMoveView waveMoveSocialView_ = null;

		/// <summary>
		/// Created on the first ShowSecretCounter call with the initial count; later calls only
		/// update the number.
		/// </summary>
		private SecretEnemyCountView mSecretEnemyCountView = null;
		
		/// <summary>
		/// Created on the first PlayAction call and reused afterwards; ClearPlayAction does nothing
		/// until then.
		/// </summary>
		private ActionView actionView_ = null;

		private Peltevex.Scenes.Battle.Talk.UI.View viewTalk = null;

		/// <summary>
		/// Most recent start view from StartSummonerCut or StartSummonerCutShort; DestroyStartView
		/// skips and destroys it and resets this to null, and IsEnableStartSkip reports false while
		/// it is null.
		/// </summary>
		private BattleStartView mBattleStartView;

		private TargetView targetView_ = null;

		public static readonly Vector3 Infinity = new Vector3(0, 100000, 0);

		/// <summary>
		/// Set only through LockAutoAndSpeedButton; when true the entry and stay routines play the
		/// lock animation on the auto and speed buttons and always bring in the menu button and
		/// summoner, whatever the saved auto type.
		/// </summary>
		bool mIsAutoLock = false;
		/// <summary>
		/// Tracks whether the summoner panel is shown, so ShowPlayer, HidePlayer and HideAll act
		/// only on a real transition.
		/// </summary>
		bool showedPlayer = false;
		/// <summary>
		/// True once the status gauges' appear animation has run, through AppearPlayer or the start
		/// view's onAppearStatus; HideAll clears it so the next AppearPlayer plays the animation
		/// again.
		/// </summary>
		bool isShowedStatus_ = false;
		/// <summary>
		/// Telop flag for the coop and gate path, set by BeginCoopTurn and the GK telop callback
		/// and cleared when the coop user animation begins; IsPlayTurnTelop ORs it with the regular
		/// telop's own flag.
		/// </summary>
		bool isPlayTurnTelop = false;
		/// <summary>
		/// Nesting count of front-touch activations. Example: two activate events then one
		/// deactivate leave 1, so the handler stays visible; an event with isClear forces it back
		/// to 0.
		/// </summary>
		int frontTouchCounter_ = 0;

		/// <summary>
		/// A null action removes every listener from the button instead of adding one, so passing
		/// null is how handlers are detached.
		/// </summary>
		private static void setOnClickListener(Button button, UnityEngine.Events.UnityAction action)
		{
			if(null != action)
			{
				button.onClick.AddListener(action);
			}
			else
			{
				button.onClick.RemoveAllListeners();
			}
		}

		/// <summary>
		/// Only records the flag; it takes effect the next time EnterPressTurn, EnterMenuButton,
		/// EnterAutoButton or StaySystemUI runs.
		/// </summary>
		public void LockAutoAndSpeedButton(bool val) {
			mIsAutoLock = val;
		}

		/// <summary>
		/// デビルのボタンを押し続けている間の処理
		/// </summary>
		public Action<ModelDevil> onPressedDevil
		{
			// Write-only: the handler is stored on the status view, which decides when to invoke
			// it; onClickedDevil below works the same way.
			set { viewStatus.onPressed = value; }
		}

		/// <summary>
		/// デビルのボタンを押した時の処理
		/// </summary>
		public Action<ModelDevil> onClickedDevil
		{
			set { viewStatus.onClicked = value; }
		}

		/// <summary>
		/// ステータスビュー取得
		/// </summary>
		public StatusView ViewStatus
		{
			get { return viewStatus; }
		}

		public Color ScreenColor
		{
			get { return fade_.color; }
			set
			{
				fade_.color = value;
				// Any colour other than Color.clear keeps the overlay active, so a fade that ends
				// on clear also hides the object; the activeSelf check skips SetActive when
				// nothing changes.
				bool a = (value != Color.clear);
				if (a != fade_.gameObject.activeSelf)
				{
					fade_.gameObject.SetActive(a);
				}
			}
		}

		/// <summary>
		/// バトルシチュアウインドウオープンフラグ
		/// </summary>
		public bool IsShowBattleSituationWindow
		{
			// Reports false before Initialize has created the situation view.
			get { return battleSituation_ != null && battleSituation_.IsActive(); }
		}

		/// <summary>
		/// UI表示状態取得
		/// </summary>
		public bool IsShowUI { get; private set; }

		/// <summary>
		/// 秘境タイトル表示中フラグ
		/// </summary>
		public bool IsShowSecretTitle { get; private set; }

		public EventTrigger BackTouchHandler { get { return backTouchHandler_; } }
		public EventTrigger FrontTouchHandler { get { return frontTouchHandler_; } }

		public WaveWipeControl WaveWipe { get { return mWaveWipe; } }

		public Common.UI.SetCanvasBounds CvsBounds { get { return cvsBounds_; } }

		public UnityEngine.UI.CanvasScaler CvsScaler { get { return cvsScaler_; } }

		public SummonerSkillCast SummonerSkillCast { get; private set; }

		public MPPopView MPPopup { get; private set; }

		public CommandView Command { get; private set; }

		public PressturnView Pressturn { get; private set; }

		public Transform DamageUIRoot { get { return damageRoot_; } }

		public SummonerView Summoner { get; private set; }

		public Transform TrsEffTarget { get { return trsEffTarget_; } }

		public TurnTelopView TurnTelop { get; private set; }

    public BtnAutoView BtnAuto { get; private set; }

    public MenuView Menu { get; private set; }

    public BtnSituation BtnSituation { get; private set; }

    public BattleSpeedView BtnSpeed { get; private set; }

    public GkCoopTurnView GKUserTurn { get; private set; }

    public Peltevex.Scenes.Battle.UI.Analyze.View Analyze { get; private set; }

		public Peltevex.Scenes.Battle.UI.Situation.View SituationView { get { return battleSituation_; } }

		public GameObject[] EffTargets { get { return gobEffTargets_; } }

		public BuffView PlayerBuff { get { return mPlayerBuffView; } }

    public BuffView EnemyBuff { get { return mEnemyBuffView; } }

    public Peltevex.Scenes.Battle.UI.GK.TurnTelopView GKTurnTelop { get; private set; }

    public Peltevex.Scenes.Battle.UI.GK.TotalDamageView GkTotalDmg { get; private set; }

    public Peltevex.Scenes.Battle.UI.GK.RemainingTurnView GKRemTurn { get; private set; }

		public VictoryView Victory { get; private set; }

		public SummonerChangeView SmnChange { get; private set; }

		public SecretIncView SecretInc { get; private set; }

		public PressturnEffectView PressturnEffect { get { return pressturnEffect_; } }

    public WaveInfoView WaveInfo { get; private set; }

    public Peltevex.Scenes.Battle.UI.PVP.UntilActiveView PvpUntilActive { get; private set; }

    public Peltevex.Scenes.Battle.UI.PVP.RemTurnView PvpRemTurn { get; private set; }

    public void Initialize(Model model) {
			GameManager manager = BattleCommon.Singleton<GameManager>.Instance;

			// The screen starts fully black, so a later fade such as InitFade(false, …) or FadeIn
			// is needed to reveal the scene.
			ScreenColor = Color.black;

			// 常駐オブジェクトを作成
			BtnSituation = Base<BtnSituation>.Create(trsAutoSituationRoot_);
			
			// メニューボタンを作る
			Menu = Base<MenuView, Button>.Create(trsMenuRoot_, BtnSituation.Btn);

			// Talk auto-advance settings are restored from preferences before any talk view is
			// created.
			ResumeTalkAuto();

			mPlayerBuffView.Init();
			mEnemyBuffView.Init();

			frontTouchCounter_ = 0;
			// The front touch handler starts hidden with a zero counter; only
			// EventFrontTouchHandler events turn it on.
			frontTouchHandler_.gameObject.SetActive(false);

			// The summoner view is built from the menu's animator and button, so Menu must be
			// created first; its Action<bool> argument is left null.
			Summoner = Base<SummonerView, Animator, Button, System.Action<bool>>.Create(trsSummonerRoot_, Menu.Anim, Menu.Btn, null);
			Summoner.Initialize(model.PlayerGroup.Summoner);

			// サマナのスキルキャストUIを作成する
			this.SummonerSkillCast = Common.UI.Toast<SummonerSkillCast, SummonerSkillCastItem, Http.SummonerSkill.SCObsBD>.create(this.trsSmnSkillCastRoot_, "battle", "battle_summoner_skill_cast", "Prefabs/Battle/UI/");
			// Made the first child so the other children of the same root draw over it.
			this.SummonerSkillCast.transform.SetAsFirstSibling();
			this.SummonerSkillCast.initialize(0.25f, SummonerSkillGap);

			MPPopup = MPPopView.Create(trsMPPopRoot_);

			Command = CommandView.Create(trsCommandRoot_);

			Pressturn = PressturnView.Create(trsPressturnRoot_);

			bonusTelop_ = BonusTelopView.Create(trsBonusTelopRoot_);

			BtnAuto = Base<BtnAutoView>.Create(trsAutoRoot_);

			BtnSpeed = Base<BattleSpeedView>.Create(trsSpeedRoot_);

			Victory = Base<VictoryView>.Create(trsTopRoot_);

			WaveInfo = Base<WaveInfoView>.Create(trsWaveInfoRoot_);

			// PVP views exist only for PVP battles whose Pvp.Gmk.IsWorldExist is true, and each
			// later use in this class null-checks them.
			if (manager.Model.IsPVP && manager.Data.Pvp.Gmk.IsWorldExist) {
				// The same root is passed as parent and as the first extra transform, with the
				// matching auto-mode root as the second; the remaining-turn view also receives
				// Pvp.Gmk.Turn as its count.
				PvpUntilActive = Base<PVP.UntilActiveView, Transform, Transform>.Create(trsPvpUntilActiveRoot_, trsPvpUntilActiveRoot_, trsPvpUntilActiveAutoRoot_);
        PvpRemTurn = Base<PVP.RemTurnView, int, Transform, Transform>.Create(trsPvpRemTurnRoot_, manager.Data.Pvp.Gmk.Turn, trsPvpRemTurnRoot_, trsPvpRemTurnAutoRoot_);
			}

			// The menu's wall callback shows or hides the wave info panel in step with the menu.
			Menu.WallShowAction = (bool _isShow) => {
				if (_isShow)
					WaveInfo.Show();
				else
					WaveInfo.Hide();
			};

			battleInfo_.initialize(0.2f, BattleInfoGap);

			battleSimpleInfo_.Initialize();
			battleSimpleInfo_.SetUp(model.EnemyGroup);

			TurnTelop = TurnTelopView.Create(trsTurnTelopRoot);

			// スイッチング時のUI
			if(model.EnableChangeGroup) {
				// Created only when group switching is enabled, so SmnChange stays unset
				// otherwise.
				SmnChange = Base<SummonerChangeView>.Create(trsTopRoot_);
			}

      // コープブロックで使用するUIを作成する
      if(manager.Model.IsGateDungeon) {
        GKUserTurn = Base<GkCoopTurnView>.Create(trsUserTurnRoot_);
        // Clears the telop flag set by BeginCoopTurn or the GK telop callback as soon as the coop
        // user animation starts, which lets IsPlayTurnTelop turn false.
        GKUserTurn.onUserAnimationBegin = () => { this.isPlayTurnTelop = false; };
        // The GK telop shares the regular telop root; PlayTurnTelopGk depends on it, so that call
        // works only in gate dungeons.
        this.GKTurnTelop = Base<GK.TurnTelopView>.Create(trsTurnTelopRoot);
      }

      // ゲートの時はダメージを加算したやつを出す
      if(manager.IsGateKeeper) {
        var cst = Common.Context.consts;
        this.GkTotalDmg = Base<GK.TotalDamageView>.Create(trsGkTotalDamageRoot_);
        // The running total starts from the model's PrevTotalGkDamage rather than zero.
        this.GkTotalDmg.SetValue(model.PrevTotalGkDamage);

        // The turn limit comes from the battle data constants, cast to int for the view.
        this.GKRemTurn = Base<GK.RemainingTurnView, int>.Create(trsGkRemTurnRoot_, (int)manager.BattleBD.consts.gk_limit_turn);
      }

      // 秘境の時はリアルタイムで加算を表示
      if(manager.Model.IsSecretDungeon) {
        this.SecretInc = Base<SecretIncView>.Create(trsSecretIncRoot_);
      }

			Analyze = UI.Analyze.View.Create(trsAnalyzeRoot_);
			Analyze.SetModelDevil(model.EnemyGroup);

			pressturnEffect_ = PressturnEffectView.Create(trsTopRoot_, trsTopRoot_);

			summonerSupportView_ = SummonerSupportView.Create(trsSmnSuppoertRoot_);
			// Starts inactive; SummonerSupportSkillPlay sets it up and calls OnEntry when a
			// support skill plays.
			summonerSupportView_.gameObject.SetActive(false);

			// ターゲット
			targetView_ = TargetView.Create(TrsEffTarget, null);
			// Hides the marker and resets bkTargetIndex_ to -1, so the first real target is
			// treated as new.
			this.UpdateTargetView(-1);

			if (GameManager.IsLightMode)
			{
			}
			else
			{
				// Only full mode prepares the 3D wave wipe; light mode relies on waveFadeView_
				// inside WipeProc instead.
				mWaveWipe.Init();
			}

			// ソシャガチャ演出
			if (model.IsSocial)
			{
				// Created once here; WaveMovePlay with the Social type replays this instance and
				// does not create it on demand.
				waveMoveSocialView_ = WaveMoveView.Create(WaveMoveView.Type.Social, trsWaveMoveRoot_);
			}

			battleSituation_ = Situation.View.Create(trsSituationRoot_);
			// When the window closes in auto mode without a request to hide the buttons, the auto
			// situation button and simple info come back.
			battleSituation_.OnClosed = (bool isButtonHide) => {
				if (AutoMode.Enable && !isButtonHide) {
					ShowAutoSituationButton();
					ShowSimpleInfo();
				}
			};

			EventManager eventManager = BattleCommon.Singleton<EventManager>.Instance;

			// 「バトルシチュアウインドウ」オープン操作
			eventManager.AddListener<EventSituation>(this, (EventSituation instance) => {
				// This listener only handles closing: an open window is hidden with isButtonHide
				// passed on, and if it is already closed but isButtonHide is set, the button and
				// simple info are hidden directly.
				if (instance.isClose) {
					// シチュウィンドウが開いているなら閉じる
					if (battleSituation_.IsActive()) {
						HideSituation(instance.isButtonHide);
					}
					// 閉じるだけなのでボタンを非表示
					else if (instance.isButtonHide) {
						HideAutoSituationButton();
						HideSimpleInfo();
					}
				}
			});

			// フロントタッチハンドラ制御
			eventManager.AddListener<EventFrontTouchHandler>(this, (EventFrontTouchHandler instance) => {
				// Activate and deactivate events nest; a deactivate at zero is ignored so the
				// count never goes negative, and isClear resets it to zero after that step.
				if (instance.isActive) {
					frontTouchCounter_++;
				}
				else if (frontTouchCounter_ > 0) {
					frontTouchCounter_--;
				}

				if (instance.isClear) { 
					frontTouchCounter_ = 0;
				}

				if (frontTouchCounter_ > 0) {
					frontTouchHandler_.gameObject.SetActive(true);
				}
				else {
					frontTouchHandler_.gameObject.SetActive(false);
				}
			});

			// Answers the request by storing this view's anchor array in the event's gobTarget
			// field.
			eventManager.AddListener<EventEnemyTargetObj>(this, (EventEnemyTargetObj instance) => { instance.gobTarget = gobEffTargets_; });
		}

		/// <summary>
		/// 画面セーフエリア設定
		/// </summary>
		public void SetupSafeArea() 
		{
			Pressturn.SetupSafeArea();
		}

		/// <summary>
		/// Marks the auto button, speed button and menu icon as tutorial targets 0, 1 and 2;
		/// ClearAutoBattleTutorialATag resets all three to Untagged.
		/// </summary>
		public void SetAutoBattleTutorialATag()
		{
			tutorial_auto_target.tag = "tutorial_tgt_node_0";
			tutorial_speed_target.tag = "tutorial_tgt_node_1";
			Menu.BtnIcon.tag = "tutorial_tgt_node_2";
		}

		public void ClearAutoBattleTutorialATag()
		{
			tutorial_auto_target.tag = "Untagged";
			tutorial_speed_target.tag = "Untagged";
			Menu.BtnIcon.tag = "Untagged";
		}

		/// <summary>
		/// Only retags the speed button as target 0; other tags are left as they are.
		/// </summary>
		public void SetAutoBattleTutorialBTag()
		{
			tutorial_speed_target.tag = "tutorial_tgt_node_0";
		}

		/// <summary>
		/// 悪魔解析ゲイン
		/// </summary>
		public void SetDevilAnalyzeTutorialTag(bool isClear = false, string suffix = "")
		{
			// Every call first resets both analyze tags and the command's analyze tag, so only the
			// step chosen by suffix stays highlighted; with isClear the method stops after this
			// reset.
			Analyze.SetTutorialCenterTag("Untagged");
			Analyze.SetTutorialAnalyze01Tag("Untagged");

			Command.SetDevilAnalyzeTutorialTag(true);

			if (isClear) return;

			// "001" targets the analyze centre and the command view, "002" the first analyze
			// entry; any other suffix leaves everything cleared.
			switch (suffix)
			{
				case "001":
					Analyze.SetTutorialCenterTag("tutorial_tgt_node_0");
					CommandView com = Command;
					string strSuffix = suffix;
					com.SetDevilAnalyzeTutorialTag(false, strSuffix);
					break;

				case "002":
					Analyze.SetTutorialAnalyze01Tag("tutorial_tgt_node_0");
					break;
			}

		}

		public void SetDevilAnalyzeTutorialOtherTag(bool isClear = false, string suffix = "")
		{
			Pressturn.SetDevilAnalyzeTutorialOtherTag(isClear, suffix);
		}

		/// <summary>
		/// 秘匿された魔王の数
		/// </summary>
		public void SetSecretEnemyIncreasedTag(bool isClear = false, string suffix = "")
		{
			// Same reset-then-set pattern: only suffix "001" tags the analyze centre.
			Analyze.SetTutorialCenterTag("Untagged");

			if (isClear) return;

			switch (suffix)
			{
				case "001":
					Analyze.SetTutorialCenterTag("tutorial_tgt_node_0");
					break;
			}

		}

		public void SetTutorialLongPressTag(bool isClear = false, string suffix = "")
		{
			Analyze.SetTutorialCenterTag("Untagged");

			Command.TutorialLongpressTarget(true);

			if (isClear) return;

			// "002" tags the analyze centre and "003" calls TutorialLongpressTarget(false) after
			// the reset above called it with true; other suffixes keep only the reset.
			switch (suffix)
			{
				case "002":
					Analyze.SetTutorialCenterTag("tutorial_tgt_node_0");
					break;

				case "003":
					Command.TutorialLongpressTarget(false);
					break;

			}
		}

		/// <summary>
		/// アシストお礼を押す
		/// </summary>
		public void SetTutorialAssistTag(bool isClear = false, string suffix = "")
		{
			// The assist thank button is looked up by name under this view; if that object is
			// missing, assist_thank_button stays null.
			Transform assist_thank_node = transform.Find("battle_assist_thank_button");
			Button assist_thank_button = assist_thank_node != null ? assist_thank_node.GetComponentInChildren<Button>() : null;
			if (assist_thank_button != null) {
				assist_thank_button.tag = "Untagged";
			}
			if (isClear) return;

			switch (suffix)
			{
				// The button is tagged only if it was found; when it is missing the method returns
				// without tagging anything.
				case "003":
					if (assist_thank_button == null) return;
					assist_thank_button.tag = "tutorial_tgt_node_0";
					break;
			}
		}

		/// <summary>
		/// Simulates a tap by invoking the thank button's onClick listeners directly; does nothing
		/// when the node is not found.
		/// </summary>
		public void TriggerAssistThankClick() {
			Transform assist_thank_node = transform.Find("battle_assist_thank_button");
			if (assist_thank_node == null) return;

			AssistThankView asistview = assist_thank_node.GetComponent<AssistThankView>();
			asistview.btnThank_.onClick.Invoke();
		}

		public void SetTutorialItemTag(bool isClear = false, string suffix = "")
		{
			Menu.SetTutorialItemTag(isClear, suffix);
		}

		/// <summary>
		/// PVP 専用チュートリアル
		/// </summary>
		public void SetTutorialArena(bool isClear = false)
		{
			// Clears MP base slot 0, the analyze centre and the remaining-turn tag, then unless
			// clearing assigns nodes 0, 1 and 2 in that order; without the PVP turn view only
			// nodes 0 and 1 get tagged.
			Analyze.SetTutorialCenterTag("Untagged");
			viewStatus.SetTutorialMPBase(0, "Untagged");

			if (PvpRemTurn != null)
				PvpRemTurn.SetTutorialTag("Untagged");

			if (isClear) return;

			viewStatus.SetTutorialMPBase(0, "tutorial_tgt_node_0");
			Analyze.SetTutorialCenterTag("tutorial_tgt_node_1");
			if (PvpRemTurn != null)
				PvpRemTurn.SetTutorialTag("tutorial_tgt_node_2");
		}

		/// <summary>
		/// PVP2 専用チュートリアル
		/// </summary>
		public void SetTutorialArena2(bool isClear = false)
		{
			if (PvpRemTurn != null)
				PvpRemTurn.SetTutorialTag("Untagged");

			if (isClear) return;

			if (PvpRemTurn != null)
				PvpRemTurn.SetTutorialTag("tutorial_tgt_node_0");
		}

		/// <summary>
		/// MP解説
		/// </summary>
		public void SetTutorialMP(bool isClear = false)
		{
			viewStatus.SetTutorialMPBase(0, "Untagged");

			// Walks the skill list as a chain from front() through getNext() and keeps the last
			// active item, so only that item's MP name is tagged; with no active item nothing is
			// tagged.
			System.Action<string> f_settag = delegate( string setTag ) {
				var target_item = Command.SkillList.front();

				UI.SkillItemView active_item = null;
				for( ; null != target_item; target_item = target_item.getNext() )
				{
					if( target_item.IsActive )
						active_item = target_item;
				}
				if( null != active_item )
				{
					active_item.MpNameRoot.tag = setTag;
				}
			};
			// Resets first so a previously tagged item loses its tag even when isClear returns
			// right after.
			f_settag( "Untagged" );
			if (isClear) return;

			viewStatus.SetTutorialMPBase(0, "tutorial_tgt_node_0");
			f_settag( "tutorial_tgt_node_1" );
		}

		public void SetEnemyTargetTag(bool isClear = false, int tagIndex = 0, ModelDevil model = null )
		{
			// The anchor is picked by model.Index, so a model must be given and its index must lie
			// within gobEffTargets_.
			GameObject target = gobEffTargets_[ model.Index];
			if( isClear ) {
				target.gameObject.tag = "Untagged";
			} else {
				// Example: tagIndex 2 gives the tag tutorial_tgt_node_2.
				target.gameObject.tag = "tutorial_tgt_node_" + tagIndex;
			}
		}

		/// <summary>
		/// コマンドをセットする
		/// </summary>
		/// <param name="devil"></param>
		public void SetCommand(ModelDevil devil, int battleType) {
			// 操作不能だった時はバトルを操作系ビューを殺す
			if (devil.Conditions.hasType(Conditions.Type.Confusion) == true ||
					devil.Conditions.hasType(Conditions.Type.Petrification) == true) {
				// Returning here skips Initialize, so a confused or petrified devil gets no new
				// command menu.
				Command.Hide();
				return;
			}

			Command.Initialize(devil,battleType);
		}
		public bool isCommandInitialized() {
			return Command.initialized();
		}

		/// <summary>
		/// プレイヤー情報を初期化時にセットする
		/// </summary>
		public IEnumerator SetPlayerInfo(ModelGroup group) {
			Summoner.ModelPlayerGroup = group;
			// Returns the status view's enumerator for the caller to step; the summoner view gets
			// the group immediately.
			return viewStatus.Initialize(group);
		}

		public void RefreshInfo(ModelDevil devil, bool isHit = false, bool isMPCost = false)
		{
			// Player devils refresh the whole player group; any other group type refreshes only
			// this enemy.
			if (devil.Group.Type == ModelGroup.GroupType.Player)
			{
				RefreshPlayerInfo(devil.Group, isHit, isMPCost);
			}
			else
			{
				RefreshEnemy(devil);
			}
		}

		/// <summary>
		/// プレーヤ情報更新
		/// </summary>
		public void RefreshPlayerInfo(ModelGroup group, bool is_hit, bool isMpCost = false, bool isAnimation = true)
		{
			// Non-player groups are ignored here; RefreshGroup sends them to the situation and
			// simple-info views instead.
			if (group.Type != ModelGroup.GroupType.Player) return;

			Summoner.ModelPlayerGroup = group;
			viewStatus.Refresh(group, is_hit, isMpCost, isAnimation);
			battleSituation_.UpdateGroup(group, is_hit, isMpCost);
		}

		/// <summary>
		/// 敵情報更新
		/// </summary>
		public void RefreshEnemy(ModelDevil devil)
		{
			if (devil.IsPlayer) return;
			
			battleSituation_.Refresh(devil, -1);
			// Simple info is told to be visible only in auto mode while the situation window is
			// closed, the same condition RefreshGroup and SetupEnemy use.
			battleSimpleInfo_.RefreshEnemy(devil, AutoMode.Enable && !battleSituation_.IsActive());
		}

		/// <summary>
		/// 悪魔グループ情報更新
		/// </summary>
		public void RefreshGroup(ModelGroup group, bool is_hit, bool isMpCost = false, bool isAnimation = true)
		{
			if (group.Type == ModelGroup.GroupType.Player)
			{
				RefreshPlayerInfo(group, is_hit, isMpCost, isAnimation);
			}
			else
			{
				battleSituation_.UpdateGroup(group, is_hit, isMpCost);
				battleSimpleInfo_.RefreshEnemy(group, AutoMode.Enable && !battleSituation_.IsActive());
			}
		}

		/// <summary>
		///  UI回転処理
		/// </summary>
		public void rotateStatus( int current_active ,bool forceMoveDown)
		{
			viewStatus.rotate( current_active, forceMoveDown);
		}

		/// <summary>
		/// プレスターン表示切替
		/// </summary>
		public void ChangeTurn(ModelGroup group)
		{
			Pressturn.ChangeTurn(group.Type, group.PressTurn);
		}

		/// <summary>
		/// プレスターン表示更新
		/// </summary>
		public void RefreshPressturn(ModelPressTurn pt, PressturnConsumeResult result, bool dispMessage, bool isTurnChange = false)
		{
			Pressturn.Refresh(pt, result, dispMessage, isTurnChange);
		}

		public void RefreshPressturnActive(ModelPressTurn pt)
		{
			Pressturn.RefreshActive(pt);
		}

		/// <summary>
		/// プレスターンクリア
		/// </summary>
		public void ClearPressturn()
		{
			Pressturn.Clear();
		}

		/// <summary>
		/// プレスターン表示アニメーション中か取得
		/// </summary>
		public bool IsPlayingPressturnAnimation()
		{
			return Pressturn.IsAnimating;
		}

		public bool IsPlayingDevilAnalyzeAnimation()
		{
			return Analyze.IsAnimation;
		}

		/// <summary>
		/// プレスターンエフェクト再生判定
		/// </summary>
		public bool IsPlayingPressturnEffect()
		{
			if (pressturnEffect_ == null)
				return false;
			return pressturnEffect_.IsPlaying;
		}

		/// <summary>
		/// アクション名の演出を再生
		/// </summary>
		public void PlayAction(string message, int attribute = 0, float duration = 10.0f)
		{
			if (actionView_ == null)
			{
				actionView_ = ActionView.create(trsActionRoot);
			}

			actionView_.initialize(message, attribute, duration);
		}

		/// <summary>
		/// アクション演出を再生
		/// </summary>
		public void PlayAction(ref Action.Command command, float duration = 10.0f)
		{
			if (actionView_ == null)
			{
				actionView_ = ActionView.create(trsActionRoot);
			}

			int attribute;
			// The banner attribute depends on the command type: an attack uses its own Attr, a
			// skill its active attr cast to byte, anything else 0; after the byte cast only the
			// low 8 bits remain, so 300 would become 44.
			switch (command.Type)
			{
				case CommandType.Attack:
					attribute = command.Attr;
					break;

				case CommandType.Skill:
					attribute = (byte)command.Skill.active.attr;
					break;

      	default:
					attribute = 0;
					break;
			}
			actionView_.initialize(command.Name, attribute, duration);
		}

		public void ClearPlayAction()
		{
			if (actionView_ != null)
			{
				actionView_.clear();
			}
		}

		public void PlayTurnTelopGk(int remain, bool isFirst) {
      // The callback mirrors the telop's open state into isPlayTurnTelop; GKTurnTelop exists only
      // in gate dungeons.
      this.GKTurnTelop.Show(remain, isFirst, (isOpen) => { this.isPlayTurnTelop = isOpen ? true : false; });
		}
		/// <summary>
		/// ターン開始テロップ再生
		/// </summary>
		public void PlayTurnTelop(ModelGroup.GroupType groupType, bool dispAntecedent, bool isHelper = false)
		{
			TurnTelop.Setup(groupType, dispAntecedent, isHelper);
			// Position and scale are reset after Setup so each telop plays at its root's origin at
			// unit scale.
			TurnTelop.transform.localPosition = Vector3.zero;
			TurnTelop.transform.localScale = Vector3.one;
		}

		public bool IsPlayTurnTelop()
		{
			// True while either the regular telop or the coop/GK flag reports a telop running.
			return TurnTelop.IsPlayTurnTelop || isPlayTurnTelop;
		}

		/// <summary>
		/// coop 表示
		/// </summary>
		public void BeginCoopTurn() {
      GKUserTurn.Show();
			// The flag stays set until GKUserTurn's onUserAnimationBegin callback clears it.
			this.isPlayTurnTelop = true;
		}

		/// <summary>
		/// UI全体の表示有無を切り替える
		/// </summary>
		/// <param name="show"></param>
		public void Show(bool show)
		{
			// Only the Canvas component is toggled, so child objects and running coroutines carry
			// on while the UI is hidden.
			GetComponent<Canvas>().enabled = show;
		}

		/// <summary>
		/// ステータスを表示
		/// </summary>
		public void ShowStatus()
		{
			viewStatus.Show();
		}

		/// <summary>
		/// プレイヤーのステータスをアクティブにする
		/// </summary>
		/// <param name="index"></param>
		public void SetActivePlayer(int index)
		{
			viewStatus.Active(index);
		}

		public void SetDeactivePlayer()
		{
			viewStatus.Deactive();
		}

    /// <summary>
    /// 秘匿タイトルの出現・消失を実施します
    /// </summary>
    /// <param name="devilName">名称</param>
    /// <returns>コルーチン</returns>
    public IEnumerator SecretTitleProc(float delay, string devilName)
    {
      // IsShowSecretTitle is set before the wait; the title view is created at once but shown only
      // after delay seconds.
      IsShowSecretTitle = true;
      SecretTitleView item = SecretTitleView.Create(trsTopRoot_);

      yield return new WaitForSeconds(delay);

      item.Show(devilName);

      while (item.IsPlaying)
      {
        yield return null;
      }

      // The title object is destroyed here, after playback ends, so it outlives a coroutine that
      // is stopped early.
      GameObject.Destroy(item.gameObject);
    }

    /// <summary>
    /// ゲートキーパー対戦の出現を実施します
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator GkTitleProc(float delay) {
      // Unlike SecretTitleProc it neither waits for the title to finish nor destroys it; the
      // coroutine ends right after Entry.
      GkTitleView item = GkTitleView.Create(trsTopRoot_);
      yield return new WaitForSeconds(delay);

      item.Entry();
    }

    public void AppearPlayer()
    {
      // The gauge animation plays once; later calls do nothing until HideAll resets
      // isShowedStatus_.
      if (!isShowedStatus_)
      {
        // HPゲージのアニメーションを再生する
        viewStatus.Appear();
        this.isShowedStatus_ = true;
      }
    }

    public IEnumerator StartWipeAndWave(ModelDevil devil, SummonSequence ss = null,
							ViewCamera camera = null, bool isShort = false, bool isSkipWipe = false)
		{
			// Unless skipped or given no devil, starts the wipe and waits FadeTime seconds of
			// scaled time; time is added after each yield, so at least one frame passes.
			if (!isSkipWipe && devil != null) {
				WipeProc(devil, null);

				float time = 0;     // 開始以来の経過時間
				while (time < FadeTime) {
					yield return null;
					time += Time.deltaTime;
				}
			}            

			if (camera != null)
			{
				// The camera is stopped so the summon sequence can drive it from the late-update
				// hook below.
				camera.stop();
			}

			if (ss != null)
			{
				ss.PlayWaveWipe();
				ss.IsShort = isShort;

				// Each late update copies the sequence's camera pose into the camera when
				// UpdateCamera supplies one and then applies shake; this uses camera, so a
				// non-null ss needs a non-null camera.
				ss.OnLateUpdate = delegate { 
					if (ss == null || ss.IsEnd()) {
						return;
					}
					Vector3 pos;
					Quaternion rot;
					float fov;
					if (ss.UpdateCamera(out pos, out rot, out fov))
					{
						camera.setCameraParam(pos, rot, fov);
						camera.SetParamsToCamera();
						camera.applyShake();
					}
				};

				// The do-while yields at least one frame before checking IsEnd, and the hook is
				// removed once the sequence ends.
				do {
					yield return null;
				} while (!ss.IsEnd());

				ss.OnLateUpdate = null;
			}
		}

		public IEnumerator StartSummonerCut(SummonSequence ss = null, ViewCamera camera = null, bool isSpecialCut = false)
		{
			// The start view is created at this canvas's sorting order, or at 0 when this object
			// has no Canvas.
			int orderInLayer = 0;
			Canvas canvas = this.transform.gameObject.GetComponent<Canvas>();
			if (canvas != null)
				orderInLayer = canvas.sortingOrder;

			var view = BattleStartView.Create(mBattleStartRoot, orderInLayer, false);
			mBattleStartView = view;

			// 開始時ムービーが設定されているので、それを再生する
			if (ss != null) view.SetSummonSequence(ss);

			view.Entry();

			// Plays the status gauge appear animation and marks it shown, like AppearPlayer but
			// without its once-only check.
			view.onAppearStatus = () =>
			{
				viewStatus.Appear();
				this.isShowedStatus_ = true;
			};

			// isCameraUpdate stays false until the summon starts, so the late-update hook leaves
			// the camera alone before then; at the start the camera is stopped and given one pose
			// from the sequence straight away.
			var isCameraUpdate = false;
			view.OnSummonStart = () =>
			{
				isCameraUpdate = true;
				camera.stop();

				if (ss == null) return;
				Vector3 pos;
				Quaternion rot;
				float fov;
				if (ss.UpdateCamera(out pos, out rot, out fov))
				{
					camera.setCameraParam(pos, rot, fov);
					camera.SetParamsToCamera();
				}
			};

			// Copies the sequence camera each late update once the summon has started; for special
			// cuts it stops copying when the last cut is reached.
			ss.OnLateUpdate = delegate {
				if (ss == null) return;

				// レアカット
				if (isSpecialCut && ss.IsLastCut) return;

				Vector3 pos;
				Quaternion rot;
				float fov;
				if (isCameraUpdate)
				{
					if (ss.UpdateCamera(out pos, out rot, out fov))
					{
						camera.setCameraParam(pos, rot, fov);
						camera.SetParamsToCamera();
						camera.applyShake();
					}
				}
			};
			while (!view.IsEnd())
			{
				yield return null;
			}

			// Special cuts return as soon as the last cut begins, removing the hook and leaving
			// the rest of the sequence to play without camera copying.
			if (isSpecialCut)
			{
				//レアカットなら召喚終わるまで待機
				while (!ss.IsLastCut)
				{
					yield return null;
				}
				ss.OnLateUpdate = null;
				yield break;
			}

			//終了時のモーションを含めて召喚終わるまで待機
			ss.OnLateUpdate = null;
			// Normal cuts remove the hook and copy the pose here each frame, without
			// SetParamsToCamera or shake, until the sequence ends; if the summon never started the
			// loop only waits.
			do
			{
				if (isCameraUpdate)
				{
					if (ss == null) yield break;
					Vector3 pos;
					Quaternion rot;
					float fov;
					if (ss.UpdateCamera(out pos, out rot, out fov))
					{
						camera.setCameraParam(pos, rot, fov);
					}
				}

				yield return null;
			} while (!ss.IsEnd());
		}

		/// <summary>
		/// Creates the short start view and finishes after one frame; unlike StartSummonerCut it
		/// does not wait for the view to end.
		/// </summary>
		public IEnumerator StartSummonerCutShort()
		{
			int orderInLayer = 0;
			Canvas canvas = this.transform.gameObject.GetComponent<Canvas>();
			if (canvas != null)
				orderInLayer = canvas.sortingOrder;

			var view = BattleStartView.Create(mBattleStartRoot, orderInLayer, true);
			mBattleStartView = view;

			view.ShortEntry();
			yield return null;
		}

		/// <summary>
		/// Does nothing when no start view exists; otherwise skips its animation, destroys it and
		/// clears the reference.
		/// </summary>
		public void DestroyStartView()
		{
			if (mBattleStartView != null)
			{
				mBattleStartView.AnimationSkip();
				Destroy(mBattleStartView.gameObject);
				mBattleStartView = null;
			}
		}

		public void SkipStartView()
		{
			DestroyStartView();
		}

		public void HideAll()
		{
			// Status and summoner hiding are tracked separately: the status part runs whenever it
			// was shown, even if the summoner panel was already hidden.
			if (this.isShowedStatus_)
			{
				viewStatus.Hide();
				this.isShowedStatus_ = false;
			}
            
			if (showedPlayer == false) return;

			Summoner.Hide();
			Summoner.MenuButtonDisable();
			Command.Hide();
			showedPlayer = false;
		}

    public void ShowPlayer()
    {
      // In auto mode nothing is shown, not even the menu button; otherwise the menu button is
      // enabled on every call while the panel is shown only on a hidden-to-shown transition.
      if (AutoMode.Enable)
      {
        return;
      }
      Summoner.MenuButtonEnable();


      if (showedPlayer) return;
      Summoner.Show();
      showedPlayer = true;

    }

    /// <summary>
    /// プレイヤーの表示をしないぞ
    /// </summary>
    public void HidePlayer( bool isMenuButtonDisable = false )
    {
			// Returns when the panel is already hidden, so the menu button is disabled only on a
			// real hide.
			if( false == this.showedPlayer ) {
				return;
			}
			Summoner.Hide();
			if( isMenuButtonDisable ) {
				Summoner.MenuButtonDisable();
			}
			Command.Hide();
			showedPlayer = false;
		}

		public void RemovePlayerAndCommand() {
			HidePlayer( true );
			// Runs even when HidePlayer returned early, so the command view is hidden in every
			// case.
			Command.Hide();
		}

		/// <summary>
		/// In auto mode ShowPlayer returns early, but the command view is still shown.
		/// </summary>
		public void InitCommand() {
			ShowPlayer();
			Command.Show();
		}

		public void EnableAlives()
		{
		}

		public void EnableDeads()
		{
		}

		public void ShowSecretCounter(int num)
		{
			if (mSecretEnemyCountView == null)
			{
				mSecretEnemyCountView = SecretEnemyCountView.Create(trsSecretRoot_, num);
			}
			else
			{
				mSecretEnemyCountView.SetNum(num);
			}
		}

		public IEnumerator EnterSystemUI()   // UIをインした時に呼ぶ
		{
			IsShowUI = true;
			IEnumerator w0 = EnterPressTurn();
			IEnumerator w1 = EnterMenuButton();
			IEnumerator w2 = EnterAutoButton();

			// Steps the three entry routines in lockstep, one MoveNext each per frame, until all
			// three are finished; anything they yield is discarded, so each of their yields lasts
			// exactly one frame.
			while (true) {
				bool isW0 = w0.MoveNext();
				bool isW1 = w1.MoveNext();
				bool isW2 = w2.MoveNext();
				if (isW0 == false && isW1 == false && isW2 == false) break;

				yield return null;
			}
		}

		public IEnumerator EnterPressTurn()
		{
			var autoType = BattleCommon.Pref.AutoType();
			Pressturn.OnAnimAnyEntry();  // プレスターン
			// The summoner appears unless the saved auto type is AI and the buttons are unlocked.
			if( mIsAutoLock || autoType != AutoMode.AutoType.AI ) {
				Summoner.Appear();  // スカウター
			}

			// Drives the press-turn animation's enumerator by hand, one frame per step.
			IEnumerator isAnimEnd = Pressturn.IsAnimEnd();
			while (isAnimEnd.MoveNext()) {
				yield return null;
			}
		}

		public IEnumerator EnterMenuButton()
		{
			// With the buttons unlocked, a saved AI auto type and auto allowed by the manager, the
			// menu button entry is skipped and the routine ends at once.
			if( ! mIsAutoLock )
			{
				var type = BattleCommon.Pref.AutoType();
				if (type == AutoMode.AutoType.AI && BattleCommon.Singleton<GameManager>.Instance.IsEnableAuto)
				{
					yield break;
				}
			}

			// メニューボタン投資
			bool isEnd = false;
			// Waits for the menu animator's EntryEnd event, replacing any earlier handler; if the
			// event never fires, this routine and EnterSystemUI never end.
			Menu.AnimEvent.EntryEnd = delegate () { isEnd = true; };
			Menu.OnAnimEntry();
			while (isEnd == false)
			{
				yield return null;
			}


			yield break;
		}

		public IEnumerator EnterAutoButton()
		{
			GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
			IEnumerator autoAnimEnd = null;
			IEnumerator speedAnimEnd = null;
			// When unlocked, the saved auto type sets AutoMode.Enable: AI with auto allowed turns
			// it on and shows simple info and the situation button, anything else turns it off.
			if (mIsAutoLock == false)
			{
				var type = BattleCommon.Pref.AutoType();
				if (type == AutoMode.AutoType.AI && BattleCommon.Singleton<GameManager>.Instance.IsEnableAuto)
				{
					AutoMode.Enable = true;
					autoAnimEnd = BtnAuto.OnAnimEntryOn();
					ShowSimpleInfo();
					ShowAutoSituationButton();
				}
				else {
					AutoMode.Enable = false;
					autoAnimEnd = BtnAuto.OnAnimEntryOff();
				}

				speedAnimEnd = BtnSpeed.Resume();
				// Switches the currently active animators to unscaled time so they ignore
				// Time.timeScale.
				OnTimeScaleChange();

                // Both buttons stay disabled while their entry animations play and are re-enabled
                // after the loop, together with IsEnableSubButton.
                BtnAuto.Btn.enabled = false;
				BtnSpeed.Btn.enabled = false;
			}
			else {
				autoAnimEnd = BtnAuto.OnAnimLock();
				speedAnimEnd = BtnSpeed.OnAnimLock();
			}

			while (true) {
				bool isAutoAnim = autoAnimEnd.MoveNext();
				bool isSpeedAnim = speedAnimEnd.MoveNext();
				if (isAutoAnim == false && isSpeedAnim == false) {
					break;
				}

				yield return null;
			}

            BtnAuto.Btn.enabled = true;
			BtnSpeed.Btn.enabled = true;
			gameManager.IsEnableSubButton = true;

			yield break;
		}

		 /// <returns>コルーチンの完了フラグ</returns>
		public IEnumerator StaySystemUI(bool isContinue = false)
		{
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;
			IsShowUI = true;
			// isContinue turns auto on even when the manager currently disallows it; Continue
			// passes true.
			var isEnableAuto = isContinue || BattleCommon.Singleton<GameManager>.Instance.IsEnableAuto;

			// プレスターン表示位置を下から上へ移動させる
			Pressturn.OnAnimAnyStay();

			// メニューボタン表示
			var autoType = BattleCommon.Pref.AutoType();
			// The menu is shown unless the auto type is AI and the buttons are unlocked, the same
			// rule EnterMenuButton applies.
			if( autoType != AutoMode.AutoType.AI || mIsAutoLock ) {
				Menu.OnAnimAnyNormal();
			}

            IEnumerator autoAnimEnd = null;
			IEnumerator speedAnimEnd = null;
			if( mIsAutoLock ) {
				autoAnimEnd = BtnAuto.OnAnimLock();
				speedAnimEnd = BtnSpeed.OnAnimLock();
			}
			else {
				// オートボタン表示
				if (autoType == AutoMode.AutoType.AI && isEnableAuto)
				{
					AutoMode.Enable = true;
					autoAnimEnd = BtnAuto.OnAnimAnyOn();
					ShowSimpleInfo();
					ShowAutoSituationButton();

					// オートの時は画面からサマナを消す
					Summoner.OnAnyHide();
				}
				else {
					AutoMode.Enable = false;
					autoAnimEnd = BtnAuto.OnAnimAnyOff();
				}

				// スピードボタン表示
				speedAnimEnd = BtnSpeed.Resume(true);
				OnTimeScaleChange();
			}


			// Each button enumerator is advanced only one step and the routine yields once, so all
			// its setup happens on the first MoveNext; Continue relies on that.
			gameManager.IsEnableSubButton = true;
			autoAnimEnd.MoveNext();
			speedAnimEnd.MoveNext();
			yield return null;
		}

		/// <summary>
		/// オートボタンの表示だけ、ON/OFFする
		/// </summary>
		/// <param name="isOn"></param>
		public void SetAutoState(bool isOn, AutoMode.AutoType autoType)
		{
			// Ignored while the auto button is not interactable; on plays the on animation and
			// hides the summoner menu, off the reverse, and AutoMode.Enable itself is left
			// unchanged.
			if (!BtnAuto.IsInteractable()) return;

			if (isOn)
			{
				BtnAuto.OnAnimOn();
				Summoner.HideMenu();
			}
			else
			{
				BtnAuto.OnAnimOff();
				Summoner.ShowMenu();
			}

			var gamemngr = BattleCommon.Singleton<GameManager>.Instance;

			// GK PvP
			if (gamemngr.Model.IsPVP && gamemngr.Data.Pvp.Gmk.IsWorldExist) {
				if (PvpUntilActive != null)
					PvpUntilActive.OnChangeAuto(isOn);
				if (PvpRemTurn != null)
					PvpRemTurn.OnChangeAuto(isOn);
			}

		}

		/// <summary>
		/// シチュエーションウィンドウを開く
		/// </summary>
		public void ShowSituation()
		{
			// Closes the summoner menu with animation and hides simple info and the auto situation
			// button while the window is open; the window's OnClosed callback restores them in
			// auto mode.
			CloseSummonerMenu(false);
			HideSimpleInfo();
			battleSituation_.Show();
			HideAutoSituationButton();
		}

		/// <summary>
		/// シチュエーションウィンドウを閉じる
		/// </summary>
		public void HideSituation(bool isButtonHide)
		{
			battleSituation_.Hide(false, isButtonHide, true);
		}

		public void ShowSimpleInfo()
		{
			battleSimpleInfo_.Show();
		}

		public void HideSimpleInfo()
		{
			battleSimpleInfo_.Hide();
		}

		/// <summary>
		/// 敵情報のセットアップ
		/// </summary>
		public void SetupEnemy()
		{
			// Reads the enemy group from the manager's current model rather than a parameter and
			// rebuilds the situation, simple-info and analyze views from it; simple info is
			// visible only in auto mode with the window closed.
			GameManager manager = BattleCommon.Singleton<GameManager>.Instance;
			Model model = manager.Model;
			ModelGroup enemyGroup = model.EnemyGroup;
			battleSituation_.Setup(enemyGroup);
			battleSimpleInfo_.SetUp(enemyGroup, AutoMode.Enable && !battleSituation_.IsActive());
			Analyze.SetModelDevil(enemyGroup);
		}

		public void SetActiveUnit(ModelDevil unit)
		{
			battleSituation_.SetActiveUnit(unit);
		}

		public void ActiveClear()
		{
			SetActiveUnit(null);
		}

		/// <summary>
		/// フェードアウト
		/// </summary>
		public IEnumerator FadeOut()
		{
			// Alpha rises linearly from 0 and stays below 1 inside the loop, so the final
			// assignment forces opaque black; with FadeTime 0.5, a frame at 0.25 s draws alpha
			// 0.5.
			float time = 0;
			fade_.gameObject.SetActive(true);
			while (time < FadeTime)
			{
				float ratio = time / FadeTime;
				if (ratio > 1.0f) break;
				fade_.color = new Color(0, 0, 0, ratio);
				yield return null;
				time += Time.deltaTime;
			}
			fade_.color = new Color(0, 0, 0, 1);
		}

		/// <summary>
		/// フェードイン
		/// </summary>
		public IEnumerator FadeIn()
		{
			// Mirror of FadeOut with alpha falling from 1; it does not switch the overlay on
			// itself and ends transparent and inactive.
			float time = 0;
			while (time < FadeTime)
			{
				float ratio = time / FadeTime;
				if (ratio > 1.0f) break;
				ratio = 1.0f - ratio;
				fade_.color = new Color(0, 0, 0, ratio);
				yield return null;
				time += Time.deltaTime;
			}
			fade_.color = new Color(0, 0, 0, 0);
			fade_.gameObject.SetActive(false);
		}

		/// <summary>
		/// 色と時間を指定してフェードイン
		/// </summary>
		public IEnumerator FadeIn(float fadeTime, Color color)
		{
			// Fades the given colour's RGB from alpha 1 to 0, ignoring its own alpha, and ends as
			// transparent black and inactive; a fadeTime of 0 or less skips the loop and hides at
			// once.
			fade_.gameObject.SetActive(true);
			float time = 0;
			while (time < fadeTime)
			{
				float ratio = time / fadeTime;
				if (ratio > 1.0f) break;
				ratio = 1.0f - ratio;
				fade_.color = new Color(color.r, color.g, color.b, ratio);
				yield return null;
				time += Time.deltaTime;
			}
			fade_.color = new Color(0, 0, 0, 0);
			fade_.gameObject.SetActive(false);
		}

		public void FadeOff()
		{
			fade_.gameObject.SetActive(false);
		}

		public IEnumerator ProcFade(float fadeTime, Color c0, Color c1)
		{
			// Goes through ScreenColor, so the overlay's active state follows each colour. Time is
			// added before the lerp: fadeTime 1 at 4 frames per second gives t = 0.25, 0.5, 0.75,
			// 1.0, and a fadeTime of 0 skips the loop and sets c1 at once.
			ScreenColor = c0;
			float invTime = 1.0f / fadeTime;
			float time = 0;
			while (time < fadeTime)
			{
				time += Time.deltaTime;
				float t = time * invTime;
				ScreenColor = Color.Lerp(c0, c1, t);
				yield return null;
			}
			ScreenColor = c1;
		}

		public IEnumerator InitFade(bool fadeOut, float fadeTime)
		{
			IEnumerator fade;
			if (fadeOut)
			{
				fade = ProcFade(fadeTime, Color.clear, Color.black);
			}
			else
			{
				fade = ProcFade(fadeTime, Color.black, Color.clear);
			}
			// The first step runs now, setting the start colour and one frame's blend, then the
			// caller continues the enumerator; TermFade sets the end colour directly.
			fade.MoveNext();
			return fade;
		}

		public void TermFade(bool fadeOut)
		{
			ScreenColor = fadeOut ? Color.black : Color.clear;
		}

		public void ShowAutoSituationButton()
		{
			// Stays hidden while the situation window is open; the window's OnClosed calls this
			// again once it closes.
			if (battleSituation_ != null && battleSituation_.IsActive()) return;
			BtnSituation.ShowAutoSituationButton();
		}

		public void HideAutoSituationButton()
		{
			BtnSituation.HideAutoSituationButton();
		}

		/// <summary>
		/// チュートリアルセットアップ
		/// </summary>
		public void TutorialSet()
		{
			Pressturn.TutorialSet();
			Command.TutorialSet();
		}

		public void DungeonTutorialSet()
		{
			Menu.DungeonTutorialSet();
		}

		/// <summary>
		/// ウェーブ切り替えのワイプ
		/// </summary>
		public void WipeProc(ModelDevil devil, System.Action onFadeInFinish, System.Action onFadeFinish = null)
		{
			// Without a devil nothing runs and neither callback fires.
			if (devil == null) return;

			// Light mode plays the 2D fade with both callbacks; full mode instantiates the devil's
			// model into the 3D wipe and passes only onFadeInFinish, so onFadeFinish is not called
			// in that mode.
			if (GameManager.IsLightMode)
			{
				waveFadeView_.WipeStart(onFadeInFinish, onFadeFinish);
			}
			else
			{
				GameObject prefab = TALVORA.Ab.Manager.LoadAsset(devil.ModelName) as GameObject;
				// If the model asset cannot be loaded, the wipe is skipped without any callback.
				if (prefab == null) return;

				GameObject devilModel = Instantiate<GameObject>(prefab);
				mWaveWipe.SetDivilModel(devilModel);
				mWaveWipe.Entry(onFadeInFinish);
			}
		}

		public IEnumerator WipeProcWaitForEnd(ModelDevil devil, System.Action onFadeInFinish = null)
		{
			bool isFinish = false;
			WipeProc(devil, onFadeInFinish, () => { isFinish = true; });

			// Light mode waits for the onFadeFinish callback; full mode, which receives no finish
			// callback, waits until mWaveWipe's GameObject is inactive.
			if (GameManager.IsLightMode)
			{
				while (!isFinish)
				{
					yield return null;
				}
			}
			else
			{
				while (mWaveWipe.gameObject.activeSelf)
				{
					yield return null;
				}
			}
		}

		public IEnumerator WipeProcWithDelay(ModelDevil devil, float delay)
		{
			// Starts the wipe and finishes after delay seconds of scaled time, whatever the wipe's
			// progress.
			WipeProc(devil, null);

			float time = 0;
			while (time < delay)
			{
				yield return null;
				time += Time.deltaTime;
			}
		}

		/// <summary>
		/// バトル速度切り替え
		/// </summary>
		public Const.GameSpeed ChangeSpeed()
		{
			// Takes the new speed from the speed button and re-applies unscaled time to active
			// animators; the tutorial variant below skips that second step.
			Const.GameSpeed speed = BtnSpeed.ChagneSpeed();
			OnTimeScaleChange();
			return speed;
		}

		public Const.GameSpeed ChangeSpped_Tutorial()
		{
			Const.GameSpeed speed = BtnSpeed.ChangeSpeed_Tutorial();
			return speed;
		}

		public void ChangeSpeed(Const.GameSpeed speed)
		{
			BtnSpeed.ChagneSpeed(speed);
			OnTimeScaleChange();
		}

		public Transform GetTalkIconRoot()
		{
			return mTalkIconRoot;
		}

		public Transform GetEnemyHPRoot()
		{
			return enemyHPRoot_;
		}

		public bool IsEnableStartSkip()
		{
			if (mBattleStartView == null) return false;
			return mBattleStartView.IsEnableSkip;
		}

		/// <summary>
		/// ウェーブ移動演出を再生
		/// </summary>
		public void WaveMovePlay(WaveMoveView.Type type)
		{
			switch (type)
			{
				case WaveMoveView.Type.Rare:
					waveMoveRareView_ = WaveMoveView.Create(WaveMoveView.Type.Rare, trsWaveMoveRoot_);
					waveMoveRareView_.Play();
					break;

				case WaveMoveView.Type.Boss:
					waveMoveBossView_ = WaveMoveView.Create(WaveMoveView.Type.Boss, trsWaveMoveRoot_);
					waveMoveBossView_.Play();
					break;

				// Uses the instance created in Initialize for social battles; it is not created
				// here.
				case WaveMoveView.Type.Social:
					waveMoveSocialView_.Play();
					break;
			}
		}

		/// <summary>
		/// サマナサポートスキル演出を再生
		/// </summary>
		public void SummonerSupportSkillPlay(Http.Summoner.SCBD summoner, Http.SummonerSkill.SCObsBD skill, System.Action<SummonerSupportView> finish)
		{
			// Does nothing before Initialize has created the support view.
			if (summonerSupportView_ == null) return;

			summonerSupportView_.Setup(summoner, skill);
			summonerSupportView_.OnEntry(finish);
		}

    public void OnTimeScaleChange() {
      // Only animators enabled and active in the hierarchy at the time of the call are switched;
      // ones activated later keep their own update mode until the next call.
      Animator[] animators = GetComponentsInChildren<Animator>();
      foreach(Animator item in animators) {
        if(item.enabled && item.gameObject.activeInHierarchy) {
          item.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
      }
    }

		public Assist.SendView CreateAssistSend() {
			return Assist.SendView.Create(trsAssistRoot_);
		}

		public IEnumerator CreateAssistSendResult(BattleAssistSendResponse res) {
			return Assist.ResultView.CreateWithSend(trsAssistRoot_, res);
		}

		public void RemoveAssistSend() {
			// Find without a path looks only at direct children, so only a battle_assist node
			// directly under the assist root is destroyed.
			var node = trsAssistRoot_.Find("battle_assist");
			if (null == node) return;

			Destroy(node.gameObject);
		}

		public Peltevex.Scenes.Battle.UI.Assist.SkillView CreateAssistReceive(Http.Battle.SCAssist assist) {
			return Peltevex.Scenes.Battle.UI.Assist.ReceiveView.CreateSkillView(trsTopRoot_, assist);
		}

		/// <summary>
		/// 「失敗した」
		/// </summary>
		public void Fail() {
			// Hides every battle control and disables the menu and sub buttons; it differs from
			// Win only in leaving the command view alone.
			var cpm = BattleCommon.Singleton<GameManager>.Instance;

			Pressturn.Hide();
			Summoner.Hide();                    // スカウターを消す
			Summoner.HideMenu();
			ViewStatus.Hide();									// サマナのHP等々、ステータス関係を全部消去
			Analyze.Close();                    // デビル個別解析詳細
			BtnSpeed.Hide();                    // スピードボタン
			BtnAuto.Hide();                     // オートボタン
			SituationView.Hide(true, false);   // シチュエーションボタンと、シチュエーションウィンドウを消す
			HideAutoSituationButton();
			HideSimpleInfo();

			PlayerBuff.Hide(true);
			EnemyBuff.Hide(false);

			// ゲート
			if( cpm.IsGateKeeper ) {
        // Gate views are touched only when IsGateKeeper, the same condition under which Initialize
        // creates them.
        GkTotalDmg.OnOut();
        GKRemTurn.OnOut();
			}

			if(cpm.Model.IsPVP) {
				if(PvpUntilActive != null)
					PvpUntilActive.OnOut(true);
				if(PvpRemTurn != null)
					PvpRemTurn.OnOut(true);
			}

		  // IsEnableSubButton stays false until EnterAutoButton or StaySystemUI sets it again.
		  cpm.IsEnableSubButton = false;
			Summoner.MenuButtonDisable();

			// UIが消えている間はオート押してはダメ

		}

		/// <summary>
		/// 「勝った」
		/// </summary>
		public void Win() {
			// Same teardown as Fail, plus hiding the command view.
			var cpm = BattleCommon.Singleton<GameManager>.Instance;

			Pressturn.Hide();
			Summoner.Hide();
			Summoner.HideMenu();  // スカウター
			ViewStatus.Hide();
			Command.Hide();
			Analyze.Close();
			BtnSpeed.Hide();
			BtnAuto.Hide();
			SituationView.Hide(true, false);
			HideAutoSituationButton();
			HideSimpleInfo();

			PlayerBuff.Hide(true);
			EnemyBuff.Hide(false);

			// ゲート
			if( cpm.IsGateKeeper ) {
        GkTotalDmg.OnOut();
        GKRemTurn.OnOut();
			}

			if(cpm.Model.IsPVP) {
				if(PvpUntilActive != null)
					PvpUntilActive.OnOut(true);
				if(PvpRemTurn != null)
					PvpRemTurn.OnOut(true);
			}

      cpm.IsEnableSubButton = false;
			Summoner.MenuButtonDisable();

			// UIが消えている間はオート押してはダメ

		}

    /// <summary>
    /// 続ける
    /// -----制約-----
    /// ・タッチハンドラクラスは関与しない
    /// </summary>
		public void Continue() {
			// Restores press turn and, outside the AI auto type, the summoner, then steps
			// StaySystemUI once with isContinue set, which completes its setup because it yields
			// only at the end.
			Pressturn.Show();  // プレスターン
			var type = BattleCommon.Pref.AutoType();
			if( type != AutoMode.AutoType.AI ) {
				Summoner.Show();  // スカウター
			}
			var isEnd = StaySystemUI(true);
			isEnd.MoveNext();  // 速攻で終わる

      this.EnemyBuff.Resume();
			Summoner.MenuButtonEnable();
		}

		/// <summary>
		/// 相手のタッチパネルを出したりしまったりする
		/// </summary>
		/// <param name="isActive">パネルを出すならtrue</param>
		public void SetEnemyTouchPanelActive(bool isActive)
		{
			foreach (var item in gobEnemyTouchPanels_)
				item.SetActive(isActive);
		}

		/// <summary>
		/// 相手のタッチパネルをセットアップする
		/// </summary>
		/// <param name="camera"></param>
		/// <param name="touchAreaSize"></param>
		/// <param name="enemyUnits"></param>
		/// <param name="enemyPositions"></param>
		public void SetupEnemyTouchPanel(Camera camera, Vector2 touchAreaSize, GameObject[] enemyUnits, Transform[] enemyPositions)
		{
			// Missing unit or position arrays hide every enemy touch panel and nothing is set up.
			if(enemyUnits == null || enemyPositions == null)
			{
				this.SetEnemyTouchPanelActive(false);
				return;
			}

			var offsetY = 0.08f;					// 余白のリージョン
			var localTouchAreaSize = touchAreaSize;
			localTouchAreaSize.x *= Screen.width;		// 幅
			localTouchAreaSize.y *= Screen.height;	// 高さ

			var halfLocalTouchAreaSize = localTouchAreaSize * 0.5f;

			for (var i = 0; i < enemyUnits.Length; ++i)
			{
				var pos = enemyPositions[i].position;		// オブジェクトの位置
				pos.y += offsetY;															// とりあえず、オブジェクトの足元付近の位置にタッチ領域を用意する

				var sp = ObjectUtil.worldToScreenPoint(camera, pos);
				var r = new Rect();
				r.x = sp.x - halfLocalTouchAreaSize.x;// x位置をスクリーンの中心とする
				r.y = (Screen.height - sp.y) - halfLocalTouchAreaSize.y;// y位置
				r.width = localTouchAreaSize.x;						// 幅
				r.height = localTouchAreaSize.y;					// 高さ
			}
		}

		/// <summary>
		/// Plays the dialog-close sound only while auto mode is on; otherwise it stays silent.
		/// </summary>
		void OnClickAutoMenu()
		{
			if (AutoMode.Enable == true)
			{
				Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
			}
		}

		/// <summary>
		/// オートオンオフの状態復帰
		/// </summary>
		private void ResumeTalkAuto()
		{
			// トーク自動送り
			var normal = 	BattleCommon.Pref.Int(PrefKey.BattleNormalTalkAuto, AutoMode.TalkAutoType.Manual);
			// Both talk modes fall back to Manual when no preference is saved.
			var rare = 		BattleCommon.Pref.Int(PrefKey.BattleRareTalkAuto, AutoMode.TalkAutoType.Manual);

			AutoMode.TalkNormal	= normal;
			AutoMode.TalkRare		= rare;
		}

		/// <summary>
		/// バトル情報にテキストを追加する
		/// </summary>
		/// <param name="enumerator"></param>
		public void addBattleInfo(IEnumerator<string> enumerator)
		{
			// Drains the enumerator completely, skipping null or empty strings and adding the rest
			// in order.
			while (enumerator.MoveNext())
			{
				var current = enumerator.Current;
				if (string.IsNullOrEmpty(current)) continue;
				battleInfo_.addItem(current);
			}
		}
		public void AddBattleInfo(string text)
		{
			battleInfo_.addItem(text);
		}
		public void clearBattleInfo()
		{
			battleInfo_.clear();
		}

		/// <summary>
		/// ユニットのステータスを更新する
		/// </summary>
		/// <param name="unit"></param>
		public void UpdateUnit(ModelDevil unit)
		{			
			// The buff panels show the unit's whole group, not the single unit; the situation and
			// simple-info views are updated only when they exist.
			var info = unit.Group.getBuffInfo();
			if (unit.Group.Type == ModelGroup.GroupType.Player)
			{
				SetPlayerBuff(info);
			}
			else
			{
				SetEnemyBuff(info);
			}

			if (battleSituation_ != null)
			{
				battleSituation_.UpdateUnit(unit);
			}

			if (battleSimpleInfo_ != null)
			{
				battleSimpleInfo_.UpdateUnitInfo(unit);
			}
		}

		public void UpdateBuffDebuff(ModelGroup group)
		{
			var info = group.getBuffInfo();
			if(group.IsPlayer) {
				SetPlayerBuff(info);
			} else {
				SetEnemyBuff(info);
			}

		}

		/// <summary>
		/// ターゲットポジション更新（ロード中に座標がとれていない時があるので冗長だけど作成
		/// </summary>
		/// <param name="targetPos"></param>
		public void RefreshTargetEffectRoots(Vector3[] targetPos , Transform[] positions )
		{
			// Only each target's height is kept: x and z are zeroed, so anchor i sits
			// targetPos[i].y above positions[i]; positions and gobEffTargets_ need at least
			// targetPos.Length entries.
			var cnt = targetPos.Length;
			for (var i = 0 ; i < cnt ; ++i)
			{
				// 取得した座標を保持する
				var pos = targetPos[i];
				pos.x = 0;
				pos.z = 0;

				var target = positions[i];
				gobEffTargets_[i].transform.position = target.position + pos;
				var lp = gobEffTargets_[i].transform.localPosition;
				// Local height is clamped to at least 0.25: a local y of 0.1 becomes 0.25, while
				// 0.6 stays.
				gobEffTargets_[i].transform.localPosition = new Vector3(lp.x, Mathf.Max(lp.y, 0.25f), lp.z);
			}
		}

		public void TargetEffectSwap(int i, int j)
		{
			// Swaps world positions only; the objects keep their array slots, so slot i now
			// appears where slot j was.
			var p = gobEffTargets_[i].transform.position;
			gobEffTargets_[i].transform.position = gobEffTargets_[j].transform.position;
			gobEffTargets_[j].transform.position = p;
		}

		public void UpdateTargetView(int targetIndex)
		{
			// A negative index hides and unbinds the marker and forgets the previous index.
			if (targetIndex < 0)
			{
				targetView_.gameObject.SetActive(false);
				targetView_.SetTarget(null);

				bkTargetIndex_ = -1;
			}
			else
			{
				var isNewTarget = false;

				if (!targetView_.gameObject.activeSelf)
				{
					targetView_.gameObject.SetActive(true);
					isNewTarget = true;
				}

				// A changed index replays OnActive, and becoming visible or changing index
				// re-binds the marker; calling with 2 and then 2 again only reorders it, while 2
				// then 3 replays and re-binds.
				if (targetIndex != bkTargetIndex_)
				{
					targetView_.OnActive();
					isNewTarget = true;
				}

				if (isNewTarget)
				{
					targetView_.SetTarget(gobEffTargets_[targetIndex].transform);
				}

				// Moved to last sibling on every call so it draws above the other children of its
				// root.
				targetView_.transform.SetAsLastSibling();

				bkTargetIndex_ = targetIndex;
			}
		}

		void OnDestroy()
		{
			// Removes the listeners Initialize registered for this object and clears the "battle"
			// group the skill-cast toast was created with.
			EventManager.SafeAllRemove(this);

      TALVORA.uGUI.Manager.ClearGroup ("battle");
		}
	}
}
