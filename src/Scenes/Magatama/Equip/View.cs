/*
 * Runs the magatama equip screen. The top shows a chosen base devil's portrait, five stats with
 * bonuses, five equipment slots and effect lists. The bottom is a reusable scrolling list of
 * unequipped magatama for the selected slot. Create builds the prefab, stores the model and runs
 * Setup, which wires the two option dialogs and the sort button and then clears the base devil.
 * Pressing a slot calls RefreshMaga, which records current_part_idx and rebuilds the list through
 * CreateMagaLines. Tapping items opens the upper dialog (index 0) or the lower dialog (index 1)
 * through one Animator. Equip, remove, sell and enhance requests go out through the public Action
 * fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TALVORA.uGUI;
using Peltevex.Game.Devil;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Scenes.Magatama.UI;
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;
using Effect = Peltevex.Game.Magatama.EffectItemView;
using Rarity = Peltevex.Game.Magatama.RarityView;
using SortFilterButton = Peltevex.Game.SortFilter.Button;
using Text = TALVORA.Text.Manager;

namespace Peltevex.Scenes.Magatama.Equip
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// PARTS[i] is the part number for slot i, so slot 0 is part 1. SetBaseDevil indexes it
		/// with base_maga_root's index, so there must be no more than five slot roots.
		/// </summary>
		static readonly int[] PARTS = new int[] { 1, 2, 3, 4, 5 };
		/// <summary>
		/// This is the number of magatama per list row. For example, five unequipped magatama give
		/// (5 + 2 - 1) / 2 = 3 rows, and the last row holds one item.
		/// </summary>
		const int MAGA_LINE_NUM = 2;

		/// <summary>
		/// These Actions are the view's outward interface and are assigned by the owner. Most are
		/// null-checked before they are invoked.
		/// </summary>
		public Action onClickDevilSort;
		public Action onClickMagaSort;
		public Action<Peltevex.Http.Devil.SCDevil> onLongPressDevil;
		public Action<Peltevex.Http.Magatama.SCMagatama> onLongPressMaga;

		/// <summary>
		/// SetBaseDevil invokes onTutorialDevilSelected once and then sets it to null.
		/// </summary>
		public Action onTutorialDevilSelected;
		public Action onTutorialMagaTabSelected;
		public Action onTutorialSeriesSelected;
		public Action onTutorialMagaSelected;

		/// <summary>
		/// Both dialogs forward enhance and sell. The set button of dialog 1 raises onSetMaga, and
		/// the set button of dialog 0 raises onRemoveMaga.
		/// </summary>
		public Action<Peltevex.Http.Magatama.SCMagatama> onEnhanceMaga;
		public Action<Peltevex.Http.Magatama.SCMagatama> onSellMaga;
		public Action<Peltevex.Http.Magatama.SCMagatama> onSetMaga;
		public Action<Peltevex.Http.Magatama.SCMagatama> onRemoveMaga;
		public Action onSetEff;
		public Action onClickBack;

		/// <summary>
		/// These are Animator layer indices. Layer 1 holds the lower dialog states list_dlg_wait
		/// and list_dlg_stay. Layer 2 holds the upper dialog states equip_dlg_wait and
		/// equip_dlg_stay.
		/// </summary>
		const int base_devil_layer = 0;
		const int list_dlg_layer = 1;
		const int equip_dlg_layer = 2;

		// 現在選択されている装備部位
		int current_part_idx = -1;

		// 装備スロット部分
		[SerializeField]
		Animator anim;

		/// <summary>
		/// The title, value and bonus texts share one stat order: HP, physical attack, physical
		/// defense, magic attack, magic defense. That order matches param_key in Setup, the value
		/// array in SetBaseDevil and the indices in RefreshPlusText.
		/// </summary>
		[SerializeField]
		UnityEngine.UI.Text[] txt_title;

		[SerializeField]
		UnityEngine.UI.Text[] txt_value;

		[SerializeField]
		UnityEngine.UI.Text[] txt_plus;

		/// <summary>
		/// The per-slot arrays below run parallel to base_maga_root and are indexed by the same
		/// slot number.
		/// </summary>
		[SerializeField]
		Transform[] base_maga_root;

		[SerializeField]
		Animator[] maga_icon_anim;

		[SerializeField]
		Animator[] maga_base_anim;

		[SerializeField]
		RawImage[] maga_icon;

		[SerializeField]
		RawImage[] maga_back;

		[SerializeField]
		UnityEngine.UI.Text[] maga_lv_txt;

		[SerializeField]
		UnityEngine.UI.Text[] maga_lv_val;

		[SerializeField]
		Transform[] maga_rare;

		[SerializeField]
		Button[] maga_btns;

		[SerializeField]
		GameObject[] goEmpty;

		[SerializeField]
		RawImage[] rimgEmpty;

		[SerializeField]
		RawImage dvlImg;

		[SerializeField]
		UnityEngine.UI.Text dvlRace;

		[SerializeField]
		UnityEngine.UI.Text dvlName;

		/// <summary>
		/// This is searched for MagaItemView children so that their selection marks can be set or
		/// cleared.
		/// </summary>
		[SerializeField]
		Transform base_maga_top;

		/// <summary>
		/// This placeholder texture is shown in empty slots and when no devil is chosen.
		/// </summary>
		[SerializeField]
		Texture dummy;

		/// <summary>
		/// Both effect roots are emptied at the start of every SetBaseDevil call, so the effect
		/// views are always rebuilt from scratch.
		/// </summary>
		[SerializeField]
		Transform maga_eff_root;

		[SerializeField]
		Transform maga_set_eff_root;

		/// <summary>
		/// This is the list area, searched for MagaItemView children when the list selection
		/// changes.
		/// </summary>
		[SerializeField]
		Transform content_maga;

		/// <summary>
		/// Index 0 is the upper dialog for an equipped magatama. Index 1 is the lower dialog for
		/// one picked from the list.
		/// </summary>
		[SerializeField]
		MagaDlgView[] maga_dlg;

		[SerializeField]
		GameObject goStatusRect;

		[SerializeField]
		Transform magaSortRoot;
		[SerializeField]
		ReuseScroll rscr;
		[SerializeField]
		Button btn_set_eff;

		// 子ビュー
		SortFilterButton magaSortBtn;
		/// <summary>
		/// These are devil icon buttons. SetBaseDevil and SelectableCheck skip icon updates while
		/// this is null.
		/// </summary>
		IconSBtnView[] items;
		Peltevex.Common.UI.InfoView infoView;
		Peltevex.Common.UI.ButtonBack btnBack;

		/// <summary>
		/// Create assigns this before Setup runs, because Setup already reads model_.Maga and
		/// MaxMagaNum. The view both reads and writes model_.base_devil.
		/// </summary>
		Model model_;

		// 最小表示用
		ResourceView miniResource;

		// 装備されているマガタマのレアリティ
		Rarity[] equipMagaRarity;

		// 選択されたマガタマのUniq
		List<long> selectedMagaList = new List<long>();

		/**
		 * @brief   生成
		 */
		public static View Create(Model model, Peltevex.Http.Devil.SCDevil[] devils,
			int devilMax, string devilSortName, string magaSortName, bool magaFilter)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>(
				"Prefabs/Magatama/magatama_equip_ui",
				null,
				"magatama",
				null,
				TALVORA.uGUI.Layer.UI,
				false
			);
			// The model is stored before Setup is called, since Setup and the SetBaseDevil call
			// inside it dereference model_.
			view.model_ = model;
			view.Setup(devils, magaSortName, magaFilter);
			return view;
		}

		/**
		 * @brief   終了
		 */
		public void End()
		{
			// End hides the info view, and Restart shows it again.
			if (infoView) {
				infoView.gameObject.SetActive(false);
			}
		}

		/**
		 * @brief   再開
		 */
		public void Restart(Peltevex.Http.Devil.SCDevil[] devils, bool focusNoReset = false)
		{
			// Restart closes the lower dialog and then reapplies the same base devil to rebuild
			// the slots. It refreshes the list for the remembered slot; when focusNoReset is true,
			// the scroll contents are kept.
			LowerDlgOff();
			SetBaseDevil(model_.base_devil);
			RefreshMaga(current_part_idx, focusNoReset);
			if (magaSortBtn != null) {
				magaSortBtn.SetNum(Text.GetText("game_num_slash_max", model_.Maga.Length,
					model_.MaxMagaNum));
			}
			if (infoView) {
				infoView.gameObject.SetActive(true);
			}
			if (miniResource != null) {
				miniResource.OnEntry();
			}
		}

		/**
		 * @brief   初期悪魔の設定
		 */
		public void SetInitialDevil(long uniq)
		{
			// If FindDevil finds nothing and returns null, SetBaseDevil treats that as clearing
			// the base devil.
			SetBaseDevil(model_.FindDevil(uniq));
		}



		/**
		 * @brief   マガタマセット
		 */
		public void OnMagaSet(Peltevex.Http.Devil.SCDevil result_dv, Action onDone)
		{
			StartCoroutine(MagaSetProc(result_dv, onDone));
		}

		/**
		 * @brief   マガタマセット処理
		 */
		IEnumerator MagaSetProc(Peltevex.Http.Devil.SCDevil result_dv, Action onDone)
		{
			// The two triggers are fired first. The coroutine then yields one frame at a time
			// until layer 0 reaches the named state, and only then swaps the displayed devil.
			anim.SetTrigger("num_switching");
			anim.SetTrigger("num_switching_open");

			while (!anim.GetCurrentAnimatorStateInfo(0).IsName("base_devil_back_to_num_switching_open")) {
				yield return null;
			}

			// Clearing first un-marks the old devil's icon and empties the slots before the server
			// result is applied.
			if (model_.base_devil != null) {
				SetBaseDevil(null);
			}
			SetBaseDevil(result_dv);
			RefreshMaga(current_part_idx);
			// onDone is invoked without a null check, so callers must pass a non-null Action.
			onDone();
		}

		/**
		 * @brief   マガタマ装備解除
		 */
		public void OnMagaRemove()
		{
			RefreshMaga(current_part_idx);
		}

		/**
		 * @brief   戻るボタン
		 */
		public bool OnBack()
		{
			// During the tutorial, the back request is refused with a fly text. The false return
			// tells the caller not to leave the screen.
			if (model_.isTutorial) {
				Peltevex.Common.UI.FlyText.View.Add(Text.GetText("magatama_tut_back"));
				return false;
			}

			return true;
		}

		/**
		 * @brief   INFO 表示の更新
		 */
		public void ScreenInfoUpdate()
		{
			// The info step is 1 without a base devil and 2 with one, which selects the key
			// magatama_info_msg_1 or magatama_info_msg_2.
			int step = 1;
			if (model_.base_devil != null) {
				step++;
			}
			var message = Text.GetText("magatama_info_msg_" + step.ToString());
			if (infoView != null) {
				infoView.UpdateText(message);
			} else {
				infoView = Peltevex.Common.UI.InfoView.Create(message, "magatama");
			}

			// An existing back button is moved to the last sibling so it draws above children
			// added later. Otherwise, one is created here.
			if (btnBack != null) {
				btnBack.transform.SetAsLastSibling();
			} else {
				btnBack = Peltevex.Common.UI.ButtonBack.Create(this.transform);
			}
			// onClick is reassigned rather than added to, so repeated calls leave exactly one
			// handler.
			btnBack.onClick = delegate() {
				if (onClickBack != null) {
					onClickBack();
				}
			};
		}

		/**
		 * @brief   チュートリアルドラマが開始された
		 */
		public void OnTutorialDramaStart(string idx)
		{
			if (model_.igt.id == 306) {
				// For tutorial 306, every step except 005 and 014 first strips the
				// tutorial_tgt_node_0 tag from all objects, so only the new target stays marked.
				if (idx != "005" && idx != "014") {
					foreach (var go in GameObject.FindGameObjectsWithTag("tutorial_tgt_node_0")) {
						go.tag = "Untagged";
					}
				}

				// マガタマ装備部位
				int maga_idx = 0;
				var mgtm = model_.GetTutorialMaga();
				if (mgtm != null && mgtm.BD != null) {
					// The tutorial magatama's part becomes a slot index, clamped to the button
					// range. For example, part 3 gives index 2, and part 0 gives index 0.
					maga_idx = mgtm.BD.part - 1;
					if (maga_idx < 0) {
						maga_idx = 0;
					} else if (maga_idx >= maga_btns.Length) {
						maga_idx = maga_btns.Length - 1;
					}
				}
				// Each drama step moves the highlight tag onto one control: a slot button, the
				// status rect, or a dialog's set or enhance button.
				switch (idx) {
				case "003":
					maga_btns[maga_idx].tag = "tutorial_tgt_node_0";
					break;
				case "004":
					GameObject go = maga_dlg[1].GetSetButton();
					go.tag = "tutorial_tgt_node_0";
					break;
				case "008":
					goStatusRect.tag = "tutorial_tgt_node_0";
					// Step 008 marks two targets at once, using the separate tutorial_tgt_node_1
					// tag for the slot button.
					maga_btns[maga_idx].tag = "tutorial_tgt_node_1";
					break;
				case "009":
					maga_dlg[0].GetEnhButton().tag = "tutorial_tgt_node_0";
					break;
				case "012":
					maga_btns[maga_idx].tag = "tutorial_tgt_node_0";
					break;
				case "013":
					maga_dlg[0].GetSetButton().tag = "tutorial_tgt_node_0";
					break;
				}
			} else if (model_.igt.id == 319) {
				// For tutorial 319, the steps that keep the previous target are 003, 007 and 011.
				if (idx != "003" && idx != "007" && idx != "011") {
					foreach (var go in GameObject.FindGameObjectsWithTag("tutorial_tgt_node_0")) {
						go.tag = "Untagged";
					}
				}

				// 選択するマガタマ
				var magas = model_.GetTutorialMagas();
				int[] parts = new int[0];
				if (magas != null) {
					parts = new int[magas.Length];
					// The loop stops at the first magatama without BD, so later entries stay 0.
					// Steps 002, 006 and 010 read parts[0] to parts[2], so at least three tutorial
					// magatama are required.
					for (int i = 0; i < magas.Length && magas[i].BD != null; i++) {
						parts[i] = magas[i].BD.part - 1;
						if (parts[i] < 0) {
							parts[i] = 0;
						} else if (parts[i] >= maga_btns.Length) {
							parts[i] = maga_btns.Length - 1;
						}
					}
				}

				GameObject go2 = null;
				switch (idx) {
				case "002":
					maga_btns[parts[0]].tag = "tutorial_tgt_node_0";
					break;
				case "004":
					go2 = maga_dlg[1].GetSetButton();
					go2.tag = "tutorial_tgt_node_0";
					break;
				case "006":
					maga_btns[parts[1]].tag = "tutorial_tgt_node_0";
					break;
				case "008":
					go2 = maga_dlg[1].GetSetButton();
					go2.tag = "tutorial_tgt_node_0";
					break;
				case "010":
					maga_btns[parts[2]].tag = "tutorial_tgt_node_0";
					break;
				case "012":
					go2 = maga_dlg[1].GetSetButton();
					go2.tag = "tutorial_tgt_node_0";
					break;
				}
			}
		}

		/**
		 * @brief   ドラマのタップを強制で発生させる
		 */
		public void InvokeDramaTap(int idx, string tag)
		{
			// The Button on the first object carrying the tag is clicked programmatically. Nothing
			// happens if no object has the tag or the object has no Button.
			var go = GameObject.FindGameObjectWithTag(tag);
			if (go != null) {
				var btn = go.GetComponent<Button>();
				if (btn != null) {
					btn.onClick.Invoke();
				}
			}
		}

		/**
		 * @brief   チュートリアルドラマのパートが終了した
		 */
		public void OnTutorialDramaEnd(int idx)
		{
			if (model_.igt.id == 306) {
				// For tutorial 306, the node_0 target survives the end of steps 4 and 13. The
				// node_1 target survives only the end of step 9.
				if (idx != 4 && idx != 13) {
					foreach (var go in GameObject.FindGameObjectsWithTag("tutorial_tgt_node_0")) {
						go.tag = "Untagged";
					}
				}
				if (idx != 9) {
					foreach (var go in GameObject.FindGameObjectsWithTag("tutorial_tgt_node_1")) {
						go.tag = "Untagged";
					}
				}
			} else if (model_.igt.id == 319) {
				// Because of the break, each call untags only the first object found with
				// tutorial_tgt_node_0.
				foreach (var go in GameObject.FindGameObjectsWithTag("tutorial_tgt_node_0")) {
					go.tag = "Untagged";
					break;
				}
			}
		}

		/**
		 * @brief   セットアップ
		 *
		 * @param   devils 自分の持ってる悪魔の配列
		 */
		private void Setup(Peltevex.Http.Devil.SCDevil[] devils, string magaSortName, bool magaFilter)
		{
			// ソート表示
			if (magaSortRoot != null) {
				// The sort button shows the owned count against the maximum, using the
				// game_num_slash_max text.
				magaSortBtn = SortFilterButton.Create(magaSortRoot, magaSortName, true);
				magaSortBtn.onClickFilter = OnClickMagaSort;
				magaSortBtn.SetNum(
					Text.GetText("game_num_slash_max", model_.Maga.Length, model_.MaxMagaNum)
				);
			}
			ChangeSort(magaSortName, magaFilter);
			if (magaSortBtn != null) {
				magaSortBtn.SetEnabled(false);
			}
			// The sort button stays disabled until the first RefreshMaga call, which enables it
			// once and applies enableMagaFilter.
			enableSortButton = false;
			enableMagaFilter = magaFilter;

			// This fires the entry trigger again one frame later, in addition to the immediate
			// trigger at the end of Setup.
			StartCoroutine(AnimTrigger(1, anim, "entry"));

			// マガタマオプションダイアログ
			for (int i = 0; i < maga_dlg.Length; i++) {
				// Both dialogs start with no magatama.
				maga_dlg[i].Setup(null);
				maga_dlg[i].onClickEnhance = delegate(Peltevex.Http.Magatama.SCMagatama maga) {
					if (onEnhanceMaga != null) {
						onEnhanceMaga(maga);
					}
				};
				maga_dlg[i].onClickSell = delegate(Peltevex.Http.Magatama.SCMagatama maga) {
					if (onSellMaga != null) {
						onSellMaga(maga);
					}
				};

				// Dialog 0 shows an equipped magatama, so its set button asks for removal. Dialog
				// 1's set button asks for equipping.
				if (i == 0) {
					maga_dlg[i].onClickSet = delegate(Peltevex.Http.Magatama.SCMagatama maga) {
						if (onRemoveMaga != null) {
							onRemoveMaga(maga);
						}
					};
				} else {
					maga_dlg[i].onClickSet = delegate(Peltevex.Http.Magatama.SCMagatama maga) {
						if (onSetMaga != null) {
							onSetMaga(maga);
						}
					};
				}

				// A per-iteration copy is needed because a for loop variable is shared by all
				// closures created in the loop.
				var idx = i;
				// Closing the upper dialog closes only that one. Closing the lower dialog also
				// clears the upper dialog's equipped flag before closing the lower one.
				maga_dlg[i].onClickClose = delegate() {
					if (idx == 0) {
						UpperDlgOff();
					} else {
						maga_dlg[0].SetEquiped(false);
						LowerDlgOff();
					}
				};
			}

			// タイトルの設定
			string[] param_key = { "devil_hp", "devil_param_phyatk", "devil_param_phydef",
			    "devil_param_magatk", "devil_param_magdef"};
			// param_key has five entries, so txt_title must not be longer. Next, equipMagaRarity
			// is allocated before SetBaseDevil(null), because that call writes into every slot
			// entry.
			for (int i = 0; i < txt_title.Length; i++) {
				txt_title[i].text = Text.GetText(param_key[i]);
			}

			// 装備中のマガタマのレアリティ
			equipMagaRarity = new Rarity[base_maga_root.Length];

			// 初期状態は装備悪魔未設定状態
			SetBaseDevil(null);

			// Gold表示
			miniResource = ResourceView.CreateSingle(ResourceType.Gold, transform, Layer.Overlay);

			// The listener is added once here, since Setup runs only from Create.
			btn_set_eff.onClick.AddListener(OnSetEff);

			anim.SetTrigger("entry");
		}

		/// <summary>
		/// This yields wait frames and then sets the trigger. For example, wait 1 yields once.
		/// </summary>
		IEnumerator AnimTrigger(int wait, Animator anim, string trigger)
		{
			while (wait-- > 0) {
				yield return null;
			}
			anim.SetTrigger(trigger);
		}

		/**
		 * @brief 上部ダイアログを閉じる
		 */
		void UpperDlgOff()
		{
			// 上部ダイアログが開いている場合は閉じる
			if (anim.GetCurrentAnimatorStateInfo(equip_dlg_layer).IsName("equip_dlg_stay")) {
				anim.SetTrigger("upp_dlg_out");
			}
			// The out trigger fires only when the dialog is fully open. The dialog's data and the
			// top selection marks are cleared in every case.
			maga_dlg[0].Setup(null);

			// 選択の解除
			foreach (var view in base_maga_top.GetComponentsInChildren<MagaItemView>()) {
				view.SetSelected(false);
			}
		}

		/**
		 * @brief 下部ダイアログを閉じる
		 */
		void LowerDlgOff()
		{
			// 下部ダイアログが開いている場合は閉じる
			if (anim.GetCurrentAnimatorStateInfo(list_dlg_layer).IsName("list_dlg_stay")) {
				anim.SetTrigger("low_dlg_out");
			}
			// The list selection in selectedMagaList is cleared as well, which affects the rows
			// that CreateMagaLines builds next.
			maga_dlg[1].Setup(null);

			// 選択解除
			selectedMagaList.Clear();
			foreach (var view in content_maga.GetComponentsInChildren<MagaItemView>()) {
				view.SetSelected(false);
			}
		}

		/**
		 * @brief    セットボタンの 有効/無効化
		 */
		void MagaSetEnable(bool flag)
		{
			// The set button is enabled only while a base devil is chosen, because SetBaseDevil
			// passes devil != null here.
			maga_dlg[1].SetBtnEnable(flag);
		}

		/**
		 * @brief   装備ボタンを押した時の処理
		 *
		 * @param   idx 押したボタンのINDEX
		 */
		void OnMagaBtn(int idx)
		{
			RefreshMaga(idx);
		}

		bool enableMagaFilter;
		bool enableSortButton;

		/**
		 * @brief   ソートの変更
		 */
		public void ChangeSort(string magaSortName, bool magaFilter)
		{
			if (magaSortBtn != null) {
				magaSortBtn.ChangeSort(magaSortName);
				magaSortBtn.EnableFilter(magaFilter);
			}
		}

		/**
		 * @brief   リセット
		 */
		public void Reset()
		{
			UpperDlgOff();
			LowerDlgOff();
		}


		/**
		 * @brief   悪魔長押しされた
		 */
		void OnLongPressItem(Peltevex.Http.Devil.SCDevil devil)
		{
			if (onLongPressDevil != null) {
				onLongPressDevil(devil);
			}
		}

		/**
		 * @brief   装備が許可されるベース悪魔の設定
		 *
		 * @param   devil  悪魔データ
		 */
		void SetBaseDevil(Peltevex.Http.Devil.SCDevil devil)
		{
			// Every call rebuilds the whole top area, effect lists and slots from the given devil.
			// It ends by updating the bonus texts, the info text and the devil icon marks.
			ObjectUtil.destroyChildren(maga_eff_root);
			ObjectUtil.destroyChildren(maga_set_eff_root);

			if (devil != null) {
				MagaSetEnable(true);
				// The model's base_devil is the shared selection that other methods, such as
				// OnOwnMagaClicked, read.
				model_.base_devil = devil;
				Peltevex.Common.UI.ImageLoader.Request(dvlImg,
					Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.DevilMedium, devil.BD.img));
				dvlImg.GetComponent<Peltevex.Game.Devil.IllustView>().Setup(devil.BD);
				dvlRace.text = Peltevex.Common.Context.FindDevilRaceName(devil.BD.race);
				dvlName.text = devil.BD.name;

				// This array's order must match txt_title and txt_value.
				int[] value = {devil.hp, devil.patk, devil.pdef, devil.matk, devil.mdef};
				for (int i = 0; i < txt_value.Length; i++) {
					txt_value[i].text = value[i].ToString();
				}

				// マガタマスロットの初期化
				foreach (var transform in base_maga_root) {
					// Any item view named magatama_item under a slot root is destroyed. Unity
					// applies the destruction at the end of the frame.
					var item = transform.Find("magatama_item");
					if (item != null) {
						GameObject.Destroy(item.gameObject);
					}
				}

				// マガタマ効果リスト
				List<SCMagatamaEffect> maga_effects = new List<SCMagatamaEffect>();

				// 各部位のマガタマ情報の登録
				for (int i = 0; i < base_maga_root.Length; i++) {
					int part = PARTS[i];
					SCMagatama maga = devil.equippedMaga(part);
					// The slot for part PARTS[i] has nothing equipped, so it shows the part's
					// empty image and clears the rarity and level.
					if (maga == null) {

						// マガタマ装備前の表示に更新
						maga_icon_anim[i].SetTrigger("entry");
						maga_base_anim[i].SetTrigger("entry");
						maga_icon[i].texture = dummy;
						maga_back[i].texture = dummy;
						ObjectUtil.destroyChildren(maga_rare[i]);
						equipMagaRarity[i] = null;
						maga_lv_txt[i].text = string.Empty;
						maga_lv_val[i].text = string.Empty;

						// Listeners are cleared before adding, so repeated refreshes never stack
						// click handlers.
						maga_btns[i].onClick.RemoveAllListeners();
						var idx = i;
						// Tapping an empty slot lists candidates for that part and closes both
						// dialogs.
						maga_btns[i].onClick.AddListener(delegate() {
							OnMagaBtn(idx);
							UpperDlgOff();
							LowerDlgOff();
						});

						goEmpty[i].SetActive(true);
						rimgEmpty[i].gameObject.SetActive(true);
						var imgName = Peltevex.Common.Context.MagatamaPartImgName(part);
						var path = Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.MagatamaEmpty, imgName);
						Peltevex.Common.UI.ImageLoader.Request(rimgEmpty[i], path);
					} else {
						// 装備後の表示に更新
						maga_icon_anim[i].SetTrigger("entry");
						maga_base_anim[i].SetTrigger("entry");
						// The icon and rarity are drawn only when both the magatama entry and its
						// series entry are found. The level text is set either way.
						var bd = Peltevex.Common.Context.FindMagatama(maga.id);
						var series = Peltevex.Common.Context.FindMagatamaSeries(bd.series);
						if (bd != null && series != null) {
							Peltevex.Game.Magatama.Utility.LoadImage(maga_icon[i], maga_back[i], maga);
							// The rarity view is rebuilt each time, which stops it from being
							// added twice on repeated refreshes.
							ObjectUtil.destroyChildren(maga_rare[i]);
							equipMagaRarity[i] = Rarity.Create(bd.rarity, maga_rare[i]);
						}
						maga_lv_txt[i].text = Text.GetText("game_level", string.Empty);
						maga_lv_val[i].text = maga.lv.ToString();

						// The effects of all equipped magatama accumulate into one list, which is
						// turned into views after the loop.
						Peltevex.Common.Context.CalcMagatamaEffectValue(maga_effects, devil, maga.effs);

						maga_btns[i].onClick.RemoveAllListeners();
						var idx = i;
						// Unity calls listeners in the order they were added. The list is
						// therefore rebuilt for this slot first, and then the upper dialog opens
						// for the equipped magatama.
						maga_btns[i].onClick.AddListener(delegate() {
							OnMagaBtn(idx);
						});
						maga_btns[i].onClick.AddListener(delegate() {
							OnBaseMagaClicked(maga);
						});

						goEmpty[i].SetActive(false);
						rimgEmpty[i].gameObject.SetActive(false);
					}
				}

				// マガタマ効果表示
				for (int i = 0; i < maga_effects.Count; i++) {
					// One effect view is created for each accumulated entry.
					var item = maga_effects[i];
					Effect.Create(item, maga_eff_root);
				}

				// セットマガタマ効果の表示
				var setEffs = devil.getMgtmSetEffects();
				foreach (var item in setEffs) {
					var view = Effect.Create(item, maga_set_eff_root);
					// In tutorial 319, every set-effect view becomes a highlight target.
					if (model_.isTutorial && model_.igt.id == 319) {
						view.tag = "tutorial_tgt_node_0";
					}
				}

				UpperDlgOff();

				// The tutorial callback fires on the first devil selection only.
				if (onTutorialDevilSelected != null) {
					onTutorialDevilSelected();
					onTutorialDevilSelected = null;
				}
			} else {
				// ベース悪魔を未設定状態にする
				MagaSetEnable(false);
				// The previous base devil's icon, found by uniq, loses its base mark before
				// model_.base_devil is set to null.
				UpperDlgOff();

				if (model_.base_devil != null && items != null) {
					var btn = Array.Find(items, T => T.Devil.uniq == model_.base_devil.uniq);
					if (btn != null) {
						btn.SetBase(false);
					}
				}
				model_.base_devil = null;

				dvlImg.texture = dummy;
				dvlRace.text = string.Empty;
				dvlName.text = string.Empty;

				for (int i = 0; i < txt_value.Length; i++) {
					txt_value[i].text = string.Empty;
				}

				// With no devil, a slot tap only refreshes the list. Unlike an empty slot in the
				// branch above, the dialogs are not closed.
				for (int i = 0; i < base_maga_root.Length; i++) {
					maga_icon_anim[i].SetTrigger("entry");
					maga_base_anim[i].SetTrigger("entry");
					maga_icon[i].texture = dummy;
					maga_back[i].texture = dummy;
					ObjectUtil.destroyChildren(maga_rare[i]);
					equipMagaRarity[i] = null;
					maga_lv_txt[i].text = string.Empty;
					maga_lv_val[i].text = string.Empty;
					maga_btns[i].onClick.RemoveAllListeners();
					var idx = i;
					maga_btns[i].onClick.AddListener(delegate() {
						OnMagaBtn(idx);
					});
				}

				// マガタマスロットの初期化
				foreach (var transform in base_maga_root) {
					var item = transform.Find("magatama_item");
					if (item != null) {
						GameObject.Destroy(item.gameObject);
					}
				}
			}

			// Both branches finish with the bonus texts, the info text and the icon marks.
			RefreshPlusText();
			ScreenInfoUpdate();

			SelectableCheck();
		}

		/**
		 * @brief   持っている悪魔がクリックされた
		 *
		 * @param   devil 悪魔データ
		 */
		void OnIngredientClicked(Peltevex.Http.Devil.SCDevil devil, IconSBtnView btn)
		{
			// There are three cases. With no base devil, the tapped devil becomes the base.
			// Tapping the current base deselects it. Tapping another devil moves the base mark
			// from the old icon to the new one.
			if (model_.base_devil == null) {
				// まだ未選択の場合は、自分にする
				SetBaseDevil(devil);
				btn.SetBase(true);
			} else {
				// 選択中の自分と同じ Uniqueのものが押された場合は未選択とする
				if (model_.base_devil.uniq == devil.uniq) {
					SetBaseDevil(null);
					btn.SetBase(false);

					// After un-marking, the helper mark takes priority over the party mark.
					if (model_.isHelper(devil.uniq)) {
						btn.SetHelper();
					} else if (model_.isInParty(devil.uniq)) {
						btn.SetParty();
					}

				} else {
					// 違う悪魔が選択された場合
					var prev = Array.Find(items, T => T.Devil.uniq == model_.base_devil.uniq);
					// This expects the current base devil's icon to exist in items.
					prev.SetBase(false);
					SetBaseDevil(devil);
					btn.SetBase(true);
				}
			}
		}

		/**
		 * @brief   選択できない悪魔に背景を入れておく
		 */
		void SelectableCheck()
		{
			// Each icon takes the first matching state in this order: gate dungeon, base, helper,
			// defence, party. For example, a devil that is both helper and in a party shows as
			// helper.
			var onInvalid = new Action<SCDevil>((dv) => {
				Peltevex.Common.UI.FlyText.View.Add(Text.GetText("magatama_because_dungeon"));
			});
			if (items == null) {
				return;
			}
			foreach (var item in items) {
				if (model_.isGateDungeon(item.Devil.uniq)) {
					item.SetDungeon();
					item.onInvalid = onInvalid;
				} else if (model_.base_devil != null && model_.base_devil.uniq == item.Devil.uniq) {
					item.SetBase(true);
				} else if (model_.isHelper(item.Devil.uniq)) {
					item.SetHelper();
				} else if (model_.isDefence(item.Devil.uniq)) {
					item.SetDefence();
				} else if (model_.isInParty(item.Devil.uniq)) {
					item.SetParty();
				}
			}
		}

		/**
		 * @brief   悪魔ソートボタン
		 */
		void OnClickDevilSort()
		{
			if (onClickDevilSort != null) {
				onClickDevilSort();
			}
		}

		/**
		 * @brief   マガタマソートボタン
		 */
		void OnClickMagaSort()
		{
			if (onClickMagaSort != null) {
				onClickMagaSort();
			}
		}

		// マガタマNewの表示
		void RefreshMagaNew()
		{
			// This collects the distinct series of new magatama, skipping uniq 0 and magatama not
			// found. For example, series 7, 7 and 9 give [7, 9].
			int[] news = new int[0];
			var uniqs = model_.GetNewMaga();
			foreach (var item in uniqs) {
				if (item == 0) {
					continue;
				}
				var maga = model_.GetMagatama(item);
				if (maga == null) {
					continue;
				}
				int series = maga.BD.series;
				if (!Array.Exists(news, T => T == series)) {
					Array.Resize(ref news, news.Length + 1);
					news[news.Length - 1] = series;
				}
			}
		}

		/**
		 * @brief   マガタマ一覧表示
		 */
		public void RefreshMaga()
		{
			RefreshMaga(current_part_idx);
		}

		/**
		 * @brief   マガタマ一覧表示
		 */
		void RefreshMaga(int idx, bool focusNoReset = false)
		{
			// The remembered index is reused by Restart, OnMagaRemove and the public RefreshMaga.
			current_part_idx = idx;

			// マガタマボタンの表示更新
			for (int i = 0; i < maga_base_anim.Length; i++) {
				// The chosen slot receives switch only from the plain stay state, and every other
				// slot only from stay_select. Each slot is therefore toggled at most once per
				// call.
				if (i == idx) {
					if (maga_base_anim[i].GetCurrentAnimatorStateInfo(0).IsName("magatama_equip_list_stay")) {
						maga_base_anim[i].SetTrigger("switch");
					}
				} else {
					// 選択中断解除
					if (maga_base_anim[i].GetCurrentAnimatorStateInfo(0).IsName("magatama_equip_list_stay_select")) {
						maga_base_anim[i].SetTrigger("switch");
					}
				}
			}

			// 表示しているスロット毎に装備リスト更新
			int type = 0;
			// Indices 0 to 4 map to part types 1 to 5. Any other index, including the initial -1,
			// leaves type 0.
			switch (idx) {
			case 0:
				type = 1;
				break;
			case 1:
				type = 2;
				break;
			case 2:
				type = 3;
				break;
			case 3:
				type = 4;
				break;
			case 4:
				type = 5;
				break;
			}
			// キャラ装備マガタマ一覧
			CreateMagaLines(type, focusNoReset);

			// The first refresh enables the sort button and applies the stored filter state.
			if (magaSortBtn != null && !enableSortButton) {
				enableSortButton = true;
				magaSortBtn.SetEnabled(true);
				magaSortBtn.EnableFilter(enableMagaFilter);
				magaSortBtn.OnEntry();
			}
		}

		/**
		 * @brief   マガタマ一覧表を作成
		 *
		 * @param   part_type 要求する装備部位
		 */
		void CreateMagaLines(int part_type, bool focusNoReset = false)
		{
			// With focusNoReset, the existing rows are refreshed in place instead of being cleared
			// and recreated.
			if (!focusNoReset) {
				rscr.Clear();
			}
			// Only magatama of this part that are not equipped are listed.
			var magatamas = model_.GetMagatamaFromPartType(part_type);
			var magas = Array.FindAll(magatamas, T => !T.equip);
			// The row count is the ceiling of the item count divided by the row width. For
			// example, 0 items give 0 rows.
			int num = (magas.Length + MAGA_LINE_NUM - 1) / MAGA_LINE_NUM;

			// One callback serves both start and update. Row idx shows magas from index idx * 2
			// and captures this call's filtered array.
			rscr.onStartItem = rscr.onUpdateItem = (int idx, GameObject go) => {
				var view = go.GetComponent<MagaLineView>();
				view.Setup(MAGA_LINE_NUM, magas, idx * MAGA_LINE_NUM,
					model_.GetNewMaga(), SelectedMagaUniq());
				view.onClick = OnOwnMagaClicked;
				view.onLongPress = OnLongPressMaga;
			};

			if (!focusNoReset) {
				rscr.Setup(num);
			} else {
				rscr.Refresh();
			}

			// チュートリアル（マガタマ付け外し）
			if (model_.isTutorial) {
				// In tutorial 306, the tutorial magatama's button is tagged only if its row is
				// currently instantiated.
				if (model_.igt.id == 306) {
					long uniq = model_.GetTutorialMaga().uniq;
					var items = rscr.GetComponentsInChildren<MagaItemView>();
					foreach (var item in items) {
						if (item.Uniq == uniq) {
							item.GetButton().tag = "tutorial_tgt_node_1";
							break;
						}
					}
				} else if (model_.igt.id == 319) {
					// In tutorial 319, the next magatama in sequence is tagged, and
					// tutorial_select_maga_idx advances only when it is found.
					var magas2 = model_.GetTutorialMagas();
					var items = rscr.GetComponentsInChildren<MagaItemView>();
					foreach (var item in items) {
						if (tutorial_select_maga_idx < magas2.Length && item.Uniq == magas2[tutorial_select_maga_idx].uniq) {
							item.GetButton().tag = "tutorial_tgt_node_0";
							tutorial_select_maga_idx++;
							break;
						}
					}
				}
			}
		}

		/**
		 * @brief   選択されているマガタマのUniqを返す
		 */
		long[] SelectedMagaUniq()
		{
			// A copy is returned, so rows do not hold the live list.
			return selectedMagaList.ToArray();
		}

		int tutorial_select_maga_idx;

		/**
		 * @brief   上のマガタマステータスダイアログを表示する
		 */
		void UpperDlgOn(SCMagatama maga)
		{
			// The dialog data is always set, but the entry animation starts only from the closed
			// wait state.
			maga_dlg[0].Setup(maga);
			if (anim.GetCurrentAnimatorStateInfo(equip_dlg_layer).IsName("equip_dlg_wait")) {
				anim.SetTrigger("upp_dlg_entry");
			}
		}

		/**
		 * @brief    装備中のマガタマがクリックされた
		 */
		void OnBaseMagaClicked(SCMagatama maga)
		{
			// Opening the upper dialog closes the lower one. The equipped magatama becomes the
			// single selected uniq.
			UpperDlgOn(maga);

			LowerDlgOff();

			// 装備中などの下側に表示しているアイテムは、選択だけにしておく
			selectedMagaList.Clear();
			selectedMagaList.Add(maga.uniq);

			// 選択背景をつけておく
			foreach (var view in base_maga_top.GetComponentsInChildren<MagaItemView>()) {
				view.SetSelected(view != null && view.Uniq == maga.uniq);
			}
		}

		/**
		 * @brief   マガタマアイコンがクリックされた
		 *
		 * @param   item マガタマデータ
		 */
		void OnOwnMagaClicked(SCMagatama maga, MagaItemView view)
		{
			// 下のダイアログが開いていた場合は一時的に閉じる
			if (maga_dlg[1].Uniq == maga.uniq) {
				// Tapping the magatama already shown below closes the dialog, but only once it is
				// fully open. Taps during the animation are ignored.
				if (!anim.GetCurrentAnimatorStateInfo(list_dlg_layer).IsName("list_dlg_stay")) {
					return;
				}

				model_.SetMagaChecked(maga.uniq);
				LowerDlgOff();
			} else {

				// 下のダイアログを出す場合は装備ボタンを出す
				if (!anim.GetCurrentAnimatorStateInfo(list_dlg_layer).IsName("list_dlg_wait") &&
					!anim.GetCurrentAnimatorStateInfo(list_dlg_layer).IsName("list_dlg_stay")) {
						return;
				}

				// A different magatama is accepted only while the lower dialog is waiting or open.
				// It is marked as checked, and the dialog opens if it was waiting.
				model_.SetMagaChecked(maga.uniq);
				maga_dlg[1].Setup(maga);

				if (anim.GetCurrentAnimatorStateInfo(list_dlg_layer).IsName("list_dlg_wait")) {
					anim.SetTrigger("low_dlg_entry");
				}

				// NEWを消す
				view.SetNewOff();

				// 選択中の背景を対応づける
				selectedMagaList.Clear();
				selectedMagaList.Add(maga.uniq);

				// 選択背景をつけておく
				foreach (var ctrl in content_maga.GetComponentsInChildren<MagaItemView>()) {
					ctrl.SetSelected(ctrl != null && ctrl.Uniq == maga.uniq);
				}

				// 上のダイアログも表示しておく
				var equipMaga = model_.base_devil.equippedMaga(maga.part);
				if (equipMaga == null) {
					UpperDlgOff();
				} else {
					UpperDlgOn(equipMaga);
					maga_dlg[0].SetEquiped(true);
				}
			}
		}

		void RefreshPlusText()
		{
			// All bonus texts are cleared first, so stats whose bonus became 0 show nothing.
			foreach (var text in txt_plus) {
				if (text != null) {
					text.text = string.Empty;
				}
			}
			if (model_.base_devil == null) {
				return;
			}

			// The format +#;-#; renders 12 as +12 and -5 as -5. The txt_plus indices follow the
			// stat order from txt_title.
			if (model_.base_devil.hp_bns != 0) {
				txt_plus[0].text = Text.GetText("game_bonus_value", model_.base_devil.hp_bns.ToString("+#;-#;"));
			}
			if (model_.base_devil.matk_bns != 0) {
				txt_plus[3].text = Text.GetText("game_bonus_value", model_.base_devil.matk_bns.ToString("+#;-#;"));
			}
			if (model_.base_devil.mdef_bns != 0) {
				txt_plus[4].text = Text.GetText("game_bonus_value", model_.base_devil.mdef_bns.ToString("+#;-#;"));
			}
			if (model_.base_devil.patk_bns != 0) {
				txt_plus[1].text = Text.GetText("game_bonus_value", model_.base_devil.patk_bns.ToString("+#;-#;"));
			}
			if (model_.base_devil.pdef_bns != 0) {
				txt_plus[2].text = Text.GetText("game_bonus_value", model_.base_devil.pdef_bns.ToString("+#;-#;"));
			}
		}

		void MagaSelect(long uniq)
		{

		}

		/// <summary>
		/// This forwards with no null check, so the owner must assign onLongPressMaga before any
		/// long press.
		/// </summary>
		void OnLongPressMaga(SCMagatama maga)
		{
			onLongPressMaga(maga);
		}

		void OnSetEff()
		{
			if (onSetEff != null) {
				onSetEff();
			}
		}
	}
}
