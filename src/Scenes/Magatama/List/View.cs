/*
 * Runs the magatama list screen: six part tabs, a reusable scroller showing three items per line,
 * a detail dialog and a sell mode with multi-selection. Create loads the prefab, stores the model
 * and runs Setup, which wires buttons and dialog callbacks to the public Action fields the owner
 * assigns; selling, enhancing and sorting are only raised through those actions. A tab click flows
 * through OnMagaBtn, RefreshMaga and CreateMagaLines, which rebuild the scroller for one part
 * value. selectedMagaList is shared state: one uniq while a dialog is open in normal mode, the
 * checked items in sell mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;
using Peltevex.Common.UI;
using Peltevex.Common;
using TALVORA.Common;

using Peltevex.Http.Magatama;
using Peltevex.Game;

using Peltevex.Scenes.Magatama.UI;
using System.Collections;
using System.IO;
using Peltevex.Sys;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Magatama.List {
	public class View : Peltevex.Utility.MVC.View {
		/// <summary>
		/// Index into parts and PARTS, not a part value; PARTS[5] is 0, so this tab asks the model
		/// for part value 0.
		/// </summary>
		private const int MAGA_ALL_IDX = 5;
		/// <summary>
		/// Items per scroller line; sets both the line count and each line's start offset into the
		/// filtered array.
		/// </summary>
		private const int MAGA_LINE_NUM = 3;

		public Action onClickMagaSort;
		public Action<Http.Magatama.SCMagatama> onLongPressMaga;
		public Action onSetEffList;
		public Action onChangeSellMode;
		public Action<long[]> onSellMagas;
		public Action onBundleSale;
		public Action<Http.Magatama.SCMagatama> onEnhanceMaga;
		public Action<Http.Magatama.SCMagatama> onSellMaga;
		public Action onClickBack;

		// Layer
		private const int base_maga_layer = 0;
		/// <summary>
		/// Animator layer indices given to GetCurrentAnimatorStateInfo, so state checks read the
		/// layer that owns the dialog or the sell-mode animation.
		/// </summary>
		private const int list_dlg_layer = 1;
		private const int sell_mode_layer = 2;

		[SerializeField]
		private Animator anim;
		[SerializeField]
		private Transform content_maga;

		[Serializable]
		public class Part {
			public Button btn;
			public Animator anim;
			public RawImage icon;
			public Text num;
		}

		/// <summary>
		/// Maps a tab index (position in parts) to the part value passed to the model. Setup and
		/// RefreshMaga read PARTS[i] for every i below parts.Length, so parts must not be longer
		/// than this table.
		/// </summary>
		private static readonly int[] PARTS = { 1, 2, 3, 4, 5, 0 };

		[SerializeField]
		private Part[] parts;

		// Dlg
		[SerializeField]
		private MagaDlgView maga_dlg;

		[SerializeField]
		private Transform magaSortRoot;
		private Peltevex.Game.SortFilter.Button magaSortBtn;

		[SerializeField]
		private Button set_eff_list_btn;
		[SerializeField]
		private Button sell_mode_btn;
		[SerializeField]
		private Button sell_btn;
		[SerializeField]
		private Button bundlesale_btn;
		[SerializeField]
		private Material normMat;
		[SerializeField]
		private Material greyMat;
		private InfoView infoView;
		private ButtonBack btnBack;
		// system info
		private Model model_;
		/// <summary>
		/// Uniq ids; the sell buttons and the price popup are derived from it, and UpdateItemState
		/// empties it.
		/// </summary>
		private List<long> selectedMagaList = new List<long>();
		private Peltevex.Game.PlayerInfo.ResourceView miniResource;
		/// <summary>
		/// Tab index, -1 until Setup selects MAGA_ALL_IDX.
		/// </summary>
		private int current_part_idx = -1;
		/// <summary>
		/// Converts the tab index to a part value, e.g. index 0 gives 1 and index 5 gives 0; an
		/// unset or out-of-range index also gives 0.
		/// </summary>
		public int SelectedPart {
			get {
				if (current_part_idx < 0 || current_part_idx >= PARTS.Length) {
					return 0;
				}
				return PARTS[current_part_idx];
			}
		}
		private SellMode sell_mode = SellMode.Off;

		public enum SellMode {
			Off,
			On
		}

		// scroller
		[SerializeField]
		private ReuseScroll rscr;

		/// <summary>
		/// model_ must be assigned before Setup, because Setup reads counts and the maximum from
		/// it.
		/// </summary>
		public static View Create(Model model, string magaSortName, bool filter) {
			var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Magatama/magatama_list_ui", null, "magatama", null, TALVORA.uGUI.Layer.UI, false);
			view.model_ = model;
			view.Setup(magaSortName, filter);
			return view;
		}

		/// <summary>
		/// Only hides the info view; Restart shows it again.
		/// </summary>
		public void End() {
			if (infoView) {
				infoView.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Redraws the current tab; with focusNoReset the scroller keeps its position and only
		/// refreshes its items instead of being cleared.
		/// </summary>
		public void Restart(bool focusNoReset = false) {
			selectedMagaList.Clear();
			LowerDlgOff();
			RefreshMaga(current_part_idx, focusNoReset);
			if (magaSortBtn != null) {
				// Text shows owned count against the model's maximum.
				magaSortBtn.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", model_.Maga.Length, model_.MaxMagaNum));
			}
			if (infoView) {
				infoView.gameObject.SetActive(true);
			}
			if (miniResource != null) {
				miniResource.OnEntry();
			}
		}

		private void Setup(string magaSortName, bool filter) {
			// Created first because LowerDlgOff, called later in Setup, uses miniResource.
			miniResource = Peltevex.Game.PlayerInfo.ResourceView.CreateSingle(Peltevex.Game.PlayerInfo.ResourceType.Gold, this.transform, TALVORA.uGUI.Layer.Overlay);

			magaSortBtn = Peltevex.Game.SortFilter.Button.Create(magaSortRoot, magaSortName, true);
			magaSortBtn.onClickFilter = OnClickMagaSort;
			magaSortBtn.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", model_.Maga.Length, model_.MaxMagaNum));

			ChangeSort(magaSortName, filter);

			// The entry trigger is fired one frame later through the coroutine rather than
			// immediately.
			StartCoroutine(AnimTrigger(1, anim, "entry"));
			maga_dlg.Setup(null);
			maga_dlg.onClickEnhance = (Http.Magatama.SCMagatama maga) => {
				if (onEnhanceMaga != null) {
					onEnhanceMaga(maga);
				}
			};
			maga_dlg.onClickSell = (Http.Magatama.SCMagatama maga) => {
				if (onSellMaga != null) {
					onSellMaga(maga);
				}
			};
			maga_dlg.onClickSet = (Http.Magatama.SCMagatama maga) => {
			};
			maga_dlg.onClickClose = () => {
				LowerDlgOff();
			};

			LowerDlgOff();

			for (int i = 0; i < parts.Length; i++) {
				// Copy of the loop variable so each listener captures its own tab index.
				int idx = i;
				parts[idx].btn.onClick.RemoveAllListeners();
				parts[idx].btn.onClick.AddListener(() => {
					OnMagaBtn(idx);
				});
				parts[idx].anim.SetTrigger("entry");

				// 所持数
				int part = PARTS[idx];
				parts[idx].num.text = model_.GetMagatamaPartNum(part).ToString();

				// アイコン
				if (parts[idx].icon != null) {
					var img_name = Context.MagatamaPartImgName(part);
					var img_path = Static.GetImageFilePath(Static.Icon.Magatama, img_name);
					ImageLoader.Request(parts[idx].icon, img_path);
				}
			}

			set_eff_list_btn.onClick.AddListener(OnSetEffListBtn);
			sell_mode_btn.onClick.AddListener(OnSellModeBtn);
			sell_btn.onClick.AddListener(OnSellBtn);
			// Sell and bundle-sale buttons stay hidden until sell mode is entered; grey on the
			// sell button marks it inactive while nothing is selected.
			sell_btn.image.material = greyMat;
			sell_btn.gameObject.SetActive(false);
			bundlesale_btn.onClick.AddListener(OnBundleSaleBtn);
			bundlesale_btn.image.material = normMat;
			bundlesale_btn.gameObject.SetActive(false);

			// 初期状態確認
			sell_mode = SellMode.Off;
			RefreshMaga(MAGA_ALL_IDX);
			// Fires "switch" on the initial tab directly, in addition to whatever RefreshMaga
			// triggered from the state it found.
			parts[MAGA_ALL_IDX].anim.SetTrigger("switch");
		}

		/// <summary>
		/// Waits the given number of frames, then sets the trigger; a wait of 0 sets it on the
		/// first step.
		/// </summary>
		private IEnumerator AnimTrigger(int wait, Animator anim, string trigger) {
			for (; 0 < wait; --wait) {
				yield return null;
			}
			anim.SetTrigger(trigger);
		}

		private void LowerDlgOff() {
			// The out trigger is fired only from the stay state, so no trigger is left pending
			// when the dialog is already hidden. The method does not clear selectedMagaList.
			if (anim.GetCurrentAnimatorStateInfo(list_dlg_layer).IsName("list_dlg_stay")) {
				anim.SetTrigger("low_dlg_out");
			}
			maga_dlg.Setup(null);
			foreach (MagaItemView item in content_maga.GetComponentsInChildren<MagaItemView>()) {
				item.SetSelected(false);
			}
			miniResource.EndPopup(Peltevex.Game.PlayerInfo.Model.ValueType.MACCA);
		}

		// Backボタン押下後のダイアログ非表示処理用
		public bool OnBack() {
			// Returns false when the caller must not go back: in the tutorial it shows a message,
			// and in sell mode it leaves sell mode instead.
			if (model_.isTutorial) {
				Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("magatama_tut_back"));
				return false;
			}

			// 売却wait中のときは売却modeをoffにして通知元へBack通知しない
			if (sell_mode == SellMode.On) {
				SellModeChange();
				return false;
			}
			return true;
		}
		// ソートフィルター条件変更
		public void ChangeSort(string magaSortName, bool filter) {
			magaSortBtn.ChangeSort(magaSortName);
			magaSortBtn.EnableFilter(filter);
		}
		public void Reset() {
			selectedMagaList.Clear();
			LowerDlgOff();
		}
		public void ScreenInfoUpdate() {
			// Info
			int msgId = model_.base_devil == null ? 1 : 3;
			var msg = TALVORA.Text.Manager.GetText("magatama_info_msg_" + msgId);
			if (infoView != null) {
				infoView.UpdateText(msg);
			} else {
				// Info view and back button are created on the first call; later calls only update
				// the text and rebind the handler.
				infoView = InfoView.Create(msg, "magatama");
			}
			if (btnBack != null) {
				// Moved to last sibling so the back button draws above the other children.
				btnBack.transform.SetAsLastSibling();
				btnBack.onClick = () => {
					if (onClickBack != null) {
						onClickBack();
					}
				};
			} else {
				btnBack = ButtonBack.Create(this.transform, null);
				btnBack.onClick = () => {
					if (onClickBack != null) {
						onClickBack();
					}
				};
			}
		}

		/// 売却モード制御（すべて）
		public void SellModeChange() {
			// マガタマ売却　表示・非表示
			if (anim.GetCurrentAnimatorStateInfo(sell_mode_layer).IsName("maga_sell_mode_off")) {
				// Sell Mode On
				anim.ResetTrigger("sell_out");
				// Which way to toggle is decided by the sell_mode_layer animator state, not by the
				// sell_mode field; the opposite trigger is reset first so a quick double toggle
				// does not leave both pending.
				anim.SetTrigger("sell_entry");
				sell_mode = SellMode.On;
				sell_btn.gameObject.SetActive(true);
				sell_btn.image.material = greyMat;
				bundlesale_btn.gameObject.SetActive(true);
				bundlesale_btn.image.material = normMat;
				// Dlg OFF
				LowerDlgOff();
			} else {
				anim.ResetTrigger("sell_entry");
				anim.SetTrigger("sell_out");
				// Leaving sell mode hides both sell buttons and the price popup.
				sell_mode = SellMode.Off;
				sell_btn.gameObject.SetActive(false);
				sell_btn.image.material = greyMat;
				bundlesale_btn.gameObject.SetActive(false);
				bundlesale_btn.image.material = normMat;
				miniResource.EndPopup(Peltevex.Game.PlayerInfo.Model.ValueType.MACCA);
			}
			// Clears selectedMagaList in both directions, so sell mode always starts with nothing
			// checked.
			UpdateItemState();
		}

		public void UpdateItemState() {
			selectedMagaList.Clear();
			// Item state update.
			foreach (MagaItemView item in content_maga.GetComponentsInChildren<MagaItemView>()) {
				item.DisableLongPress = false;
				// Item highlights are cleared only outside sell mode; in sell mode they are left
				// as they are.
				if (sell_mode != SellMode.On) {
					item.SetSelected(false);
				}
			}
		}

		/// ボタン押下処理
		// マガタマ設定（固定引数処理）
		private void OnSetEffListBtn() {
			if (onSetEffList != null) {
				onSetEffList();
			}
		}
		// 売却モード
		private void OnSellModeBtn() {
			if (onChangeSellMode != null) {
				onChangeSellMode();
			}
		}
		/// <summary>
		/// Sums each item's price and applies the bonus percentage.
		/// </summary>
		private int SelectedMagaPrice(long[] uniqs) {
			int maga_value = 0;
			foreach (var i in uniqs) {
				maga_value += model_.GetMagatama(i).prc;
			}
			// Float math truncated by the cast, e.g. prices 100 and 250 with a bonus of 20 give
			// 350 × 1.2 = 420.
			int sell_value = (int)(maga_value * ((100 + model_.GetSellBonusRate()) / 100.0f));
			return sell_value;
		}
		private long[] SelectedMagaUniq() {
			return selectedMagaList.ToArray();
		}
		// 売却ボタン
		private void OnSellBtn() {
			long[] uniqs = SelectedMagaUniq();
			// Selling with an empty selection does nothing.
			if (0 >= uniqs.Length)
				return;
			if (onSellMagas != null) {
				onSellMagas(uniqs);
			}
		}
		// 一括売却
		private void OnBundleSaleBtn() {
			long[] uniqs = SelectedMagaUniq();
			if (0 < uniqs.Length) {
				// 選択中のマガタマがある場合は何もしない
				return;
			}
			if (onBundleSale != null) {
				onBundleSale();
			}
		}
		// ソート＆フィルター
		private void OnClickMagaSort() {
			if (onClickMagaSort != null) {
				onClickMagaSort();
			}
		}
		private void RefreshMagaNew() {
			int[] uniq_array = new int[] { };
			foreach (var serial in model_.GetNewMaga()) {
				if (0 == serial)
					continue; // empty
				var maga = model_.GetMagatama(serial);
				if (null == maga)
					continue;
				var sx = maga.BD.series;
				// Keeps each series once; the array grows by one for every new series found.
				if (Array.Exists(uniq_array, T => T == sx))
					continue;
				Array.Resize(ref uniq_array, uniq_array.Length + 1);
				uniq_array[uniq_array.Length - 1] = sx;
			}

			miniResource.EndPopup(Peltevex.Game.PlayerInfo.Model.ValueType.MACCA);
			return;

		}
		private void OnMagaBtn(int idx) {
			// Clicking the tab that is already selected does nothing.
			if (current_part_idx != idx) {
				LowerDlgOff();
				RefreshMaga(idx);
			}
		}

		private void RefreshMaga(int idx, bool focusNoReset = false) {
			current_part_idx = idx;

			for (int i = 0; i < parts.Length; i++) {
				// 個数更新
				int part = PARTS[i];
				parts[i].num.text = model_.GetMagatamaPartNum(part).ToString();
				// Counts are refreshed on every tab, but only the chosen tab rebuilds the
				// scroller.
				if (i == idx) {
					// 表示部分割のマガタマを作成＆アニメション
					if (parts[i].anim.GetCurrentAnimatorStateInfo(base_maga_layer).IsName("magatama_equip_list_stay")) {
						parts[i].anim.SetTrigger("switch");
					}
					CreateMagaLines(part, focusNoReset);
				} else {
					// 非選択部分の表示をへ非選択へ（選択anim中では待機し続けてしまうので）
					if (parts[i].anim.GetCurrentAnimatorStateInfo(base_maga_layer).IsName("magatama_equip_list_stay_select")) {
						parts[i].anim.SetTrigger("switch");
					}
				}
			}
		}
		private void CreateMagaLines(int part_type, bool focusNoReset = false) {

			if (!focusNoReset) {
				rscr.Clear();
			}

			// MACCAをMINI Resourceから非表示
			miniResource.EndPopup(Peltevex.Game.PlayerInfo.Model.ValueType.MACCA);

			// 売却ボタンの状態をリセットする
			sell_btn.image.material = greyMat;
			bundlesale_btn.image.material = normMat;

			// 該当マガタマ絞り込み
			var magas = model_.GetMagatamaFromPartType(part_type);
			// Ceiling division into lines, e.g. 7 items give (7 + 2) / 3 = 3 lines and 0 items
			// give 0.
			var maga_count = (magas.Length + MAGA_LINE_NUM - 1) / MAGA_LINE_NUM;

			// One callback serves both new and reused lines; each line gets the slice starting at
			// idx × 3 plus the current selection, so rows scrolled back into view keep their
			// highlight.
			rscr.onStartItem = rscr.onUpdateItem = (idx, go) => {
				var line = go.GetComponent<MagaLineView>();
				line.Setup(MAGA_LINE_NUM, magas, idx * MAGA_LINE_NUM, model_.GetNewMaga(), SelectedMagaUniq());
				line.onClick = OnOwnMagaClicked;
				line.onLongPress = OnLongPressMaga;
			};

			// Without a reset the existing layout and scroll position are kept and only the
			// visible lines are redrawn.
			if (!focusNoReset) {
				rscr.Setup(maga_count, 0);
			} else {
				rscr.Refresh();
			}
			UpdateItemState();
		}
		private void OnOwnMagaClicked(Http.Magatama.SCMagatama maga, MagaItemView view) {
			switch (sell_mode) {
			case SellMode.Off:
				model_.SetMagaChecked(maga.uniq);
				// dialog open
				if (maga_dlg.Uniq == maga.uniq) {
					LowerDlgOff();
				} else {
					maga_dlg.Setup(maga);
					if (anim.GetCurrentAnimatorStateInfo(list_dlg_layer).IsName("list_dlg_wait")) {
						anim.SetTrigger("low_dlg_entry");
					}
					view.SetNewOff();
				}
				// In both branches the selection becomes just this uniq, even when the dialog was
				// just closed.
				selectedMagaList.Clear();
				selectedMagaList.Add(maga.uniq);
				// item state
				foreach (MagaItemView item in content_maga.GetComponentsInChildren<MagaItemView>()) {
					item.SetSelected(null != item && item.Uniq == maga.uniq);
				}
				break;
			case SellMode.On:
				// 売却モード時表示部処理
				if (view.IsEquiped()) {
					Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("magatama_select_equip_ng"));
					return;
				}
				view.SetSelected(!view.IsSelected());
				bool found_flag = false;
				// Runs after the toggle: a deselected item is removed if listed, and a newly
				// selected one is added. For example, clicking A adds it, and clicking A again
				// removes it.
				for (int i = selectedMagaList.Count - 1; 0 <= i; --i) {
					if (view.Uniq == selectedMagaList[i] && !view.IsSelected()) {
						selectedMagaList.RemoveAt(i);
						found_flag = true; // 見つかった
						break;
					}
				}
				if (!found_flag && view.IsSelected()) {
					selectedMagaList.Add(view.Uniq);
				}
				// 売却評価額更新 & 一括売却ボタン表示状態切り替え
				long[] uniqs = SelectedMagaUniq();
				// With a selection, sell becomes active and bundle sale greys out, and the popup
				// shows the estimated price. With none, the reverse applies.
				if (0 < uniqs.Length) {
					sell_btn.image.material = normMat;
					bundlesale_btn.image.material = greyMat;
					miniResource.SetPopup(Peltevex.Game.PlayerInfo.Model.ValueType.MACCA, SelectedMagaPrice(uniqs));
				} else {
					sell_btn.image.material = greyMat;
					bundlesale_btn.image.material = normMat;
					miniResource.EndPopup(Peltevex.Game.PlayerInfo.Model.ValueType.MACCA);
				}
				break;
			}
		}
		private void MagaSelect(long uniq) {

		}
		private void OnLongPressMaga(Http.Magatama.SCMagatama maga) {
			// Invoked without a null check, so the owner must assign onLongPressMaga before items
			// can be long-pressed.
			onLongPressMaga(maga);
		}
	}
}
