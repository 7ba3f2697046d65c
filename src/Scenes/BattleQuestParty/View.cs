/*
 * Builds and drives the party screen's UI. Create instantiates the prefab, then Setup sets the
 * difficulty, category and AP display, creates one party item view per root, the quest devil
 * icons, the optional auto-play button and the notifications. Events from child views are
 * forwarded through public Action fields that are null-checked when fired. A mode state machine
 * set up in Awake is stepped from Update. SetNotification switches it to NoticeTimeUpdate, and
 * NoticeTimeUpdate_Proc refreshes notification times at most once per 1000 clientTime units.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.AutoPlay;
using Peltevex.Http;
using Peltevex.Http.Notification;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.Summoner;
using Peltevex.Utility;

namespace Peltevex.Scenes.BattleQuestParty
{
	using static Peltevex.Game.Party.Model;

	public class View : Utility.MVC.View
	{
		//============================================================
		//メンバ変数
		//============================================================
		[SerializeField]
		private Button btnBattle = null;
		[SerializeField]
		private TALVORA.uGUI.TextWithRawImage txtAp = null;
		[SerializeField]
		private Transform[] trs1RootArray = null;
		[SerializeField]
		private Transform[] trs2RootArray = null;
		[SerializeField]
		private GameObject goNormal = null;
		[SerializeField]
		private GameObject goHard = null;
		[SerializeField]
		private GameObject goInferno = null;
		[SerializeField]
		private Transform[] trsDevilArray = null;
		[SerializeField]
		private Text txtTitle = null;
		[SerializeField]
		private GameObject goCategoryMain = null;
		[SerializeField]
		private GameObject goCategorySub = null;
		[SerializeField]
		private GameObject goCategoryChara = null;
		[SerializeField]
		private GameObject goCategoryEvent = null;
		[SerializeField]
		private Animator anim = null;
		[SerializeField]
		private ParticleSystem[] particles = null;
		[SerializeField]
		private GameObject go_limit_title = null;

		//AutoPlay
		[SerializeField]
		private Transform trsAutoRoot = null;

		//マニュアル
		[SerializeField]
		private Button btnBooks = null;

		//お知らせ
		[SerializeField]
		private Transform[] trsNotificationRoots = null;

		//コールバック
		public System.Action<SCQuestBase> onBattle;
		/// <summary>
		/// Each callback is checked for null only when fired, so handlers can be assigned after
		/// Create returns and unset ones are skipped.
		/// </summary>
		public System.Action<int, int, Http.Devil.SCDevil> onClickDevil;
		public System.Action<int, Party> onChange;
		public System.Action<Party> onInfo;
		public System.Action<Http.Devil.SCDevil, Party> onLongPressDevil;
		public System.Action<SCSummoner> onClickSummoner;
		public System.Action<SCSummoner> onLongPressSummoner;
		public System.Action<SCHelper> onHelper;
		public System.Action<Http.Devil.SCDevil> onQuestDevil;
		public System.Action<bool> onAuto;
		public System.Action onAutoLock;
		public System.Action onClickBook;
		/// <summary>
		/// Receives the view slot index first, then the party index reported by that slot's item
		/// view.
		/// </summary>
		public System.Action<int, int> onClickPartyIndex;

		//チュートリアル
		private Game.BattleParty.ItemView[] itemViewArray;
		public Game.BattleParty.ItemView[] ItemViewArray { get { return itemViewArray; } }
		public Transform TrsTutBattleRoot { get { return btnBattle.transform; } }
		/// <summary>
		/// Holds the value written for the last slot checked in SetupBattleParty.
		/// </summary>
		public bool Is_limit { get { return is_limit; } }

		//自動周回ボタン
		private bool is_limit;
		private Game.AutoPlay.ButtonView autoButtonView;
		/// <summary>
		/// Reads false and ignores writes when the quest created no auto button, since
		/// autoButtonView exists only when quest.is_aut is set.
		/// </summary>
		public bool IsAuto {
			get {
				if (autoButtonView != null)
				{
					return autoButtonView.IsOn;
				}
				return false;
			}
			set {
				if (autoButtonView != null)
				{
					autoButtonView.IsOn = value;
				}
			}
		}

		/// <summary>
		/// Usable only when Setup created the auto button.
		/// </summary>
		public Transform TrsTutAutoPlay { get { return autoButtonView.transform; } }

		/// <summary>
		/// Returns null when there is no first item view.
		/// </summary>
		public Transform TrsTutMultiEdit {
			get {
				Transform output = null;
				if (itemViewArray !=null && itemViewArray.Length > 0 && itemViewArray[0] != null)
				{
					output = itemViewArray[0].TrsTutMultiEditRoot;
				}
				return output;
			}
		}

		//お知らせ
		private Game.Notifications.Notification[] notificationList;
		/// <summary>
		/// Starts at 0, so the first pass updates at once whenever clientTime is 1000 or more.
		/// </summary>
		private long uploadTime;

		//状態
		private enum State
		{
			None,
			NoticeTimeUpdate,	//お知らせ更新
		}
		private TALVORA.Common.Mode mode_;

		//============================================================
		//Unityメソッド
		//============================================================
		private void Awake()
		{
			// The mode must exist before Update calls proc, which is why it is created here.
			mode_ = TALVORA.Common.Mode.create<State>(this);
			mode_.set(State.None);
		}

		// Update is called once per frame
		private void Update()
		{
			mode_.proc();
		}

		//============================================================
		//外部からの呼び出し
		//============================================================
		public static View Create(Party[] parties, Http.Quest.SCQuestStory quest, SCHelper helper, int limit_type, int[] limit_smn_ids, bool isIgtEdit, SCNotification[] notification_list)
		{
			View view = Sys.UI.Manager.Create<View>("Prefabs/BattleQuestParty/battle_quest_party_ui", null, "battle_quest_party", null, TALVORA.uGUI.Layer.UI);

			view.Setup(parties, quest, helper, limit_type, limit_smn_ids, isIgtEdit, notification_list);
			return view;
		}
		public void OnClickBattle(SCQuestBase quest)
		{
			if (onBattle != null)
			{
				onBattle(quest);
			}
			// Particles play whether or not a battle handler is set.
			for (int i = 0; i < particles.Length; ++i)
			{
				particles[i].Play();
			}
		}

		//お知らせ更新
		public void SetNotification(SCNotification[] notification_list)
		{
			// Destroys the previous notification objects so repeated calls do not stack them.
			if (notificationList != null)
			{
				for (int i=0;i< notificationList.Length;++i)
				{
					if (notificationList[i] != null)
					{
						Destroy(notificationList[i].gameObject);
						notificationList[i] = null;
					}
				}
				notificationList = null;
			}

			// Sized by the root count. Example: with 3 roots and 5 notifications only the first 3
			// are shown, and with 1 notification the other 2 slots stay null.
			notificationList = new Game.Notifications.Notification[trsNotificationRoots.Length];
			for (int i = 0; i < notification_list.Length && i < trsNotificationRoots.Length; ++i)
			{
				if (notification_list[i] != null)
				{
					notificationList[i] = Game.Notifications.Notification.Create(trsNotificationRoots[i], notification_list[i], "battle_quest_party");
				}
				if (notificationList[i] != null)
				{
					// Clicking any notification closes the balloons on all of them.
					notificationList[i].onClicked = () =>
					{
						for (int j = 0; j < notificationList.Length; ++j)
						{
							if (notificationList[j] != null)
							{
								notificationList[j].DestroyBalloon();
							}
						}
					};
				}
			}

			//時間の更新を開始しておく
			if (notificationList != null && notificationList.Length > 0)
			{
				// Time updates start whenever there is at least one root, even if every slot
				// stayed empty.
				mode_.set(State.NoticeTimeUpdate);
			}
		}

		//選択された編成の悪魔のみ更新
		public void RefreshDevils(Party[] parties, int viewIdx, bool isIgtEdit)
		{
			// An out-of-range slot is ignored.
			if (viewIdx<0 || viewIdx>= parties.Length)
			{
				return;
			}
			Party _myParty = parties[viewIdx];
			Party _otherParty = null;
			int _otherViewIdx = -1;
			// With two parties, XOR picks the other slot (0 gives 1, 1 gives 0). Both views are
			// refreshed because each one also shows the other party.
			if (parties.Length == 2)
			{
				if (viewIdx == 0 && parties.Length > 1)
				{
					_otherParty = parties[1];
				}
				else if(viewIdx == 1)
				{
					_otherParty = parties[0];
				}
				_otherViewIdx = viewIdx ^ 1;
			}
			itemViewArray[viewIdx].RefreshDevils(_myParty, _otherParty, isIgtEdit);
			if (_otherViewIdx >= 0 && _otherViewIdx < parties.Length)
			{
				itemViewArray[_otherViewIdx].RefreshDevils(_otherParty, _myParty, isIgtEdit);
			}
		}

		//友達ヘルパーについている数字の表示・非表示
		public void SetActivePartyIndex(bool value)
		{
			// Requires Setup to have built itemViewArray.
			for (int i = 0; i < itemViewArray.Length; ++i)
			{
				itemViewArray[i].SetActivePartyIndex(value);
			}
		}

		//============================================================
		//内部処理
		//============================================================
		private void Setup(Party[] parties, Http.Quest.SCQuestStory quest, SCHelper helper, int limit_type, int[] limit_smn_ids, bool isIgtEdit, SCNotification[] notification_list)
		{
			btnBattle.onClick.AddListener(() => {
				OnClickBattle(quest);
			});
			btnBooks.onClick.AddListener(() => {
				if (onClickBook != null)
				{
					onClickBook();
				}
			});
			// A lv of 1, 2 or 3 shows the Normal, Hard or Inferno marker. Any other value shows
			// none.
			switch (quest.lv)
			{
			case 1:
				goNormal.SetActive(true);
				break;

			case 2:
				goHard.SetActive(true);
				break;

			case 3:
				goInferno.SetActive(true);
				break;
			}
			TALVORA.uGUI.TextManager.SetTextRaw(txtAp, TALVORA.Text.Manager.GetText("quest_ap", quest.ap));

			//パーティ
			Transform[] rootArray = null;
			// Two parties use the two-root layout, and any other count uses the single-party
			// roots.
			switch (parties.Length)
			{
				case 1:
				default:
					rootArray = trs1RootArray;
					break;

				case 2:
					rootArray = trs2RootArray;
					break;
			}
			if (rootArray != null)
			{
				SetupBattleParty(rootArray, parties, quest.pty, helper, limit_type, limit_smn_ids, isIgtEdit);
			}

			//クエスト名
			txtTitle.text = quest.name;
			switch (quest.ctgr)
			{
			case 1: goCategoryMain.SetActive(true); break;
			case 2: goCategorySub.SetActive(true); break;
			case 3: goCategoryChara.SetActive(true); break;
			case 4: goCategoryEvent.SetActive(true); break;
			}

			//悪魔
			for (int i = 0; i < quest.dvls.Length && i < trsDevilArray.Length; ++i)
			{
				var iconView = Game.Devil.IconSView.Create(quest.dvls[i], trsDevilArray[i]);
				iconView.onClick = iconView.onLongPress = (Http.Devil.SCDevil devil) =>
				{
					if (onQuestDevil != null)
					{
						onQuestDevil(devil);
					}
				};
			}

			//オートボタン
			if (quest.is_aut)
			{
				// The button is created locked when Common.Context.IsLock(13) is true or the quest
				// is not cleared.
				bool lock_flag = Common.Context.IsLock(13) || !quest.is_clr;	//解放条件
				autoButtonView = ButtonView.Create(lock_flag, Game.AutoPlay.Model.isAutoPlay, trsAutoRoot);
				autoButtonView.onClick = (bool value) => {
					if (onAuto != null) { onAuto(value); }
				};
				autoButtonView.onLock = () => {
					if (onAutoLock != null) { onAutoLock(); }
				};
			}

			//お知らせ更新
			if (notification_list != null)
			{
				SetNotification(notification_list);
			}
			
			anim.SetTrigger("entry");
		}
		private void SetupBattleParty(Transform[] rootArray, Party[] parties, int party_num, SCHelper helper, int limit_type, int[] limit_smn_ids, bool isIgtEdit)
		{
			// One item view per root, each reading parties[i], so parties needs at least as many
			// entries as there are roots.
			itemViewArray = new Game.BattleParty.ItemView[rootArray.Length];
			for (int i = 0; i < rootArray.Length; ++i)
			{
				// A per-iteration copy, so each closure reports its own slot instead of the loop's
				// final value.
				int idx = i;
				//自分のパーティ
				var myParty = parties[i];
				if (myParty==null && i<parties.Length)
				{
					myParty = parties[i];
				}
				//相手のパーティ
				Party otherParty = null;
				// In the two-root layout, each slot is given the opposite party as its other
				// party.
				if (rootArray.Length == 2)//同時プレイ
				{
					if (i == 0 && parties.Length > 1)
					{
						otherParty = parties[1];
					}
					else if (i == 1)
					{
						otherParty = parties[0];
					}
				}

				itemViewArray[i] = Game.BattleParty.ItemView.Create(myParty, otherParty, helper, false, party_num, idx, isIgtEdit, rootArray[i]);
				itemViewArray[i].onChange = (Party _party) => {
					if (onChange != null) {	onChange(idx, _party);	}
				};
				itemViewArray[i].onInfo = (Party _party) => {
					if (onInfo != null) { onInfo(_party); }
				};
				itemViewArray[i].onClickDevil = (int pos, int summoner, Http.Devil.SCDevil devil) => {
					if (onClickDevil != null) {	onClickDevil(pos, summoner, devil);	}
				};
				itemViewArray[i].onLongPressDevil = (Http.Devil.SCDevil _devil, Party _party) => {
					if (onLongPressDevil != null) {	onLongPressDevil(_devil, _party);	}
				};
				itemViewArray[i].onClickSummoner = (SCSummoner _summoner) => {
					if (onClickSummoner != null) { onClickSummoner(_summoner); }
				};
				itemViewArray[i].onLongPressSummoner = (SCSummoner _summoner) => {
					if (onLongPressSummoner != null) { onLongPressSummoner(_summoner); }
				};
				itemViewArray[i].onClickHelper = itemViewArray[i].onLongPressHelper = (SCHelper _helper) => {
					if (onHelper != null) { onHelper(_helper); }
				};
				itemViewArray[i].onClickPartyIndex = (int _partyIdx) => {
					if (onClickPartyIndex != null) { onClickPartyIndex(idx, _partyIdx); }
				};
				//行動制限
				if (limit_type != 0 && limit_smn_ids != null)
				{
					bool is_limit2 = (limit_type == 1);
					this.is_limit = !is_limit2;
					itemViewArray[i].SetgoLimit(!is_limit2);
					for (int j = 0; j < limit_smn_ids.Length; ++j)
					{
						if (parties[i].summoner.id == limit_smn_ids[j])
						{
							itemViewArray[i].SetgoLimit(is_limit2);
							this.is_limit = is_limit2;
							break;
						}
					}
				}
				else
				{
					itemViewArray[i].SetgoLimit(false);
				}
			}
			// The limit title shows for any nonzero limit_type, even when limit_smn_ids is null.
			go_limit_title.SetActive(limit_type != 0);
		}

		private void NoticeTimeUpdate_Proc()
		{
			long nowTime = TALVORA.Common.Time.Manager.clientTime;
			// Throttles the time text refresh to once per 1000 clientTime units.
			if (nowTime - this.uploadTime >= 1000L)
			{
				this.uploadTime = nowTime;
				//時間の表示を更新
				if (notificationList != null)
				{
					for (int i = 0; i < notificationList.Length; ++i)
					{
						if (notificationList[i] != null)
						{
							notificationList[i].SetTime(false);
						}
					}
				}
			}
		}
	}
}
