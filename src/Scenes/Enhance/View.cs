/*
 * Runs the enhance screen, where the player picks one base SCDevil and fills a fixed set of
 * ingredient slots, then reports that choice through onEnhanceOk. Create loads the prefab, stores
 * the Model and runs Setup, which wires the buttons, builds the scrolling icon list through
 * CreateLines and selects the model's initial base. Taps go through OnDevilClicked or
 * OnDevilItemClicked into SetBaseDevil, SetIngredient or SetIngredientDevilItem. These recompute
 * the experience preview, the cost text and the OK button material, and SelectableCheck reapplies
 * each icon's valid or invalid state. The methods share base_devil, ingr_devils and
 * result_max_level. End saves the scroll position, and Restart restores it before rebuilding or
 * refreshing the list.
 */
using Peltevex;
using Peltevex.Scenes.Enhance;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Game.DevilList;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.SortFilter;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Button = UnityEngine.UI.Button;

namespace Peltevex.Scenes.Enhance
{
	/// <summary>
	/// Outside code reacts only through the public Action fields. Most serialized fields are used
	/// without null checks, so the prefab loaded by Create has to assign them.
	/// </summary>
	public class View : Peltevex.Utility.MVC.View
	{
		[SerializeField]	private ReuseScroll	rscr				= null;
		[SerializeField]	private Animator		anim				= null;

		[SerializeField]	private Button			autoBtn				= null;
		[SerializeField]	private Button			okBtn				= null;
		[SerializeField]	private TextWithRawImage costTxt			= null;
		[SerializeField]	private Material		normalMaterial		= null;
		[SerializeField]	private Material		disabledMaterial		= null;

		[SerializeField]	private Transform		content				= null;

		[SerializeField]	private Animator		baseAnim			= null;
		[SerializeField]	private RawImage		iconImg				= null;
		[SerializeField]	private Text			txtRace				= null;
		[SerializeField]	private Text			txtName				= null;
		[SerializeField]	private Transform		rarity_root			= null;
		[SerializeField]	private Button			base_devil_btn		= null;
		[SerializeField]	private LongPressEvent	base_devil_ev		= null;
		[SerializeField]	private Text			nowLvNumTxt			= null;
		[SerializeField]	private Text			nxtLvNumTxt			= null;
		[SerializeField]	private Image			nowLvGauge			= null;
		[SerializeField]	private Image			nxtLvGauge			= null;
		[SerializeField]	private Text			txtNext				= null;
		[SerializeField]	private Text			nxtPntNumTxt		= null;

		/// <summary>
		/// Holds one Transform per ingredient slot. Its length sets the size of ingr_devils in
		/// Setup and caps how many ingredients OnAuto adds.
		/// </summary>
		[SerializeField] private Transform[]		btn_root			= null;
		[SerializeField]	private Transform		filterRoot			= null;

		private Game.SortFilter.Button	viewFilter			= null;

		/// <summary>
		/// Null means no base is selected. SetIngredient then leaves slots empty, and
		/// SelectableCheck switches to base-choice rules.
		/// </summary>
		private SCDevil					base_devil			= null;
		private Vector2					content_pos			= Vector2.zero;
		/// <summary>
		/// Slot-indexed icons whose entries may be null. Item entries carry uniq values made up in
		/// OnDevilItemClicked or OnAuto, so they don't match any list icon by uniq.
		/// </summary>
		private IconSBtnView[]			ingr_devils			= null;

		private InfoView				infoView			= null;
		private ButtonBack				btnBack				= null;
		private ResourceView			miniResource		= null;
		private InfoBarView				info_bar			= null;

		/// <summary>
		/// Set by RefreshExpData when the predicted level reaches the rarity cap. OnAuto stops
		/// adding ingredients once it is true.
		/// </summary>
		private bool					result_max_level	= false;

		#region	variable
		public	ReuseScroll Rscr { get { return rscr; } }
		#endregion

		#region	event
		public		Action							onClickFilter;
		public		Action<SCDevil>					onLongPressDevil;
		public		Action<SCDevil>					onLongPressItem;
		public		Action							onClickBack;
		/// <summary>
		/// Gets the base, the non-item ingredient uniq values packed at the front of a slot-sized
		/// array, and an item id-to-count map. OnEnhanceOK calls it without a null check.
		/// </summary>
		public		Action<SCDevil, long[], Dictionary<int, int>>	onEnhanceOk;
		public		OnSameDevilFunc					onSameDevil = null;
		/// <summary>
		/// Runs as a coroutine when an ingredient shares the base's BD.org_id. It hands its answer
		/// to the callback, and OnSameDevil adds the ingredient only when that answer is 1.
		/// </summary>
		public		delegate	IEnumerator			OnSameDevilFunc(long uniq, int idx, Action<int> rep);
		#endregion

		private Model	model_	= null;

		/// <summary>
		/// Counts slot entries per item id and skips empty slots and non-items. For example, slots
		/// holding items with ids 5, 5 and 7 give {5: 2, 7: 1}.
		/// </summary>
		private Dictionary<int, int> GetDevilItems()
		{
			var d = new Dictionary<int, int>();

			for (int i = 0; i < ingr_devils.Length; i++)
			{
				if (ingr_devils[i] != null && ingr_devils[i].Devil != null && ingr_devils[i].Devil.isItem)
				{
					int id = ingr_devils[i].Devil.id;
					if (!d.ContainsKey(id))
					{
						d.Add(id, 1);
					}
					else
					{
						d[id]++;
					}
				}
			}
			return d;
		}

		/// <summary>
		/// model_ has to be set before Setup runs, because Setup reads model_.InitialBaseDevil, and
		/// CreateLines reads model_.SortIndex.
		/// </summary>
		public static View Create(Model model, SCDevil[] devils, string sortName, bool filter)
		{
			View vw = Sys.UI.Manager.Create<View>("Prefabs/Enhance/enhance_ui", null, "enhance");
			vw.model_ = model;
			vw.Setup(devils, sortName, filter);
			return vw;
		}

