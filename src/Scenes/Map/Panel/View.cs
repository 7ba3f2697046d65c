/*
 * Drives the map screen's menu panel. Create loads the prefab and calls Setup, which wires each
 * button to a public delegate and sets the lock overlays, the gate-dungeon and PvP countdowns and
 * the event badges from the server lock state and the timestamps passed in. Clicks and countdown
 * timeouts are forwarded only through those delegates, so the owner can assign them after Create.
 * DGOpen, DGClose and PvpOpen later switch states in place, reusing the ts field and the
 * RestTimeView objects. When a season end time is given, Update keeps the PvP season text current.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Game;
using Peltevex.Game.Event;
using TALVORA.Common.Time;
using TALVORA.Text;
using Peltevex.Http.Event;
using Peltevex.Common;

namespace Peltevex.Scenes.Map.Panel
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Raised when the gate-dungeon countdown set up in Setup times out, whether it was
		/// counting to the opening or to the end.
		/// </summary>
		public System.Action onChangeState;
		/// <summary>
		/// Raised with true only when the PvP aggregation countdown (pvp_end_ts) times out.
		/// </summary>
		public System.Action<bool> onChangePvpState;
		public System.Action onBtnTower;
		public System.Action onBtnGD;
		public System.Action onBtnGDInfo;
		public System.Action onBtnPVP;
		public System.Action onBtnDB;
		public System.Action onBtnStory;
		public System.Action onQuick;
		public System.Action onReadBack;
		/// <summary>
		/// Raised only if Setup created the secret quest button; otherwise nothing ever calls it.
		/// </summary>
		public System.Action onButtonSecretQuest;

		[SerializeField]
		private Button btnTower;
		[SerializeField]
		private Button btnGD;
		[SerializeField]
		private Button btnPVP;
		[SerializeField]
		private Button btnDB;
		[SerializeField]
		private Button btnStory;
		[SerializeField]
		private GameObject lockTower;
		[SerializeField]
		private GameObject lockGD;
		[SerializeField]
		private GameObject lockPVP;
		[SerializeField]
		private GameObject lockDB;
		[SerializeField]
		private Button btnQuickList;
		[SerializeField]
		private Animator panelAnim;
		[SerializeField]
		private Text ts_text;
		[SerializeField]
		private RestTimeView restTimeView;
		[SerializeField]
		private GameObject[] TutorialObj;
		[SerializeField]
		private GameObject timeObj;
		[SerializeField]
		private GameObject lock_icon;

		[SerializeField]
		private Button btnGDInfo;
		[SerializeField]
		private Animator panelGDInfoAnim;

		[SerializeField]
		private Text txtRestTimePvp;
		[SerializeField]
		private Text txtRestTimePvpSeasonEndDays;
		[SerializeField]
		private Text txtRestTimePvpSeasonEndTime;
		[SerializeField]
		private RestTimeView restTimePvp;

		[SerializeField]
		private Button btnReadBack;

		[SerializeField]
		private Transform trsEvBdgTower;
		[SerializeField]
		private Transform trsEvBdgGateDungeon;
		[SerializeField]
		private Transform trsEvBdgDevilBuster;
		[SerializeField]
		private Transform trsEvBdgPVP;
		[SerializeField]
		private Transform trsEvBdgStory;
		[SerializeField]
		private Transform trsEvTicker;
		[SerializeField]
		private Transform trsSecretQuest;

		/// <summary>
		/// Target timestamp of the current gate-dungeon countdown; Setup, DGOpen and DGClose
		/// overwrite it, and it is 0 in the tutorial-locked case.
		/// </summary>
		long ts;
		private TickerView tickerView;

		// PVPシーズン終了時間計算
		private bool enable_pvp_season_end_;
		private long pvp_season_end_ts_;
		/// <summary>
		/// Client time of the last season-text refresh; starting at 0 makes the first Update after
		/// enabling refresh at once.
		/// </summary>
		long uploadTime = 0;

		/// <summary>
		/// Stays null unless Setup's unlock and flag checks pass, which is why
		/// ToggleSecretQuestButtonBalloon checks it.
		/// </summary>
		private Common.UI.ButtonSecretQuest buttonSecretQuest;

		/// 作成
		public static View
		Create(Transform root, bool is_open, long gd_open_ts, long gd_end_ts, long pvp_end_ts, long pvp_season_end_ts, bool isPvpBeta, bool isSecretQuest)
		{
			// The listeners and lock states are all in place before the caller receives the
			// instance.
			View obj = Sys.UI.Manager.Create<View>("Prefabs/Map/Panel/map_btn", root, "map_panel");
			obj.Setup(is_open, gd_open_ts, gd_end_ts, pvp_end_ts, pvp_season_end_ts, isPvpBeta, isSecretQuest);
			return obj;
		}
		/// パネル表示
		public void OpenPanel()
		{
			panelAnim.SetTrigger("entry");
		}
		/// パネル非表示
		public void ClosePanel()
		{
			TutorialUnSet();
			panelAnim.SetTrigger("out");
		}
		/// ゲート＆ダンジョン開放
		public void DGOpen(long end_ts)
		{
			ts = end_ts;
			// Restarts the countdown toward the closing time without touching onTimeout, so
			// whatever Setup assigned still handles the timeout.
			if (restTimeView  != null) restTimeView.Setup(ts, null, false, -1, Static.TimeFormat.HHMMSS);
			if (ts_text != null) ts_text.text = TALVORA.Text.Manager.GetText("map_open_time_msg");
			// The info panel animation is only driven while the gate dungeon is unlocked, matching
			// Setup.
			if(!Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON) && panelGDInfoAnim != null){
				panelGDInfoAnim.SetTrigger("open");
			}
			if(btnGD != null) btnGD.interactable = true;
		}
		/// ゲート＆ダンジョン閉鎖
		public void DGClose(long open_ts)
		{
			ts = open_ts;
			if (restTimeView != null) restTimeView.Setup(ts, null, false, -1, Static.TimeFormat.HHMMSS);
			if (ts_text != null) ts_text.text = TALVORA.Text.Manager.GetText("map_close_time_msg");
			if(!Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON) && panelGDInfoAnim != null){
				panelGDInfoAnim.SetTrigger("close");
			}
			if(btnGD != null) btnGD.interactable = false;
		}
		// クイックリスト表示
		public void SetQuick(bool set)
		{
			// Unlike most methods here, this one does not check for null and needs btnQuickList
			// assigned.
			btnQuickList.gameObject.SetActive(set);
		}
		// チュートリアルオブジェクト表示
		public void TutorialSetup(int i)
		{
			// Tags only entry i and leaves the others as they are; an i outside the array throws
			// IndexOutOfRangeException.
			TutorialObj[i].gameObject.tag = "tutorial_tgt_node_0";
		}
		// チュートリアルオブジェクト非表示
		public void TutorialUnSet()
		{
			// Resets every entry, so any earlier TutorialSetup calls are undone together.
			for (int i = 0; i < TutorialObj.Length; i++)
				TutorialObj[i].gameObject.tag = "Untagged";
		}
		// 秘密クエストチュートリアルオブジェクト表示
		public void TutorialSetupSecretQuestMap(bool isSet)
		{
			btnDB.gameObject.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
		}

		public void PvpOpen(bool isOpen)
		{
			// The PvP timer object and the button are switched together; Setup may override the
			// button afterwards for aggregation.
			restTimePvp.gameObject.SetActive(isOpen);
			btnPVP.interactable = isOpen;
		}

		/// イベントティッカー開始
		public void OpenTicker()
		{
			// tickerView is only created when events were open during Setup, so both ticker calls
			// do nothing otherwise.
			if (null == tickerView) return;
			tickerView.OnEntry();
		}
		/// イベントティッカー終了
		public void CloseTicker()
		{
			if (null == tickerView) return;
			tickerView.OnOut();
		}

		public void ToggleSecretQuestButtonBalloon()
		{
			if (null != this.buttonSecretQuest)
			{
				this.buttonSecretQuest.ToggleBalloon();
			}
		}

		private void Setup(bool is_open, long gd_open_ts, long gd_end_ts, long pvp_end_ts, long pvp_season_end_ts, bool isPvpBeta, bool isSecretQuest)
		{
			// While the gate dungeon is locked and its in-game tutorial is listed, the info button
			// is hidden and gets no listener.
			if (Context.IsLock (Peltevex.Server.Define.LockMenu.GATE_DUNGEON) == true && Context.IsInGameTutorialList (Peltevex.Server.Define.Tutorial.INGAME_GATEDUNGEON)) {
				btnGDInfo.gameObject.SetActive (false);
			} else {
				btnGDInfo.onClick.AddListener (() => {
					if (onBtnGDInfo != null) onBtnGDInfo();
				});
			}
			// Each lambda reads its delegate at click time, so a delegate set or replaced later
			// still takes effect.
			btnTower.onClick.AddListener(() => { if (onBtnTower != null) onBtnTower(); });
			btnGD.onClick.AddListener(() => { if (onBtnGD != null) onBtnGD(); });
			btnPVP.onClick.AddListener(() => { if (onBtnPVP != null) onBtnPVP(); });
			btnDB.onClick.AddListener(() => { if (onBtnDB != null) onBtnDB(); });
			btnStory.onClick.AddListener(() => { if (onBtnStory != null) onBtnStory(); });
			btnQuickList.onClick.AddListener(() => { if (onQuick != null) onQuick(); });
			btnReadBack.onClick.AddListener(() => { if (onReadBack != null) onReadBack(); });

			// ロック確認
			bool _lock = Context.IsLock(Peltevex.Server.Define.LockMenu.SPECIAL_DUNGEON_AWAKEN) &&
				Context.IsLock(Peltevex.Server.Define.LockMenu.SPECIAL_DUNGEON_SECRET) &&
				Context.IsLock(Peltevex.Server.Define.LockMenu.SPECIAL_DUNGEON_MAGATAMA);

			// The DB button is locked only when all three special dungeon menus are locked;
			// unlocking any one of them enables it.
			btnDB.interactable = !_lock;
			lockDB.SetActive(_lock);

			// Example: DB unlocked, isSecretQuest true and trsSecretQuest set creates the button;
			// if any of the three is missing, buttonSecretQuest stays null.
			if (_lock == false && isSecretQuest == true && this.trsSecretQuest != null)
			{
				this.buttonSecretQuest = Common.UI.ButtonSecretQuest.Create(this.trsSecretQuest, string.Empty);
				this.buttonSecretQuest.onClick = () =>
				{
					if (onButtonSecretQuest != null) onButtonSecretQuest();
				};
			}

			// PvpOpen(!pvpLock) sets the button and timer first; the PvP block further down may
			// then disable the button again.
			bool pvpLock = Context.IsLock(Peltevex.Server.Define.LockMenu.PVP);

			PvpOpen(!pvpLock);
			lockPVP.SetActive(pvpLock);

			// 隠しダンジョン解放条件
			bool lockFlgTower = Context.IsLock(Peltevex.Server.Define.LockMenu.TOWER);
			btnTower.interactable = !lockFlgTower;
			lockTower.SetActive(lockFlgTower);

			// 開放状態
			if (is_open == true && btnGD.interactable)
			{
				// This branch depends on btnGD.interactable, which Setup has not changed before
				// this point.
				ts = gd_end_ts;
				btnGD.interactable = true;
				if(!Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON)){
					panelGDInfoAnim.SetTrigger("open_entry");
				}
				ts_text.text = TALVORA.Text.Manager.GetText("map_open_time_msg");

				if(Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON) == true && Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON) == false){
					restTimeView.gameObject.SetActive(false);
				}else{
					restTimeView.gameObject.SetActive(true);
					restTimeView.Setup(ts, null, false, -1, Static.TimeFormat.HHMMSS);

					restTimeView.onTimeout = () =>
					{
						if (onChangeState != null) onChangeState();
					};
				}

			}
			else if(Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON) == true && Context.IsInGameTutorialList (Peltevex.Server.Define.Tutorial.INGAME_GATEDUNGEON)){
				// Tutorial-locked state: no countdown, lock overlay shown, and ts cleared to 0.
				btnGD.interactable = false;
				timeObj.SetActive(false);
				lockGD.SetActive(true);
				if(!Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON)){
					panelGDInfoAnim.SetTrigger("close_entry");
				}
				ts_text.text = "";
				ts = 0;
			}
			// 閉鎖状態
			else
			{
				// Closed state: counts down to gd_open_ts, and the timeout raises onChangeState so
				// the owner can switch to open.
				lock_icon.SetActive(false);
				ts = gd_open_ts;
				btnGD.interactable = false;
				if(!Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON)){
					panelGDInfoAnim.SetTrigger("close_entry");
				}
				ts_text.text = TALVORA.Text.Manager.GetText("map_close_time_msg");

				if(Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON) == true && Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON) == false){
					restTimeView.gameObject.SetActive(false);
				}else{
					restTimeView.gameObject.SetActive(true);
				}
				restTimeView.Setup(ts, null, false, -1, Static.TimeFormat.HHMMSS);

				restTimeView.onTimeout = () =>
				{
					if (onChangeState != null) onChangeState();
				};
			}

			if(Context.IsLock(Peltevex.Server.Define.LockMenu.PVP) == false){
				// With both timestamps 0 the PvP state stays exactly as PvpOpen left it.
				if(pvp_end_ts!=0 || pvp_season_end_ts!=0 ){
					// An aggregation end time wins over a season end time; the button stays
					// disabled until onChangePvpState(true) fires.
					if(pvp_end_ts!=0){
						restTimePvp.gameObject.SetActive(true);
						restTimePvp.Setup(pvp_end_ts, null, false, -1, Static.TimeFormat.HHMMSS);
						restTimePvp.onTimeout = () =>
						{
							if (onChangePvpState != null) onChangePvpState(true);
						};
						btnPVP.interactable = false;
						txtRestTimePvp.text = TALVORA.Text.Manager.GetText("map_pvp_aggregate");
					}else if(pvp_season_end_ts!=0){
						// Only here is the Update refresh turned on; no code here turns it off
						// again.
						enable_pvp_season_end_ = true;
						pvp_season_end_ts_ = pvp_season_end_ts;
						btnPVP.interactable = true;
						txtRestTimePvp.text = TALVORA.Text.Manager.GetText("map_pvp_season_end");
					}
				}
			}

			if (tickerView == null)
			{
				// Open events are looked up at the current client time; the badges and ticker are
				// built only when at least one is returned.
				SCBD[] open_event = Context.GetOpenEvent(TALVORA.Common.Time.Manager.clientTime);
				if (null != open_event && 0 < open_event.Length)
				{
					BadgeView.CreateWithId(trsEvBdgDevilBuster,		open_event,	new int[] { 
										Peltevex.Server.Define.Game.EVENT_TYPE_ALL_AWAKEN_QUEST_OPEN,
										Peltevex.Server.Define.Game.EVENT_TYPE_AWAKEN_MATERIAL_DROP_UP,
										Peltevex.Server.Define.Game.EVENT_TYPE_SECRET_QUEST_OPEN,
										Peltevex.Server.Define.Game.EVENT_TYPE_LIMITED_SECRET_QUEST_OPEN,
										Peltevex.Server.Define.Game.EVENT_TYPE_HERO_MISSION_OPEN,
									}, 3);
					BadgeView.CreateWithId(trsEvBdgGateDungeon,		open_event,	new int[] { Peltevex.Server.Define.Game.EVENT_TYPE_GD_STAMINA_UP }, 4);
					BadgeView.CreateWithId(trsEvBdgTower,			open_event,	-1, 6);
					BadgeView.CreateWithId(trsEvBdgPVP,				open_event,	new int[] { Peltevex.Server.Define.Game.EVENT_TYPE_PVP_RANKING }, 5);
					BadgeView.CreateWithId(trsEvBdgStory,			open_event,	-1, 2);

					// Play is called right away, so the ticker runs as soon as the panel is built.
					tickerView = TickerView.CreateWithEvent(trsEvTicker, open_event);
					// ティッカー開始
					tickerView.Play();
				}
			}
			else
			{
				// An existing ticker is only restarted, not rebuilt with fresh events.
				tickerView.Play();
			}

		}


		// --------------------------------------
		// PVPシーズン終了残り時間計算＆表示
		private void SetSeasonEndTime()
		{
			// 終了残り時間計算
			long rest_time = pvp_season_end_ts_ - TALVORA.Common.Time.Manager.clientTime;
			// Clamped so that a season already past shows zero rather than a negative time, e.g.
			// end 500 at time 700 gives -200, which becomes 0.
			if (rest_time < 0) rest_time = 0;
			// 残り一日？
			bool is_rest_time_one_day = Static.IsRestTimeOneDay (rest_time);
			// 表示フォーマット切り替え
			Static.TimeFormat time_format = is_rest_time_one_day ? Static.TimeFormat.DHHMMSS : Static.TimeFormat.D;
			// 文字列取得
			string time_str = Static.RestTimeToString (rest_time, time_format);

			// The two formats go to different labels, and the unused label is cleared so only one
			// string shows at a time.
			if (is_rest_time_one_day) {
				txtRestTimePvpSeasonEndDays.text = time_str;
				txtRestTimePvpSeasonEndTime.text = "";
			} else {
				txtRestTimePvpSeasonEndDays.text = "";
				txtRestTimePvpSeasonEndTime.text = time_str;
			}
		}

		void Update ()
		{
			// シーズン終了残り時間表示
			if (enable_pvp_season_end_) {
				// Example: with uploadTime 950 the text is skipped at 1000 (50 elapsed) and
				// redrawn at 1050, which also sets uploadTime to 1050.
				long CurrentTime = TALVORA.Common.Time.Manager.clientTime;

				// 100ms
				if (CurrentTime - uploadTime >= 100) {
					// Storing the current time before redrawing starts the next 100-unit wait.
					uploadTime = CurrentTime;
					SetSeasonEndTime();
				}
			}
		}
	}
}
