/*
 * Runs the Home scene's loading and lifecycle. OnInitScene starts three server requests (home
 * data, notifications, AR reward) and the asset bundle load, and registers a progress ID for each
 * plus one for the Unity stage. Each callback marks its own ID done, and the Loading coroutine
 * decides whether to show an indicator while they finish. The stage itself is loaded by LoadStage,
 * which starts only after the previous scene is destroyed and the asset bundles are ready. The
 * ReceiveResult overloads take results from scenes added on top of Home and mostly just raise
 * DoneAddScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALVORA;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Utility;
using Peltevex.Sys;
using Peltevex.Http;
using Peltevex.Game;
using Peltevex.Game.Facility;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.AR;
using Random = UnityEngine.Random;

using Text = TALVORA.Text.Manager;


namespace Peltevex.Scenes.Home
{
	public class Scene : Common.Scene.Base
	{
		/// <summary>
		/// When true, a PackBuy result counts as the end of an added scene instead of moving on to
		/// the daily prize or daily effect step.
		/// </summary>
		public bool is_reccomend = false;
		/// <summary>
		/// Chooses NextDailyPrize over NextDailyEffect after a PackBuy result, and is cleared once
		/// that choice has been used.
		/// </summary>
		public bool is_daily_prize = false;

		/// <summary>
		/// Set to true by the ReceiveResult overloads when an added scene returns. PackBuy sets it
		/// only when is_reccomend is true.
		/// </summary>
		public bool DoneAddScene
		{
			get
			{
				return doneAddScene;
			}

			set
			{
				doneAddScene = value;
			}
		}

		public bool HomeSceneSequenceContinue
		{
			get
			{
				return homeSceneSequenceContinue;
			}

			set
			{
				homeSceneSequenceContinue = value;
			}
		}

		/// <summary>
		/// Neither is assigned in this class, yet OnInitScene and the callbacks use both without
		/// null checks, so they must be set before OnInitScene runs.
		/// </summary>
		private Control control_ = null;
		private Model model_ = null;

		/// <summary>
		/// Hashed keys for the base class progress tracker. Loading waits until all registered keys
		/// are done; ProgressID_Stage is removed when the asset bundle load fails.
		/// </summary>
		private readonly uint ProgressID_Connect		= calcHash("connect");
		private readonly uint ProgressID_Ab				= calcHash("ab");
		private readonly uint ProgressID_Stage			= calcHash("stage");
		private readonly uint ProgressID_ConnectNotice	= calcHash("connect_notice");
		private readonly uint ProgressID_ConnectARReward	= calcHash("connect_arreward");

		/// <summary>
		/// Set by the asset bundle callback whether or not it succeeded. LoadStage polls this flag
		/// before looking at abError.
		/// </summary>
		private bool loaded_stage = false;
		/// <summary>
		/// Stays null until LoadStage has issued the Unity load of "home".
		/// </summary>
		private AsyncOperation asyncStage = null;
		private bool abError = false;
		private bool doneAddScene = false;
		private bool homeSceneSequenceContinue = false;

		private Peltevex.Scenes.Home.Connect connect_ = new Peltevex.Scenes.Home.Connect();
		private Peltevex.Scenes.ARTalkTGS.Connect connect_ar_reward = new Peltevex.Scenes.ARTalkTGS.Connect();

		public const string SceneID = "Home";

		/// <summary>
		/// Connect and LoadAB register their progress IDs before Loading starts, so Loading's
		/// checks already see those IDs.
		/// </summary>
		public override void OnInitScene()
		{
			this.control_.OnInit();
			this.Connect();
			this.LoadAB();
			this.startCoroutine("Loading", this.Loading());
		}

		/// <summary>
		/// The Unity "home" scene load is held back until the previous scene is gone.
		/// </summary>
		public override void OnDestroyedPrevScene()
		{
			if (this.asyncStage == null)
			{
				this.startCoroutine("home", this.LoadStage());
			}
		}

		public override void OnStartScene()
		{
			// A failure in any of the three loads keeps the BGM and the controller from starting.
			// A failed home request with a positive code has already sent the player back to the
			// title.
			if ( connect_.error || abError || connect_ar_reward.error ) return;
			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home", false);
			this.control_.OnStart();
		}

		public override void OnStartControl()
		{
			if ( connect_.error || abError || connect_ar_reward.error ) return;
			this.enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl()
		{
			this.enableBack = false;
			this.control_.StopControl();
		}

		public override void OnEndScene()
		{
			this.control_.OnEnd();
		}

		/// <summary>
		/// Loading "empty" in single mode drops the home scene before its bundle is unloaded and
		/// its "home" UI group is cleared.
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			this.control_.OnOverrideDestroy();
			UnityEngine.SceneManagement.SceneManager.LoadScene("empty");
			TALVORA.Ab.Manager.Unload("home.unity", false);
			TALVORA.uGUI.Manager.ClearGroup("home");
		}

		/// <summary>
		/// Backing out asks for confirmation. The second button of the OkCancel pair changes to
		/// Title, unloading scenes and clearing the scene stack.
		/// </summary>
		public override void OnBackScene()
		{
			Common.UI.Dialog.Button[] buttons = Common.UI.Dialog.Button.OkCancel;
			buttons[1].onClick = () => {
				var attr = Peltevex.Sys.Scene.Attribute.NoReturnFade;
				attr.unload = true;
				attr.clearStack = true;
				this.OnNextScene("Title", attr);
			};
			new Common.UI.Dialog.Control(null, Text.GetText("home_back_msg"), null, null, Common.UI.Dialog.Size.S, buttons);
		}

		/// <summary>
		/// A null or empty id pops the scene stack. Any other id changes scene with attr, which may
		/// be null.
		/// </summary>
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back();
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// The flag is cleared on the argument after it is copied, so the same argument object
		/// reads false afterwards.
		/// </summary>
		private void ReceiveArgument(string prevSceneId, Peltevex.Scenes.Home.Argument arg)
		{
			this.model_.isAfterLogin = arg.is_after_login;
			arg.is_after_login = false;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Notice.Result result)
		{
			DoneAddScene = true;

		}
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.LoginBonus.Result result)
		{
			DoneAddScene = true;
		}

		/// <summary>
		/// Without is_reccomend, the daily flow continues: the prize step if is_daily_prize was set
		/// (clearing it), otherwise the effect step. A completed purchase also fetches
		/// notifications again so the home list shows the change.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Shop.PackBuy.Result result)
		{
			if(is_reccomend == true)
			{
				DoneAddScene = true;
			}
			else{

				if(is_daily_prize == true)
				{
					is_daily_prize = false;
					control_.NextDailyPrize(true);
				}else{
					control_.NextDailyEffect(true);
				}
			}

			if(result.isBuy == true)
			{
				Peltevex.Game.Notifications.Connect notice_connect = new Peltevex.Game.Notifications.Connect();
				notice_connect.RequestNotification(1, (res, _res_code) => {
					if (res != null) {
						this.model_.notifications = res.notifications;
						this.control_.UpdateNotificationList();
					}
				});
			}
		}

		/// <summary>
		/// Stores whether a growup offer was taken and its id, so the model can act on it later.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.GrowupOffer.Result result)
		{
			DoneAddScene = true;

			model_.is_got_growup_offer = result.is_got;
			model_.got_id = result.id;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SpecialOffer.Result result)
		{
			DoneAddScene = true;

			if(result.isBuy == true)
			{
				Peltevex.Game.Notifications.Connect notice_connect = new Peltevex.Game.Notifications.Connect();
				notice_connect.RequestNotification(1, (_res, _res_code) => {
					if (_res != null) {
						this.model_.notifications = _res.notifications;
						this.control_.UpdateNotificationList();
					}
				});
			}
		}

		/// <summary>
		/// Every callback marks its progress ID done even on failure, so Loading is never stuck
		/// waiting. Only the home request decides success, through connect_.error.
		/// </summary>
		private void Connect()
		{
			addProgress(this.ProgressID_Connect);
			addProgress(this.ProgressID_ConnectNotice);
			addProgress(this.ProgressID_ConnectARReward);

			this.connect_.RequestHome(Common.Context.isArSupported, (_res, res_code) => {
				// Recorded on every response, failed ones included.
				Common.Context.home_ts = TALVORA.Common.Time.Manager.clientTime;

				if (_res != null) {
					EventTrackerPluginManager.TrackEvent(_res.apps_flyer_event_list);
					Game.PlayerInfo.Model.Setup(_res.usr);
					Game.PlayerInfo.Model.InitializeAwakeItems(_res.awake_items);
					this.model_.Initialize(_res);
					TALVORA.DevCap.Manager.userName = Game.PlayerInfo.Model.User.name;
					Text.SetSystemData("rank_name",Game.PlayerInfo.Model.User.rnknm);
				}
				else if (res_code > 0) {
					Peltevex.Common.Static.ReturnTitle();	// タイトルに戻る
				}

				setDoneProgress(this.ProgressID_Connect, true);
			});

			Peltevex.Game.Notifications.Connect notice_connect = new Peltevex.Game.Notifications.Connect();
			notice_connect.RequestNotification(1, (_res, _res_code) => {
				if (_res != null) {
					this.model_.notifications = _res.notifications;
				}
				setDoneProgress(this.ProgressID_ConnectNotice, true);
			});

			// AR参加報酬情報を取得
			List<Common.AR.TalkPlayerPrefs.CompData> data_list = Common.AR.TalkPlayerPrefs.GetCompList();
			// Only the oldest stored record is sent each time. Code 0 removes it (and builds the
			// reward when data came back), code -1 removes it with no reward, and any other code
			// leaves it stored for a later Connect to send again.
			if (data_list.Count > 0) {
				Common.AR.TalkPlayerPrefs.CompData comp_data = data_list[0];	// 先に記録されたデータから取得
				connect_ar_reward.RequestARReward((_ar_res, _res_cod) => {
					if (_res_cod == 0) {
						Common.AR.TalkPlayerPrefs.DeleteCompData(comp_data.id, comp_data.is_place);
						if (_ar_res != null) {
							// API成功したので報酬を作成
							this.model_.Initialize(_ar_res);
						}
					}
					else if (_res_cod == -1) {
						// カードを持っていなかったので報酬なし、プレイヤープレフからも外す
						Common.AR.TalkPlayerPrefs.DeleteCompData(comp_data.id, comp_data.is_place);
					}
					setDoneProgress(this.ProgressID_ConnectARReward, true);	// 先に進める
				}, comp_data.id, comp_data.is_place);
			}
			else {
				// AR参加報酬は無いので
				setDoneProgress(this.ProgressID_ConnectARReward, true);	// 先に進める
			}

		}
		/// <summary>
		/// Downloads the Serif data and loads the home.unity bundle. AbInitLoader.Setup reports
		/// success or failure, and on failure the Stage progress is removed so Loading does not
		/// wait for a stage that will never load.
		/// </summary>
		private void LoadAB()
		{
			this.addProgress(this.ProgressID_Ab);
			this.addProgress(this.ProgressID_Stage);

			TALVORA.Ab.Manager.Download(Game.Facility.Serif.GetData(), null);
			TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("home.unity"), null, false);
			AbInitLoader.Setup((bool _success) => {
				this.loaded_stage = true;
				this.abError = ! _success;
				this.setDoneProgress(this.ProgressID_Ab, true);
				if (this.abError)
				{
					this.removeProgress(this.ProgressID_Stage);
				}
			});
		}

		/// <summary>
		/// Polls once per frame until the bundle callback has run. It stops without marking Stage
		/// done on a bundle error, or when LoadSceneAsync returns null.
		/// </summary>
		private IEnumerator LoadStage()
		{
			while( ! this.loaded_stage)
			{
				yield return null;
			}

			if (this.abError)
			{
				yield break;
			}

			this.asyncStage = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("home");
			if (this.asyncStage == null)
			{
				yield break;
			}

			while( ! this.asyncStage.isDone)
			{
				yield return null;
			}
			// The extra frame means anything waiting on isDoneProgressAll resumes at least one
			// frame after the scene load reports isDone.
			yield return null;	// TRICK : もう少し実行順を後にする
			this.setDoneProgress(this.ProgressID_Stage, true);
		}

		/// <summary>
		/// Waits for the home request, then gives everything one second of real time. For example,
		/// if all loads finish at 0.4 s, no indicator is shown. If they finish at 2.5 s, the
		/// indicator shows from about 1 s until 2.5 s.
		/// </summary>
		private IEnumerator Loading()
		{
			while( ! this.checkDoneProgress(this.ProgressID_Connect))
			{
				yield return null;
			}

			// The AR reward error is not checked here; its progress is marked done either way.
			if ( connect_.error || abError )
			{
				yield break;
			}

			float currentTime = UnityEngine.Time.realtimeSinceStartup;
			float waitTime    = currentTime + 1f;
			while (UnityEngine.Time.realtimeSinceStartup < waitTime)
			{
				if (this.isDoneProgressAll())
				{
					yield break;
				}
				yield return null;
			}

			bool isIndicator = false;
			if (!this.isDoneProgressAll())
			{
				Peltevex.Common.UI.Indicator.Start(false);
				isIndicator = true;
			}

			while( ! this.isDoneProgressAll())
			{
				yield return null;
			}

			if (isIndicator)
			{
				Peltevex.Common.UI.Indicator.Stop();
			}
		}
	}
}