		/// <summary>
		/// Restart shows the info panel again.
		/// </summary>
		public	void InfoHide()
		{
			if (infoView)
			{
				infoView.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Captures the scroll position so that Restart can put the list back where it was.
		/// </summary>
		public void End()
		{
			content_pos = content.GetComponent<RectTransform>().anchoredPosition;
		}

		/// <summary>
		/// Matches by uniq only against icons currently built under content. Devils that have no
		/// built icon are skipped.
		/// </summary>
		public	void UpdateDevils(SCDevil[] devils)
		{
			IconSBtnView[] ivs = GetDevilIcons();
			for (int i = 0; i < devils.Length; i++)
			{
				var iv = Array.Find(ivs, (t) => { return t.Devil.uniq == devils[i].uniq; });
				if (iv != null)
				{
					iv.Refresh(devils[i]);
				}
			}
		}

		/// <summary>
		/// Restores the scroll first. It rebuilds the rows only when the uniq order differs from
		/// the icons on screen, and otherwise refreshes them in place.
		/// </summary>
		public void Restart(SCDevil[] devils)
		{
			content.GetComponent<RectTransform>().anchoredPosition = content_pos;
			anim.SetTrigger("entry");

			// Merges the current base and ingredients back into the list so they stay visible even
			// if the new data no longer contains them.
			devils = CreateDevils(devils);
			if (needRefresh(devils))
			{
				RefreshDevils(devils);
			}
			else
			{
				UpdateDevils(devils);
				SelectableCheck();
			}

			viewFilter.OnEntry();
			// A locked ingredient still in a slot is marked invalid. Tapping it reaches
			// OnDevilClicked, which finds it in ingr_devils and clears that slot.
			foreach (var btn in ingr_devils)
			{
				if (btn != null && btn.Devil != null)
				{
					if (btn.Devil.is_lck)
					{
						btn.SetValid(false);
						btn.onInvalid = (dv) => { OnDevilClicked(dv, btn); };
					}
					else
					{
						btn.SetValid(true);
					}
				}
			}

			// The material only reflects EnhanceCheck. The button stays clickable, so OnEnhanceOK
			// can explain why it refused.
			okBtn.image.material = EnhanceCheck()
				? normalMaterial
				: disabledMaterial;
			if (infoView)
			{
				infoView.gameObject.SetActive(true);
			}
			if (miniResource != null)
			{
				miniResource.OnEntry();
			}
		}

		public void ChangeSort(string sortName, bool filter)
		{
			viewFilter.ChangeSort(sortName);
			viewFilter.EnableFilter(filter);
		}

		/// <summary>
		/// A base that has reached its rarity's max level is dropped. Otherwise it is selected
		/// again, and either way every ingredient slot is cleared and the preview is recomputed.
		/// </summary>
		public	void Reset()
		{
			if (Peltevex.Common.Context.IsDevilMaxLevel(base_devil))
			{
				SetBaseDevil(null);
			}
			else
			{
				SetBaseDevil(base_devil);
			}
			// Shows the owned count over the maximum from Game.DevilList.Model.
			viewFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", Game.DevilList.Model.DevilNum, Game.DevilList.Model.DevilMax));
		}

		#region	Drama
		public enum DramaType
		{
			Normal,
			Tutorial,
		}
		public void OnDramaStart(int idx, DramaType type)
		{
			switch (type)
			{
			case DramaType.Normal:
				OnNormaDramaStart(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaStart(idx);
				break;
			default:
				break;
			}
		}

		public void OnDramaEnd(int idx, DramaType type)
		{
			switch (type)
			{
			case DramaType.Normal:
				OnNormaDramaEnd(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaEnd(idx);
				break;
			default:
				break;
			}
		}

		public	void OnNormaDramaStart(int idx)
		{ }

		public	void OnNormaDramaEnd(int idx)
		{ }

		/// <summary>
		/// Tags the tutorial targets in order: ivs[1] gets node_0, the next-point text gets node_2
		/// and OK gets node_3. InvokeDramaTap later hands node_1 to ivs[0]. It assumes at least two
		/// icons are built, and btnBack already exists because Setup's SetBaseDevil created it.
		/// </summary>
		public void OnTutorialDramaStart(int idx)
		{
			IconSBtnView[] ivs = GetDevilIcons();

			ivs[1].tag = "tutorial_tgt_node_0";
			nxtPntNumTxt.tag = "tutorial_tgt_node_2";
			okBtn.tag = "tutorial_tgt_node_3";

			btnBack.onClick = null;
		}

		/// <summary>
		/// Simulates a tap on the tagged target and moves the tag to the next target. For example,
		/// node_0 invokes ivs[1].onClick and then tags ivs[0] as node_1. The node_2 tag falls
		/// through to the default case, and node_3 ends the drama before invoking OK.
		/// </summary>
		public	void InvokeDramaTap(int idx, string tag)
		{
			IconSBtnView[] ivs = GetDevilIcons();

			switch (tag)
			{
			case "tutorial_tgt_node_0":
				ivs[1].tag = "Untagged";
				ivs[1].onClick(ivs[1].Devil);
				ivs[0].tag = "tutorial_tgt_node_1";
				break;
			case "tutorial_tgt_node_1":
				ivs[0].tag = "Untagged";
				ivs[0].onClick(ivs[0].Devil);
				break;
			case "tutorial_tgt_node_3":
				okBtn.tag = "Untagged";
				Game.Drama.ViewOnDrama.End();
				okBtn.onClick.Invoke();
				break;
			default:
				break;
			}
		}

		public void OnTutorialDramaEnd(int idx)
		{}
		#endregion	Drama

		/// <summary>
		/// Order matters here. ingr_devils has to exist before RefreshDevils, whose row callbacks
		/// call SelectableCheck, and before SetBaseDevil, which loops over the slots.
		/// </summary>
		private void Setup(SCDevil[] devils, string sortName, bool filter)
		{
			okBtn.onClick.AddListener(OnEnhanceOK);
			autoBtn.onClick.AddListener(OnAuto);

			viewFilter = Game.SortFilter.Button.Create(filterRoot, sortName, true);
			viewFilter.onClickFilter = OnClickFilter;
			viewFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", Game.DevilList.Model.DevilNum, Game.DevilList.Model.DevilMax));
			ChangeSort(sortName, filter);

			anim.SetTrigger("entry");
			// Sizes the array to the slot count, with every entry starting as null.
			ingr_devils = new IconSBtnView[btn_root.Length];
			RefreshDevils(devils);
			SetBaseDevil(model_.InitialBaseDevil);
			RefreshExpData();

			okBtn.GetComponent<Image>().material = EnhanceCheck()
				? normalMaterial
				: disabledMaterial;

			miniResource = ResourceView.CreateSingle(ResourceType.Gold, transform, TALVORA.uGUI.Layer.Overlay);
		}

		/// <summary>
		/// Builds the display order: items from devils first, then the base if devils lacks it,
		/// then slot entries missing from devils, then the remaining non-items. For example, devils
		/// [A(item), B, C] with base D and slot E, where D and E are absent, gives [A, D, E, B, C].
		/// </summary>
		private SCDevil[] CreateDevils(SCDevil[] devils)
		{
			var lists = new List<SCDevil>();
			lists.AddRange(devils.Where(T => T.isItem));
			if (base_devil != null && !Array.Exists(devils, T => T.uniq == base_devil.uniq))
			{
				lists.Add(base_devil);
			}
			foreach (var ingr in ingr_devils)
			{
				// The item-id test adds only item entries whose id isn't listed yet. Their uniq
				// values are made up, so the uniq test alone would let a copy through for every
				// slot.
				if (ingr != null && ingr.Devil != null && !Array.Exists(devils, T => T.uniq == ingr.Devil.uniq) && !Array.Exists(lists.ToArray(), T => ingr.Devil.isItem && T.id == ingr.Devil.id))
				{
					lists.Add(ingr.Devil);
				}
			}
			lists.AddRange(devils.Where(T => !T.isItem));
			return lists.ToArray();
		}

		private void CreateLines(SCDevil[] devils)
		{
			rscr.Clear();
			// Icons show skill points when the model sorts by SkillPt and the level otherwise.
			IconSBtnView.ViewType type = (model_.SortIndex == Game.DevilList.Model.Sort.SkillPt ? IconSBtnView.ViewType.SkillPt : IconSBtnView.ViewType.Lv);
			// Takes the ceiling of the row count. For example, 12 devils with a NUM of 5 give (12
			// + 4) / 5 = 3 rows.
			int num = (devils.Length + Buildup.UI.LineView.NUM - 1) / Buildup.UI.LineView.NUM;

			// One lambda serves both start and update. A recycled row is set up again from offset
			// idx * NUM, and SelectableCheck reapplies state to that row's icons only.
			rscr.onStartItem = rscr.onUpdateItem = (idx, go) =>
			{
				var lv = go.GetComponent<Peltevex.Scenes.Buildup.UI.LineView>();
				lv.Setup(devils, idx * Buildup.UI.LineView.NUM, 0, null, type);
				lv.onClick = OnDevilClicked;
				lv.onLongPress = OnLongPressDevil;
				lv.onClickItem = OnDevilItemClicked;
				lv.onLongPressItem = OnLongPressItem;
				SelectableCheck(lv.GetComponentsInChildren<IconSBtnView>());
			};
			rscr.Setup(num);
		}

		private IconSBtnView[] GetDevilIcons()
		{
			return content.GetComponentsInChildren<IconSBtnView>();
		}

		/// <summary>
		/// Compares uniq sequences in order, so a difference in order or in count triggers a
		/// rebuild.
		/// </summary>
		private bool needRefresh(SCDevil[] devils)
		{
			IconSBtnView[] ivs				= GetDevilIcons();

			long[]	ids					= devils.Select(X => X.uniq).ToArray();
			long[]	ids_in_screen		= ivs.Select(X => X.Devil.uniq).ToArray();
			return !ids.SequenceEqual(ids_in_screen);
		}

		private void RefreshDevils(SCDevil[] devils)
		{
			CreateLines(devils);
		}

		/// <summary>
		/// Searches the built rows of rscr for the icon with this uniq. If the devil is now locked
		/// and sits in a slot, that slot is cleared. SelectableCheck runs even when no icon is
		/// found.
		/// </summary>
		public	void UpdateDevil(SCDevil devil)
		{
			if (devil == null)
			{
				return;
			}
			IconSBtnView btn = null;
			foreach (var rt in rscr.ItemList)
			{
				var ivs = rt.GetComponentsInChildren<IconSBtnView>();
				btn = Array.Find(ivs, (t) => { return t.Devil.uniq == devil.uniq; });
				if (btn != null)
				{
					break;
				}
			}
			if (btn != null)
			{
				btn.SetNew(devil.is_new);
				btn.DispLock(devil.is_lck);
				if (devil.is_lck)
				{
					int idx = Array.FindIndex(ingr_devils, (t) => { return t != null && t.Devil != null && t.Devil.uniq == devil.uniq; });
					if (idx != -1)
					{
						SetIngredient(null, idx);
					}
				}
			}
			SelectableCheck();
		}

		/// <summary>
		/// With onClick set, the call is gated on the animator state: selecting needs
		/// "buildup_devil_root_wait" and clearing needs "buildup_devil_root_stay". Otherwise it
		/// returns false and changes nothing, so taps during a transition are ignored. Every call
		/// that goes through clears the slots and refreshes the preview, the auto button, the info
		/// text and selectability.
		/// </summary>
		private	bool	SetBaseDevil(SCDevil devil, bool onClick = false)
		{
			IconSBtnView[] ivs = GetDevilIcons();
			if (devil != null)
			{
				if (onClick)
				{
					if (!baseAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait"))
					{
						return false;
					}
				}
				// The name and image come from the record FindDevil returns for the id, while the
				// race comes from devil.BD.race.
				var dvl = Common.Context.FindDevil(devil.id);
				base_devil					= devil;
				iconImg.color				= Color.white;
				Common.UI.ImageLoader.Request(iconImg, Common.Static.GetImageFilePath(Common.Static.Icon.DevilMedium, dvl.img), null);
				iconImg.GetComponent<Peltevex.Game.Devil.IllustView>().Setup(dvl);
				txtName.text				= dvl.name;
				txtRace.text				= Peltevex.Common.Context.FindDevilRaceName( devil.BD.race );

				// 星の削除
				for (int i = 0; i < rarity_root.childCount; i++)
				{
					UnityEngine.Object.Destroy(rarity_root.GetChild(i).gameObject);
				}
				// 星関係
				Game.Devil.RarityView.Create(devil.rarity, devil.is_awk, rarity_root);

				// Resetting first drops any pending entry trigger, so only one is queued.
				if (baseAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait"))
				{
					baseAnim.ResetTrigger("entry");
					baseAnim.SetTrigger("entry");
				}
			}
			else
			{
				if (onClick)
				{
					if (!baseAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay"))
					{
						return false;
					}
				}
				if (base_devil != null)
				{
					// Unmarks the old base icon before base_devil is overwritten.
					IconSBtnView btn = Array.Find(ivs, (T) => { return T.Devil.uniq == base_devil.uniq; });
					if (btn != null)
					{
						btn.SetBase(false);
					}
				}

				base_devil					= devil;
				iconImg.color				= Color.clear;
				txtName.text				= string.Empty;
				txtRace.text				= string.Empty;
				// 星の削除
				for (int i = 0; i < rarity_root.childCount; i++)
				{
					UnityEngine.Object.Destroy(rarity_root.GetChild(i).gameObject);
				}
				if (baseAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay"))
				{
					baseAnim.ResetTrigger("back");
					baseAnim.SetTrigger("back");
				}
			}

			// Removes old listeners first so repeated calls don't stack handlers. Both a tap and a
			// long press on the base panel forward the captured devil to OnLongPressDevil.
			base_devil_btn.onClick.RemoveAllListeners();
			base_devil_ev.onLongPress.RemoveAllListeners();
			if(devil == null)
			{
				base_devil_ev.enabled = false;
			}
			else
			{
				base_devil_ev.enabled = true;
				base_devil_btn.onClick.AddListener(()=>{
					OnLongPressDevil(devil);
				});
				base_devil_ev.isLongPressView = true;
				base_devil_ev.onLongPress.AddListener(()=>{
					OnLongPressDevil(devil);
				});
			}

			// Clears every slot that has no icon or holds a devil. base_devil is already updated,
			// so when it is null SetIngredient returns before refreshing cost.
			for (int i = 0; i < btn_root.Length; i++)
			{
				if (ingr_devils[i] == null
					|| ingr_devils[i].Devil != null)
				{
					SetIngredient(null, i);
				}
			}
			if(ivs != null)
			{
				foreach(var ivv in ivs)
				{
					ivv.SetMaterial(false, 1);
				}
			}
			RefreshExpData();
			autoBtn.interactable = (base_devil != null);
			ScreenInfoUpdate();
			SelectableCheck();
			return true;
		}

		/// <summary>
		/// Destroys the slot icon only when a matching list icon is found by uniq. SetIngredient's
		/// own cleanup destroys the slot icon in the other cases.
		/// </summary>
		private	void	RemoveIngredientIconView(int idx)
		{
			if (ingr_devils[idx] != null && ingr_devils[idx].Devil != null)
			{
				IconSBtnView[] ivs = GetDevilIcons();
				IconSBtnView ivv = Array.Find(ivs, (T) => { return T.Devil.uniq == ingr_devils[idx].Devil.uniq; });
				if (ivv != null)
				{
					ivv.SetMaterial(false, 1);

					Destroy(ingr_devils[idx].gameObject);
					ingr_devils[idx] = null;
				}
			}
		}

		/// <summary>
		/// Empties slot idx completely, both the tracked icon and any stray icons under
		/// btn_root[idx], then places the devil if a base exists. It then recounts the filled slots
		/// for the cost. For example, two filled slots give model_.Cost(base_devil, 2), which the
		/// tutorial forces to 0.
		/// </summary>
		private void SetIngredient(SCDevil devil, int idx)
		{
			RemoveIngredientIconView(idx);
			if (ingr_devils != null && ingr_devils[idx] != null)
			{
				Destroy(ingr_devils[idx].gameObject);
				ingr_devils[idx] = null;
			}
			IconSBtnView[] ivvs = btn_root[idx].GetComponentsInChildren<IconSBtnView>();
			for (var i = 0; i < ivvs.Length; i++)
			{
				Destroy(ivvs[i].gameObject);
				ivvs[i] = null;
			}

			if (base_devil == null)
			{
				return;
			}
			if (devil != null)
			{
				ingr_devils[idx] = IconSBtnView.Create(devil, btn_root[idx]);
				// Looks up the list icon when the tap happens, because rows may have been rebuilt
				// since. The result may be null, and OnDevilClicked checks btn before using it.
				ingr_devils[idx].onClick = (dvl) =>
				{
					IconSBtnView[] ivs = GetDevilIcons();
					IconSBtnView ivv = Array.Find(ivs, (T) => { return T.Devil.uniq == devil.uniq; });
					OnDevilClicked(devil, ivv);
				};
				ingr_devils[idx].onLongPress = OnLongPressDevil;
				if (model_.isInParty(devil.uniq))
				{
					ingr_devils[idx].SetParty(false);
				}
			}
			RefreshExpData();

			int ingr_num = 0;
			for (var i = 0; i < ingr_devils.Length; i++)
			{
				if (ingr_devils[i] != null && ingr_devils[i].Devil != null)
				{
					ingr_num++;
				}
			}

			var cost = model_.isTutorial ? 0 : model_.Cost(base_devil, ingr_num);
			string costUnit = string.Empty;
			Common.Context.ItemToLocalizeIconTag(model_.CostType(), out costUnit);
			TALVORA.uGUI.TextManager.SetTextRaw(costTxt, costUnit + cost.ToString());
			okBtn.GetComponent<Image>().material = EnhanceCheck()
				? normalMaterial
				: disabledMaterial;
			ScreenInfoUpdate();
			SelectableCheck();
		}

		/// <summary>
		/// Handles three cases. With no base, the tapped devil becomes the base. Tapping the
		/// current base clears it. Any other tap toggles the devil as an ingredient: it leaves its
		/// slot if it is in one, or goes into the first empty slot. An info bar replaces the
		/// previous one with a hint suited to the new state.
		/// </summary>
		private	void	OnDevilClicked(SCDevil devil, IconSBtnView btn)
		{
			if (base_devil == null)
			{
				bool rep	= SetBaseDevil(devil, true);
				if (rep == false)
				{
					return;
				}
				if (info_bar != null)
				{
					info_bar.Close();
					info_bar = null;
				}
				info_bar	= InfoBarView.Create(TALVORA.Text.Manager.GetText("enhance_info_2"), transform); 

				if (btn != null)
				{
					btn.SetBase(true);
				}
			}
			else if (base_devil.uniq == devil.uniq)
			{
				bool rep			= SetBaseDevil(null, true);
				if (rep == false)
				{
					return;
				}

				if (info_bar != null)
				{
					info_bar.Close();
					info_bar = null;
				}
				info_bar	= InfoBarView.Create(TALVORA.Text.Manager.GetText("enhance_info_1"), transform); 

				if (btn != null)
				{
					btn.SetBase(false);
					if (model_.isDefence(devil.uniq))
					{
						btn.SetDefence();
					}
					else if (model_.isHelper(devil.uniq))
					{
						btn.SetHelper();
					}
					else if (model_.isInParty(devil.uniq))
					{
						btn.SetParty(false);
					}

					// If the cleared devil is no longer in model_.Devils, it stayed visible only
					// through CreateDevils, so the rebuild drops it from the list.
					SCDevil[] devils = model_.Devils;
					if (!Array.Exists(devils, (T) => { return T.uniq == btn.Devil.uniq; }))
					{
						RefreshDevils(CreateDevils(devils));
					}
				}
			}
			else
			{
				int idx = Array.FindIndex(ingr_devils, (T) => { return T != null && T.Devil != null && T.Devil.uniq == devil.uniq; });
				// A negative index means the devil isn't in a slot yet. When every slot is full,
				// the loop finds nothing and the tap has no effect.
				if (idx < 0)
				{
					for (int i = 0; i < ingr_devils.Length; i++)
					{
						if (ingr_devils[i] == null || ingr_devils[i].Devil == null)
						{
							// A devil with the same BD.org_id as the base waits for the
							// OnSameDevil confirmation instead of being added directly.
							if (base_devil.BD.org_id == devil.BD.org_id)
							{
								int index = i;
								StartCoroutine(OnSameDevil(devil.uniq, index));
							}
							else
							{
								SetIngredient(devil, i);

								if (btn != null)
								{
									// Passes the 1-based slot number, so slot 0 is shown as 1.
									btn.SetMaterial(true, i + 1);
								}
							}
							break;
						}
					}
				}
				else
				{
					SetIngredient(null, idx);

					if (btn != null)
					{
						btn.SetMaterial(false, 1);

						SCDevil[] devils = model_.Devils;
						if (!Array.Exists(devils, (T) => { return T.uniq == btn.Devil.uniq; }))
						{
							RefreshDevils(CreateDevils(devils));
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors SetIngredient for item copies: the tap goes to OnIngredientDevilItemClicked and
		/// the long press to OnLongPressItem. It doesn't call SelectableCheck, so
		/// OnDevilItemClicked and OnAuto call it themselves.
		/// </summary>
		private void SetIngredientDevilItem(SCDevil convDevil, int idx)
		{
			RemoveIngredientIconView(idx);
			if (ingr_devils != null && ingr_devils[idx] != null)
			{
				Destroy(ingr_devils[idx].gameObject);
				ingr_devils[idx] = null;
			}
			IconSBtnView[] ivvs = btn_root[idx].GetComponentsInChildren<IconSBtnView>();
			for (var i = 0; i < ivvs.Length; i++)
			{
				Destroy(ivvs[i].gameObject);
				ivvs[i] = null;
			}

			if (base_devil == null)
			{
				return;
			}
			if (convDevil != null)
			{
				ingr_devils[idx] = IconSBtnView.Create(convDevil, btn_root[idx], false);
				ingr_devils[idx].onClick = (dvl) =>
				{
					IconSBtnView[] ivs = GetDevilIcons();
					IconSBtnView ivv = Array.Find(ivs, (T) => { return T.Devil.uniq == convDevil.uniq; });
					OnIngredientDevilItemClicked(dvl, ivv);
				};
				ingr_devils[idx].onLongPress = OnLongPressItem;
				if (model_.isInParty(convDevil.uniq))
				{
					ingr_devils[idx].SetParty(false);
				}
			}
			RefreshExpData();

			int ingr_num = 0;
			for (var i = 0; i < ingr_devils.Length; i++)
			{
				if (ingr_devils[i] != null && ingr_devils[i].Devil != null)
				{
					ingr_num++;
				}
			}

			var cost = model_.isTutorial ? 0 : model_.Cost(base_devil, ingr_num);
			string costUnit = string.Empty;
			Common.Context.ItemToLocalizeIconTag(model_.CostType(), out costUnit);
			TALVORA.uGUI.TextManager.SetTextRaw(costTxt, costUnit + cost.ToString());
			okBtn.GetComponent<Image>().material = EnhanceCheck()
				? normalMaterial
				: disabledMaterial;
			ScreenInfoUpdate();
		}

		/// <summary>
		/// Returns the owned count minus the slots using this id. For example, 3 owned with 2 in
		/// slots leaves 1.
		/// </summary>
		private int GetDevilItemRestNum(int id)
		{
			int cnt = ingr_devils.Count(T => T != null && T.Devil != null && T.Devil.id == id);
			int rep = model_.GetDevilItemNum(id) - cnt;
			return rep;
		}

		/// <summary>
		/// If stock remains, copies the item into the first empty slot with a made-up uniq. It
		/// tries uniq, uniq + 1 and so on, below the owned count, and takes the first one not
		/// already in a slot. For example, uniq 100 with 3 owned while 100 and 101 are in slots
		/// gives 102. The displayed count is refreshed even when nothing is added.
		/// </summary>
		private void OnDevilItemClicked(SCDevil devil, IconSBtnView btn)
		{
			int num = GetDevilItemRestNum(devil.id);
			if (0 < num)
			{
				for (int i = 0; i < ingr_devils.Length; i++)
				{
					if (ingr_devils[i] == null || ingr_devils[i].Devil == null)
					{
						SCDevil dv = new SCDevil();
						btn.Devil.copyTo(dv);
						long uniq = btn.Devil.uniq;
						int nm = model_.GetDevilItemNum(btn.Devil.id);
						for (int j = 0; j < nm; j++)
						{
							long test_u = uniq + j;
							if (!Array.Exists(ingr_devils, T => T != null && T.Devil != null && T.Devil.uniq == test_u))
							{
								dv.uniq = test_u;
								break;
							}
						}
						SetIngredientDevilItem(dv, i);
						btn.SetMaterial(true, i + 1);
						break;
					}
				}
			}
			btn.SetItemNum(GetDevilItemRestNum(devil.id));
			SelectableCheck();
		}

		/// <summary>
		/// Removes the tapped copy by its made-up uniq, then finds the last slot still holding that
		/// id. For example, with copies in slots 0 and 2, removing slot 2 marks the list icon with
		/// 1. With no copies left, the icon is unmarked with 0.
		/// </summary>
		private void OnIngredientDevilItemClicked(SCDevil devil, IconSBtnView btn)
		{
			int idx = System.Array.FindIndex(ingr_devils, T => T != null && T.Devil != null && T.Devil.uniq == devil.uniq);
			if (idx != -1)
			{
				RemoveIngredientIconView(idx);
				SetIngredient(null, idx);
			}

			idx = -1;
			for (int i = 0; i < ingr_devils.Length; i++)
			{
				if (ingr_devils[i] != null && ingr_devils[i].Devil != null && ingr_devils[i].Devil.id == devil.id)
				{
					idx = i;
				}
			}

			IconSBtnView[] ivs	= GetDevilIcons();
			var	ivv				= ivs.Where(T => T.Devil.id == devil.id).FirstOrDefault();
			if (ivv != null)
			{
				if (idx == -1)
				{
					ivv.SetMaterial(false, 0);
				}
				else
				{
					ivv.SetMaterial(true, idx + 1);
				}
				ivv.SetItemNum(GetDevilItemRestNum(devil.id));
			}
		}

		/// <summary>
		/// Waits for onSameDevil to finish and keeps its reply. Only a reply of 1 adds the devil,
		/// using the list icon found by uniq. Without a handler, nothing happens.
		/// </summary>
		private	IEnumerator	OnSameDevil(long uniq, int idx)
		{
			if (onSameDevil == null)
			{
				yield break;
			}
			int	rep		= -1;
			yield return onSameDevil(uniq, idx, (replyVal)=>
			{
				rep	= replyVal;
			});
			if (rep == 1)
			{
				IconSBtnView[]	ivs = GetDevilIcons();
				IconSBtnView	ivv	= Array.Find(ivs, (T) => { return T.Devil.uniq == uniq; });
				SetIngredient(ivv.Devil, idx);
				ivv.SetMaterial(true, idx + 1);
			}
		}

		/// <summary>
		/// Creates infoView and btnBack on first use and afterwards only updates them. Making the
		/// back button the last sibling makes Unity UI draw it above its siblings. The back handler
		/// is assigned again on every call.
		/// </summary>
		public	void	ScreenInfoUpdate()
		{
			string	txt		= TALVORA.Text.Manager.GetText(base_devil == null
																	? "enhance_info_msg_1"
																	: "enhance_info_msg_2");
			if (infoView != null)
			{
				infoView.UpdateText(txt);
			}
			else
			{
				infoView = InfoView.Create(txt, "enhance");
			}

			if (btnBack != null)
			{
				btnBack.transform.SetAsLastSibling();
				btnBack.onClick = OnClickBack;
			}
			else
			{
				btnBack = ButtonBack.Create(transform, null);
				btnBack.onClick = OnClickBack;
			}
		}

		private	void	OnClickBack()
		{
			if (onClickBack != null)
			{
				onClickBack();
			}
		}

		/// <summary>
		/// Works in two passes. The first re-marks the base and the slot icons, matching devils by
		/// uniq and items by id. The second sets each icon's valid state and picks the handler that
		/// runs when an invalid icon is tapped.
		/// </summary>
		private void SelectableCheck(IconSBtnView[] devilIcons = null)
		{
			if (devilIcons == null)
			{
				devilIcons = GetDevilIcons();
			}
			if (base_devil != null)
			{
				var ctrl = Array.Find(devilIcons, T => T.Devil.uniq == base_devil.uniq);
				if (ctrl != null)
				{
					ctrl.SetBase(true);
				}
			}
			if(ingr_devils != null)
			{
				for (var i = 0; i < ingr_devils.Length; i++)
				{
					var vw = ingr_devils[i];
					if (vw != null)
					{
						vw.Restart();
						if (vw.Devil != null)
						{
							if (!vw.Devil.isItem)
							{
								var ctrl = Array.Find(devilIcons, T => T.Devil.uniq == vw.Devil.uniq);
								if(ctrl != null)
								{
									ctrl.SetMaterial(true, i + 1);
								}
							}
							else
							{
								var ctrl = Array.Find(devilIcons, T => T.Devil.id == vw.Devil.id);
								if(ctrl != null)
								{
									ctrl.SetMaterial(true, i + 1);
								}
							}
						}
					}
				}
			}
			if (devilIcons == null)
			{
				return;
			}

			Action<SCDevil> OnHelper = (dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_because_helper"));
			};
			Action<SCDevil> OnDungeon = (dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_because_dungeon"));
			};
			Action<SCDevil> OnDefence = (dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_because_defence"));
			};
			Action<SCDevil> OnLevelMax = (dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_because_level_max"));
			};
			// If the locked devil sits in a slot, tapping it removes it there. Otherwise the lock
			// message is shown.
			Action<SCDevil> OnLock = (dv) => {
				var vw = Array.Find(ingr_devils, T=>T != null && T.Devil != null && T.Devil.uniq == dv.uniq);
				if (vw != null)
				{
					OnDevilClicked(dv, vw);
				}
				else
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_because_lock"));
				}
			};
			Action<SCDevil> OnItem = (dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_because_item"));
			};

			foreach (var ivc in devilIcons)
			{
				ivc.DispLock(ivc.Devil.is_lck);

				// A null result means a regular devil, and a non-null result means an item icon.
				if (model_.FindDevilItemByDevilId(ivc.Devil.id) == null)
				{
					long	uniq		= ivc.Devil.uniq;
					bool	select_ok	= true;
					bool	setup_ok	= true;
					Action<SCDevil>	onInvalid	= null;
					// Later checks overwrite onInvalid. A locked helper therefore shows the helper
					// message, and a lock alone doesn't stop the devil from being chosen as base.
					if (ivc.Devil.is_lck)
					{
						setup_ok	= false;
						onInvalid	= OnLock;
					}
					if (model_.isInParty(uniq))
					{
						ivc.SetParty(false);
					}
					if (model_.isDefence(uniq))
					{
						setup_ok	= false;
						ivc.SetDefence();
						onInvalid	= OnDefence;
					}
					else if (model_.isHelper(uniq))
					{
						setup_ok	= false;
						ivc.SetHelper();
						onInvalid	= OnHelper;
					}
					if (model_.isGateDungeon(uniq))
					{
						select_ok	= false;
						setup_ok	= false;
						ivc.SetDungeon();
						onInvalid	= OnDungeon;
					}
					// The level-cap check applies only while choosing a base, so a max-level devil
					// can still be an ingredient.
					if (base_devil == null && Peltevex.Common.Context.GetDevilMaxLevel(ivc.Devil.rarity) == ivc.Devil.lv)
					{
						select_ok	= false;
						onInvalid	= OnLevelMax;
					}
					if (base_devil == null)
					{
						if (!select_ok)
						{
							ivc.SetValid(false);
							ivc.onInvalid	= onInvalid;
						}
						else
						{
							ivc.SetValid(true);
						}
					}
					else if (base_devil.uniq == ivc.Devil.uniq)
					{
						ivc.SetBase(true);
						ivc.SetValid(true);
					}
					else if (!setup_ok)
					{
						ivc.SetValid(false);
						ivc.onInvalid = onInvalid;
					}
					else
					{
						ivc.SetValid(true);
					}
				}
				else
				{
					// Items can't be the base, so they are invalid until a base exists. After that
					// they are valid, with the remaining count shown.
					if (base_devil == null)
					{
						ivc.SetValid(false);
						ivc.onInvalid =OnItem;
					}
					else
					{
						ivc.SetValid(true);
					}
					int NumM = GetDevilItemRestNum(ivc.Devil.id);
					ivc.SetItemNum(NumM);
				}
			}
		}

		/// <summary>
		/// Needs a base with a nonzero uniq, enough money for the cost of the filled slots (0 in
		/// the tutorial), no locked ingredient and at least one ingredient. Money is checked first,
		/// using Cost(base_devil, 0) when the slots are empty.
		/// </summary>
		private bool EnhanceCheck()
		{
			if (base_devil == null || base_devil.uniq == 0)
			{
				return false;
			}
			int numC = ingr_devils.Count(a => a != null && a.Devil != null);
			int cost = model_.isTutorial ? 0 : model_.Cost(base_devil, numC);
			if (!model_.EnoughMoney(cost))
			{
				return false;
			}
			for (int i = 0; i < ingr_devils.Length; i++)
			{
				if (ingr_devils[i] != null && ingr_devils[i].Devil != null && ingr_devils[i].Devil.is_lck)
				{
					return false;
				}
			}
			int num = 0;
			for (int i = 0; i < ingr_devils.Length; i++)
			{
				if (ingr_devils[i] != null && ingr_devils[i].Devil != null)
				{
					num++;
				}
			}
			if (num == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The array has the slot count as its length, with non-item uniq values packed at the
		/// front and zeros after them. For example, five slots holding X, an item and Y give [X, Y,
		/// 0, 0, 0].
		/// </summary>
		private bool EnhanceCheck(ref long base_uniq, ref long[] ingr)
		{
			if (!EnhanceCheck())
			{
				return false;
			}
			base_uniq = base_devil.uniq;
			ingr = new long[ingr_devils.Length];
			int cnt = 0;
			for (int i = 0; i < ingr_devils.Length; i++)
			{
				if (ingr_devils[i] != null && ingr_devils[i].Devil != null && !ingr_devils[i].Devil.isItem)
				{
					ingr[cnt++] = ingr_devils[i].Devil.uniq;
				}
			}
			return true;
		}

		private void OnEnhanceOK()
		{
			long baseUniq = 0;
			long[] ingrList = null;
			if (EnhanceCheck())
			{
				if (EnhanceCheck(ref baseUniq, ref ingrList))
				{
					onEnhanceOk(base_devil, ingrList, GetDevilItems());
				}
			}
			else
			{
				// Picks the first failing condition in this order: base, ingredient count, money,
				// lock.
				int numC = ingr_devils.Count(a => a != null && a.Devil != null);
				int cost = model_.isTutorial ? 0 : model_.Cost(base_devil, numC);
				bool locked = Array.Exists(ingr_devils, T => T != null && T.Devil != null && T.Devil.is_lck);
				if (base_devil == null || base_devil.uniq == 0)
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_select_base"));
				}
				else if (numC == 0)
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_select_ingredient"));
				}
				else if (!model_.EnoughMoney(cost))
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_money_not_enough"));
				}
				else if (locked)
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("enhance_devil_locked"));
				}
			}
		}

		/// <summary>
		/// Clears the slots, collects candidates, sorts them and fills the slots in order until
		/// they are full or the preview reaches max level.
		/// </summary>
		private void OnAuto()
		{
			if (base_devil == null)
			{
				return;
			}

			for (int i = 0; i < btn_root.Length; i++)
			{
				if (ingr_devils[i] == null
					|| ingr_devils[i].Devil != null)
				{
					SetIngredient(null, i);
				}
			}
			IconSBtnView[] ivs = GetDevilIcons();
			if (ivs != null)
			{
				foreach(var ivv in ivs)
				{
					ivv.SetMaterial(false, 1);
				}
			}

			int determineRarity = 3;
			List<SCDevil> list = new List<SCDevil>();
			foreach (var dv in model_.Devils)
			{
				if (model_.isHelper(dv.uniq)						// ヘルプ中は除外
					|| model_.isGateDungeon(dv.uniq)					// ゲートダンジョンにいる場合
					|| model_.isDefence(dv.uniq)						// 防衛隊の場合は除外
					|| dv.uniq == base_devil.uniq						// 選択されている悪魔は除外
					|| dv.BD.org_id == base_devil.BD.org_id				// 選択されている悪魔と同じポケ図鑑番号は除外
					|| (!dv.isItem && determineRarity <= dv.rarity)	// 確定レアリティ索敵の場合3..★3以下だったら消化対象
					|| (!dv.isItem && 50 <= dv.BD.grade)				// グレード50以上のものは消費対象外
					|| dv.is_lck										// ロックされている物は素材対象外
					|| model_.isInParty(dv.uniq))						// パーティに組み込まれていたら消没しない
				{
					continue;
				}
				// Expands each item into one copy per owned unit, each with uniq base_u + i, the
				// same scheme OnDevilItemClicked uses. Items skip the rarity and grade rules
				// above.
				if (dv.isItem)
				{
					int num = model_.GetDevilItemNum(dv.id);
					long base_u = dv.uniq;
					for (int i = 0; i < num; i++)
					{
						SCDevil dvD = new SCDevil();
						dv.copyTo(dvD);
						dvD.uniq = base_u + i;
						list.Add(dvD);
					}
				}
				else
				{
					list.Add(dv);
				}
			}

			SCDevil[] devils = list.ToArray();
			int race = Common.Context.FindDevil(base_devil.id).race;

			// Sorts by priority: items first, then lower level, then a race closer to the base's
			// race, then lower rarity, then lower id, then uniq. For example, two devils of equal
			// level with race distances 1 and 3 put the distance-1 devil first.
			Array.Sort(devils, (T1, T2) =>
			{
				var race1 = Common.Context.FindDevil(T1.id).race;
				var race2 = Common.Context.FindDevil(T2.id).race;

				int compUniq		= (int)(T1.uniq - T2.uniq);		// 入手日時順
				int compId			= T1.id - T2.id;
				int comp1			= T1.rarity - T2.rarity;
				int comp2			= Mathf.Abs(race1 - race) - Mathf.Abs(race2 - race);
				int comp3			= T1.lv - T2.lv;
				int comp4			= (T1.isItem ? 0 : 1) - (T2.isItem ? 0 : 1);
				return comp4 != 0 ? comp4 : comp3 != 0 ? comp3 : comp2 != 0 ? comp2 :  comp1 != 0 ? comp1 : compId != 0 ? compId : compUniq;
			});

			int idx = 0;
			IconSBtnView[] ivvs = GetDevilIcons();
			for (var i = 0; i < devils.Length; i++)
			{
				// RefreshExpData inside SetIngredient updates result_max_level, so the ingredient
				// that reaches the cap is kept and filling stops after it.
				if (result_max_level)
				{
					break;
				}

				SCDevil dv = devils[i];

				if (dv.isItem)
				{
					SetIngredientDevilItem(dv, idx);
					var vw = Array.Find(ivvs, T => T.Devil.id == dv.id);
					if (vw != null)
					{
						vw.SetMaterial(true, idx + 1);
						vw.SetItemNum(GetDevilItemRestNum(dv.id));
					}
				}
				else
				{
					SetIngredient(dv, idx);
					IconSBtnView	ivv	= Array.Find(ivvs, (T) => { return T.Devil.uniq == dv.uniq; });
					if (ivv != null)
					{
						ivv.SetMaterial(true, idx + 1);
					}
				}
				if (++idx == ingr_devils.Length)
				{
					break;
				}
			}
			SelectableCheck();
		}

		/// <summary>
		/// Predicts the new exp as the current exp plus PlusExp over the slot devils and the item
		/// map, then converts it to a level. The gauges use the band of the predicted level. For
		/// example, a band of 100 to 200, a current exp of 130 and a gain of 50 give 0.3 and 0.8,
		/// with 20 to go.
		/// </summary>
		private void RefreshExpData()
		{
			result_max_level = false;
			if (base_devil == null)
			{
				nowLvNumTxt.text		= string.Empty;
				nxtLvNumTxt.text		= string.Empty;
				nowLvGauge.fillAmount	= 0.0f;
				nxtLvGauge.fillAmount	= 0.0f;
				nxtPntNumTxt.text		= string.Empty;
				txtNext.gameObject.SetActive(false);
				return;
			}

			var list = new List<SCDevil>();
			for (var i = 0; i < ingr_devils.Length; i++)
			{
				if (ingr_devils[i] != null && ingr_devils[i].Devil != null)
				{
					list.Add(ingr_devils[i].Devil);
				}
			}

			SCDevilItem[]	items		= model_.DevilItemDicToArray(GetDevilItems());
			var exp_gain	= model_.PlusExp(base_devil, list.ToArray(), items); 
			SCDevil	dvl		= base_devil;
			int exp			= dvl.exp + exp_gain;
			int lv			= Common.Context.GetLevel(exp);	//レベルを計算
			if (Common.Context.GetDevilMaxLevel(dvl.rarity) > lv)
			{
				float total = Common.Context.GetExpFloor(lv);
				var ceil = Common.Context.GetExpFloor(lv + 1);
				// When the predicted level is above the current one, this ratio goes negative, and
				// Image.fillAmount clamps it to 0.
				nowLvGauge.fillAmount	= ((dvl.exp - total) / (ceil - total));
				nxtLvGauge.fillAmount	= ((exp - total) / (ceil - total));
				int tmp			= ceil - exp;
				nxtPntNumTxt.text		= tmp.ToString();
			}
			else
			{
				// From here on, OnAuto stops adding ingredients.
				result_max_level = true;
				nowLvGauge.fillAmount	= 1.0f;
				nxtLvGauge.fillAmount	= 1.0f;
				nxtPntNumTxt.text		= "0";
			}
			nowLvNumTxt.text		= dvl.lv.ToString();
			nxtLvNumTxt.text		= lv.ToString();
			txtNext.gameObject.SetActive(true);
		}

		/// <summary>
		/// Forwards to the public event only when a handler is set, and the long-press forwarders
		/// below do the same.
		/// </summary>
		private	void	OnClickFilter()
		{
			if (onClickFilter != null)
			{
				onClickFilter();
			}
		}

		private	void	OnLongPressDevil(SCDevil devil)
		{
			if (onLongPressDevil != null)
			{
				onLongPressDevil(devil);
			}
		}

		private	void	OnLongPressItem(SCDevil devil)
		{
			if (onLongPressItem != null)
			{
				onLongPressItem(devil);
			}
		}
	}
}
