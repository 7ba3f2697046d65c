/*
 * Builds and updates the PvP screen UI. Create loads the prefab, stores the server-request
 * callback and runs Setup, which Change also reruns. Setup fills the summoner header, the tab bar
 * and the ranking sub-tabs, then asks onRequestServer for the tab's data; its completion callback
 * rebuilds the recycling scroll list for that tab. The list calls OnStartItem and OnUpdateItem for
 * each row, and both read the shared model_ according to CurrentTab and RankingType. OnChangeTab
 * sets the state of a mode that Update steps every frame. Clicks are exposed as public actions,
 * and the tutorial methods retag particular widgets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Network = Peltevex.Http.Pvp;
using NetworkSummoner = Peltevex.Http.Summoner;
using NetworkDevil = Peltevex.Http.Devil;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Pvp
{
	public class View : Utility.MVC.View
	{
		/// <summary>
		/// These values are cast to int as tab-bar indices, so their order must match the four tab
		/// slots: Pvp 0, Rival 1, Log 2, Ranking 3.
		/// </summary>
		public enum Tab
		{
			Pvp,    // 闘技場 ← 「戦う」
			Rival,  // ライバル
			Log,    // バトルログ
			Ranking,// ランキング
		}

		/// <summary>
		/// A value cast to int indexes model_.seasonRanking and is sent as the request type for the
		/// Ranking tab; None and Max bracket the real types.
		/// </summary>
		public enum RankingType
		{
			None,
			SeasonHigh, // ハイ
			SeasonMiddle, // ミドル
			SeasonLow, // スモール
			History, // 戦績ランキング
			Max,
		}

		// 閲覧可能なランキングの範囲
		public const int RANKING_RANGE_HIGH   = 10;
		public const int RANKING_RANGE_MIDDLE = 50;
		public const int RANKING_RANGE_LOW    = 100;

		/// <summary>
		/// OnChangeTab moves mode_ into one of the Tab* states, and the Tab*_Init/Term methods
		/// below carry the matching names.
		/// </summary>
		private enum State
		{
			None,
			Init,
			TabPvp,
			TabRival,
			TabLog,
			TabRanking,
			Term,
		}

		[Serializable]
		public class TabUIBase
		{
		}

		[Serializable]
		public class FightUI : TabUIBase
		{
			/// <summary>
			/// The reload area is shown only while the Pvp tab is active; see OnChangeTab.
			/// </summary>
			public Transform trsReloadRoot;
			public Button btnReload;
		}

		[Serializable]
		public class RivalUI : TabUIBase
		{
		}

		[Serializable]
		public class LogUI : TabUIBase
		{
		}

		[Serializable]
		public class RankingUI : TabUIBase
		{
		}

		[Serializable]
		public class SummonerUI
		{
			public Text userName;
			public RawImage summonerImg;
			public Button btnRewardList;
			public Button btnDefenseDeck;
			public Button btnShop;

			public Transform trsTierRoot;
			public Transform trsWinCountRoot;

			/// <summary>
			/// SetTutorialArenaBattleTab tags this as a tutorial target.
			/// </summary>
			public Transform tutorialWinCounts;
		}

		public Transform ResourceRoot { get { return this.resourceRoot; } }

		public System.Action onClickDebugPvp;
		public System.Action<int> onChangeTab;
		public System.Action<Peltevex.Http.Pvp.SCOpponent> onClickFightBattle;
		public System.Action<Peltevex.Http.Pvp.SCRival> onClickRivalBattle;
		public System.Action<Peltevex.Http.Pvp.SCLog> onClickLogBattle;
		public System.Action<Peltevex.Http.Pvp.SCLog> onClickChallengedParty;
		public System.Action<RankingType> onClickRankingMode;
		public System.Action onClickRewardList;
		public System.Action onClickReload;
		public System.Action onClickDefenseDeck;
		public System.Action onClickPvpShop;
		public System.Action<Peltevex.Http.Summoner.SCSummoner, string> onClickOtherSummoner;
		public System.Action<int, Peltevex.Http.Devil.SCDevil> onClickDevil;
		public System.Action<int> onClickVictoriesInfo;

		/// <summary>
		/// Arguments are the tab, the request type, a completion callback taking a bool, and a
		/// final bool that Setup always passes as true.
		/// </summary>
		public System.Action<Tab, int, System.Action<bool>, bool> onRequestServer;

		[SerializeField] private RawImage rimgBG = null;
		[SerializeField] private SummonerUI summonerUI = null;
		[SerializeField] private FightUI fightUI = null;
		[SerializeField] private ReuseScroll rscr = null;
		[SerializeField] private Animator animList = null;
		[SerializeField] private Transform trsTab = null;
		[SerializeField] private Animator anim = null;
		[SerializeField] private Common.UI.Tab tabRanking = null;
		/// <summary>
		/// Maps each ranking sub-tab index to the ranking type it shows; GetRankingTypeTabIndex
		/// does the reverse lookup.
		/// </summary>
		[SerializeField] private RankingType[] rankingTypes = null;
		[SerializeField] private Game.Pvp.RankingView rankingView = null;
		[SerializeField] private Transform resourceRoot = null;
		[SerializeField] private Transform victoriesRoot = null;
		/// <summary>
		/// Optional; when set, it is applied to each row after OnUpdateItem refreshes it.
		/// </summary>
		[SerializeField] private AlphaMask viewAlpha = null;

		private TALVORA.Common.Mode mode_;
		private Common.UI.Tab tabComponent;
		/// <summary>
		/// Holds the first rival row started since the last SetupRivalList, so the tutorial can tag
		/// it.
		/// </summary>
		private ItemRivalView rivalViewForTutorial;
		private Game.Pvp.WinCountView winCountView;
		private Game.Pvp.IconTierView iconTierView;
		private Game.Pvp.VictoriesView victoriesView;
		private Model model_;

		/// <summary>
		/// The setter destroys any previous template before storing the new one, so only one row
		/// template is kept at a time; OnDestroy assigns null to release it.
		/// </summary>
		private UnityEngine.GameObject InstantiateObject
		{
			get{ return this.instantiateObject; }
			set
			{
				if (this.instantiateObject != null)
				{
					UnityEngine.Object.Destroy(this.instantiateObject);
				}
				this.instantiateObject = value;
			}
		}
		private UnityEngine.GameObject instantiateObject;

		/// <summary>
		/// onRequestServer is assigned before Setup because Setup requests tab data only when that
		/// callback is set; without it the list would never be filled.
		/// </summary>
		public static View Create(Tab tabIdx, Model model, System.Action<Tab, int, System.Action<bool>, bool> requestServer)
		{
			var view = Sys.UI.Manager.Create<View>("Prefabs/Pvp/pvp_ui", null, "pvp", null, TALVORA.uGUI.Layer.UI);
			view.onRequestServer = requestServer;
			view.Setup(tabIdx, model);

			return view;
		}

		/// <summary>
		/// Reruns Setup on an existing view. Widgets created once, such as the tab bar, tier and
		/// win-count views, are reused.
		/// </summary>
		public void Change(Tab tabIdx, Model model)
		{
			Setup(tabIdx, model);
		}

		public void SetTutorialArenaRivalTab(bool isSet)
		{
			// Swaps the Rival tab's tag between the tutorial target name and "Untagged".
			this.tabComponent.SetTag((int)Tab.Rival, isSet ? "tutorial_tgt_node_0" : "Untagged");
		}

		public void SetTutorialArena(bool isSet)
		{
			if (this.rivalViewForTutorial != null)
			{
				this.rivalViewForTutorial.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
			}
		}
		public void SetTutorialArenaDefenseFormation(bool isSet)
		{
			this.summonerUI.btnDefenseDeck.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
		}
		public void SetTutorialArenaBattleTab(bool isSet)
		{
			// Three battle-tab widgets get the target names numbered 0 to 2, or all go back to
			// "Untagged".
			this.summonerUI.btnRewardList.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
			this.summonerUI.tutorialWinCounts.tag = isSet ? "tutorial_tgt_node_1" : "Untagged";
			this.fightUI.btnReload.tag                = isSet ? "tutorial_tgt_node_2" : "Untagged";
		}
		public void SetTutorialArenaRankingTab(bool isSet)
		{
			// Finds which ranking sub-tab shows History; if rankingTypes has none, the index is -1
			// and nothing is tagged.
			var index = Array.FindIndex(this.rankingTypes, T => T == RankingType.History);
			if (0 <= index)
			{
				this.tabRanking.SetTag(index, isSet ? "tutorial_tgt_node_0" : "Untagged");
			}
		}
		/// <summary>
		/// Returns the list's vertical normalized scroll position, or default_value when the scroll
		/// has no ScrollRect.
		/// </summary>
		public float GetScrollPosition(float default_value = 1f)
		{
			var sr = this.rscr.GetComponent<ScrollRect>();
			if (sr != null)
			{
				return sr.normalizedPosition.y;
			}
			return default_value;
		}

		public void IgtChangeTab(int tabIdx)
		{
			if (this.tabComponent != null) {
				this.tabComponent.SetOn(tabIdx);
			}
		}

		public void ReloadVictoriesView(int win, long end_ts)
		{
			if (this.victoriesView != null) {
				this.victoriesView.Reload(win, end_ts);
			}
		}

		private void Setup(Tab tabIdx, Model model)
		{
			this.model_ = model;

			Common.UI.ImageLoader.Request(this.rimgBG, "pvp_bg.png", null);

			// The tab bar is built once; on later calls its texts, its change handler and the
			// initial SetOn are not redone.
			if (this.tabComponent == null) {
				this.tabComponent = Common.UI.Tab.Create(Common.UI.Tab.Num.Four, this.trsTab);
				this.tabComponent.SetText((int)Tab.Pvp,          TALVORA.Text.Manager.GetText("pvp_tab_pvp"));
				this.tabComponent.SetText((int)Tab.Rival,        TALVORA.Text.Manager.GetText("pvp_tab_rival"));
				this.tabComponent.SetText((int)Tab.Log,          TALVORA.Text.Manager.GetText("pvp_tab_log"));
				this.tabComponent.SetText((int)Tab.Ranking,      TALVORA.Text.Manager.GetText("pvp_tab_ranking"));
				// Forwards to the public onChangeTab, looked up at click time, so the handler can
				// be assigned after Setup.
				this.tabComponent.onChangeTab = tabIndex => { if (this.onChangeTab != null) { this.onChangeTab(tabIndex); }};
				this.tabComponent.SetOn((int)tabIdx);
			}
			// Runs on every Setup, so the reload area, the ranking sub-tab visibility and the mode
			// state follow tabIdx even when the tab bar is reused.
			this.OnChangeTab(tabIdx);

			this.tabRanking.onChangeTab = tabIndex =>
			{
				if (this.onClickRankingMode != null)
				{
					var rankingType = RankingType.SeasonHigh;
					// A sub-tab index past the end of rankingTypes falls back to SeasonHigh; with
					// three entries, index 3 gives SeasonHigh.
					if (tabIndex < this.rankingTypes.Length)
					{
						rankingType = this.rankingTypes[tabIndex];
					}
					this.onClickRankingMode(rankingType);
				}
			};
			// If the model's type is not in rankingTypes, sub-tab 0 is selected.
			this.tabRanking.SetOn(this.GetRankingTypeTabIndex(model.RankingType));

			this.SetupSelf(model);

			// Row callbacks are wired before the request so that rows created once the list is set
			// up read model_ through CurrentTab.
			this.rscr.onStartItem  = OnStartItem;
			this.rscr.onUpdateItem = OnUpdateItem;

			if (this.onRequestServer != null) {
				// The request type is the RankingType as int on the Ranking tab and 0 on every
				// other tab.
				int type = 0;
				if (tabIdx == View.Tab.Ranking)
				{
					type = (int)model.RankingType;
				}
				if (tabIdx == View.Tab.Pvp)
				{
					type = 0;
				}

				// The completion callback ignores the bool and always rebuilds. The list is
				// cleared before each Setup*List, so if that method returns early on missing data,
				// the list stays empty.
				this.onRequestServer(tabIdx, type, (res) => {
					switch (tabIdx) {
						// 闘技場
						case View.Tab.Pvp:
							this.SetupFight(model);
							this.ClearList();
							this.SetupOpponentList(model);
							break;
						// ライバル
						case View.Tab.Rival:
							this.SetupRival(model);
							this.ClearList();
							this.SetupRivalList(model);
							break;
						// ログ
						case View.Tab.Log:
							this.SetupLog(model);
							this.ClearList();
							this.SetupLogList(model);
							break;
						// ランキング
						case View.Tab.Ranking:
							this.SetupRanking(model);
							// RankingType None or Max only runs SetupRanking and leaves the
							// previous list in place.
							switch ((RankingType)type) {
								case RankingType.SeasonHigh:
								case RankingType.SeasonMiddle:
								case RankingType.SeasonLow:
									this.ClearList();
									this.SetupSeasonRankingList(model, (RankingType)type);
									break;
								case RankingType.History:
									this.ClearList();
									this.SetupHistoryRankingList(model);
									break;
							}
							break;
					}
				}, true);
			}

			// The entry animation is triggered on every Setup, including Change.
			this.anim.SetTrigger("entry");
		}

		/// <summary>
		/// Called when a row is first bound. A row index at or past the list length, or missing
		/// data, leaves the row untouched. Click handlers forward to the public actions, which are
		/// read at click time.
		/// </summary>
		private void OnStartItem(int idx, GameObject go)
		{
			switch (this.model_.CurrentTab) {
				case View.Tab.Pvp:
				{
					if (this.model_.Opponent == null || this.model_.Opponent.list == null || this.model_.Opponent.list.Length <= idx) {
						return;
					}
					var view = go.GetComponent<ItemPvpView>();
					view.onClickBattle = opponent => { if (this.onClickFightBattle != null) { this.onClickFightBattle(opponent); }};

					view.Setup(this.model_.Opponent.list[idx], this.model_);
				}
				break;

				case View.Tab.Rival:
				{
					if (this.model_.Rival == null || this.model_.Rival.list == null || this.model_.Rival.list.Length <= idx) {
						return;
					}
					var view = go.GetComponent<ItemRivalView>();
					view.onClickBattle = rival => { if (this.onClickRivalBattle != null) { this.onClickRivalBattle(rival); }};

					view.Setup(this.model_.Rival.list[idx], this.model_);
					// Only the first rival row bound since SetupRivalList reset the field is kept.
					if (this.rivalViewForTutorial == null)
					{
						this.rivalViewForTutorial = view;
					}
				}
				break;

				case View.Tab.Log:
				{
					if (this.model_.Log == null || this.model_.Log.list == null || this.model_.Log.list.Length <= idx) {
						return;
					}
					var view = go.GetComponent<ItemLogView>();
					view.onClickBattle = log => { if (this.onClickLogBattle != null) { this.onClickLogBattle(log); }};
					view.onClickChallengedParty = log => { if (this.onClickChallengedParty != null) { this.onClickChallengedParty(log); }};

					view.Setup(this.model_.Log.list[idx], this.model_);
				}
				break;

				case View.Tab.Ranking:
				{
					// History rows come from HistoryRanking; every other type indexes
					// seasonRanking by its enum value.
					if (this.model_.RankingType == View.RankingType.History)
					{
						if (this.model_.HistoryRanking == null || this.model_.HistoryRanking.list == null || this.model_.HistoryRanking.list.Length <= idx)
						{
							return;
						}
						var view = go.GetComponent<ItemRankingView>();
						view.onClickOtherSummoner = (_smn, _name) => {if (this.onClickOtherSummoner != null){this.onClickOtherSummoner(_smn, _name);}};
						view.onClickDevil = (user_id, _devil) => {if (this.onClickDevil != null){this.onClickDevil(user_id, _devil);}};
						view.Setup(this.model_.HistoryRanking.list[idx], ItemRankingView.RankType.History);
					}
					else
					{
						// For example, SeasonMiddle is 2, so this reads seasonRanking[2].
						if (this.model_.seasonRanking[(int)this.model_.RankingType] == null || this.model_.seasonRanking[(int)this.model_.RankingType].list == null || this.model_.seasonRanking[(int)this.model_.RankingType].list.Length <= idx)
						{
							return;
						}
						var view = go.GetComponent<ItemRankingView>();
						view.onClickOtherSummoner = (_smn, _name) => {if (this.onClickOtherSummoner != null){this.onClickOtherSummoner(_smn, _name);}};
						view.onClickDevil = (user_id, _devil) => {if (this.onClickDevil != null){this.onClickDevil(user_id, _devil);}};
						view.Setup(this.model_.seasonRanking[(int)this.model_.RankingType].list[idx], ItemRankingView.RankType.Season);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Called when an already-bound row is reused. It refreshes the row's data and keeps the
		/// handlers set in OnStartItem, then applies the alpha mask if one is set.
		/// </summary>
		private void OnUpdateItem(int idx, GameObject go)
		{
			switch (this.model_.CurrentTab) {
				case View.Tab.Pvp:
				{
					if (this.model_.Opponent == null || this.model_.Opponent.list == null || this.model_.Opponent.list.Length <= idx) {
						return;
					}
					var view = go.GetComponent<ItemPvpView>();
					view.Refresh(this.model_.Opponent.list[idx], this.model_);

					if (this.viewAlpha != null)
					{
						this.viewAlpha.Apply(view.gameObject);
					}
				}
				break;

				case View.Tab.Rival:
				{
					if (this.model_.Rival == null || this.model_.Rival.list == null || this.model_.Rival.list.Length <= idx) {
						return;
					}
					var view = go.GetComponent<ItemRivalView>();
					view.Refresh(this.model_.Rival.list[idx], this.model_);

					if (this.viewAlpha != null)
					{
						this.viewAlpha.Apply(view.gameObject);
					}
				}
				break;

				case View.Tab.Log:
				{
					if (this.model_.Log == null || this.model_.Log.list == null || this.model_.Log.list.Length <= idx) {
						return;
					}
					var view = go.GetComponent<ItemLogView>();
					view.Refresh(this.model_.Log.list[idx], this.model_);

					if (this.viewAlpha != null)
					{
						this.viewAlpha.Apply(view.gameObject);
					}
				}
				break;

				case View.Tab.Ranking:
				{
					if (this.model_.RankingType == View.RankingType.History)
					{
						if (this.model_.HistoryRanking == null || this.model_.HistoryRanking.list == null || this.model_.HistoryRanking.list.Length <= idx)
						{
							return;
						}
						var view = go.GetComponent<ItemRankingView>();
						view.Refresh(this.model_.HistoryRanking.list[idx], ItemRankingView.RankType.History);

						if (this.viewAlpha != null)
						{
							this.viewAlpha.Apply(view.gameObject);
						}
					}
					else
					{
						if (this.model_.seasonRanking[(int)this.model_.RankingType] == null || this.model_.seasonRanking[(int)this.model_.RankingType].list == null || this.model_.seasonRanking[(int)this.model_.RankingType].list.Length <= idx)
						{
							return;
						}
						var view = go.GetComponent<ItemRankingView>();
						view.Refresh(this.model_.seasonRanking[(int)this.model_.RankingType].list[idx], ItemRankingView.RankType.Season);

						if (this.viewAlpha != null)
						{
							this.viewAlpha.Apply(view.gameObject);
						}
					}
				}
				break;
			}
		}


		private void ClearList()
		{
			this.rscr.Clear();
		}

		/// <summary>
		/// Shows the reload area only on Pvp and the ranking sub-tabs only on Ranking, then sets
		/// the matching mode state.
		/// </summary>
		private void OnChangeTab(Tab tab)
		{
			this.fightUI.trsReloadRoot.gameObject.SetActive  (tab == Tab.Pvp    );
			this.tabRanking.gameObject.SetActive             (tab == Tab.Ranking);

			if (tab == Tab.Pvp    ) { this.mode_.set(State.TabPvp   ); }
			if (tab == Tab.Rival  ) { this.mode_.set(State.TabRival ); }
			if (tab == Tab.Log    ) { this.mode_.set(State.TabLog   ); }
			if (tab == Tab.Ranking) { this.mode_.set(State.TabRanking); }
		}

		private void SetupSelf(Model model)
		{
			var _pvp = model.Pvp;
			// Without PvP data the whole header, including button listeners, is left as it was.
			if (_pvp == null) { return; }

			this.summonerUI.userName.text = _pvp.user.name;
			var summoner = Common.Context.FindSummoner(_pvp.user.smn_id);
			if (summoner != null) {
				var filepath = Common.Static.GetImageFilePath(Common.Static.Icon.SummonerTall, summoner.img);
				Common.UI.ImageLoader.Request(this.summonerUI.summonerImg, filepath, null);
			}

			// The tier and win-count views are created once, and later Setup calls do not pass
			// them new values.
			if (this.iconTierView == null)
			{
				this.iconTierView = Game.Pvp.IconTierView.Create(_pvp.tier, _pvp.ranking_point, this.summonerUI.trsTierRoot, true);
			}

			if (this.winCountView == null) {
				this.winCountView = Game.Pvp.WinCountView.Create(model.Pvp.daily_victory_bonus, summonerUI.trsWinCountRoot, true);
			}

			this.rankingView.Setup(model.Pvp.rank);

			// Listeners are removed before adding so that repeated Setup calls do not stack
			// handlers on the same button.
			this.summonerUI.btnRewardList.onClick.RemoveAllListeners();
			this.summonerUI.btnRewardList.onClick.AddListener(() => {
				if (this.onClickRewardList != null) { this.onClickRewardList(); }
			});
			this.summonerUI.btnDefenseDeck.onClick.RemoveAllListeners();
			this.summonerUI.btnDefenseDeck.onClick.AddListener(() => {
				if (this.onClickDefenseDeck != null) { this.onClickDefenseDeck(); }
			});
			this.summonerUI.btnShop.onClick.RemoveAllListeners();
			this.summonerUI.btnShop.onClick.AddListener(() => {
				if (this.onClickPvpShop != null) { this.onClickPvpShop(); }
			});
		}

		private void SetupFight(Model model)
		{
			if (model.Opponent == null) { return; }

			// The victories view is created once with click forwarding. Later calls show it again,
			// since the other tabs hide it, and reload its win count and end time.
			if (this.victoriesView == null) {
				this.victoriesView = Game.Pvp.VictoriesView.Create(model.Opponent.win_times, model.Opponent.win_bonus_end_ts, this.victoriesRoot);
				this.victoriesView.onClickInfo = win => {
					if (this.onClickVictoriesInfo != null) {
						this.onClickVictoriesInfo(win);
					}
				};
			} else {
				this.victoriesView.gameObject.SetActive(true);
				this.victoriesView.Reload(model.Opponent.win_times, model.Opponent.win_bonus_end_ts);
			}

			this.fightUI.btnReload.onClick.RemoveAllListeners();
			this.fightUI.btnReload.onClick.AddListener(() => {
				if (this.onClickReload != null) { this.onClickReload(); }
			});
		}

		private void SetupRival(Model model)
		{
			// Rival, Log and Ranking all hide the victories view; the null check that follows has
			// no further effect.
			if (this.victoriesView != null) {
				this.victoriesView.gameObject.SetActive(false);
			}

			if (model.Rival == null) { return; }
		}

		private void SetupLog(Model model)
		{
			if (this.victoriesView != null) {
				this.victoriesView.gameObject.SetActive(false);
			}

			if (model.Log == null) { return; }
		}

		private void SetupRanking(Model model)
		{
			if (this.victoriesView != null) {
				this.victoriesView.gameObject.SetActive(false);
			}
		}

		private void SetupOpponentList(Model model)
		{
			if (model.Opponent == null || model.Opponent.list == null) { return; }

			// Assigning the template destroys the previous one; the scroll is then sized to the
			// opponent count.
			this.InstantiateObject = ItemPvpView.Instantiate();
			this.rscr.Setup(model.Opponent.list.Length, this.InstantiateObject, 0);
			// The saved position is applied and then reset, so it is used only once, e.g. 0.5
			// after returning from a briefing.
			this.SetScrollPosition(model.normalizePosOpponent);
			model.ResetNormalizePos();
		}

		private void SetupRivalList(Model model)
		{
			if (model.Rival == null || model.Rival.list == null) { return; }

			// Cleared so that the tutorial targets the first row of the new rival list.
			this.rivalViewForTutorial = null;
			this.InstantiateObject = ItemRivalView.Instantiate();
			this.rscr.Setup(model.Rival.list.Length, this.InstantiateObject, 0);
			this.SetScrollPosition(model.normalizePosRival);
			model.ResetNormalizePos();
		}

		private void SetupLogList(Model model)
		{
			if (model.Log == null || model.Log.list == null) { return; }

			this.InstantiateObject = ItemLogView.Instantiate();
			this.rscr.Setup(model.Log.list.Length, this.InstantiateObject, 0);
			this.SetScrollPosition(model.normalizePosLog);
			model.ResetNormalizePos();
		}

		/// <summary>
		/// Season and history lists do not restore a saved scroll position.
		/// </summary>
		private void SetupSeasonRankingList(Model model, RankingType type)
		{
			if (model.seasonRanking[(int)type] == null || model.seasonRanking[(int)type].list == null) { return; }

			this.InstantiateObject = ItemRankingView.Instantiate();
			this.rscr.Setup(model.seasonRanking[(int)type].list.Length, this.InstantiateObject, 0);
		}

		private void SetupHistoryRankingList(Model model)
		{
			if (model.HistoryRanking == null || model.HistoryRanking.list == null) { return; }

			this.InstantiateObject = ItemRankingView.Instantiate();
			this.rscr.Setup(model.HistoryRanking.list.Length, this.InstantiateObject, 0);
		}

		private int GetRankingTypeTabIndex(RankingType type)
		{
			// A type missing from rankingTypes yields -1, which is mapped to sub-tab 0.
			var index = Array.FindIndex(this.rankingTypes, T => T == type);
			return ((0 <= index) ? index : 0);
		}

		/// <summary>
		/// Only the vertical position is changed; the horizontal value is kept.
		/// </summary>
		private void SetScrollPosition(float pos_y)
		{
			var sr = this.rscr.GetComponent<ScrollRect>();
			if (sr != null)
			{
				var pos = sr.normalizedPosition;
				pos.y = pos_y;
				sr.normalizedPosition = pos;
			}
		}

		#region Init/Term

		/// <summary>
		/// Each tab state's Init replays the list's entry animation.
		/// </summary>
		private void TabPvp_Init()
		{
			animList.SetTrigger("entry");
		}
		private void TabPvp_Term() { }

		private void TabRival_Init()
		{
			animList.SetTrigger("entry");
		}
		private void TabRival_Term() { }

		private void TabLog_Init()
		{
			animList.SetTrigger("entry");
		}
		private void TabLog_Term() { }

		private void TabRanking_Init()
		{
			animList.SetTrigger("entry");
		}
		private void TabRanking_Term() { }

		#endregion Init/Term

		#region Event

		private void Awake()
		{
			// The mode must exist before OnChangeTab sets a state or Update steps it.
			this.mode_ = TALVORA.Common.Mode.create<State>(this);
		}

		private void Start() { }

		private void Update()
		{
			this.mode_.proc();
		}

		private void OnDestroy()
		{
			// Assigning null goes through the setter, which destroys the current row template.
			this.InstantiateObject = null;
		}

		#endregion Event
	}
}
