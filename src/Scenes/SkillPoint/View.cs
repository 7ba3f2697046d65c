/*
 * Runs the screen where the player picks one base devil from a scrolling list and then fills five
 * ingredient slots with other devils or devil items, showing the base's spt value before and
 * after. Create loads the prefab and calls Setup, which wires the model's predicates, the OK,
 * filter and back buttons and the skill view, then builds the list and sets the initial base. Taps
 * flow through OnDevilClicked or OnDevilItemClicked into SetBase, SetIngredient or
 * SetIngredientDevilItem. Each change ends in DevilChanged, which redraws the point texts and the
 * OK button material, and SelectableCheck, which re-marks every list icon. Shared state is
 * baseDevil_ plus the ingr_devils slot array, and list icons are found again by uniq through
 * GetDevilIcons. In tutorial mode, icons and the OK button get tags, and drama taps are replayed
 * through InvokeDramaTap.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Scenes.Buildup.UI;
using Peltevex.Game.Devil;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Common;
using Peltevex.Game.Drama;
using DevilModel = Peltevex.Game.DevilList.Model;
using InfoBarView = Peltevex.Game.InfoBarView;
using FlyText = Peltevex.Common.UI.FlyText;

namespace Peltevex.Scenes.SkillPoint  {
	using SortFilter = Peltevex.Game.SortFilter;
	/// <summary>
	/// レベルアップ画面.
	/// </summary>
	public class View : Peltevex.Utility.MVC.View {
		/// <summary>
		/// 決定押下時.
		/// <ベース悪魔 Devil, 素材悪魔リスト Devils>
		/// </summary>
		public System.Action<SCDevil, long[], Dictionary<int, int>> onClickOk;

		/// <summary>
		/// 戻り押下時.
		/// </summary>
		public System.Action onClickBack;

		/// <summary>
		/// フィルター押下時.
		/// </summary>
		public System.Action onClickFilter;

		/// <summary>
		/// 悪魔押下時.
		/// <悪魔情報 Devil>
		/// <悪魔アイコンビュー>
		/// </summary>
		public System.Action<SCDevil, IconSBtnView> onDevilClicked;

		/// <summary>
		/// 悪魔が長押しされた時.
		/// <悪魔情報 Devil>
		/// </summary>
		public System.Action<SCDevil> onLongPressDevil;

		/// <summary>
		/// 悪魔アイテムが長押しされた時.
		/// <悪魔アイテム Devil>
		/// </summary>
		public System.Action<SCDevil> onLongPressItem;

		/// <summary>
		/// 悪魔がヘルパー使用されているか.
		/// <悪魔UNIQ, ヘルパー True>
		/// </summary>
		public System.Predicate<long> isHelper;

		/// <summary>
		/// 悪魔が魔導診断に設定されているか.
		/// <悪魔UNIQ, 魔導診断 True>
		/// </summary>
		public System.Predicate<long> isGateDungeon;

		/// <summary>
		/// 悪魔が防衛戦に設定されているか.
		/// <悪魔UNIQ, ぼうえいせん True>
		/// </summary>
		public System.Predicate<long> isDefence;

		/// <summary>
		/// 悪魔がセット中か.
		/// <悪魔ID, セット中 True>
		/// </summary>
		public System.Predicate<long> isInParty;

		/// <summary>
		/// 得られるスキルポイント:ベース悪魔と素材悪魔のスキルポイントから得られるポイントを返す.
		/// <ベース悪魔, 素材悪魔リスト, 悪魔アイテムリスト, 得られるスキルポイント>
		/// </summary>
		public Func<SCDevil, long[], Dictionary<int, int>, int> afterSkillPoint;

		/// <summary>
		/// スキルクリック時.
		/// </summary>
		public System.Action<Peltevex.Http.DevilSkill.SCSkill, bool> onClickSkill;

		/// <summary>
		/// Root animator; Setup fires its "entry" trigger as its last step.
		/// </summary>
		[SerializeField]
		private Animator anim;

		#region ベース悪魔
		//------------------------------------
		// ベース悪魔
		[SerializeField]
		private Animator baseDevilAnim;

		/// <summary>
		/// Shows the base devil's image, or dummyTexture once the base is cleared.
		/// </summary>
		[SerializeField]
		private RawImage baseDevilRawImage;

		/// <summary>
		/// Placeholder text, visible only while no base is set; SetBase toggles it.
		/// </summary>
		[SerializeField]
		private Text baseDescText;

		/// <summary>
		/// Current base devil, or null when none is chosen. SetBase is the only writer; nearly
		/// every update method branches on it.
		/// </summary>
		private SCDevil baseDevil_;

		[SerializeField]
		private Text lvValText;

		[SerializeField]
		private Text lvText;

		[SerializeField]
		private Text txtRace;

		[SerializeField]
		private Text txtName;

		/// <summary>
		/// Holds the rarity display; SetBase destroys its children each time and, when a devil is
		/// set, recreates them.
		/// </summary>
		[SerializeField]
		private Transform rarity_root;
		//------------------------------------
		#endregion

		#region 素材悪魔
		//------------------------------------
		// 素材悪魔
		[SerializeField]
		private Transform devilListRoot;

		/// <summary>
		/// 強化前の経験値.
		/// </summary>
		[SerializeField]
		private Text beforeSkillPointText;

		/// <summary>
		/// 強化後の経験値.
		/// </summary>
		[SerializeField]
		private Text afterSkillPointText;

		[SerializeField]
		private Button okButton;
		/// <summary>
		/// OkButtonChangeState swaps the OK image between grayMat and normMat. The button keeps its
		/// listener either way, so OnClickOk repeats the checks itself.
		/// </summary>
		[SerializeField]
		private Material grayMat;
		[SerializeField]
		private Material normMat;

		/// <summary>
		/// フィルターメニュー.
		/// </summary>
		[SerializeField]
		private Transform filterRoot;
		/// <summary>
		/// Created in Setup under filterRoot; Restart refreshes its count label and calls OnEntry.
		/// </summary>
		private SortFilter.Button viewFilter;

		[SerializeField]
		private ReuseScroll rscr;
		/// <summary>
		/// Exposes the reuse scroll that CreateLines fills with LineView rows.
		/// </summary>
		public ReuseScroll Rscr { get { return rscr; } }

		/// <summary>
		/// Created in Setup; ScreenInfoUpdate raises it above the info view.
		/// </summary>
		private ButtonBack backButton;
		/// <summary>
		/// Created lazily by ScreenInfoUpdate; InfoHide only deactivates it, so later calls
		/// reactivate the same instance.
		/// </summary>
		private InfoView infoView;
		/// <summary>
		/// At most one info bar exists at a time; OnDevilClicked closes the old one before creating
		/// the next.
		/// </summary>
		private InfoBarView info_bar;
		//------------------------------------
		#endregion

		#region 材料ビュー
		/// <summary>
		/// 素材悪魔リスト.
		/// </summary>
		private IconSBtnView[] ingr_devils;

		/// <summary>
		/// 空の場合に表示するテクスチャ.
		/// </summary>
		[SerializeField]
		private Texture2D dummyTexture;

		/// <summary>
		/// 素材の配置場所.
		/// </summary>
		[SerializeField]
		private Transform[] ingr_root;

		/// <summary>
		/// 現在所持している悪魔アイテムの数を取得する.
		///
		/// 素材の数と所持数を比較して返す.
		/// <return 現在所持しているアイテム数>
		/// </summary>
		private Dictionary<int, int> GetDevilItems() {
			// Counts the devil items in the slots per id, ignoring regular devils and empty slots.
			// For example, slots holding item id 7, item id 7, a devil, an empty view and item id
			// 9 give {7:2, 9:1}. No items give an empty dictionary. It reads .Devil on every slot,
			// so it expects each slot to hold a view, which SetBase arranges.
			Dictionary<int, int> temp = new Dictionary<int, int>();

			for (int i = 0; i < ingr_devils.Length; i++) {
				if (ingr_devils[i].Devil != null && ingr_devils[i].Devil.isItem) {
					int T = ingr_devils[i].Devil.id;
					if (!temp.ContainsKey(T)) {
						temp.Add(T, 1);
					}
					else {
						temp[T]++;
					}
				}
			}
			return temp;
		}
		#endregion

		#region スキルビュー
		[SerializeField]
		private Transform skill_root;
		/// <summary>
		/// Created in Setup before the first SetBase; each SetBase call re-runs its Setup and
		/// rebinds onClickSkill.
		/// </summary>
		private SimpleSkillView skillView;
		#endregion

		/// <summary>
		/// Read by CreateLines to tag a tutorial target; Setup and SetBase check model.isTutorial
		/// instead.
		/// </summary>
		private bool isTutorial_;

		/// <summary>
		/// 演出の種類.
		/// </summary>
		public enum DramaType {
			/// <summary>
			/// Selects which handler OnDramaStart and OnDramaEnd route to.
			/// </summary>
			Normal = 0,
			Tutorial = 1,
		}

		/// <summary>
		/// 画面を生成する.
		/// <Model, 悪魔リスト, 悪魔アイテムリスト, ソートの名前, フィルタが適用されているかどうか>
		/// </summary>
		/// <returns>The create.</returns>
		public static View Create(Model model_, SCDevil[] devils,
		SCDevilItem[] devilItems, string sortName, bool filter, bool isTutorial) {

			// Setup has already run when Create returns, so callers attach the public on* actions
			// afterwards. The predicate fields are filled from the model inside Setup.
			View view = Peltevex.Sys.UI.Manager.Create<View>(
				"Prefabs/SkillPoint/learn_point_ui",
				null,
				"skill_point"
			);
			view.Setup(model_, devils, devilItems, sortName, filter, isTutorial);
			return view;
		}

		/// <summary>
		/// Setup uses this outside the tutorial; in the tutorial the sort text comes from
		/// model.SortName.
		/// </summary>
		public void ChangeSort(string sortName, bool filter) {
			viewFilter.ChangeSort(sortName);
			viewFilter.EnableFilter(filter);
		}

		/// <summary>
		/// Only deactivates; ScreenInfoUpdate brings the same view back.
		/// </summary>
		public void InfoHide() {
			if(infoView) infoView.gameObject.SetActive(false);
		}

		/// <summary>
		/// Assigned in Setup; it supplies the devil list, the status predicates, item counts, spt
		/// calculations and the tutorial flag.
		/// </summary>
		Model model;
	   
		public void End() {
		}

		/// <summary>
		/// Rebuilds the list from a new search result. CreateDevils first puts items at the front
		/// and keeps the current base even if the new result dropped it.
		/// </summary>
		public void Restart(SCDevil[] devils) {
			devils = CreateDevils (devils);
			// With a base set, the list is always rebuilt from the filtered set. Without one, it
			// is rebuilt only when needRefresh sees a different uniq sequence on screen.
			if (baseDevil_ != null) {
				// Keeps items, the base itself and devils whose BD.rarity matches the base's. All
				// others are dropped, and the order from CreateDevils is preserved.
				var tmps_devils = devils
					.Select (dvl => {
						if (dvl.isItem) return new{order = 100, dvl = dvl};
						else if (dvl.uniq == baseDevil_.uniq) return new{order = 10, dvl = dvl};
						else if (dvl.BD.rarity == baseDevil_.BD.rarity) return new{order = 1, dvl = dvl};
						return null;
					})
					.Where (tuple => tuple != null)
					.Select(tuple => tuple.dvl)
					.ToArray();
				RefreshDevils (tmps_devils);
			}
			else if (needRefresh (devils))	RefreshDevils (devils);
			
			// Refreshes the owned-count label from DevilModel.DevilNum and DevilModel.DevilMax.
			viewFilter.SetNum(
				TALVORA.Text.Manager.GetText("game_num_slash_max",
				DevilModel.DevilNum, DevilModel.DevilMax)
			);
			viewFilter.OnEntry ();

			// Re-enables the info view's canvas, then ScreenInfoUpdate reactivates it and restacks
			// the buttons.
			if(infoView != null) infoView.GetComponent<Canvas>().enabled = true;
			ScreenInfoUpdate ();

			DevilChanged ();
			OkButtonChangeState ();
		}

		/// <summary>
		/// Goes through SetBase(null) without onClick, so no animator state blocks it; it also
		/// empties every ingredient slot.
		/// </summary>
		public void Reset() {
			SetBase (null);
		}

		/// <summary>
		/// Orders the list as items, then the base if it is missing from the input, then the other
		/// devils. For example, input [A, item X, B] with base C not present gives [X, C, A, B]; if
		/// C were present, the result is [X, A, B, C-in-place].
		/// </summary>
		SCDevil[] CreateDevils(SCDevil[] devils) {
			var final_devils = new List<SCDevil> ();
			final_devils.AddRange (devils.Where (T => T.isItem));
			if (baseDevil_ != null) {
				var exists_base = Array.Exists(devils, T => T.uniq == baseDevil_.uniq);
				if (!exists_base) {
					final_devils.Add (baseDevil_);
				}
			}
			final_devils.AddRange (devils.Where (T => !T.isItem));
			return final_devils.ToArray ();
		}

		/// <summary>
		/// 素材悪魔の配置.
		/// 【注意】素材悪魔の配置
		/// ここでのみ、材料悪魔モデルが配置される.
		/// ベース悪魔リストから選択しルートが移動しただけでは、素材悪魔モデルは配置されないし他の場所でも作られない.
		/// </summary>
		/// <param name="devils">Devils.</param>
		void CreateLines(SCDevil[] devils){
			// Blocks raycasts while rows are rebuilt, so taps cannot land on the scroll
			// mid-rebuild; they are restored after rscr.Setup.
			GetComponent<CanvasGroup>().blocksRaycasts = false;
			rscr.Clear();
			IconSBtnView.ViewType viewType = IconSBtnView.ViewType.Lv;
			// Ceiling division of devils into rows. For example, 12 devils with a NUM of 5 give
			// (12 + 4) / 5 = 3 rows, and the last row holds 2; an empty array gives 0 rows.
			int lineCount = ((devils.Length + LineView.NUM - 1) / LineView.NUM);
			// The same callback serves first display and reuse, because row objects are recycled.
			// Every handler is rebound each time, and SelectableCheck runs on just this row's
			// icons.
			rscr.onStartItem = rscr.onUpdateItem = (idx, go) => {
				LineView line = go.GetComponent<LineView>();
				var pIngrDevils = line.Setup(devils, idx * LineView.NUM, 0, null, viewType, null);
				line.onClick = OnDevilClicked;
				line.onLongPress = OnLongPressDevil;
				line.onClickItem = OnDevilItemClicked;
				line.onLongPressItem = OnLongPressItem;
				SelectableCheck(pIngrDevils);
				// In the tutorial, row 0 with at least two icons gets its first item icon tagged.
				// InvokeDramaTap later finds that icon by the tag.
				if (isTutorial_ &&
					idx == 0 &&
					pIngrDevils.Length >= 2) {
					// tutorial_tgt_node_1を追加.
					IconSBtnView pV = Array.Find(pIngrDevils, T => T.Devil.isItem);
					if (pV != null) {
						pV.tag = "tutorial_tgt_node_1";
					}
				}
			};
			// 再描画
			rscr.Setup(lineCount, 0);
			GetComponent<CanvasGroup>().blocksRaycasts = true;
		}

		/// <summary>
		/// 悪魔リストを再検索結果で更新.
		/// </summary>
		/// <param name="devils">Devils.</param>
		public void RefreshDevils(SCDevil[] devils) {
			// The only path that builds list rows; callers pass the already filtered and ordered
			// array.
			CreateLines (devils);
		}

		/// <summary>
		/// Always false while a base is set. Otherwise it compares, in order, the uniq of each
		/// given devil with the uniqs of the icons now under devilListRoot; any difference in count
		/// or order means a rebuild.
		/// </summary>
		bool needRefresh(SCDevil[] devils) {
			if (baseDevil_ != null) return false;
			long[] uniq1 = devils.Select (X => X.uniq).ToArray ();
			long[] uniq2 = GetDevilIcons ().Select (X => X.Devil.uniq).ToArray ();
			return ! uniq1.SequenceEqual (uniq2);
		}
		#region 演出受信
		/// <summary>
		/// 演出開始.
		/// </summary>
		/// <param name="idx">演出番号.</param>
		/// <param name="type">演出の種類.</param>
		public void OnDramaStart(int idx, DramaType type) {
			// Unknown types fall through and do nothing.
			switch (type) {
			case DramaType.Normal:
				OnNormaDramaStart(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaStart(idx);
				break;
			}
		}
		/// <summary>
		/// 演出終了.
		/// </summary>
		/// <param name="idx">演出番号.</param>
		/// <param name="type">演出の種類.</param>
		public void OnDramaEnd(int idx, DramaType type) {
			switch (type) {
			case DramaType.Normal:
				OnNormaDramaEnd(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaEnd(idx);
				break;
			}
		}
		/// <summary>
		/// 演出開始.
		/// </summary>
		/// <param name="idx">Index.</param>
		public void OnNormaDramaStart(int idx) {
		}
		/// <summary>
		/// 演出終了.
		/// </summary>
		/// <param name="idx">Index.</param>
		public void OnNormaDramaEnd(int idx) {
		}
		/// <summary>
		/// 演出開始.
		/// </summary>
		/// <param name="idx">Index.</param>
		public void OnTutorialDramaStart(int idx) {
			// tutorial_tgt_node_2を追加.
			// 決定ボタン
			okButton.tag = "tutorial_tgt_node_2";
		}
		/// <summary>
		/// 演出の画面タップリクエスト受信.
		/// </summary>
		/// <param name="idx">Index.</param>
		public void InvokeDramaTap(int idx, string tag) {
			// Replays a drama tap. For the first tag, the tagged list icon is untagged so it
			// cannot match again, and its own onClick runs as if tapped. For the second tag, the
			// OK button is untagged, the drama is ended, and the OK listeners from Setup run.
			// Other tags are ignored.
			IconSBtnView[] pV = GetDevilIcons();
			switch(tag) {
			case "tutorial_tgt_node_1":
				{
					var v = Array.Find(pV, T => T.tag == tag);
					if (v != null) {
						v.tag = "Untagged";
						v.onClick(v.Devil);
					}
				}
				break;
			case "tutorial_tgt_node_2":
				okButton.tag = "Untagged";
				ViewOnDrama.End();
				okButton.onClick.Invoke();
				break;
			}
		}
		/// <summary>
		/// 演出終了.
		/// </summary>
		/// <param name="idx">Index.</param>
		public void OnTutorialDramaEnd(int idx) {
		}
		#endregion
		void Setup(Model model_, SCDevil[] devils,
		SCDevilItem[] devilItems, string sortName, bool filter, bool isTutorial) {
			model = model_;
			isTutorial_ = isTutorial;
			// The public predicates are overwritten with the model's here, while the onClick*
			// actions are left for the caller to assign.
			isHelper = model_.isHelper;
			isGateDungeon = model_.isGateDungeon;
			isDefence = model_.isDefence;
			isInParty = model_.isInParty;
			afterSkillPoint = model_.AfterSkillPoint;
			// 決定ボタン
			okButton.onClick.AddListener(() => {
				// Gathers the base, the devils of all non-null slots (converted items included)
				// and the item counts at click time. OnClickOk then separates regular devils from
				// items.
				OnClickOk(
					baseDevil_,
					ingr_devils
					.Where(x => x != null)
					.Select(x => x.Devil)
					.ToArray(),
					GetDevilItems()
				);
			});

			// The third argument disables the filter while the model is in tutorial mode.
			viewFilter = SortFilter.Button.Create(filterRoot, sortName, !model_.isTutorial);
			viewFilter.onClickFilter = OnClickFilter;
			viewFilter.SetNum(
				TALVORA.Text.Manager.GetText("game_num_slash_max",
				DevilModel.DevilNum, DevilModel.DevilMax)
				);
			backButton = ButtonBack.Create (transform);
			backButton.onClick = OnClickBack;
			
			// The tutorial locks the filter and back buttons and shows the model's sort name
			// instead of the passed one.
			if(model_.isTutorial) {
				viewFilter.SetInteractabled(false);
				backButton.SetInteractabled(false);
				viewFilter.SetTxtSort(model.SortName);
			}
			else {
				ChangeSort(sortName, filter);
			}

			// Must exist before SetBase, which calls skillView.Setup.
			skillView = SimpleSkillView.Create(skill_root);
			RefreshDevils (devils);
			// Five ingredient slots. SetIngredient indexes ingr_root with the same index, so
			// ingr_root needs at least five entries. SelectableCheck tolerates a null array for
			// calls made before this line.
			ingr_devils = new IconSBtnView[5];
			// The initial base may be null. Without onClick, SetBase skips the animator state
			// check.
			SetBase(model.InitialBaseDevil);
			ScreenInfoUpdate ();
			DevilChanged ();
			anim.SetTrigger ("entry");
		}

		/// <summary>
		/// 悪魔リストに表示中の悪魔アイコンを取得する.
		/// </summary>
		IconSBtnView[] GetDevilIcons() {
			// Returns every icon view currently under devilListRoot; callers match entries to
			// devils by uniq or id.
			return devilListRoot.GetComponentsInChildren<IconSBtnView>();
		}

		#region ボタンアクション
		/// <summary>
		/// 決定ボタン押下.
		/// </summary>
		void OnClickOk(SCDevil baseDevil, SCDevil[] vanishDevils, Dictionary<int, int> vanishDevilItems) {
			// Checks run in order: a missing base shows a message, then no ingredients shows one,
			// then any locked slot shows one. Only after that is onClickOk invoked. For example,
			// slots with devils 101 and 102 plus two items of id 7 send [101, 102] and {7:2}.
			if (baseDevil == null) {
				FlyText.View.Add (TALVORA.Text.Manager.GetText ("learn_skill_point_select_base"));
			} else {
				// A null array returns with no message.
				if (vanishDevils == null) {
					return;
				}
				var array = vanishDevils
					.Where(a => a != null && !a.isItem)
					.Select(a => a.uniq)
					.ToArray();
 
				// Counts distinct item ids rather than item copies, so items alone are enough to
				// proceed.
				if (array.Length + vanishDevilItems.Count == 0) {
					FlyText.View.Add (TALVORA.Text.Manager.GetText ("learn_skill_point_select_ingr"));
				} else {
					// The lock check reads ingr_devils directly, so item slots are checked as
					// well.
					if (Array.Exists (ingr_devils, T => T != null && T.Devil != null && T.Devil.is_lck)) {
						FlyText.View.Add (TALVORA.Text.Manager.GetText ("learn_skill_point_lock"));
						return;
					}

					if (onClickOk != null) {
						onClickOk.Invoke (baseDevil, array, vanishDevilItems);
					}
				}
			}
		}

		/// <summary>
		/// 戻るボタン押下.
		/// </summary>
		void OnClickBack () {
			if (onClickBack != null) {
				onClickBack.Invoke ();
			}
		}

		/// <summary>
		/// フィルターボタン押下.
		/// </summary>
		void OnClickFilter () {
			if (onClickFilter != null) {
				onClickFilter.Invoke ();
			}
		}

		/// <summary>
		/// 悪魔アイコン長押し時.
		/// </summary>
		/// <param name="devil"></param>
		void OnLongPressDevil (SCDevil devil) {
			if (onLongPressDevil != null) {
				onLongPressDevil.Invoke (devil);
			}
		}

		/// <summary>
		/// 所持悪魔アイテム長押し時.
		/// </summary>
		/// <param name="devil"></param>
		void OnLongPressItem (SCDevil devil) {
			if (onLongPressItem != null) {
				onLongPressItem.Invoke (devil);
			}
		}

		/// <summary>
		/// 悪魔押下時.
		/// </summary>
		/// <param name="devil"></param>
		/// <param name="btn"></param>
		void OnDevilClicked (SCDevil devil, IconSBtnView btn) {
			// Three cases: with no base, the tapped devil becomes the base; tapping the base
			// clears it; any other devil toggles in or out of the slots.
			if (baseDevil_ == null) {
				// SetBase returns false unless the base animator is in its wait or stay state; the
				// tap then changes nothing.
				bool isExec = SetBase(devil, true);
				if(!isExec) return;
				if(info_bar != null) {
					info_bar.Close();
					info_bar = null;
				}
				// Shows the hint for the ingredient-picking step.
				info_bar = InfoBarView.Create(TALVORA.Text.Manager.GetText("learn_point_info_2"), transform);
				DevilChanged();
                if(btn != null)
					btn.SetBase(true);
			} else if (baseDevil_.uniq == devil.uniq) {
				// Clearing needs the animator's stay state; otherwise the tap is ignored.
				bool isExec = SetBase(null, true);
				if(!isExec) return;
                if(info_bar != null) {
					info_bar.Close();
					info_bar = null;
				}
				info_bar = InfoBarView.Create(TALVORA.Text.Manager.GetText("learn_point_info_1"), transform);
				DevilChanged();
				if(btn != null) {
					btn.SetBase(false);
					btn.SetUnsetIcon(false);
					// Re-applies one status badge to the list icon, checked in the order gate
					// dungeon, helper, defence, then party; only the first match is applied.
					if(isGateDungeon(devil.uniq))
						btn.SetDungeon();
					else if(isHelper(devil.uniq))
						btn.SetHelper();
					else if(isDefence(devil.uniq))
						btn.SetDefence();
					else if(isInParty(devil.uniq))
						btn.SetParty(false, false);
				}

				// Rebuilds the full list with items first. With baseDevil_ now null, CreateDevils
				// adds no base.
				RefreshDevils(CreateDevils(model.Devils));
			} else {
				// 悪魔選択
				// 既に同一の悪魔が入っているかどうか
				int i = Array.FindIndex(ingr_devils,
						T => T != null && T.Devil != null && T.Devil.uniq == devil.uniq);

				// A devil not yet in a slot goes into the first empty slot, and its list icon
				// shows the 1-based slot number j + 1. If no slot is empty, nothing is placed. A
				// devil already in a slot is removed from it.
				if (i < 0) {
					// 悪魔が選択されていない場合は代入する
					for (int j = 0; j < ingr_devils.Length; j++) {
						if (ingr_devils[j] == null || ingr_devils[j].Devil == null) {
							SetIngredient (devil, j);
							if(btn != null)
								btn.SetMaterial(true, j + 1);
							break;
						}
					}
				} else {
					// すでに選択されていたら外す
					SetIngredient (null, i);
					if (btn != null) {
						btn.SetMaterial(false, 1);
					}
				}
				// Both run even when no slot changed.
				DevilChanged ();
				SelectableCheck (null);
			}
		}

		/// <summary>
		/// Reuses the info view when it exists. Back then filter are moved last, so the filter ends
		/// up topmost and both sit above the info view.
		/// </summary>
		public void ScreenInfoUpdate() {
			if (infoView == null) {
				infoView = InfoView.Create (TALVORA.Text.Manager.GetText ("learn_point_info_msg"), "skill_point");
			} else {
				infoView.gameObject.SetActive (true);
			}
			backButton.transform.SetAsLastSibling ();
			viewFilter.transform.SetAsLastSibling ();
		}

		void DevilChanged() {
			SkillPointUpdate ();
			OkButtonChangeState ();
		}
		/// <summary>
		/// スキルポイントの表示を更新.
		/// </summary>
		void SkillPointUpdate() {
			// Includes every filled slot's uniq, converted items among them, along with the item
			// counts. Without a base, both texts are emptied.
			long[] ingrs = ingr_devils.Where(x=>x!=null&&x.Devil!=null).Select(x=>x.Devil.uniq).ToArray();
			if (baseDevil_ != null) {
				beforeSkillPointText.text = baseDevil_.spt.ToString ();
				afterSkillPointText.text = afterSkillPoint(baseDevil_, ingrs, GetDevilItems()).ToString();
			}
			else {
				beforeSkillPointText.text = string.Empty;
				afterSkillPointText.text = string.Empty;
			}
		}

		/// <summary>
		/// 決定ボタンの状態の変更.
		/// </summary>
		void OkButtonChangeState() {
			// Gray unless a base is set, at least one slot is filled and no filled slot is is_lck.
			// For example, base plus two unlocked devils gives normMat; adding a locked one turns
			// it gray.
			bool isGray = true;
			if(
				baseDevil_ != null &&
				ingr_devils != null &&
				ingr_devils.Where(x=>x!=null&&x.Devil!=null).Count() > 0
			) {
				isGray = Array.Exists(ingr_devils,
						T => (T.Devil != null && T.Devil.is_lck));
			}
			if(isGray) {
				okButton.image.material = grayMat;
			}
			else {
				okButton.image.material = normMat;
			}
		}
		
		/// <summary>
		/// ベース悪魔を設定.
		/// <設定する悪魔, 画面をクリックして設定中か>
		/// </summary>
		/// <returns>設定できていれば true を返す</returns>
		bool SetBase(SCDevil devil, bool onClick = false) {
			// With onClick, a new base is accepted only in the wait or stay state. From wait the
			// animator gets "entry"; otherwise it gets "one_more". Name and image come from the
			// Context entry for devil.id, while level, race and rarity come from the owned devil.
			if (devil != null) {
				if(onClick)
					if(!baseDevilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait") &&
						!baseDevilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")) {
							return false;
						}
				if(baseDevilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait")) {
					baseDevilAnim.ResetTrigger("entry");
					baseDevilAnim.SetTrigger("entry");
				} else {
					baseDevilAnim.ResetTrigger("one_more");
					baseDevilAnim.SetTrigger("one_more");
				}
				baseDescText.gameObject.SetActive(false);
				baseDevil_ = devil;
				var dvl = Context.FindDevil(devil.id);
				Common.UI.ImageLoader.Request(baseDevilRawImage, Static.GetImageFilePath(Static.Icon.DevilMedium, dvl.img), null);
				baseDevilRawImage.GetComponent<IllustView>().Setup(dvl);
				lvText.text = TALVORA.Text.Manager.GetText("game_level", string.Empty);
				lvValText.text = devil.lv.ToString();
				txtName.text = dvl.name;
				txtRace.text = Context.FindDevilRaceName(devil.BD.race);
				for(int i = 0; i < rarity_root.childCount; i++) {
					Destroy(rarity_root.GetChild(i).gameObject);
				}
				RarityView.Create(devil.rarity, devil.is_awk, rarity_root);
				// In the tutorial, setting the base starts drama step 2, named "003".
				if(model.isTutorial) {
					OnTutorialStart(2);
				}
			} else {
				// With onClick, clearing is accepted only in the stay state, and the "back"
				// trigger fires only from there.
				if(onClick)
				if(!baseDevilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")) {
					return false;
				}
				if(baseDevilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")) {
					baseDevilAnim.ResetTrigger("back");
					baseDevilAnim.SetTrigger("back");
				}
				baseDescText.gameObject.SetActive(true);
				baseDevil_ = null;
				baseDevilRawImage.texture = dummyTexture;
				lvText.text = string.Empty;
				lvValText.text = string.Empty;
				txtName.text = string.Empty;
				txtRace.text = string.Empty;
				for(int i = 0; i < rarity_root.childCount; i++) {
					Destroy(rarity_root.GetChild(i).gameObject);
				}
			}
			// Runs for both branches; a null devil is passed through when the base is cleared.
			skillView.Setup(devil, false, false, false);
			skillView.onClickSkill = OnClickSkill;

			//	材料悪魔の配置の初期化.
			for (int i = 0; i < ingr_devils.Length; i++) {
				// Replaces slots that are unset or filled with empty views, so every base change
				// leaves the ingredient selection empty.
				if(ingr_devils[i] == null || ingr_devils[i].Devil != null) {
					SetIngredient(null, i);
				}
			}
			// With no base, the current icons are re-marked; with a base, the list is rebuilt
			// around it.
			if(devil == null) {
				SelectableCheck();
			}
			else {
				UpdateIngredientList(devil);
			}
			return true;
		}
		
		/// <summary>
		/// 素材リストを更新する
		/// </summary>
		/// <param name="devil"> 素材リストに載せる元となる悪魔 </param>
		void UpdateIngredientList(SCDevil devil) {
			// Keeps items, devils sharing the base's id (including the base) and devils of the
			// same BD.rarity, then sorts by the order value descending. OrderByDescending is
			// stable, so model order holds within each group. For example, items then same-id
			// devils then same-rarity devils.
			var checkedDevils = model.Devils
				.Select(dvl => {
					if (dvl.isItem) return new {order = 100, dvl = dvl};
					else if (dvl.id == devil.id) return new {order = 10, dvl = dvl};
					else if (dvl.BD.rarity == devil.BD.rarity) return new {order = 1, dvl = dvl};
					return null;
				})
				.Where(tuple => tuple != null)
				.OrderByDescending(tuple => tuple.order)
				.Select(tuple => tuple.dvl)
				.ToArray()
			;
			RefreshDevils(checkedDevils);
		}

		/// <summary>
		/// 素材悪魔を設定.
		/// </summary>
		/// <param name="devil">Devil.</param>
		/// <param name="idx">Index.</param>.
		void SetIngredient(SCDevil devil, int idx) {
			// The old view is removed first. A null devil gives an empty view with click and long
			// press disabled. A filled slot's tap finds the list icon by uniq and goes through
			// OnDevilClicked, which removes it because it is already selected.
			RemoveIngredientIconView(idx);

			ingr_devils[idx] = IconSBtnView.Create(
				devil,
				ingr_root[idx]
			);
			if (devil != null) {
				ingr_devils[idx].onClick = (dvl) => {
					var btn = Array.Find(GetDevilIcons(), T=> T.Devil.uniq == dvl.uniq);
					OnDevilClicked(dvl, btn);
				};
				ingr_devils[idx].onLongPress = OnLongPressDevil;
			} else {
				ingr_devils[idx].onClick = null;
				ingr_devils[idx].DisableLongPress ();
			}
		}

		/// <summary>
		/// 素材悪魔(悪魔アイテムのIconSBtnView)を設定.
		/// </summary>
		/// <param name="devil">Devil.</param>
		/// <param name="idx">Index.</param>.
		void SetIngredientDevilItem(SCDevil convDevil, int idx) {
			// Builds an item slot from the converted copy. Its tap goes to
			// OnIngredientDevilItemClicked, using the captured convDevil rather than the callback
			// argument.
			RemoveIngredientIconView(idx);

			ingr_devils[idx] = IconSBtnView.Create(
				convDevil,
				ingr_root[idx],
				false
			);
			ingr_devils[idx].onClick = (dvl) => {
				var btn = Array.Find(GetDevilIcons(), T=> T.Devil.uniq == convDevil.uniq);
				OnIngredientDevilItemClicked(convDevil, btn);
			};
			ingr_devils[idx].onLongPress = OnLongPressItem;
		}
		
		/// <summary>
		/// 素材入りの悪魔アイテムアイコンを押下.
		/// </summary>
		/// <param name="devil">Devil.</param>
		/// <param name="btn">Button.</param>
		void OnIngredientDevilItemClicked(SCDevil devil, IconSBtnView btn) {
			// 素材に載っている悪魔アイテムのボタンを外す.
			int p = Array.FindIndex(ingr_devils, T => T.Devil!=null && T.Devil.uniq == devil.uniq);
			// Empties the slot that holds this exact converted uniq.
			if (p != -1) {
				RemoveIngredientIconView(p);
				SetIngredient(null, p);
			}

			// 悪魔リストから素材に配置されている悪魔アイコンを参照する.
			p = -1;
			// Finds the last slot still holding an item of the same id. For example, with id 7 in
			// slots 0 and 3 and slot 3 removed, p becomes 0, and the list icon shows slot 1 and
			// the remaining count.
			for (int i = 0; i < ingr_devils.Length; i++) {
				if (ingr_devils [i].Devil != null && ingr_devils [i].Devil.id == devil.id) {
					p = i;
				}
			}
			IconSBtnView dicViewEle = GetDevilIcons().Where(T=>T.Devil.id == devil.id).FirstOrDefault();
			if(dicViewEle) {
				if(p != -1) {
					dicViewEle.SetMaterial(true, p + 1);
				}
				else {
					dicViewEle.SetMaterial(false, 0);
				}
				dicViewEle.SetItemNum(GetDevilItemRestNum(devil.id));
			}

			DevilChanged();
			SelectableCheck();
		}
		
		/// <summary>
		/// 悪魔アイテムをクリックした時.
		/// </summary>
		void OnDevilItemClicked(SCDevil devil, IconSBtnView btn) {
			// Places a copy only when items remain. It takes the first empty slot and the first
			// uniq from btn's uniq upward not already in a slot. For example, with uniq 500, three
			// owned, and 500 and 501 already used, the copy gets 502. Nothing is placed if no slot
			// is empty.
			int restNum = GetDevilItemRestNum(devil.id);
			if(0 < restNum) {
				// 空の素材配置で最初のindexを採用する.
				for(int i = 0; i < ingr_devils.Length; i++) {
					// Reads .Devil on each slot, so the slots must hold views, as SetBase leaves
					// them.
					if (ingr_devils [i].Devil == null) {
						var convDvl = new SCDevil();
						btn.Devil.copyTo(convDvl);
						long uniq = btn.Devil.uniq;
						int itemNum = model.GetDevilItemNum(btn.Devil.id);
						for(int j = 0; j < itemNum; j++) {
							long clcUniq = uniq + j;
							if(!Array.Exists(ingr_devils, T => T != null && T.Devil != null && T.Devil.uniq == clcUniq)) {
								// クリックした悪魔アイテムのアイテムuniq.
								convDvl.uniq = clcUniq;
								break;
							}
						}
						SetIngredientDevilItem(convDvl, i);
						btn.SetMaterial(true, i + 1);
						// 悪魔アイコンのアイテムの数を表示.
						btn.SetItemNum(GetDevilItemRestNum(convDvl.id));
						break;
					}
				}
			}
			DevilChanged();
			SelectableCheck();
		}

		/// <summary>
		/// Destroys the slot view and unmarks the list icon with the same uniq; an empty view uses
		/// 0. The slot is set to null only when such an icon is found; otherwise the reference
		/// stays until the caller overwrites it, as both SetIngredient methods do next.
		/// </summary>
		void RemoveIngredientIconView(int idx) {
			if (ingr_devils [idx] != null) {
				GameObject.Destroy (ingr_devils [idx].gameObject);
                long uniq = ingr_devils[idx].Devil != null ? ingr_devils[idx].Devil.uniq : 0;
                var vw = Array.Find(GetDevilIcons(), T => T.Devil.uniq == uniq);
                if (vw != null) {
                    vw.SetMaterial(false, 1);
                    GameObject.Destroy(ingr_devils[idx].gameObject);
                    ingr_devils[idx] = null;
                }
			}
		}

        /// <summary>
        /// Works in three phases: restart the slot views and show their slot numbers on matching
        /// list icons; decide whether all slots are full; then set each icon's spt text, badges,
        /// validity and tap-failure handler.
        /// </summary>
        void SelectableCheck(IconSBtnView[] devilIcons = null)
        {
            if (devilIcons == null)
            {
                devilIcons = GetDevilIcons();
            }
            if (ingr_devils != null)
            {
                for (int i = 0; i < ingr_devils.Length; i++)
                {
                    var vw = ingr_devils[i];
                    if (vw != null)
                    {
                        vw.Restart();
                        if (vw.Devil != null)
                        {
                            // Only regular devils are marked here; item icons get their marks from
                            // the item click handlers.
                            var btn = Array.Find(devilIcons, T => T.Devil.uniq == vw.Devil.uniq && T.Devil.isItem == false);
                            if (btn != null)
                            {
                                btn.SetMaterial(true, i + 1);
                            }
                        }
                    }
                }
            }

            System.Action<SCDevil> onInvalidHelper = (SCDevil dv) => {
                FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_point_because_helper"));
            };
            System.Action<SCDevil> onInvalidDungeon = (SCDevil dv) => {
                FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_point_dungeon"));
            };
            System.Action<SCDevil> onInvalidDefence = (SCDevil dv) => {
                FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_point_defence"));
            };
            System.Action<SCDevil> onInvalidMaterialFull = (SCDevil dv) => {
                FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_point_full"));
            };
            // Tapping a locked devil that is already selected deselects it; otherwise a message is
            // shown.
            System.Action<SCDevil> onInvalidLock = (SCDevil dv) => {
                if (IsSelected(dv.uniq))
                {
                    // 選択を外す.
                    var btn = Array.Find(devilIcons, T => T.Devil.uniq == dv.uniq);
                    OnDevilClicked(dv, btn);
                }
                else
                {
                    FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_point_because_lock"));
                }
            };
            System.Action<SCDevil> onInvalidDevil = (SCDevil dv) => {
                FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_point_select_err_msg_1"));
            };
            System.Action<SCDevil> onInvalidSkill = (SCDevil dv) => {
                FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_all_learn"));
            };
            System.Action<SCDevil> onInvalidItem = (SCDevil dv) => {
                FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_point_because_item"));
            };
            // True only with a base set and all five slots filled.
            bool isMaterialLimit = false;
            if (baseDevil_ != null && baseDevil_ != null)
            {
                int ingrCount = ingr_devils.Where(x => x != null && x.Devil != null).Count();
                if (ingr_devils.Length <= ingrCount)
                {
                    isMaterialLimit = true;
                }
            }
            if (devilIcons == null)
            {
                return;
            }
            foreach (IconSBtnView btn in devilIcons)
            {
                if (btn.Devil.isItem)
                {
                    //悪魔アイテム表示中はスキルポイント表記はいらない.
                }
                else if (baseDevil_ != null)
                {
                    // Non-base icons show "+" and the model's value for that devil against the
                    // base; a GetSkillPoint result of 12 shows "+12".
                    if(baseDevil_.uniq != btn.Devil.uniq) {
                        const string APPEND = "+";
                        btn.SetSkillPointText(APPEND + model.GetSkillPoint(baseDevil_, btn.Devil));
                    }
                }
                else
                {
                    // Without a base, each icon shows the localized icon tag followed by its own
                    // spt.
                    string tag = string.Empty;
										Context.ItemToLocalizeIconTag(Model.ITEM_LEARN_SKILL_POINT, out tag);
                    btn.SetSkillPointText(tag + String.Format("{0}", btn.Devil.spt));
                    btn.SetBase(false);
                }
                // isValid governs picking a base (no base set), and isValid2 governs picking
                // ingredients. onInvalid keeps the last assignment, so a locked helper shows the
                // helper message.
                bool isValid = true;
                bool isValid2 = true;
                System.Action<SCDevil> onInvalid = null;

                if (baseDevil_ != null && btn.Devil.is_lck)
                {
                    isValid2 = false;
                    onInvalid = onInvalidLock;
                }

                if (model.isInParty(btn.Devil.uniq)) btn.SetParty(false, false);
                if (model.isHelper(btn.Devil.uniq))
                {
                    if (baseDevil_ != null)
                    {
                        isValid2 = false;
                        onInvalid = onInvalidHelper;
                    }
                    btn.SetHelper();
                }

                // Unselectable and gate-dungeon devils are blocked for both roles; defence devils
                // are blocked only as ingredients.
                if (!model.isSelectable (btn.Devil.uniq)) {
					      isValid2 = false;
                    isValid = false;
                    onInvalid = onInvalidDevil;
                } else if (model.isGateDungeon (btn.Devil.uniq))
                {
                    btn.SetDungeon();
                    isValid = false;
                    isValid2 = false;
                    onInvalid = onInvalidDungeon;
                }else if (model.isDefence (btn.Devil.uniq)) {
                    btn.SetDefence ();
                    isValid2 = false;
                    onInvalid = onInvalidDefence;
                }

                // Items can never be picked as the base.
                if (btn.Devil.isItem)
                {
                    isValid = false;
                    onInvalid = onInvalidItem;
                }

                if (baseDevil_ != null)
                {
                    // When full, only unselected icons are blocked, so selected ones can still be
                    // tapped to remove them.
                    if (isMaterialLimit && !IsSelected(btn.Devil.uniq))
                    {
                        isValid2 = false;
                        onInvalid = onInvalidMaterialFull;
                    }
                }
                else if (model.isTutorial)
                {
                    // 通常スキル以外を排除する.
                    if(!Array.Exists(btn.Devil.skl, T=>T.id == 0))
                    {
                        // During the tutorial base choice, devils without a skill of id 0 are
                        // blocked.
                        isValid = false;
                        isValid2 = false;
                        onInvalid = onInvalidSkill;
                    }
                }

                // The base's own icon gets the unset icon; its validity and handler are left as
                // they were.
                if (baseDevil_ == null)
                {
                    btn.SetUnsetIcon(false);
                    btn.SetValid(isValid);
                    btn.onInvalid = onInvalid;
                }
                else
                {
                    if (btn.Devil.uniq != baseDevil_.uniq)
                    {
                        btn.SetUnsetIcon(false);
                        btn.SetValid(isValid2);
                        btn.onInvalid = onInvalid;
                    }
                    else
                    {
                        btn.SetUnsetIcon(true);
                    }
                }
                if (btn.Devil.isItem)
                {
                    // 悪魔アイコンのアイテムの数を表示.
                    int restNum = GetDevilItemRestNum(btn.Devil.id);
                    btn.SetItemNum(restNum);
                }
      }
            // Marks the base's icon last, after the loop has reset the others.
            if(baseDevil_ != null)
            {
                var vw = Array.Find(devilIcons, T => T.Devil.uniq == baseDevil_.uniq);
                if(vw != null)
                {
                    vw.SetBase(true);
                }
            }
        }

		/// <summary>
		/// True for the base's uniq or any filled slot's uniq.
		/// </summary>
		bool IsSelected(long uniq) {
			if (baseDevil_ != null && baseDevil_ != null && baseDevil_.uniq == uniq) {
				return true;
			}
			foreach(var dev in ingr_devils) {
				if(dev != null && dev.Devil != null)
				if(dev.Devil.uniq == uniq) return true;
			}
			return false;
		}

		/// <summary>
		/// 所持している悪魔アイテムの数と素材の悪魔アイテムの数を比較して、残りのアイテムの数を取得する.
		/// </summary>
		/// <param name="id">数えたい悪魔(悪魔アイテム)のid.</param>
		int GetDevilItemRestNum(int id) {
			// 素材の中の数を足して、所持数と引き算をした数を、実際に表示している数とする.
			int curIngrDevilNum = ingr_devils == null ? 0 : ingr_devils.Count(T => T != null && T.Devil != null && T.Devil.id == id);
			// Owned count minus copies in slots; for example, 3 owned with 2 in slots gives 1. A
			// null slot array counts as zero in slots.
			int restNum = model.GetDevilItemNum(id) - curIngrDevilNum;
			return restNum;
		}
		/// <summary>
		/// スキルクリック時.
		/// </summary>
		/// <param name="skill">Skill.</param>
		/// <param name="is_awk">If set to <c>true</c> is a wakening skill.</param>
		void OnClickSkill(Peltevex.Http.DevilSkill.SCSkill skill, bool is_awk) {
			if(onClickSkill != null) {
				onClickSkill(skill, is_awk);
			}
		}

		/// <summary>
		/// 画面の悪魔アイコンの情報を更新.
		/// </summary>
		/// <param name="devil">Devil.</param>
		public void UpdateDevil(SCDevil devil) {
			// Searches the scroll's live rows for the devil's icon and refreshes its new and lock
			// marks. A newly locked devil is removed from its slot. SelectableCheck runs even when
			// no icon is found.
			if(devil == null)
				return;
			IconSBtnView btnView = null;
			foreach (RectTransform item in rscr.ItemList) {
				IconSBtnView[] icons = item.GetComponentsInChildren<IconSBtnView>();
				btnView = Array.Find(icons, t => t.Devil.uniq == devil.uniq);
				if (btnView != null) {
					break;
				}
			}

			if (btnView != null) {
				btnView.SetNew(devil.is_new);
				btnView.DispLock(devil.is_lck);
				if (devil.is_lck) {
					int idx = Array.FindIndex(ingr_devils, T => T != null && T.Devil != null && T.Devil.uniq == devil.uniq);
					if (idx != -1) {
						SetIngredient(null, idx);
					}
				}
			}

			SelectableCheck(null);
		}

		#region チュートリアル演出
		/// <summary>
		/// チュートリアル演出開始.
		/// </summary>
		void OnTutorialStart(int idx) {
			// The step index is 1-based and padded to three digits, so idx 2 gives "003".
			var drama_name = string.Format("{0:D3}", idx + 1);
			// 演出が始まる時点での処理再現.
			if(model.isTutorial) {
				// Tags the OK button before the drama is created.
				OnTutorialDramaStart(idx);
			}

			// The end callback reaches the empty tutorial end handler; taps are passed to
			// OnTutorialTap.
			ViewOnDrama.Create(
				model.igt,
				drama_name,
				(bool is_skip) => {
					OnTutorialEnd(idx);
				},
				_tag => {
					OnTutorialTap(_tag);
				},
				null,
				false,
				Layer.Overlay,
				false
			);
		}

		/// <summary>
		/// チュートリアルのタップ.
		/// </summary>
		/// <param name="tag">Tag.</param>
		void OnTutorialTap(string tag) {
			// InvokeDramaTap decides only by tag, so the index is fixed at 0.
			var idx = 0;
			InvokeDramaTap(idx, tag);
		}

		/// <summary>
		/// チュートリアル終了.
		/// </summary>
		/// <param name="idx">Index.</param>
		void OnTutorialEnd(int idx) {
			OnDramaEnd(idx, DramaType.Tutorial);
		}



		#endregion
	}
}
#endregion
