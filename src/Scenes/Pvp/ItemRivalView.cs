/*
 * Shows one PvP rival card and holds the PvP screen's shared state. ItemRivalView.Setup takes an
 * SCRival and the Model. It draws either a locked card, when lock_mes is set, or a full card with
 * devils, rewards, event bonus and a battle button. A pending retry_ts switches the view into the
 * Retry state, and Update then drives that state through mode_. Each tick refreshes the countdown
 * until it expires, then rebuilds the card. Model keeps the server responses, tab, ranking and
 * scroll positions. Its Rival setter also passes the earliest pending rematch time to Game.Push.
 */
using TALVORA.Common;
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Http.Pvp;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Pvp
{
	public class ItemRivalView : ItemBaseView
	{
		/// <summary>
		/// Called with the card's rival when the button is pressed. The listener is only attached
		/// when no retry wait is pending.
		/// </summary>
		public Action<SCRival> onClickBattle;

		// Lock
		[SerializeField] private Text txtLock;
		// Detail
		[SerializeField] private TextWithRawImage txtRewardValue0;
		[SerializeField] private TextWithRawImage txtRewardValue1;
		[SerializeField] private Button btn;
		[SerializeField] private TextWithRawImage txtBtnValue;
		// Detail(Retry)
		[SerializeField] private Transform trsRetryRoot;
		[SerializeField] private Text txtRetryTime;
		[SerializeField] private Text txtTimesValue;
		[SerializeField] private Transform trsLockRoot;

		// 閉鎖中に非表示にするオブジェクトのリスト
		[SerializeField] private GameObject[] goUnopenInvisibleList;

		private Mode mode_;
		/// <summary>
		/// Records whether SetupDetail left the battle button usable. It also chooses between the
		/// "entry" and "lock_entry" animation triggers.
		/// </summary>
		private bool isPressButton = true;
		private SCRival rival_;
		/// <summary>
		/// Client time in milliseconds of Retry_Proc's last refresh. Retry_Proc uses it to skip
		/// frames that come less than 100 ms apart.
		/// </summary>
		private long uploadTime;
		private bool isLock;
		private Model model_;

		/// <summary>
		/// Clones the pvp_rival prefab from Resources and returns the bare GameObject. The caller
		/// fetches the ItemRivalView component from it.
		/// </summary>
		public static GameObject Instantiate()
		{
			UnityEngine.Object original = Resources.Load("Prefabs/Pvp/pvp_rival");
			GameObject resource = GameObject.Instantiate(original) as GameObject;

			return resource;
		}

		#region Public Function

		/// <summary>
		/// Rivalデータをセットして表示を更新
		/// </summary>
		/// <param name="rival"></param>
		public void Setup(SCRival rival, Model model)
		{
			rival_ = rival;
			model_ = model;
			// A card counts as locked whenever the server sends a non-empty lock message. A null
			// or empty lock_mes gives an open card.
			isLock = !string.IsNullOrEmpty(rival.lock_mes);
			if (isLock)
			{
				SetupUnopen(rival);
			}
			else
			{
				// The unlocked path turns back on what SetupUnopen hid. Refresh and Retry_Proc
				// call Setup again on the same instance, so a card that was once locked must be
				// restored.
				trsSummonerRoot.gameObject.SetActive(true);
				SetupDevilsEnable(true);
				foreach (GameObject go in this.goUnopenInvisibleList)
				{
					if (go != null)
					{
						go.SetActive(true);
					}
				}
				SetupRival(rival.user.name, rival.user.img);
				SetupDevils(new SetupPvpDevilsParam(-1, rival.devils));
				SetupDetail(rival);
				SetupEventBonus(model.Rival.event_bonus);
			}
		}

		/// <summary>
		/// Rebuilds the card in place by running the full Setup again.
		/// </summary>
		public void Refresh(SCRival rival, Model model)
		{
			Setup(rival, model);
		}
		#endregion
		#region Private Function
		/// <summary>
		/// 閉鎖中のRivalを表示する
		/// </summary>
		/// <param name="rival"></param>
		private void SetupUnopen(SCRival rival)
		{
			SetupRival(rival.user.name, rival.user.img);

			// Hides the summoner and retry areas and blanks both rewards. A locked card therefore
			// shows only the name, icon and lock message.
			trsSummonerRoot.gameObject.SetActive(false);
			trsRetryRoot.gameObject.SetActive(false);

			// デビルの表示を消す
			SetupDevilsEnable(false);

			// 賞金は表示しない
			ItemBaseView.SetupResourceItem(txtRewardValue0, String.Empty, 0);
			ItemBaseView.SetupResourceItem(txtRewardValue1, String.Empty, 0);

			// 非表示リストに登録されたObjectを非表示にする
			foreach (GameObject go in this.goUnopenInvisibleList)
			{
				if (go != null)
				{
					go.SetActive(false);
				}
			}

			// Shows the server's lock text as-is.
			txtLock.text = rival.lock_mes;

			// ボタンは常に無効
			btn.interactable = false;
			// Locked cards use the same "lock_entry" trigger as cards waiting on a retry.
			anim.SetTrigger("lock_entry");
		}

		/// <summary>
		/// 設定値をUIに反映させる
		/// </summary>
		/// <param name="rival"></param>
		private void SetupDetail(SCRival rival)
		{
			// isLockがtrueならここは処理しない
			if (isLock)
			{
				return;
			}

			// A retry_ts of 0 means no wait. A past retry_ts gives leftTime <= 0. In both cases
			// the battle button is live; otherwise the countdown is shown.
			bool isRetryTimeValid = false;
			// 残り時間を取得する
			long leftTime = GetLeftTime(rival.retry_ts);

			if (rival.retry_ts == 0 || leftTime <= 0)
			{
				isPressButton = true;
				// Clearing first keeps repeated Setup calls from stacking several battle listeners
				// on the same button.
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(delegate {
					if (onClickBattle != null)
					{
						onClickBattle(rival);
					}
				});
				ItemBaseView.SetupResourceItem(txtBtnValue, "item_ic_pp", rival.use_point);
			}
			else
			{
				isPressButton = false;
				isRetryTimeValid = true;
				SetTextRetryTime(leftTime);
				// Entering Retry makes Update call Retry_Proc each frame, which ticks the
				// countdown.
				mode_.set(State.Retry);
			}

			ItemBaseView.SetupResourceItem(txtRewardValue0, "item_ic_warresult", rival.reward_pvp_coin);
			ItemBaseView.SetupResourceItem(txtRewardValue1, "item_ic_cp", rival.reward_cp);

			// 英語のみ別の表示をする
			if (this.IsEnglish())
			{
				// IsEnglish picks an ordinal form such as "2" plus a suffix text. Other languages
				// show the plain number.
				txtTimesValue.text = this.GetTimes(rival.times);
			}
			else
			{
				txtTimesValue.text = rival.times.ToString();
			}
			// Set once at the end so that both branches above decide it through isPressButton.
			btn.interactable = isPressButton;

			trsRetryRoot.gameObject.SetActive(isRetryTimeValid);
			trsLockRoot.gameObject.SetActive(isLock);
			if (isPressButton)
			{
				anim.SetTrigger("entry");
			}
			else
			{
				anim.SetTrigger("lock_entry");
			}
		}

		/// <summary>
		/// Rivalの名前と画像を更新する
		/// </summary>
		/// <param name="name"></param>
		/// <param name="img"></param>
		private void SetupRival(string name, string img)
		{
			summonerName.text = name;
			
			string path = Static.GetImageFilePath(Static.Icon.PvpRivalIcon, img);
			ImageLoader.Request(smnIcon, path);
		}
		#endregion
		#region Private Function
		/// <summary>
		/// Returns milliseconds until retryTime on the client clock. The result is negative once
		/// that time has passed.
		/// </summary>
		private long GetLeftTime(long retryTime)
		{
			long now = TALVORA.Common.Time.Manager.clientTime;
			long leftTime = retryTime - now;
			return leftTime;
		}

		private void SetTextRetryTime(long leftTime)
		{
			// Clamps a negative remainder to 0, so an expired wait shows a zero time rather than a
			// negative one.
			leftTime = leftTime < 0 ? 0 : leftTime;
			txtRetryTime.text = Static.RestTimeToString(leftTime, Static.TimeFormat.HHMMSS);
		}

		/// <summary>
		/// 英語かどうかを判定する
		/// </summary>
		/// <returns></returns>
		private bool IsEnglish()
		{
			// Defaults to English. Only the traditional Chinese and Japanese distribution services
			// are not English. Development builds follow the device language, where
			// ChineseTraditional and Japanese count as not English.
			bool english = true;
			switch (Static.CurrentServiceId)
			{
				case Static.CoordinationServiceId.DistributionZh_hant: english = false; break;
				case Static.CoordinationServiceId.DistributionJa: english = false; break;
				case Static.CoordinationServiceId.Development:
				{
					switch (Static.Language)
					{
						case SystemLanguage.ChineseTraditional:
						case SystemLanguage.Japanese: english = false; break;
					}
				} break;
			}

			return english;
		}

		/// <summary>
		/// 回数の文字を序数表記で取得する
		/// </summary>
		/// <param name="times"></param>
		/// <returns></returns>
		private string GetTimes(int times)
		{
			string progress = String.Empty;
			bool iseven = true;
			// Picks a suffix text key from the last digit. For example, 1 gives key 1, 22 gives
			// key 2 and 23 gives key 3. 11, 12 and 13 and every other digit fall through to key 4.
			int ones_digit = times % 10;
			switch (ones_digit)
			{
				case 1:
				case 2:
				case 3:
					// Gets the tens digit: (112 % 100) / 10 = 1. That makes 112 use key 4 like 12,
					// while 102 keeps key 2.
					int tens = (times % 100) / 10;
					// 11，12，13 は除外する
					if (tens == 1)
					{
						break;
					}

					string key = "pvp_pvp_ranking_" + ones_digit;
					progress = TALVORA.Text.Manager.GetText(key);
					iseven = false;
					break;
			}

			if (iseven)
			{
				progress = TALVORA.Text.Manager.GetText("pvp_pvp_ranking_4");
			}

			// Joins the number and the looked-up suffix, for example 21 plus the key-1 text.
			string result = times + progress;
			return result;
		}

		// state = Retry

		private void Retry_Init()
		{}

		/// <summary>
		/// Per-frame work for State.Retry, reached from Update through mode_.
		/// </summary>
		private void Retry_Proc()
		{
			// Updateの負荷削減のため0.1秒以下は処理しない
			long now = TALVORA.Common.Time.Manager.clientTime;
			// clientTime is in milliseconds. The label is therefore refreshed at most about ten
			// times a second.
			if (now - uploadTime >= 100)
			{
				uploadTime = now;

				// 使用可能までの時間
				long leftTime = GetLeftTime(rival_.retry_ts);
				SetTextRetryTime(leftTime);
				// When the wait ends, Setup is rerun with the stored rival and model. SetupDetail
				// then finds leftTime <= 0, wires the battle button, and the state moves to Term.
				if (leftTime <= 0)
				{
					if (rival_ != null)
					{
						Setup(rival_, this.model_);
					}
					mode_.set(State.Term);
				}
			}
		}
		#endregion
		#region MonoBehaviour Function
		private void Awake()
		{
			// mode_ is bound to this component and the State enum. Setup depends on it, so it must
			// exist before Setup is first called.
			mode_ = Mode.create<State>(this);
		}

		private void Start()
		{
		}

		private void Update()
		{
			mode_.proc();
		}

		private void OnDestroy()
		{}
		#endregion
		private enum State
		{
			None,
			Retry,
			Term,
		}
	}

	public class Model
	{
		/// <summary>
		/// Scroll positions start at 1 and ResetNormalizePos returns them to 1.
		/// </summary>
		public const float defaultScrollNormalizePos = 1f;

		public Peltevex.Http.Tutorial.SCInGameTutorial igt;
		public int igt_pvp01;
		public bool isReceiveBriefing;
		public bool isReceiveResult;
		public static int igt_defense_party_suffix;

		private const View.RankingType defaultRankingType = View.RankingType.SeasonHigh;
		private View.Tab startTab;
		private PvpRivalGetResponse rival = null;
		private View.RankingType rankingType = defaultRankingType;
		/// <summary>
		/// Static, so the last tab chosen is shared by every Model instance and outlives any single
		/// one.
		/// </summary>
		private static View.Tab saveTab;
		public float normalizePosOpponent = defaultScrollNormalizePos;
		public float normalizePosRival = defaultScrollNormalizePos;
		public float normalizePosLog = defaultScrollNormalizePos;

		public PvpResponse Pvp { get; set; }
		public PvpOpponentGetResponse Opponent { get; set; }
		public bool OpponentReload { get; set; }

		/// <summary>
		/// Besides storing the response, the setter reports the earliest pending rematch time to
		/// Game.Push.
		/// </summary>
		public PvpRivalGetResponse Rival
		{
			get
			{
				return rival;
			}
			set
			{
				rival = value;
				// A null response or a null list is stored without reporting anything.
				if (rival != null && rival.list != null)
				{
					// retry_tsが0より大きいものを検索して、最も早いものを探す
					SCRival[] lastRetryRivals = System.Array.FindAll(rival.list, t => t.retry_ts > 0);
					if (lastRetryRivals.Length > 0)
					{
						SCRival lastRetryRival = lastRetryRivals[0];
						long lastRetryTime = lastRetryRival.retry_ts;

						// Linear minimum search: starting at 500, 300 replaces it, so 300 is
						// reported. With no waiting rivals, UpdateRivalRematch is not called.
						for (int i = 1; i < lastRetryRivals.Length; i++)
						{
							// 比較対象のretry_tsが大きい場合は何もしない
							if (lastRetryTime <= lastRetryRivals[i].retry_ts)
							{
								continue;
							}

							// 値の入れ替え
							lastRetryRival = lastRetryRivals[i];
							lastRetryTime = lastRetryRival.retry_ts;
						}

						Game.Push.UpdateRivalRematch(lastRetryRival.retry_ts);
					}
				}
			}
		}

		public PvpLogGetResponse Log { get; set; }
		public PvpHistoryRankingGetResponse HistoryRanking { get; set; }
		/// <summary>
		/// Five preallocated slots for season ranking responses.
		/// </summary>
		public PvpSeasonRankingGetResponse[] seasonRanking = new PvpSeasonRankingGetResponse[5];
		public View.RankingType RankingType
		{
			get
			{
				return rankingType;
			}
			set
			{
				rankingType = value;
			}
		}

		/// <summary>
		/// Read-only view of the shared static saveTab. SaveTab is its write-only counterpart.
		/// </summary>
		public View.Tab CurrentTab
		{
			get
			{
				return saveTab;
			}
		}

		public View.Tab StartTab
		{
			get
			{
				return startTab;
			}
			set
			{
				startTab = value;
			}
		}

		public View.Tab SaveTab
		{
			set
			{
				saveTab = value;
			}
		}

		public void Initialize(View.Tab startTab)
		{
			this.startTab = startTab;
		}

		public void InitializeWithReceiveResult()
		{
			this.isReceiveResult = true;
		}

		/// <summary>
		/// 結果を表示するタブを初期開始位置にセットする
		/// </summary>
		public void SetStartTab()
		{
			// After InitializeWithReceiveResult, the next call makes the saved tab the start tab
			// once. The flag is then cleared, so later calls change nothing.
			if (this.isReceiveResult)
			{
				startTab = saveTab;
				isReceiveResult = false;
			}
		}

		public void SetIgt(Http.Tutorial.SCInGameTutorial igt)
		{
			// Accepts only the first non-null igt whose prfx is non-empty. Later calls are ignored
			// until ResetIgt clears it.
			if (this.igt == null && igt != null)
			{
				if (!string.IsNullOrEmpty(igt.prfx))
				{
					this.igt = igt;
				}
			}
		}

		public void ResetIgt()
		{
			this.igt = null;
		}

		/// <summary>
		/// Returns true when a refresh is needed. That is the case when force is set, when the tab
		/// changed, or when on the Ranking tab a non-None ranking differs from the current one.
		/// </summary>
		public bool SetCurrentTab(View.Tab tab, View.RankingType ranking = View.RankingType.None, bool force = false)
		{
			bool isUpdate = force;
			if (saveTab != tab)
			{
				isUpdate = true;
				saveTab = tab;
			}

			// Passing RankingType.None keeps the current ranking type, so switching to Ranking
			// without a ranking leaves it unchanged.
			if (tab == View.Tab.Ranking && rankingType != ranking && ranking != View.RankingType.None)
			{
				isUpdate = true;
				rankingType = ranking;
			}
			return isUpdate;
		}

		public void ResetNormalizePos()
		{
			this.normalizePosOpponent = defaultScrollNormalizePos;
			this.normalizePosRival = defaultScrollNormalizePos;
			this.normalizePosLog = defaultScrollNormalizePos;
		}
	}
}
