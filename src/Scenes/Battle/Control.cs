/*
 * Runs the battle scene's controller. OnInit chooses a battle-mode object from the model's
 * dungeon, PVP, secret and park flags. OnStart creates the battle UI and, on its first run only,
 * builds the 3D view and enters LoadInit. StartControl and StopControl attach and detach the same
 * button, touch and background handlers, so they are meant to be called in pairs. Handlers share
 * the flags_ bit set, the mode_ state machine and action_, whose command_ the buttons fill for the
 * acting unit. model_ must already be assigned before OnInit, and OnStart must have created
 * viewUi_ before StartControl, since both are read without null checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Peltevex.Common.UI;
using Peltevex.Common.Flow;
using Peltevex.Game.Drama;
using Peltevex.Game.MainMenu;
using Peltevex.Utility;
using Peltevex.Http;
using TALVORA.Common;
using TALVORA.Scene;
using TALVORA.Http;
using CodeStage.AntiCheat.ObscuredTypes;
using Http = Peltevex.Http;
using static TALVORA.Touch.Manager;
using Peltevex.Scenes.Battle.Talk;
using BattleAssistSendResponse = Peltevex.Http.Battle.BattleAssistSendResponse;
using CommandType = Peltevex.Game.Battle.CommandType;
using ObscuredSpSkill = Peltevex.Scenes.Battle.Control.SPSkill<Peltevex.Scenes.Battle.Conditional.Devil>;
using ObscuredSpSummonerSkill = Peltevex.Scenes.Battle.Control.SPSkill<  Peltevex.Scenes.Battle.Conditional.Summoner>;
using ObscuredSpOtherSkill = Peltevex.Scenes.Battle.Control.SPSkill<Peltevex.Scenes.Battle.Conditional.Other>;
//-----------------------------------------------------
// 3dモデルの処理
// UIはUIフォルダに
//-----------------------------------------------------
namespace Peltevex.Scenes.Battle
{
    public partial class Control : MonoBehaviour, IBackKey
    {
        public const float ChangeTurnWaitTime = 1.0f;
        public const float PassActionDispTime = 1.0f;		// パスのデバッグ表示時間
        public const float DefaultActionDispTime = 10.0f;	// 必殺技等のデバッグ表示時間
        public const float WaitTurnChangeTime = 2.0f;		// ターン切り替え時の最短時間.
        public const float SendAssistFadeTime = 0.5f;		// 援護送る時のフェード時間.

        /// <summary>
        /// Bit masks into flags_. Each has a single bit set, so the BitVector32 indexer can set and
        /// test each one on its own without touching the others.
        /// </summary>
        private const int FlagTargetTouched = 2;
        private const int FlagEnemyPressed = 8;
        private const int FlagNextBattleReceived = 16;
        private const int FlagPreprocessed = 256;
        private const int FlagBgmPlayed = 512;

		private Scene scene_;
        /// <summary>
        /// Battle data that OnInit, OnStart, StartControl and the command handlers read without
        /// null checks, so it must be assigned before any of them run.
        /// </summary>
        private Model model_;
        private View view3D_;
        private Peltevex.Scenes.Battle.UI.View viewUi_;
        private GameManager gameManager_;
        private MissionManager missionManager_;
        private ConditionalManager conditionalManager_;
        private Peltevex.Common.Flow.Process process_;
        public Peltevex.Common.Flow.Program Program { get { return program_; } }
		public Peltevex.Common.Flow.Process Process{ get { return process_; } set { process_ = value; } }
        private Peltevex.Common.Flow.Program program_ = new Peltevex.Common.Flow.Program();
        /// <summary>
        /// Scene state machine. InitMode calls init and SetMode calls set; GotoTalk uses init to
        /// enter Talk, and OnStart uses set to enter LoadInit.
        /// </summary>
        private Mode mode_;
        public SummonSequence SummonSeq { set { summonSequence_ = value; } }
        private DramaPlayer dramaPlayer_;
        /// <summary>
        /// Chosen once in OnInit from the model's battle flags; each mode object is constructed
        /// with this controller.
        /// </summary>
        private Peltevex.Scenes.Battle.BattleMode.Base battleMode_;
        private SummonSequence summonSequence_;
        private SPSkillBase spSkill_;
        /// <summary>
        /// Filled by StartControl and cleared by StopControl. showEnemyDetail calls it only when it
        /// is non-null, so a long press does nothing while control is stopped.
        /// </summary>
        private System.Action<ModelDevil> onPressedEnemyDevil_;
        private TargetSelectMode targetSelectMode;
        /// <summary>
        /// Screen point that UpdateTarget ray-tests against the enemies while FlagTargetTouched is
        /// set. OnBackKey zeroes it in enemy target selection.
        /// </summary>
        private Vector2 touchPosition_;
        /// <summary>
        /// Start and current positions of a press. showEnemyDetail opens details only when both
        /// ray-test to the same enemy.
        /// </summary>
        private Vector2 pressedStartPosition_;
        private Vector2 pressedCurrentPosition_;
        /// <summary>
        /// Seconds since the press began, counted in unscaled time, so battle speed and pausing do
        /// not change the 0.5 s long-press threshold.
        /// </summary>
        private float pressedTimer_;
        private float time_;
        private int talkType;
        private int talkNum;
        /// <summary>
        /// True only after ShowTalkIcon has placed the icon and until HideTalkIcon runs. GotoTalk
        /// ignores taps while it is false.
        /// </summary>
        private bool isCanTalk_;
        private bool isOtherAnalyzeExists_;
        private bool isExistNextTutorial_;
        private bool isBossDeadSkip_;
        private Peltevex.Common.UI.Dialog.Control gimmickDialog_;
        private Peltevex.Common.UI.Dialog.Control drawDiaog_;
        private Peltevex.Common.UI.Dialog.Control autoResultDialog_;
        private Peltevex.Scenes.Result.Argument resArg_;
        private ModelDevil mLastMovedDevil;
        private bool isWithdraw_;
        private Peltevex.Scenes.Battle.UI.Assist.SendView.AssistInfo[] sendAssists_;
        private Peltevex.Scenes.Battle.UI.Assist.SendView.AssistInfo sendAssist_;
        private BattleAssistSendResponse battleAssistResponse_;
        private bool isPlayingEnemyTutorial_;
        private Peltevex.Scenes.Battle.Talk.Control talk_;
        private Peltevex.Scenes.Battle.Talk.Connect talkConnect_;
        private bool isTalkWasOpenSituation_;
        private Coroutine spSkillWaitCoroutine_;
        private Http.Battle.GateKeeperSupportDamageResponse gateKeeperSupportDamage_;
        private bool waitTalkEnd;
        private Http.Drama.DramaResponse dramaResponse_;
        private ModelDevil target_;
        private bool isCmdDuringAct_;
        private bool isCmdInitAuto_;
        private bool isTargetSelectBack_;

        private ObscuredBool IsPaused = false;

        private Connect connect_ = new Connect();			// 連絡事項クラス

        /// <summary>
        /// Pending action for the acting unit. The attack, pass, skill and item handlers write its
        /// command_ and store the unit's choice through AutoMode.SaveSkill.
        /// </summary>
        private Action action_ = new Action();
        private BitVector32 flags_ = new BitVector32(0);

        /// <summary>（必殺：悪魔）所持スキルが１回でも使われたならバトル終了まで非表示にするための情報クラス</summary>
        private ObscuredSpSkill spDevilSkill_ = new ObscuredSpSkill();
        /// <summary>（必殺：召喚士）所持スキルが１回でも使われたならバトル終了まで非表示にするための情報クラス</summary>
        private ObscuredSpSummonerSkill spSummonerSkill_ = new ObscuredSpSummonerSkill();
        /// <summary>（必殺：それ以外）所持スキルが１回でも使われたならバトル終了まで非表示にするための情報クラス</summary>
        private ObscuredSpOtherSkill spOtherSkill_ = new ObscuredSpOtherSkill();
        /// <summary>必殺技サロンスキル用</summary>
        private ObscuredSpSummonerSkill spSummonerSupportSkll_ = new ObscuredSpSummonerSkill();

        /// <summary>援護踏み込みスキルチェック</summary>
        private ObscuredBool isForceAssist_ = false;

        /// <summary>
        /// Computed in StartControl from the lock setting, the auto-battle tutorial and the battle
        /// type. OnClickAutoAi refuses to toggle while it is true.
        /// </summary>
        private ObscuredBool isAutoAndSpeedLock_ = false;

        private bool isFirstTurnTelop = true;
        private Result.Connect resConnect_ = new Result.Connect();
        private Coop coop_ = new Coop();
        private Dictionary<HitPopup.Type, TutorialDevilAnalyzeType> dictTutorialAnalyze_ = new Dictionary<HitPopup.Type, TutorialDevilAnalyzeType>();
        private ObscuredBool isConnectEnd_ = false;
        private bool isSmnChangeToEnemyTurn_ = true;
        private bool isPossibleSkip_ = true;

        /// <summary>
        /// True when any of the four special-skill holders reports an existing skill.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsSpSkillExist { get { return spDevilSkill_.IsExist || spSummonerSkill_.IsExist || spSummonerSupportSkll_.IsExist || spOtherSkill_.IsExist; } }

        public bool IsSummonedEnemies { get; set; }
        public bool IsSkippedStart { get; set; }
        public bool IsSkipWipe { get; set; }
        public int TargetEnemyIndex { get; set; }
        public bool IsTalkOnceDenied { get; set; }
        public bool IsBossDeadAnimSkip { get; private set; }
        public bool IsLoseNext { get; private set; }
        public System.Action FrontTouchAction { get; private set; }
        public bool IsFirstTurnTelop { get { return isFirstTurnTelop; } }
        public SPSkillBase SpSkill { get { return spSkill_; } set { spSkill_ = value; } }
        public ObscuredSpOtherSkill SpOtherSkill { get { return spOtherSkill_; } }
        public bool IsTutorialAuto { get; set; }
        public bool IsTutorialTalk { get; set; }
        public View View3D { get { return view3D_; } }
        public Peltevex.Scenes.Battle.UI.View ViewUI { get { return viewUi_; } }

        /// <summary>
        /// Turns auto mode off, then picks the battle mode. The checks run in order and the first
        /// match wins: a gate-dungeon model gets GateDungeon even if it is also PVP, and a model
        /// that is both PVP and secret gets PVP.
        /// </summary>
        public void OnInit()
        {
            // Every battle starts with auto off. The command handlers only act while
            // AutoMode.Enable is false.
            AutoMode.Enable = false;
            gameManager_ = BattleCommon.Singleton<GameManager>.Instance;
            missionManager_ = BattleCommon.Singleton<MissionManager>.Instance;
            conditionalManager_ = BattleCommon.Singleton<ConditionalManager>.Instance;

            if (model_.IsGateDungeon) // ゲートダンジョン当主戦かどうか取得(NotActionによるターン戻しで倒したかを見分ける為)
            {
                battleMode_ = new Peltevex.Scenes.Battle.BattleMode.GateDungeon(this, gameManager_.IsGateKeeper);
            }
            else if (model_.IsPVP)
            {
                battleMode_ = new Peltevex.Scenes.Battle.BattleMode.PVP(this);
            }
            else if ((bool)model_.IsSecretDungeon)
            {
                battleMode_ = new Peltevex.Scenes.Battle.BattleMode.Secret(this);
            }
            else if ((bool)model_.IsPark)
            {
                battleMode_ = new Peltevex.Scenes.Battle.BattleMode.Park(this);
            }
            else
            {
                battleMode_ = new Peltevex.Scenes.Battle.BattleMode.Normal(this);
            }            
        }

        /// <summary>
        /// Creates the battle UI on every call and reloads auto settings when that works. The rest
        /// runs only once, guarded by FlagPreprocessed and by view3D_ being null.
        /// </summary>
        public void OnStart()
        {
            // UI.
            GameObject objUi = Peltevex.Sys.UI.Manager.Create(ResourcePath.createUI("battle_ui"), null, "battle", null, TALVORA.uGUI.Layer.UI, false);
            if (objUi != null)
            {
                viewUi_ = objUi.GetComponent<Peltevex.Scenes.Battle.UI.View>();
				AutoMode.LoadFromSaveData();
            }
			//↓ ここからはbattle_ui シーン開始時初回かつ、復帰時に行われる処理
			if( flags_[ FlagPreprocessed ] ) return;
			// Set before the one-time setup begins, so a later OnStart, such as on returning to
			// this scene, only recreates the UI.
			flags_[ FlagPreprocessed ] = true;
			//↑ ここから下はbattle_ui シーン開始時に初回のみ行われる処理

            //メインメニューを消す
            Peltevex.Game.MainMenu.Control.Remove();

            // Second guard. If a 3D view already exists, no second view is built, and the later 3D
            // setup and mode change are skipped too.
            if (null != view3D_) return;
            setup3D();

            // 初期状態は隠しておく。
            view3D_.hideAllUnits();

            // デバッグ.
            SetupDebugUI();

            // 敵ターゲット調整.
            adjustTarget();

            // 3dview初期化
            view3D_.setup(viewUi_);
            // Both groups are registered with the view after its own setup, and both receive the
            // same UI view.
            view3D_.setupGroup(model_.PlayerGroup, viewUi_);
            view3D_.setupGroup(model_.EnemyGroup, viewUi_);
            view3D_.changeEnemyFormation(true);

            Peltevex.Common.Context context = Singleton<Peltevex.Common.Context>.Instance;
            // カメラクリア禁止
            context.SetEnableClearCamera(false);

            // The screen starts fully black. Later states are expected to reveal it.
            viewUi_.ScreenColor = Color.black;

            // Gives the 3D view callbacks into this controller for damage popups, the camera field
            // of view and centering the enemy and party groups.
            view3D_.OnDamagePopupCreate = OnDamagePopupCreate;
            view3D_.getFovYFunc = getFovyForAliveUnit;
            view3D_.setEnemyCenterFunc = setEnemyCenter;
            view3D_.setPlayerCenterFunc = setPartyCenter;

            // Hands control to the state machine, starting at LoadInit.
            mode_.set(State.LoadInit);
        }

		/// <summary>
		/// Attaches every command, menu, touch and background handler, and lets the game manager
		/// run control again. The BGM is chosen only on the first call. Pair each call with
		/// StopControl: the += subscriptions on the touch handlers would add a second copy if this
		/// ran twice.
		/// </summary>
		public void StartControl()
		{
			// Buttonにイベント設定.
			viewUi_.Command.BtnAttack.OnClick = onClickButtonAttack;
			viewUi_.Command.BtnPass.OnClick = onClickButtonPass;
			viewUi_.Command.onClickSkill = onClickButtonSkill;
			viewUi_.Command.onPressedSkill = onPressedButtonSkill;
			viewUi_.BtnAuto.OnClick = OnClickAutoAi;
			viewUi_.Menu.OnClickPark = OnClickPark;
			viewUi_.Menu.OnClickChange = onClickChange;
			viewUi_.Menu.OnClickItem = onClickItem;
			viewUi_.Menu.OnClickSituation = OnClickSituation;
			viewUi_.Menu.OnClickWithdraw = onClickWithdraw;
			viewUi_.Menu.OnClickTalkAuto = OnClickTalkAuto;
			viewUi_.BtnSpeed.OnClick = onClickSpeed;
			// Long press on an enemy (via showEnemyDetail) and the UI's own long press on a devil
			// both open the same detail handler.
			onPressedEnemyDevil_ = onPressedDevil;	// 長押しで敵詳細の情報を開く.
			viewUi_.onPressedDevil = onPressedDevil;// 宝箱長押しで詳細の情報を開く
			viewUi_.onClickedDevil = onClickedDevil;

			// セーブデータから設定値を取得
			isAutoAndSpeedLock_ = Peltevex.Common.Context.IsLock( Peltevex.Server.Define.LockMenu.AUTO_BATTLE );
			// 共闘を第1章までクリアしたタイミングで出現するチュートリアルの場合、ロック解除する
			if( model_.FindIngameTutorialData( Peltevex.Server.Define.Tutorial.INGAME_AUTO_BATTLE ) != null )
			{
				isAutoAndSpeedLock_ = false;
			}
			if( model_.BattleType == BATTLE_TYPE.MULTI_BOSS )
			{
				isAutoAndSpeedLock_ = true;
			}
			viewUi_.LockAutoAndSpeedButton( (bool)isAutoAndSpeedLock_ );

			// イベント登録
			TALVORA.Touch.Manager.RegisterTap( onTouchDown );
			TALVORA.Touch.Manager.RegisterStart( onPressedDown );
			TALVORA.Touch.Manager.RegisterRelease( onPressedUp );
			TALVORA.Touch.Manager.RegisterStationary( onPressedStationary );
			TALVORA.Touch.Manager.RegisterMove( onPressedMove );

			// パブリックUIレイヤーの画面背景タッチを設定
			viewUi_.BackTouchHandler.onPointerDown +=  OnUIBackTouchDown;
			viewUi_.BackTouchHandler.onPointerUp += OnUIBackTouchUp;
			viewUi_.FrontTouchHandler.onPointerUp += OnUIFrontTouchUp;

			// チュートリアル初期化
			BattleCommon.Singleton<Tutorial.Manager>.Instance.OnSceneBack();

            // Clears the stop flag that StopControl sets, when a game manager exists.
            if (gameManager_ != null)
            {
                gameManager_.Data.IsStopControl = false;
            }

			//↓ ここからはbattle_ui シーン開始時初回かつ、復帰時に行われる処理
			if( flags_[ FlagBgmPlayed ] ) return;
			// Marked as played before the park check, so park battles also never reach the BGM
			// choice on later calls and keep the existing music.
			flags_[ FlagBgmPlayed ] = true;
			//↑ ここから下はbattle_ui シーン開始時に初回のみ行われる処理

			// 共有場所ではBGMを残しておく
			if( model_.IsPark )
			{
				return;
			}

			// BGM制御
			//BossCheck
			ModelDevil modelDevil = model_.EnemyGroup.findBossOrGateKeeper();
			GameData.WaveData.Type enemyType = modelDevil == null ? GameData.WaveData.Type.Normal : GameData.WaveData.Type.Boss;
			//autoDungeon終了後(NotActonによるターン戻しで倒した時)
			String nextbgm = enemyType == GameData.WaveData.Type.Normal ? "bgm_btl_normal"
				: gameManager_.IsGateKeeper ? "bgm_drama_danger"
					: "bgm_btl_boss";
			gameManager_.Sound.ChangeBGM( nextbgm );
		}

		/// <summary>
		/// Undoes StartControl. It clears every button and menu callback, removes the same touch
		/// and background handlers, and raises IsStopControl on the game manager.
		/// </summary>
		public void StopControl()
		{
			viewUi_.Command.BtnAttack.OnClick = null;
			viewUi_.Command.BtnPass.OnClick = null;
			viewUi_.Command.onClickSkill = null;
			viewUi_.Command.onPressedSkill = null;
			viewUi_.BtnAuto.OnClick = null;
			viewUi_.Menu.OnClickPark = null;
			viewUi_.Menu.OnClickChange = null;
			viewUi_.Menu.OnClickItem = null;
			viewUi_.Menu.OnClickSituation = null;
			viewUi_.Menu.OnClickWithdraw = null;
			viewUi_.Menu.OnClickTalkAuto = null;
			viewUi_.BtnSpeed.OnClick = null;
			// With this null, showEnemyDetail still ends a long press but opens nothing.
			onPressedEnemyDevil_ = null;	// 長押しで敵詳細の情報を開く.
			viewUi_.onPressedDevil = null;	// 宝箱長押しで詳細の情報を開く
			viewUi_.onClickedDevil = null;

			// タッチイベント削除.
			TALVORA.Touch.Manager.UnRegisterTap( onTouchDown );
			TALVORA.Touch.Manager.UnRegisterStart( onPressedDown );
			TALVORA.Touch.Manager.UnRegisterRelease( onPressedUp );
			TALVORA.Touch.Manager.UnRegisterStationary( onPressedStationary );
			TALVORA.Touch.Manager.UnRegisterMove( onPressedMove );

			// タッチイベント削除.
			viewUi_.BackTouchHandler.onPointerDown -= OnUIBackTouchDown;
			viewUi_.BackTouchHandler.onPointerUp -= OnUIBackTouchUp;
			viewUi_.FrontTouchHandler.onPointerUp -= OnUIFrontTouchUp;

            if (gameManager_ != null)
            {
                gameManager_.Data.IsStopControl = true;
            }
        }

        /// <summary>
        /// Allows camera clearing again, which OnStart turned off during setup.
        /// </summary>
        public void OnEnd()
        {
            // ここから抜けても良い.
            Peltevex.Common.Context context = Singleton<Peltevex.Common.Context>.Instance;
            // カメラクリア可能
            context.SetEnableClearCamera(true);
        }

        /// <summary>
        /// Back key priority: an open summoner menu is only closed. Otherwise, in player or enemy
        /// target selection, it marks the target as touched so selection can finish; in other
        /// states it does nothing.
        /// </summary>
        public void OnBackKey()
        {
            if (viewUi_ == null)
            {
                return;
            }

            // ダンジョンの魔貨邪精霊を調べるメニューが開いているなら閉じるだけ
            if (viewUi_.Summoner.IsMenuBtnInteractable)
            {
                viewUi_.Summoner.OnClickMenu();
                return;
            }

            if (mode_.isState(State.TargetSelectPlayer))
            {
                flags_[FlagTargetTouched] = true;
            }
            else if (mode_.isState(State.TargetSelectEnemy))
            {
                flags_[FlagTargetTouched] = true;
                // Zeroes the stored touch so the next target ray test uses the screen origin
                // rather than an earlier tap.
                touchPosition_ = Vector2.zero;
            }
        }

        /// <summary>
        /// Queues an item as the next command. It ignores non-positive IDs, taps outside the
        /// player's pre-action turn or during auto, items not found, and items whose skill has no
        /// active part. Unlike the skill button, SetSkill gets no unit here.
        /// </summary>
        public void OnItemUse(int itemID)
        {
            if (itemID <= 0)
            {
                return;
            }

            if (!IsValidMenuBtnTap(true))	// 行動前のプレイヤーのターンでしか使えない
            {
                return;
            }

            Peltevex.Http.Item.SCBD itemBase = Peltevex.Common.Context.FindItem(itemID);
            if (itemBase == null)
            {
                return;
            }

            Http.DevilSkill.SCObsBD skill = gameManager_.BattleBD.FindDevilSkill(itemBase.skill);
            if (null == skill || null == skill.active)
            {
                return;
            }

            // Closes the situation window, hides its buttons and closes the summoner menu before
            // the command is filled in.
            EventManager.SafeTrigger(new UI.EventSituation() { isClose = true, isButtonHide = true });
            viewUi_.CloseSummonerMenu(false);

            action_.command_.Type = CommandType.ItemUse;
            action_.command_.ItemID = itemID;
            action_.unitEffect_.items_ = model_.BattleItem;
            action_.command_.Name = skill.name;
            action_.command_.SetSkill(skill, null);
        }

        /// <summary>
        /// Resets Unity's global time scale to normal speed.
        /// </summary>
        public void ClearTimeScale()
        {
            Time.timeScale = 1.0f;
        }


        /// <summary>
        /// Enters a state through the state machine's init path.
        /// </summary>
        public void InitMode( State mode )
        {
            mode_.init( mode );
        }

        /// <summary>
        /// Enters a state through the state machine's set path.
        /// </summary>
        public void SetMode( State mode )
        {
            mode_.set( mode );
        }

        #region Private Methods


        /// <summary>
        /// Loads the view prefab from Resources, instantiates it under this object and renames it
        /// to the prefab name, which removes Unity's "(Clone)" suffix.
        /// </summary>
        private void setup3D()
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Battle/view");
            GameObject view = Instantiate(prefab) as GameObject;
            view.name = prefab.name;

            view.transform.SetParent(transform);
            view3D_ = view.GetComponent<View>();
        }

        private void SetupDebugUI()
        {
        }

        private void terminateDebugUI()
        {
        }

        /// <summary>
        /// Handles the next-battle response. A null response sends the game back to the title.
        /// Otherwise it loads the next battle into the model, with a flag for MULTI_BOSS battles,
        /// and notes whether the devil-analysis tutorial is still pending.
        /// </summary>
        private void onBattleNextResponse(TALVORA.Http.Response response, int code, string message)
        {
            if (response == null)
            {
                Peltevex.Common.Static.ReturnTitle();
                return;
            }

            Http.Battle.BattleNextResponse nextResponse = response as Http.Battle.BattleNextResponse;
            model_.setNextBattle(nextResponse, model_.BattleType == BATTLE_TYPE.MULTI_BOSS);

            if (Tutorial.DevilAnalyze.IsNotPlayed(model_))
            {
                // While that tutorial is pending, the chat button is disabled.
                Peltevex.Game.Chat.Control.SetBtnInteractable(false);
                isExistNextTutorial_ = true;
            }
            else
            {
                isExistNextTutorial_ = false;
            }
            // Set last, so anything waiting on this flag sees the model already updated.
            flags_[FlagNextBattleReceived] = true;
        }

        /// <summary>
        /// Tutorial version of onBattleNextResponse, with the same null handling but no tutorial
        /// check.
        /// </summary>
        private void onTutorialBattleNextResponse(TALVORA.Http.Response response, int code, string message)
        {
            if (response == null)
            {
                Peltevex.Common.Static.ReturnTitle();
                return;
            }

            Http.Tutorial.TutorialBattleNextResponse nextResponse = response as Http.Tutorial.TutorialBattleNextResponse;
            model_.setNextBattle(nextResponse);
            flags_[FlagNextBattleReceived] = true;
        }

        /// <summary>
        /// Shows the talk icon over the talk target. isCanTalk_ is cleared first, so every early
        /// return leaves talking disabled. Only start types 1 and 4 show an icon, and only when a
        /// target devil is found.
        /// </summary>
        private void ShowTalkIcon()
        {
            isCanTalk_ = false;

            Http.Battle.SCTalkTarget talkTarget = model_.TalkTarget;
            if (talkTarget == null)
            {
                return;
            }

            int startType = talkTarget.talk_start_type;
            if (startType != 1 && startType != 4)
            {
                return;
            }

            ModelDevil devil = GetTalkTargetDevil();
            if (devil == null)
            {
                return;
            }

            view3D_.showTalkIcon(devil, GotoTalk);
            isCanTalk_ = true;
            gameManager_.Sound.PlaySE(Sound.SE_SYS_CMN.BTL_TALK_IN);
        }

        private void HideTalkIcon()
        {
            isCanTalk_ = false;
            view3D_.hideTalkIcon();
        }

        /// <summary>
        /// Tapping the icon records the target's start type in talkType and enters the Talk state.
        /// The isCanTalk_ check makes stale taps after HideTalkIcon do nothing.
        /// </summary>
        private void GotoTalk()
        {
            if (!isCanTalk_)
            {
                return;
            }

            talkType = model_.TalkTarget.talk_start_type;
            mode_.init(State.Talk);
        }

        /// <summary>
        /// In command mode, pressing the background hides the command panel unless the current
        /// pointer is over an enemy, so a tap on an enemy keeps the panel visible for targeting.
        /// </summary>
        private void OnUIBackTouchDown()
        {
            if (!IsPlayerCommandMode()) return;

            int index = view3D_.testRayEnemiesFromScreen(Input.mousePosition);
            if (index >= 0)
            {
                return;
            }
            viewUi_.Command.Hide();
        }

        /// <summary>
        /// Passes the release to an active talk first, even outside command mode. Then, in command
        /// mode, it shows the command panel that OnUIBackTouchDown hid.
        /// </summary>
        private void OnUIBackTouchUp()
        {
            if (talk_ != null)
            {
                talk_.OnBackTouchUp();
            }

            if (!IsPlayerCommandMode()) return;

            viewUi_.Command.Show();
        }

        /// <summary>
        /// Runs the front-layer action when one is set.
        /// </summary>
        private void OnUIFrontTouchUp()
        {
            if (FrontTouchAction == null)
            {
                return;
            }
            FrontTouchAction();
        }

        /// <summary>
        /// Resolves the current enemy target and always refreshes both views. While a touch is
        /// pending and no drama view exists, a tap on an enemy replaces the target. adjust lets the
        /// enemy group correct the index. Example: target 0 and a tap that hits enemy 2 gives 2; if
        /// adjust keeps 2, the select sound plays once and TargetEnemyIndex becomes 2.
        /// </summary>
        public void UpdateTarget(bool adjust, bool isAnalyzeShow = true)
        {
            int target = TargetEnemyIndex;
            if (flags_[FlagTargetTouched] && ViewOnDrama.GetInstance() == null)
            {
                int touched = view3D_.testRayEnemiesFromScreen(touchPosition_);
                if (0 <= touched)
                {
                    target = touched;
                }
            }

            if (adjust)
            {
                target = model_.EnemyGroup.adjustTarget(target);
            }

            if (target != TargetEnemyIndex)
            {
                Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_SELECT_NRM);
                TargetEnemyIndex = target;
            }

            viewUi_.UpdateTargetView(TargetEnemyIndex);
            view3D_.setTarget(TargetEnemyIndex, isAnalyzeShow);
        }

        /// <summary>
        /// Corrects the stored target through the enemy group without updating any view; OnStart
        /// uses it before the groups are set up.
        /// </summary>
        private void adjustTarget()
        {
            TargetEnemyIndex = model_.EnemyGroup.adjustTarget(TargetEnemyIndex);
        }

        /// <summary>
        /// Long-press check. While FlagEnemyPressed is set, each call adds unscaled time. Once 0.5
        /// s is reached, details open only if the start and current points hit the same enemy.
        /// Example: a press that starts on enemy 1 and moves to enemy 2 opens nothing. The timer
        /// and flag are reset either way, so one press opens details at most once.
        /// </summary>
        private void showEnemyDetail()
        {
            if (!flags_[FlagEnemyPressed])
            {
                return;
            }

            pressedTimer_ += Time.unscaledDeltaTime;
            if (pressedTimer_ >= 0.5f)
            {
                int startIndex = view3D_.testRayEnemiesFromScreen(pressedStartPosition_);
                int currentIndex = view3D_.testRayEnemiesFromScreen(pressedCurrentPosition_);
                if (startIndex >= 0 && currentIndex >= 0 && startIndex == currentIndex && onPressedEnemyDevil_ != null)
                {
                    onPressedEnemyDevil_(model_.EnemyGroup.getUnitByIndex(startIndex));
                }
                pressedTimer_ = 0.0f;
                flags_[FlagEnemyPressed] = false;
            }
        }

        #region コマンド

        /// <summary>
        /// Sets a plain attack for the acting unit and stores the choice by the unit's Uniq. It is
        /// ignored outside command mode, during auto, or when the command panel is not initialized.
        /// </summary>
        private void onClickButtonAttack()
        {
            if (!IsPlayerCommandMode()) return;
			if ( !AutoMode.Enable )
			{
				ModelDevil unit = action_.Unit;
				if( !viewUi_.isCommandInitialized () )
				{
					// Touchしてから時間が経過してコマンドの候補が異なるとき.
					// コマンド選択と 実行に時間差があるため.
					return;
				}
				action_.command_.SetAttack( unit );
				action_.command_.Name = TALVORA.Text.Manager.GetText("battle_action_attack");
				long unitUniq = action_.unitEffect_.Unit.Uniq;
				AutoMode.SaveSkill( unitUniq, CommandType.Attack, 0 );
			}
		}

        /// <summary>
        /// Same guards as the attack button. It sets a pass, stores it for the unit and plays the
        /// select sound.
        /// </summary>
        private void onClickButtonPass()
        {
            if (!IsPlayerCommandMode()) return;
			if ( !AutoMode.Enable )
			{
				if( !viewUi_.isCommandInitialized() )
				{
					// Touchしてから時間が経過してコマンドの候補が異なるとき.
					// コマンド選択と 実行に時間差があるため.
					return;
				}
				action_.command_.Type = CommandType.Pass;
				action_.command_.Name = TALVORA.Text.Manager.GetText("battle_action_pass");
				long unitUniq = action_.unitEffect_.Unit.Uniq;
				AutoMode.SaveSkill( unitUniq, CommandType.Pass, 0 );
				Peltevex.Sys.Sound.SE.Player.Play( Sound.SE_SYS_CMN.SYS_SELECT_NRM );
			}
		}

        /// <summary>
        /// Picks skill idx from the unit's raw skill list. An idx at or past the list's end, a null
        /// slot, or a skill that cannot be used against the current groups leaves the command
        /// unchanged. The chosen skill's id is stored with the unit.
        /// </summary>
        private void onClickButtonSkill( int idx )
        {
            if (!IsPlayerCommandMode()) return;
			if ( !AutoMode.Enable )
			{
				if( !viewUi_.isCommandInitialized() )
				{
					// Touchしてから時間が経過してコマンドの候補が異なるとき.
					// コマンド選択と 実行に時間差があるため.
					return;
				}

				if( action_.unitEffect_.Unit.RawSkillBD.Length <= idx ) return;

				Http.DevilSkill.SCObsBD skill = action_.unitEffect_.Unit.RawSkillBD[ idx ];
				if ( skill != null )
				{
					//討伐では使えないタイプのスキルの場合、発動しない
					if ( !Peltevex.Scenes.Battle.Skill.Common.IsInvocableSkill( skill, model_.PlayerGroup, model_.EnemyGroup ) )
					{
						return;
					}
					action_.command_.Type = CommandType.Skill;
					action_.command_.Name = skill.name;
					action_.command_.SetSkill( skill, action_.Unit );
					long unitUniq = action_.unitEffect_.Unit.Uniq;
					int skillId = skill.id;
					AutoMode.SaveSkill( unitUniq, CommandType.Skill, skillId );
				}
			}
		}

        /// <summary>
        /// Tutorial version that always takes the first entry of SkillBD rather than a slot from
        /// RawSkillBD.
        /// </summary>
        private void onTutorialClickButtonSkill()
        {
            if (!IsPlayerCommandMode()) return;
			if ( !AutoMode.Enable )
			{
				if( !viewUi_.isCommandInitialized() )
				{
					// Touchしてから時間が経過してコマンドの候補が異なるとき.
					// コマンド選択と 実行に時間差があるため.
					return;
				}
				action_.command_.Type = CommandType.Skill;
				Http.DevilSkill.SCObsBD skill = action_.Unit.SkillBD[0];
				action_.command_.Name = skill.name;
				action_.command_.SetSkill( skill, action_.Unit );
				long unitUniq = action_.unitEffect_.Unit.Uniq;
				int skillId = skill.id;
				AutoMode.SaveSkill( unitUniq, CommandType.Skill, skillId );
			}
		}

        /// <summary>
        /// Long press on a skill button opens its detail scene, passing whether that slot is
        /// awakened. It is ignored outside command mode or during auto.
        /// </summary>
        private void onPressedButtonSkill( int idx )
        {
            if (!IsPlayerCommandMode()) return;
			if ( !AutoMode.Enable )
			{
				Http.DevilSkill.SCSkill skill = action_.unitEffect_.Unit.Skill[ idx ];
				onPressedButtonSkill( skill, action_.unitEffect_.Unit.isSkillAwake( idx ) );
			}
		}

        /// <summary>
        /// Adds the simple skill detail scene on top of the battle with the given skill.
        /// </summary>
        private void onPressedButtonSkill( Http.DevilSkill.SCSkill skill, bool isAwakeSkill )
        {
            scene_.OnAddScene( "DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument( skill, isAwakeSkill, null ) );
        }

        /// <summary>
        /// AIAutoのみOFFに
        /// </summary>
        void AIAutoDisable()
        {

            AutoMode.Enable = false;
            Peltevex.Common.Static.setPrefInt(Peltevex.Common.Static.PrefKey.QuestAutoModeType, 99);

			if(!mode_.isState(Control.State.Talk))
			{
				// 戦況確認画面で復帰する際にはboolパラメータのみ変更し、オンになるときにシンプルステータス画面側でボタンの表示をしている
				viewUi_.HideSimpleInfo();
				// 自動ボタン非表示
				viewUi_.HideAutoSituationButton();
			}
            viewUi_.SetAutoState( AutoMode.Enable, AutoMode.Type );
        }

        /// <summary>
        /// Toggles AI auto. It refuses while sub-buttons are disabled, while auto and speed are
        /// locked (showing the lock message), or during tutorial talk. The toggle is chosen from
        /// the current state at tap time. During dungeon auto-move it runs only after OK in a
        /// confirmation dialog; otherwise it runs at once.
        /// </summary>
        private void OnClickAutoAi()
        {
            if (!gameManager_.IsEnableSubButton) return;
			if( (bool)isAutoAndSpeedLock_ )
			{
				Peltevex.Common.Context.DispLockMsg();
				return;
			}

			if( IsTutorialTalk )	// チュートリアル会話中
			{
				BattleCommon.TutorialWarning();
				return;
			}

            gameManager_.Sound.PlaySE(Sound.SE_SYS_CMN.BTL_AUTO_DEC);
            System.Action actAutoTap;

            //userのautoは任意でON/OFF
			if( !AutoMode.Enable )
            {
                // Enabling saves the AI type as the preference. The simple info and auto button
                // are shown only when the situation window is closed and the state is not Talk.
                actAutoTap = delegate ()
                {
					AutoMode.Enable = true;
					AutoMode.Type = AutoMode.AutoType.AI;
					Peltevex.Common.Static.setPrefInt(Peltevex.Common.Static.PrefKey.QuestAutoModeType, (int)AutoMode.AutoType.AI);

					viewUi_.SetAutoState( AutoMode.Enable, AutoMode.Type );
					// 戦況確認画面が表示されていない場合のみ表示
					if ( !viewUi_.IsShowBattleSituationWindow && !mode_.isState(Control.State.Talk))
					{
						// シンプルステータス画面表示
					    viewUi_.ShowSimpleInfo();
						// 自動ボタン表示
						viewUi_.ShowAutoSituationButton();
					}
                };
            }
            else
            {
                actAutoTap = delegate () {
					AIAutoDisable();
				};
            }

			// ダンジョンの自動進行時のみ確認ダイアログ表示
			if( !gameManager_.IsDungeonAutoMove )
			{
				actAutoTap();
				return;
			}
			string strMessage = string.Empty;
			if ( !AutoMode.Enable )
			{
				strMessage = TALVORA.Text.Manager.GetText("battle_dungeon_auto_result_on");
			}
			else
			{
				strMessage = TALVORA.Text.Manager.GetText("battle_dungeon_auto_result_off");
			}

			// The dialog reference is cleared when it closes. A selection above 0 (OK) runs the
			// toggle chosen before the dialog opened, and Cancel leaves auto unchanged.
			autoResultDialog_ = new Peltevex.Common.UI.Dialog.Control( null, strMessage, null, delegate ( int _select )
			{
				autoResultDialog_ = null;
				// OKが押された場合はダンジョン結果表示
				if ( 0 < _select )
				{
					actAutoTap();
				}
			}, Peltevex.Common.UI.Dialog.Size.Auto, Peltevex.Common.UI.Dialog.Button.OkCancel);

        }

        /// <summary>
        /// Gate for menu buttons. It refuses during auto and, when isPlayerTurnOnly is set, outside
        /// player command mode. Each refusal shows the same floating message.
        /// </summary>
        private bool IsValidMenuBtnTap( bool isPlayerTurnOnly = false )
        {
            System.Action called = delegate () { Peltevex.Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText("battle_invalid_menu_btn_tap") ); };

            if ( AutoMode.Enable )
            {
                called();
                return false;
            }

            if ( isPlayerTurnOnly && !IsPlayerCommandMode() )
            {
                called();
                return false;
            }

            return true;
        }
        #endregion

        #endregion
    }
}
