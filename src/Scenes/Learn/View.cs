/*
 * Drives the skill-learning screen in stages: the player picks a base devil, then a skill slot to
 * level up or inherit into, then a material devil or item to spend. The Mode field (empty, basedv,
 * skill, matdv) records the stage. ChangeMode moves between stages, rebuilds the matching
 * reuse-scroll list and fires an animator trigger. The shared Model holds the selected base devil,
 * slot index, skill to learn and chosen ingredient. Click handlers write into that Model and
 * advance the mode, DevilSelectableCheck re-marks the icons after each change, and callers hear of
 * a chosen ingredient through onLearnSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Mime = Peltevex.Http.Devil;
using SkMime = Peltevex.Http.DevilSkill;
using ItemMime = Peltevex.Http.Item;
using FlyText = Peltevex.Common.UI.FlyText;
using Peltevex.Game.Devil;
using Peltevex.Common.UI;
using Peltevex.Scenes.Buildup.UI;
using TALVORA.Text;
using Peltevex.Utility;
using Peltevex.Game.Drama;

namespace Peltevex.Scenes.Learn {
	
	/// <summary>
	/// Build it through Create, because nearly every method reads model_, and only Create assigns
	/// it.
	/// </summary>
	public class View : Utility.MVC.View {
		/// <summary>
		/// ChangeMode accepts these moves: empty to basedv; basedv to empty, skill or matdv; skill
		/// to basedv or matdv; matdv to skill or basedv.
		/// </summary>
		public enum Mode { empty, basedv, skill, matdv }
		public System.Action onClickFilter;
		public System.Action<Mime.SCDevil> onLongPressDevil;
		public System.Action<Mime.SCDevil> onLongPressItem;
		public System.Action<SkMime.SCSkill, bool> onLongPressSkill;
		public System.Action<SkMime.SCBD> onLongPressSkillBase;
		public System.Action onClickBack;
		/// <summary>
		/// Raised once the model holds a chosen ingredient (a devil uniq, a rank-up item or a skill
		/// card), either from OnIngredientClicked or after OnSameDevil gets a reply of 1.
		/// </summary>
		public System.Action onLearnSelected;
		public Mode mode = Mode.empty;
		/// <summary>
		/// Non-null only while a skill slot's SkillMenuView is open; OnBack calls it to close that
		/// menu before considering any change of mode.
		/// </summary>
		private System.Action menuClose;
		/// <summary>
		/// ChangeMode fires triggers built from the mode names, so a move from basedv to skill
		/// fires "basedv_to_skill".
		/// </summary>
		[SerializeField] Animator anim;
		[SerializeField] Transform content_devil;
		/// <summary>
		/// Only one of the three list groups blocks raycasts at a time, set by RefreshBaseDevils,
		/// RefreshSkills or RefreshMatDevils; GetDevilIcons reads these flags in skill mode to tell
		/// which list is live.
		/// </summary>
		[SerializeField] CanvasGroup devils_list;
		[SerializeField] Transform content_material;
		[SerializeField] CanvasGroup mat_list;
		[SerializeField] Transform content_skill;
		[SerializeField] CanvasGroup skills_list;
		[SerializeField] RawImage iconImg;
		[SerializeField] Text txtRace;
		[SerializeField] Text txtName;
		[SerializeField] Text lvValText;
		[SerializeField] Text lvText;
		[SerializeField] Transform rarity_root;
		[SerializeField] Button base_devil_btn;
		/// <summary>
		/// The current state of this animator, wait or stay, decides whether a tap may change or
		/// clear the base devil.
		/// </summary>
		[SerializeField] Animator devil_anim;
		[SerializeField] Text skl_pt;
		/// <summary>
		/// Shows the skill points left after the pending learn, spt minus cost; emptied when
		/// entering empty, basedv or skill.
		/// </summary>
		[SerializeField] Text aft_pt;
		[SerializeField] Texture dummy_tex;
		/// <summary>
		/// skill_root, skill_effect_root and menu_root are indexed by skill slot, the same index
		/// used by skillItemView and Model.base_skill_idx.
		/// </summary>
		[SerializeField] Transform[] skill_root;
		[SerializeField] Transform[] skill_effect_root;
		[SerializeField] Transform[] menu_root;
		/// <summary>
		/// Full-screen catcher shown while a slot menu is open; tapping it runs the close delegate
		/// set in SetBaseDevil.
		/// </summary>
		[SerializeField] Wall menu_wall;
		[SerializeField] Transform filterRoot;
		private Peltevex.Game.SortFilter.Button filterButton;
		//スキルアイテム
		private Peltevex.Game.Devil.SkillItemView[] skillItemView;
		//引き継ぎスキルアイテム
		private Peltevex.Game.Devil.SkillItemView inheritSkillItemView;
		//下部の情報表示UI
		private Peltevex.Common.UI.InfoView infoView;
		/// <summary>
		/// Created lazily in ScreenInfoUpdate; while a slot menu is open its onClick is swapped to
		/// the menu closer and set back to OnClickBack when the menu closes.
		/// </summary>
		private Peltevex.Common.UI.ButtonBack btnBack;

		private Model model_;
		[SerializeField]
		GameObject tutSkillTgt;
		private Peltevex.Game.InfoBarView info_bar;
		[SerializeField] TALVORA.uGUI.ReuseScroll rscr;
		public TALVORA.uGUI.ReuseScroll Rscr { get { return rscr; } }
		[SerializeField] TALVORA.uGUI.ReuseScroll rscr_skill;
		[SerializeField] TALVORA.uGUI.ReuseScroll rscr_mat;
		/// <summary>
		/// clr_normal colours aft_pt and ic_aft when enough points remain, clr_ng when the result
		/// would be negative.
		/// </summary>
		[SerializeField] Color clr_normal = Color.black;
		[SerializeField] Color clr_ng = Color.black;
		[SerializeField] TALVORA.uGUI.AlphaMask viewAlpha;
		[SerializeField] Image ic_aft;
		/// <summary>
		/// Highlight placed on the tapped slot's effect root; SetBaseDevil recreates it on every
		/// new base devil.
		/// </summary>
		SkillMenuSelectView skillMenuSelect;
		private Transform baseSkillRoot_;
		/// <summary>
		/// Targets captured by OnTutorialEvent and OnTutorialDramaStart so InvokeDramaTap can act
		/// on them later.
		/// </summary>
		private Peltevex.Game.Devil.SkillItemView skillItem_;
		private Text tutorialPtText_;
		private Peltevex.Game.Devil.IconSBtnView tutorialMaterialDevil_;

		/// <summary>
		/// model_ is assigned before Setup because Setup, SetBaseDevil and ScreenInfoUpdate all
		/// read the model.
		/// </summary>
		public static View Create(Model model, Mime.SCDevil[] devils, string sortName, bool filter) {
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Learn/learn_ui", null, "learn");
			view.model_ = model;
            view.Setup(devils, sortName, filter);
			return view;
		}

		/// <summary>
		/// Takes one off the count of the entry being spent: the rank-up item matched by
		/// ingredient_devil_item, or the skill card whose value equals learn_skill.id. Expects such
		/// an entry in devilItems_, since FindIndex returns -1 when none matches. Show adds the
		/// same one back.
		/// </summary>
		public void End() {
			if (model_.isItem) {
				int itemIndex = System.Array.FindIndex(model_.devilItems_, T => T.id == model_.ingredient_devil_item);
				model_.devilItems_[itemIndex].num -= 1;
			} else if(model_.isSkillCard) {
				int cardIndex = System.Array.FindIndex(model_.devilItems_, T => T.value == model_.learn_skill.id);
				model_.devilItems_[cardIndex].num -= 1;
			}
			if(skillMenuSelect != null) {
				skillMenuSelect.Hide();
			}
		}

		/// <summary>
		/// Reverses End's count change on the same entry, then shows the slot highlight again.
		/// </summary>
		public override void Show() {
			if (model_.isItem) {
				int itemIndex = System.Array.FindIndex(model_.devilItems_, T => T.id == model_.ingredient_devil_item);
				model_.devilItems_[itemIndex].num += 1;
			} else if(model_.isSkillCard) {
				int cardIndex = System.Array.FindIndex(model_.devilItems_, T => T.value == model_.learn_skill.id);
				model_.devilItems_[cardIndex].num += 1;
			}
			if(skillMenuSelect != null) {
				skillMenuSelect.Show();
			}
		}
		
		/// <summary>
		/// Rebuilds the list for the current mode without changing mode. In empty or basedv it also
		/// clears the rank-up and inherit flags and restores the devil sort; in matdv it only
		/// rebuilds materials and turns the filter button off.
		/// </summary>
		public void Restart() {
			switch (mode) {
				case Mode.empty:
				case Mode.basedv:
					model_.is_rankup = false;
					model_.is_inherit = false;
					var devils = CreateDevils(model_.Devils);
					RefreshBaseDevils(devils);
					filterButton.SetEnabled(true);
					filterButton.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", Peltevex.Game.DevilList.Model.DevilNum, Peltevex.Game.DevilList.Model.DevilMax));
					ChangeSort(model_.SortName, model_.EnableFilter);
					break;
				case Mode.skill:
					var skills = model_.GetLearnSkills();
					RefreshSkills(skills);
					filterButton.SetEnabled(true);
					filterButton.SetNum(skills.Length.ToString());
					ChangeSort(model_.SkillSortName, model_.SkillEnableFilter);
					break;
				case Mode.matdv:
					var matdevils = CreateDevils(model_.DevilFromSkill(model_.learn_skill.id));
					RefreshMatDevils(matdevils);
					filterButton.SetEnabled(false);
					break;
			}
			// infoView stays null until the first ScreenInfoUpdate creates it.
			if (infoView) {
				infoView.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Works in two separate steps. The second switch rebuilds the UI for nextMode even when
		/// the move is not allowed, while the mode field and the animator trigger change only for
		/// allowed moves. So ChangeMode(Mode.skill) while already in skill refreshes the skill list
		/// but keeps mode and fires no trigger.
		/// </summary>
		private void ChangeMode(Mode nextMode) {
			var isChange = false;
			switch (this.mode) {
				case Mode.empty:
					if (nextMode == Mode.basedv)
						isChange = true;
					break;
				case Mode.basedv:
					if (nextMode == Mode.empty || nextMode == Mode.skill || nextMode == Mode.matdv)
						isChange = true;
					break;
				case Mode.skill:
					if (nextMode == Mode.basedv || nextMode == Mode.matdv)
						isChange = true;
					break;
				case Mode.matdv:
					if (nextMode == Mode.skill || nextMode == Mode.basedv)
						isChange = true;
					break;
			}
			switch (nextMode) {
				case Mode.empty:
					aft_pt.text = string.Empty;
					SetBaseDevil(null);
					filterButton.SetEnabled(true);
					break;
				case Mode.basedv:
					model_.is_rankup = false;
					model_.is_inherit = false;
					aft_pt.text = string.Empty;
					SetBaseDevil(model_.base_devil);
					rscr_skill.Clear();
					// mode still holds the old stage here, since it is updated only at the end.
					// The devil list is rebuilt only when coming back from skill or matdv, with
					// the base devil prepended so it stays listed.
					switch (mode) {
						case Mode.skill:
						case Mode.matdv:
							var devils = CreateDevils(model_.Devils, true);
							filterButton.SetEnabled(true);
							filterButton.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", Peltevex.Game.DevilList.Model.DevilNum, Peltevex.Game.DevilList.Model.DevilMax));
							ChangeSort(model_.SortName, model_.EnableFilter);
							RefreshBaseDevils(devils);
							break;
					}
					break;
				case Mode.skill:
					aft_pt.text = string.Empty;
					// On the way back from matdv this drops the preview view placed by
					// OnClickSkill and makes the slot's own view visible again.
					if (this.inheritSkillItemView != null) {
						GameObject.Destroy(this.inheritSkillItemView.gameObject);
						this.inheritSkillItemView = null;
					}

					// base_skill_idx may be -1 or left over from a devil with fewer slots, hence
					// the range and null checks.
					if(model_.base_skill_idx >= 0 && model_.base_skill_idx < skillItemView.Length && skillItemView[model_.base_skill_idx] != null) {
						skillItemView[model_.base_skill_idx].GetComponent<CanvasGroup>().alpha = 1;
					}
					var skills = model_.GetLearnSkills();
					RefreshSkills(skills);
					filterButton.SetEnabled(true);
					filterButton.SetNum(skills.Length.ToString());
					ChangeSort(model_.SkillSortName, model_.SkillEnableFilter);
					break;
				case Mode.matdv:
					// Materials are whatever DevilFromSkill returns for learn_skill, with
					// is_rankup passed through; the filter button is off in this stage.
					RefreshMatDevils(model_.DevilFromSkill(model_.learn_skill.id, model_.is_rankup));
					filterButton.SetEnabled(false);
					break;
			}
			// Both names are read before mode is overwritten, giving triggers such as
			// "skill_to_matdv".
			if (isChange) {
				string anim_from = this.mode.ToString();
				string anim_to = nextMode.ToString();
				this.mode = nextMode;
                this.anim.SetTrigger(anim_from + "_to_" + anim_to);
			}
		}
		/// <summary>
		/// Tags the object that tutorial step idx points at with "tutorial_tgt_node_0", first
		/// clearing that tag from other objects. The ingredients come from the icon list of the
		/// current mode.
		/// </summary>
		public void OnTutorialDramaStart(string idx)
		{
			var ingredients = GetDevilIcons(mode);
			switch(idx)
			{
				case "008":
					RemoveTag("tutorial_tgt_node_0");
					var dev_ = System.Array.Find(ingredients, T => { return T.Devil.uniq == this.model_.ingame_base; });
					dev_.tag = "tutorial_tgt_node_0";
					break;
				case "009":
					// Finds the first slot whose skill id is 0; FindIndex gives -1 when no slot
					// matches.
					int index_ = System.Array.FindIndex(skillItemView, T => { return (T.Skill != null && T.Skill.id == 0); } );
					skillItemView[index_].tag = "tutorial_tgt_node_0";
					break;
				case "010":
					RemoveTag("tutorial_tgt_node_0");
					tutSkillTgt.tag = "tutorial_tgt_node_0";
					break;
				case "011":
					RemoveTag("tutorial_tgt_node_0");
					//Rscrからくるので、使用デビルを利用して検索
					var mes = content_material.GetComponentsInChildren<IconSBtnView>();
					if (mes != null)
					{
						foreach(var e in mes)
						{
							// Matches material icons against the first icon of the current mode's
							// list by uniq, keeping the first hit.
							if(e.Devil.uniq == ingredients[0].Devil.uniq)
							{
								tutorialMaterialDevil_ = e;
								tutorialMaterialDevil_.tag = "tutorial_tgt_node_0";
								break;
							}
						}
					}
					break;
			}
		}
		
		/// <summary>
		/// Resets every active object carrying tag to "Untagged", so a tutorial tag sits on only
		/// one object at a time.
		/// </summary>
		public void RemoveTag(string tag)
		{
			var objs = GameObject.FindGameObjectsWithTag(tag);
			foreach(var e in objs)
			{
				e.tag = "Untagged";
			}
		}
		
		public void OnTutorialDramaEnd(string idx)
		{
			
		}

		/// <summary>
		/// Performs what a tap on a tutorial target would do, chosen by step idx and the tag
		/// tapped. Tags are cleared once used so that a second tap does not repeat the action.
		/// </summary>
		public void InvokeDramaTap(string idx, string tag)
		{
			var ingredients = GetDevilIcons(mode);
			switch (idx)
			{
				case "008":
					switch(tag)
					{
						case "tutorial_tgt_node_0":
							var dev_ = System.Array.Find(ingredients, T => { return T.Devil.uniq == this.model_.ingame_base; });
							dev_.onClick.Invoke(dev_.Devil);
							dev_.tag = "Untagged";
							break;
						case "tutorial_tgt_node_2":
							baseSkillRoot_.tag = "Untagged";
							ViewOnDrama.End();
							break;
					}
					break;
				case "009":
					
					switch(tag)
					{
						case "tutorial_tgt_node_0":
							int index_ = System.Array.FindIndex(skillItemView, T => { return (T.Skill != null && T.Skill.id == 0); } );
							var target = GameObject.FindGameObjectWithTag("tutorial_tgt_node_0");
							// Opens the slot menu for the empty slot, then tags that menu's learn
							// button so the next tutorial tap presses it.
							target.GetComponent<Peltevex.Game.Devil.SkillItemView>().onClick.Invoke(index_, false);
							menu_root[index_].transform.GetComponentInChildren<SkillMenuView>().GetTutorialLearnButton().gameObject.tag = "tutorial_tgt_node_1";
							break;
						case "tutorial_tgt_node_1":
							int index2_ = System.Array.FindIndex(skillItemView, T => { return (T.Skill != null && T.Skill.id == 0); } );
							menu_root[index2_].transform.GetComponentInChildren<SkillMenuView>().GetTutorialLearnButton().onClick.Invoke();
							break;
					}
					break;
				case "010":
					switch(tag)
					{
					case "tutorial_tgt_node_0":
						// Simulates a press on the skill tile captured by OnTutorialEvent.
						skillItem_.GetComponent<Peltevex.Common.UI.LongPressEventWithSE>().onClick.Invoke();
						break;
					case "tutorial_tgt_node_2":
						skills_list.tag = "Untagged";
						tutorialPtText_.tag = "Untagged";
						skillItem_.tag = "Untagged";
						skillItem_.GetComponent<Peltevex.Common.UI.LongPressEventWithSE>().onClick.Invoke();
						break;
					}
					break;
				case "011":
					
					switch(tag)
					{
						case "tutorial_tgt_node_0":
							tutorialMaterialDevil_.tag = "Untagged";
							// Clears the tag and ends the drama, then selects the material just as
							// a tap on its icon would.
							Peltevex.Game.Drama.ViewOnDrama.End();
							tutorialMaterialDevil_.onClick.Invoke(tutorialMaterialDevil_.Devil);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Captures the first skill tile and the first point text in the skill list and tags them
		/// for InvokeDramaTap. It indexes [0], so the list must already hold at least one line.
		/// </summary>
		public void OnTutorialEvent(string idx, string[] param)
		{
			switch(idx)
			{
			case "010":
				var skillItems = content_skill.GetComponentsInChildren<SkillItemView>();
				if(skillItems != null)
				{
					skillItems[0].tag = "tutorial_tgt_node_2";
					skillItem_ = skillItems[0];
				}
				var skillLines = content_skill.GetComponentsInChildren<SkillLineView>();
				tutorialPtText_ = skillLines[0].PointText[0];
				tutorialPtText_.tag = "tutorial_tgt_node_1";
				break;
			}
		}
		
		/// <summary>
		/// Builds the sort and filter button, starts the entry animation and shows the model's
		/// initial base devil. A non-null base moves empty to basedv, which ChangeMode allows; with
		/// no base the screen stays in empty. menu_wall stays hidden until a slot menu opens.
		/// </summary>
		private void Setup(Mime.SCDevil[] devils, string sortName, bool filter) {
			filterButton = Peltevex.Game.SortFilter.Button.Create(filterRoot, sortName);
			filterButton.onClickFilter = OnClickFilter;
			filterButton.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", Peltevex.Game.DevilList.Model.DevilNum, Peltevex.Game.DevilList.Model.DevilMax));
			filterButton.EnableFilter(filter);
			this.anim.SetTrigger("entry");
			Mime.SCDevil base_devil = model_.InitialBaseDevil;
			SetBaseDevil(base_devil);
			RefreshBaseDevils(model_.Devils);
			if (base_devil != null) {
				ChangeMode(Mode.basedv);
			}
            menu_wall.gameObject.SetActive(false);
		}
		
		public void ChangeSort(string sortName, bool filter) {
			filterButton.ChangeSort(sortName);
			filterButton.EnableFilter(filter);
		}

		/// <summary>
		/// Returns to the empty stage. mode is set first so the validity check inside SetBaseDevil
		/// runs for empty; SetBaseDevil(null) also clears model_.base_devil.
		/// </summary>
		public void Reset() {
			this.mode = Mode.empty;
			SetBaseDevil(null);
			this.anim.SetTrigger("entry");
		}

		/// <summary>
		/// Prepends the base devil when it is missing from devils, but only in basedv or when
		/// baseDevilAdd is set. With base uniq 7 and devils [3, 5] the result is [7, 3, 5]; if 7 is
		/// already present the items are returned unchanged in a new array.
		/// </summary>
		private Mime.SCDevil[] CreateDevils(Mime.SCDevil[] devils, bool baseDevilAdd = false) {
			var list = new System.Collections.Generic.List<Mime.SCDevil>();
			var base_devil = model_.base_devil;
			if (this.mode == Mode.basedv || baseDevilAdd) {
				if (base_devil != null && !System.Array.Exists(devils, T => { return T.uniq == base_devil.uniq; })) {
					list.Add(base_devil);
				}
			}
			list.AddRange(devils);
			return list.ToArray();
		}
		
		/// <summary>
		/// Fills the reuse scroll lazily: only lines the scroll asks for are set up, through
		/// onStartItem and onUpdateItem, each taking LineView.NUM devils from offset idx * NUM. num
		/// is a ceiling division, so 11 devils with a NUM of 5 give (11 + 4) / 5 = 3 lines.
		/// </summary>
		private void CreateLines(Mime.SCDevil[] devils, Transform root, Mode mode, bool isMaterial) {
			var scr = isMaterial ? rscr_mat : rscr;
			scr.Clear();
			IconSBtnView.ViewType viewType = IconSBtnView.ViewType.Lv;

			int num = (devils.Length + LineView.NUM - 1) / LineView.NUM;
			scr.onStartItem = scr.onUpdateItem = delegate(int idx, GameObject go) {
				var line = go.GetComponent<LineView>();
				var devils_child = line.Setup(devils, idx * LineView.NUM, 0L, null, viewType, null);
				line.onClick = OnIngredientClicked;
				line.onLongPress = OnLongPressDevil;
				line.onClickItem = OnIngredientClicked;
				line.onLongPressItem = OnLongPressItem;
				// New icons get their valid or invalid marks at once, for the mode captured when
				// the list was built.
				this.DevilSelectableCheck(mode, devils_child);
			};
			scr.Setup(num);
		}

		/// <summary>
		/// True when the icons now under the mode's list differ from devils in count or uniq order.
		/// Order matters: [1, 2] against [2, 1] needs a rebuild, while equal sequences only need a
		/// validity re-check.
		/// </summary>
		private bool needRefresh(Mime.SCDevil[] devils) {
			var ary = this.GetDevilIcons(this.mode);
			if (ary == null) {
				return true;
			}
			var arr1 = devils.Select(X => X.uniq).ToArray();
			var arr2 = ary.Select(X => X.Devil.uniq).ToArray();
			return !arr1.SequenceEqual(arr2);
		}

		/// <summary>
		/// Rebuilds the lines when the content changed; otherwise only the validity marks are
		/// refreshed.
		/// </summary>
		private void RefreshDevils(Transform content, Mime.SCDevil[] devils, Mode mode, bool isMaterial) {
			if (needRefresh(devils)) {
				this.CreateLines(devils, content, mode, isMaterial);
			} else {
				this.DevilSelectableCheck(mode);
			}
		}
		
		/// <summary>
		/// Makes the material list the only one taking input, then rebuilds it or just re-checks
		/// validity.
		/// </summary>
		private void RefreshMatDevils(Mime.SCDevil[] devils) {
			this.devils_list.blocksRaycasts = false;
			this.skills_list.blocksRaycasts = false;
			this.mat_list.blocksRaycasts = true;
			if (needRefresh(devils)) {
				RefreshDevils(this.content_material, devils, Mode.matdv, true);
			} else {
				this.DevilSelectableCheck(Mode.matdv);
			}
		}
		
		/// <summary>
		/// Makes the base devil list the only one taking input, then rebuilds it or just re-checks
		/// validity.
		/// </summary>
		public void RefreshBaseDevils(Mime.SCDevil[] devils) {
			this.devils_list.blocksRaycasts = true;
			this.skills_list.blocksRaycasts = false;
			this.mat_list.blocksRaycasts = false;
			if (needRefresh(devils)) {
				RefreshDevils(this.content_devil, devils, Mode.basedv, false);
			} else { 
				this.DevilSelectableCheck(Mode.basedv);
			}
		}
		private void OnLongPressDevil(Mime.SCDevil devil) {
			if (onLongPressDevil != null) {
				onLongPressDevil(devil);
			}
		}
		
		private void OnLongPressItem(Mime.SCDevil devil) {
			if (onLongPressItem != null) {
				onLongPressItem(devil);
			}
		}
		
		/// <summary>
		/// Shows devil as the base in the top panel and rebuilds its skill slot views, or clears
		/// the panel when devil is null; either way it writes model_.base_devil. With onClick set,
		/// a tap arriving while the panel is animating is refused and false returned; otherwise it
		/// returns true.
		/// </summary>
		private bool SetBaseDevil(Mime.SCDevil devil, bool onClick = false) { 
			if (devil != null) {
				if(onClick)
				{
					if (!devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait") && !devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")) {
						return false;
					}
				}
				// From wait the panel plays entry, and while already showing a devil it plays
				// one_more. Resetting the trigger first drops any trigger still queued from an
				// earlier tap.
				if (devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait")) {
					devil_anim.ResetTrigger("entry");
					devil_anim.SetTrigger("entry");
				} else {
					devil_anim.ResetTrigger("one_more");
					devil_anim.SetTrigger("one_more");
				}
				model_.base_devil = devil;
				Mime.SCBD base_dv = Common.Context.FindDevil(devil.id);
				this.iconImg.color = Color.white;
				ImageLoader.Request(this.iconImg, Common.Static.GetImageFilePath(Common.Static.Icon.DevilMedium, base_dv.img));
				this.iconImg.GetComponent<Peltevex.Game.Devil.IllustView>().Setup(base_dv);
				this.txtName.text = base_dv.name;
				this.txtRace.text = Common.Context.FindDevilRaceName(devil.BD.race);
				for (int i = 0; i < this.rarity_root.childCount; ++i) {
					GameObject.Destroy(this.rarity_root.GetChild(i).gameObject);
				}
				RarityView.Create(devil.rarity, devil.is_awk, this.rarity_root);
				this.skl_pt.text = devil.spt.ToString();
				this.lvValText.text = TALVORA.Text.Manager.GetText("game_level", string.Empty);
				this.lvText.text = devil.lv.ToString();
				for (int i = 0; i < this.skill_root.Length; ++i) {
					ObjectUtil.destroyChildren(this.skill_root[i]);
				}
				for (int i = 0; i < this.skill_root.Length; ++i) {
					ObjectUtil.destroyChildren(this.skill_effect_root[i]);
				}

				if(skillMenuSelect != null) {
					GameObject.Destroy(skillMenuSelect);
				}
				skillMenuSelect = SkillMenuSelectView.Create(skill_effect_root[0]);

				// no_learn_skill is true when the model finds nothing learnable in skills; it is
				// passed to each slot menu.
				var skills = model_.GetSkills();
				var no_learn_skill = !this.model_.IsLearnSkill(skills);

				if (skillItemView != null) {
					for (int i = 0; i < skillItemView.Length; i++) {
						if (skillItemView[i] != null) {
							GameObject.Destroy(skillItemView[i].gameObject);
							skillItemView[i] = null;
						}
					}
					skillItemView = null;
				}
				// One view per skill in devil.skl. base_dv.skl is read at the same index, so the
				// base data needs at least as many slots.
				skillItemView = new Peltevex.Game.Devil.SkillItemView[devil.skl.Length];
				for (int i = 0; i < devil.skl.Length; i++) {
					var skl = devil.skl[i];
					var bd = Common.Context.FindDevilSkill(skl.id);

					// Slot flags: whether the slot accepts new skills, whether its base id equals
					// skl_learn_only, and whether it is an awakening slot on a devil not yet
					// awakened.
					var is_learning_slot = base_dv.skl[i].is_learn;
					var is_learn_only_slot = base_dv.skl[i].id == base_dv.skl_learn_only;
					var is_exsist_awake_skill = base_dv.skl[i].is_awake && !devil.is_awk;
					var is_empty = false;
					// An unknown skill (bd null) counts as maxed and lacking a level-up source, so
					// the slot is treated as unable to rank up.
					var is_max_lv = true;
					var no_lvup_item = true;
					if(bd != null) {
						is_max_lv = skl.lv >= bd.max_level;
						
						var is_hasItem = false;
						// An entry of devil_item_type 20 with num above zero sets is_hasItem, so
						// no_lvup_item is true only when both that entry and IsLevelupSkill fail.
						var skCards = System.Array.Find(model_.devilItems_, T => { return T.devil_item_type == 20; });
						if(skCards != null && skCards.num > 0) {
							is_hasItem = true;
						}
						no_lvup_item = this.model_.IsLevelupSkill(skills, bd) == false && !is_hasItem;
					}
					// The slot cannot be leveled when it is at max level or has no level-up
					// source.
					var rankup_no_exist = (is_max_lv || no_lvup_item);

					skillItemView[i] = Peltevex.Game.Devil.SkillItemView.Create(
						skl,
						bd,
						i,
						is_exsist_awake_skill,
						is_learning_slot,
						is_learn_only_slot,
						base_dv.skl[i].is_awake,
						skill_root[i],"entry", true, is_learning_slot
					);
					// Empty slots (null or id 0) get no long-press detail, and are shown as empty
					// if they accept learning.
					if (skl == null || skl.id == 0) {
						skillItemView[i].IsLongPressView = false;
						is_empty = true;
					} else {
						// skl is declared inside the loop body, so each lambda keeps the skill of
						// its own slot.
						skillItemView[i].onLongPress = (idx, is_awk) => {
							if (this.onLongPressSkill != null) {
								this.onLongPressSkill(skl, is_awk);
							}
						};
					}
					
					if (skillItemView[i] != null && is_learning_slot && is_empty)
						skillItemView[i].SetEmpty(true);

					// Tap behaviour in priority order: awakening-locked slots only show a message;
					// slots that neither learn nor rank up are grayed and explain why; all others
					// open the slot menu.
					if (is_exsist_awake_skill) {
						skillItemView[i].onClick = (idx, is_awk) => {
							FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_because_awaken"));
						};
					} else if (is_learning_slot == false && rankup_no_exist) {
						skillItemView[i].onClick = (idx, is_awk) => {
							if (is_max_lv) {
								FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_select_err_msg_1"));
							}
							else if(no_lvup_item) {
								FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_select_err_msg_3"));
							}
						};
						skillItemView[i].GrayOut(true);
					} else {
						skillItemView[i].onClick = (idx, is_awk) => {
							// The menu opens only in basedv, so taps on a slot while picking a
							// skill or material do nothing.
							if (this.mode == Mode.basedv) {
								if(skillMenuSelect != null) {
									skillMenuSelect.Set(skill_effect_root[idx]);
								}

								var menu = SkillMenuView.Create(is_empty, is_learning_slot, is_max_lv, no_lvup_item, no_learn_skill, menu_root[idx]);
								this.menu_wall.gameObject.SetActive(true);
								// Close path shared by the wall, the back button and menuClose: it
								// destroys the menu, restores the back button and hides the
								// highlight unless a rank-up or inherit has begun.
								this.menu_wall.onClick = delegate {
									GameObject.Destroy(menu.gameObject);
									this.menu_wall.onClick = null;
									this.menu_wall.gameObject.SetActive(false);
									this.btnBack.onClick = OnClickBack;
									this.menuClose = null;
									if(skillMenuSelect != null && !model_.is_rankup && !model_.is_inherit) {
										skillMenuSelect.Hide();
									}
								};
								// The action runs before the close, so is_inherit or is_rankup is
								// already set and the slot highlight stays on screen.
								menu.onInherit = () => { OnInheritIconClicked(devil.uniq, idx); this.menu_wall.onClick(); };
								menu.onLvUp = () => { OnRankupIconClicked(devil.uniq, idx); this.menu_wall.onClick(); };
								this.btnBack.onClick = this.menu_wall.onClick;
								this.menuClose = delegate {
									this.menu_wall.onClick();
								};
							}
						};
					}
				}
			} else {
				// When clearing, a tap is refused unless the panel is in stay, and the back
				// trigger plays only from stay.
				if(onClick)
				{
					if (!devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")) {
						return false;
					}
				}
				if (devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")) {
					this.devil_anim.ResetTrigger("back");
					this.devil_anim.SetTrigger("back");
				}
				model_.base_devil = devil;
				
				this.iconImg.color = Color.clear;
				this.iconImg.texture = dummy_tex;
				this.txtName.text = string.Empty;
				this.txtRace.text = string.Empty;
				this.lvValText.text = string.Empty;
				this.lvText.text = string.Empty;
				for (int i = 0; i < this.rarity_root.childCount; ++i) {
					GameObject.Destroy(this.rarity_root.GetChild(i).gameObject);
				}
				for (int i = 0; i < this.skill_root.Length; ++i) {
					for (int j = 0; j < this.skill_root[i].childCount; ++j) {
						GameObject.Destroy(this.skill_root[i].GetChild(j).gameObject);
					}
				}
				for (int i = 0; i < this.skill_root.Length; ++i) {
					ObjectUtil.destroyChildren(this.skill_effect_root[i]);
				}
				if(skillMenuSelect != null) {
					GameObject.Destroy(skillMenuSelect);
				}
			}
			this.base_devil_btn.onClick.RemoveAllListeners();
				this.base_devil_btn.onClick.AddListener(delegate {
				});
			// Icon marks depend on the base (base flag, party, helper), so they are refreshed
			// after any change of base.
			this.DevilSelectableCheck(this.mode);
			ScreenInfoUpdate();
			return true;
		}

		/// <summary>
		/// Handles a tap on a list icon by mode. In empty the devil becomes the base. In basedv,
		/// tapping the current base clears it and tapping another swaps it. In matdv the tap picks
		/// the ingredient. The skill stage's list holds skills, so it has no case here.
		/// </summary>
		private void OnIngredientClicked(Mime.SCDevil devil, IconSBtnView btn) {
			switch (this.mode) {
				case Mode.empty:
					if (!this.devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait") && !this.devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")) {
						break;
					}
					if (this.info_bar != null) {
						this.info_bar.Close();
						this.info_bar = null;
					}
					this.info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("learn_info_2"), this.transform);
					model_.base_devil = devil;
					this.ChangeMode(Mode.basedv);
					break;
				case Mode.basedv:
					// Tapping the current base again clears it, again only while the panel is in
					// wait or stay.
					if (model_.base_devil.uniq == devil.uniq) {
						if (!this.devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait") && !this.devil_anim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")) {
							break;
						}
						if (this.info_bar != null) {
							this.info_bar.Close();
							this.info_bar = null;
						}
						this.info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("learn_info_1"), this.transform);
						model_.base_devil = null;
						this.ChangeMode(Mode.empty);
						var devils = model_.Devils;
						// If the devil just cleared is absent from model_.Devils, because
						// CreateDevils had prepended it, the list is rebuilt without it.
						if (!System.Array.Exists(devils, T => { return T.uniq == btn.Devil.uniq; })) {
							RefreshBaseDevils(CreateDevils(devils));
						}
					} else {
						SetBaseDevil(devil, true);
					}
					break;
				case Mode.matdv:
					
					// Earlier choices are cleared first, so at most one ingredient field or item
					// flag describes this tap.
					model_.ingredient_devil = 0L;
					model_.ingredient_devil_item = 0;
					model_.isItem = false;
					model_.isSkillCard = false;
					// A non-item devil sharing the base's org_id goes through the onSameDevil
					// coroutine, which sets the ingredient only on a reply of 1.
					if (model_.base_devil.BD.org_id == devil.BD.org_id && !devil.isItem) {
						StartCoroutine(OnSameDevil(devil.uniq));
					} else if (model_.IsItemTypeByDevilId(devil.id, (int)Peltevex.Http.Item.SCDevilItem.DevilItemType.DEVIL_RANK_UP)) {
						model_.isItem = true;
						model_.ingredient_devil_item = devil.itemId;
						if (onLearnSelected != null) {
							onLearnSelected();
						}
					} else if(model_.IsItemTypeByDevilId(devil.id, (int)Peltevex.Http.Item.SCDevilItem.DevilItemType.SKILL_CARD_LEARN)){
						model_.isSkillCard = true;
						if (onLearnSelected != null) {
							onLearnSelected();
						}
					} else {
						model_.ingredient_devil = devil.uniq;
						if (onLearnSelected != null) {
							onLearnSelected();
						}
					}
					break;
			}
			DevilSelectableCheck(this.mode);
		}

		/// <summary>
		/// Size, colour and text for one dialog button, used to build CreateDialogButton's input.
		/// </summary>
		public struct DialogButtonParam {
			public Peltevex.Common.UI.ButtonCommon.Size size;
			public Peltevex.Common.UI.ButtonCommon.Color color;
			public string text;
			public DialogButtonParam(Peltevex.Common.UI.ButtonCommon.Size size, Peltevex.Common.UI.ButtonCommon.Color color, string text) {
				this.size = size;
				this.color = color;
				this.text = text;
			}
		}

		/// <summary>
		/// Copies each param into a new Dialog.Button, keeping order and length; an empty input
		/// gives an empty array.
		/// </summary>
		public static Peltevex.Common.UI.Dialog.Button[] CreateDialogButton(DialogButtonParam[] btn) {
			var param = new Peltevex.Common.UI.Dialog.Button[btn.Length];
			for (int i = 0; i < btn.Length; ++i) {
				param[i] = new Peltevex.Common.UI.Dialog.Button();
				param[i].size = btn[i].size;
				param[i].color = btn[i].color;
				param[i].text = btn[i].text;
			}
			return param;
		}

		/// <summary>
		/// The caller's coroutine receives a callback to report its reply; OnSameDevil waits for
		/// that coroutine to finish before reading the reply.
		/// </summary>
		public delegate System.Collections.IEnumerator OnSameDevilFunc(System.Action<int> rep);
		public OnSameDevilFunc onSameDevil;
		/// <summary>
		/// rep starts at -1, so a caller that never replies, or replies anything but 1, leaves the
		/// ingredient unset.
		/// </summary>
		private System.Collections.IEnumerator OnSameDevil(long uniq) {
			if (onSameDevil == null)
				yield break;
			var rep = -1;
			yield return this.onSameDevil(delegate(int replyVal) { rep = replyVal; });
			if (rep == 1) {
				model_.ingredient_devil = uniq;
				if (this.onLearnSelected != null) {
					this.onLearnSelected();
				}
			}
			this.DevilSelectableCheck(this.mode);
		}

		/// <summary>
		/// Picks help message learn_info_msg_N, where N is 1, plus 1 with a base devil, plus 1 when
		/// LearnCheck passes; with a base devil and LearnCheck false, N is 2. The first call
		/// creates the info view, stores it on the model and creates the back button. Later calls
		/// keep the back button on top and wired to OnClickBack.
		/// </summary>
		public void ScreenInfoUpdate() {
			var idx = 1;
			if (model_.base_devil != null) {
				idx += 1;
			}
			if (LearnCheck()) {
				idx += 1;
			}
			var txt = TALVORA.Text.Manager.GetText("learn_info_msg_" + idx);
			if (infoView != null) {
				infoView.UpdateText(txt);
			} else {
                model_.infoView = infoView = Peltevex.Common.UI.InfoView.Create(txt, "learn");
            }
			if (btnBack != null) {
				btnBack.transform.SetAsLastSibling();
				btnBack.onClick = OnClickBack;
			} else {
                btnBack = Peltevex.Common.UI.ButtonBack.Create(this.transform);
				btnBack.onClick = OnClickBack;
			}
		}

		/// <summary>
		/// Falls through to onClickBack only when OnBack did not consume the press.
		/// </summary>
		void OnClickBack() {
			if (!OnBack()) {
				this.onClickBack();
			}
		}

		/// <summary>
		/// Returns true when the press was consumed here. An open slot menu closes first; skill
		/// returns to basedv; matdv returns to basedv for a rank-up or to skill for an inherit, the
		/// stage it came from. In empty or basedv it returns false so the caller can leave the
		/// screen.
		/// </summary>
		public bool OnBack() {
			if (menuClose != null) {
				menuClose();
				return true;
			} else {
				switch (mode) {
					case Mode.empty:
					case Mode.basedv:
						return false;
					case Mode.skill:
						ChangeMode(Mode.basedv);
						break;
					case Mode.matdv:
						if (model_.is_rankup) {
							ChangeMode(Mode.basedv);
						} else {
							ChangeMode(Mode.skill);
						}
						break;
				}
			}
			return true;
		}
		
		/// <summary>
		/// In skill mode the live list is found through the raycast flags, falling back on the
		/// devil list.
		/// </summary>
		private IconSBtnView[] GetDevilIcons(Mode mode) { 
			IconSBtnView[] devilIcons = null;
			switch (mode) {
				case Mode.empty:
				case Mode.basedv:
					devilIcons = content_devil.GetComponentsInChildren<IconSBtnView>();
					break;
				case Mode.matdv:
					devilIcons = content_material.GetComponentsInChildren<IconSBtnView>();
					break;
				default:
					if (devils_list.blocksRaycasts) {
						devilIcons = content_devil.GetComponentsInChildren<IconSBtnView>();
					} else if (mat_list.blocksRaycasts) {
						devilIcons = content_material.GetComponentsInChildren<IconSBtnView>();
					} else {
						devilIcons = content_devil.GetComponentsInChildren<IconSBtnView>();
					}
					break;
			}
			return devilIcons;
		}
		/// <summary>
		/// Sets each icon's base, lock, party, helper, dungeon and defence marks and its valid
		/// state for mode; items defaults to the icons of mode. Later checks overwrite __onInvalid,
		/// so the last failing check supplies the message: a locked helper in matdv shows the
		/// helper text.
		/// </summary>
		public void DevilSelectableCheck(Mode mode, IconSBtnView[] items = null) {
			if (items == null) {
				items = GetDevilIcons(mode);
			}

			System.Action<Mime.SCDevil> onHelper = delegate { FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_because_helper")); };
			System.Action<Mime.SCDevil> onDungeon = delegate { FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_because_dungeon")); };
			System.Action<Mime.SCDevil> onDefence = delegate { FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_because_defence")); };
			System.Action<Mime.SCDevil> onExcluedDisplay = delegate { FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_because_lock")); };
			System.Action<Mime.SCDevil> onPtNg = delegate { FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_pnt_not_enough")); };

			var isPtOk = true;
			// In a rank-up the pending skill is the base's own slot skill, and this also writes it
			// into model_.learn_skill. isPtOk is false when leveling it costs more than the base's
			// spt.
			if (model_.is_rankup) {
				var base_devil = this.model_.base_devil;
				if (base_devil != null) {
					var idx = model_.base_skill_idx;
					model_.learn_skill = model_.base_devil.skl[idx];
					var src_dv = Common.Context.FindDevilSkill(base_devil.skl[idx].id);
					isPtOk = model_.GetSkillPoint(src_dv) <= base_devil.spt;
				}
			}

			if (items != null) {
				var base_dv_uniq = model_.base_devil != null ? model_.base_devil.uniq : 0L;
				foreach (var item in items) {
					System.Action<Mime.SCDevil> __onInvalid = null;
					var isValid_dungeon_helper = true;
					var isValid_parth_pnt = true;

					//基準素材か
					var b_isBaseDevil = base_dv_uniq == item.Devil.uniq;
					item.SetBase(b_isBaseDevil);//基準素材の表示
					
					//ロック
					item.DispLock(item.Devil.is_lck);
					if (item.Devil.is_lck && mode == Mode.matdv) {
						isValid_parth_pnt = false;
						__onInvalid = onExcluedDisplay;
					}
					
					//パーティ
					if (!b_isBaseDevil && this.model_.isInParty(item.Devil.uniq)) {
						item.SetParty(false);
					}

					//助っ人ランキング禁止/ラーン不可判定/ラーン以外の時は不問
					if (!b_isBaseDevil && this.model_.isHelper(item.Devil.uniq)) {
						item.SetHelper();
						if (mode == Mode.matdv && base_dv_uniq != item.Devil.uniq) {
							isValid_parth_pnt = false;
							__onInvalid = onHelper;
						}
					}
					//ダンジョン
					if (this.model_.isGateDungeon(item.Devil.uniq)) {
						isValid_dungeon_helper = false;
						isValid_parth_pnt = false;
						item.SetDungeon();
						__onInvalid = onDungeon;
					} else if (!b_isBaseDevil && this.model_.isDefence(item.Devil.uniq)) {
						isValid_parth_pnt = false;
						item.SetDefence();
						__onInvalid = onDefence;
					}

					//PT
					if (!isPtOk && !model_.IsItemTypeByDevilId(item.Devil.id, (int)Peltevex.Http.Item.SCDevilItem.DevilItemType.DEVIL_RANK_UP)) {
						isValid_parth_pnt = false;
						__onInvalid = onPtNg;
					}

					// basedv enables an icon on the dungeon check alone, so devils in a party,
					// helping or defending can still be the base; matdv applies every check.
					switch (mode) {
						case Mode.empty:
						case Mode.basedv:
							string learnSkillPointIcon;
							Common.Context.ItemToLocalizeIconTag(Model.ITEM_LEARN_SKILL_POINT, out learnSkillPointIcon);
							item.SetSkillPointText(learnSkillPointIcon  + item.Devil.spt);
							item.SetValid(isValid_dungeon_helper);
							item.onInvalid = __onInvalid;
							break;
						case Mode.matdv:
							item.SetValid(isValid_parth_pnt);
							item.onInvalid = __onInvalid;
							break;
					}
					
					// Item icons show their stock, which for skill cards is the count for
					// learn_skill. A count of 0 disables the icon whatever the checks above
					// decided.
					if(item.Devil.isItem) {
						int num = 0;
						if(model_.IsItemTypeByDevilId(item.Devil.id, (int)Peltevex.Http.Item.SCDevilItem.DevilItemType.DEVIL_RANK_UP)) {
							num = model_.GetDevilItemNum(item.Devil.id);

						} else if(model_.IsItemTypeByDevilId(item.Devil.id, (int)Peltevex.Http.Item.SCDevilItem.DevilItemType.SKILL_CARD_LEARN)){
							num = model_.GetDevilItemNumBySkillId(model_.learn_skill.id);
						}
						item.SetItemNum(num);
						if(num == 0) {
							item.SetValid(false);
						}
					}
				}
			}
		}

		private bool LearnCheck() {
			if (model_.base_devil == null || model_.base_devil.uniq == 0) {
				return false;
			}
			return false;
		}
		private bool LearnCheck(ref long base_uniq, ref long[] ingr) {
			return true;
		}
		
		private void OnClickFilter() {
			if(onClickFilter != null) {
				onClickFilter();
			}
		}
		
		/// <summary>
		/// Starts leveling the slot's existing skill: it records slot and skill in the model,
		/// previews the remaining points and goes straight to matdv. With spt 30 and a cost of 40
		/// it shows -10 in clr_ng; ic_aft keeps its own alpha and takes only the colour's RGB.
		/// </summary>
		private void OnRankupIconClicked(long dv_uniq, int idx) {
			if (this.info_bar != null) {
				this.info_bar.Close();
				this.info_bar = null;
			}
			this.info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("learn_info_4"), transform);
			if (this.model_.base_devil != null && this.model_.base_devil.uniq == dv_uniq) {
				//既存同士同様の持ち替えた事にはせず、連打してもローディングにならないように修正(2015/05/22)
			} else {
				this.model_.base_devil = model_.FindDevil(dv_uniq);
			}
			this.model_.base_skill_idx = idx;
			this.model_.learn_skill = this.model_.base_devil.skl[idx];
			this.model_.is_rankup = true;
			this.model_.is_inherit = false;
			Mime.SCDevil yk_dv = this.model_.base_devil;
			SkMime.SCBD src_dv = Common.Context.FindDevilSkill(this.model_.learn_skill.id);
			var aftPtColor = this.ic_aft.color.a;
			if (yk_dv.spt - this.model_.GetSkillPoint(src_dv) < 0) {
			    this.aft_pt.color = this.clr_ng;
				this.ic_aft.color = new Color(this.clr_ng.r, clr_ng.g, clr_ng.b, aftPtColor);
			}
			else {
				this.aft_pt.color = this.clr_normal;
				this.ic_aft.color = new Color(this.clr_normal.r, clr_normal.g, clr_normal.b, aftPtColor);
			}
			this.aft_pt.text = (yk_dv.spt - this.model_.GetSkillPoint(src_dv)).ToString();
			this.ChangeMode(Mode.matdv);
		}

		/// <summary>
		/// Starts learning a new skill into slot idx. learn_skill becomes an empty SCSkill until
		/// one is picked, the other slots are grayed, and the skill list opens.
		/// </summary>
		private void OnInheritIconClicked(long dv_uniq, int idx) {
			if (this.info_bar != null) {
				this.info_bar.Close();
				this.info_bar = null;
			}
			this.info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("learn_info_3"), transform);
			if (this.model_.base_devil != null && this.model_.base_devil.uniq == dv_uniq) {
				//既存同士同様の持ち替えた事にはせず、連打してもローディングにならないように修正(2015/05/22)
			} else {
				this.model_.base_devil = model_.FindDevil(dv_uniq);
			}
			this.model_.base_skill_idx = idx;
			this.model_.learn_skill = new SkMime.SCSkill();
			this.model_.is_rankup = false;
			this.model_.is_inherit = true; 
			for (int i = 0; i < this.skillItemView.Length; i++) {
				if(i != idx) {
					if (this.skillItemView[i] != null) {
						this.skillItemView[i].GrayOut(true);
					}
				}
			}
			this.ChangeMode(Mode.skill);
		}
		
		/// <summary>
		/// Fills the skill list four skills per line, so 9 skills give (9 + 3) / 4 = 3 lines.
		/// skillCards is gathered once so each line can show card counts.
		/// </summary>
		public void RefreshSkills(SkMime.SCBD[] skills) {
			this.devils_list.blocksRaycasts = false;
			this.skills_list.blocksRaycasts = true;
			this.mat_list.blocksRaycasts = false;

			rscr_skill.Clear();
			int num = (skills.Length + 4 - 1) / 4;
			
			var skillCards = System.Array.FindAll(model_.devilItems_, T => T.devil_item_type == (int)Peltevex.Http.Item.SCDevilItem.DevilItemType.SKILL_CARD_LEARN);

			rscr_skill.onStartItem = rscr_skill.onUpdateItem = delegate (int idx, GameObject go) {
				var line = go.GetComponent<SkillLineView>();
				line.Setup(skills, idx * 4, skillCards);
				line.onClick = OnClickSkill;
				line.onLongPress = delegate(SkMime.SCBD bd) {
						if (this.onLongPressSkillBase != null) {
							this.onLongPressSkillBase(bd);
						}
					};
				
				if (viewAlpha != null) {
					viewAlpha.Apply(line.gameObject);
				}
				
				//ここで学習できないスキルはグレイ化
				var items = content_skill.GetComponentsInChildren<SkillItemView>();
				// Each line setup re-scans every skill tile under content_skill, so the gray state
				// of all visible tiles is recomputed against the current spt.
				foreach(var item in items) {
					if ( model_.base_devil.spt < model_.GetSkillPoint(Common.Context.FindDevilSkill(item.Skill.id))) {
						item.GrayOut(true);
					} else {
						item.GrayOut(false);
					}
				}
			};
			rscr_skill.Setup(num);
		}

		/// <summary>
		/// Picks a skill to learn into the selected slot. With too few points it stops with a
		/// message. Otherwise the list tile is destroyed, the slot's view is hidden with alpha 0
		/// and a preview view is placed on the slot, and ChangeMode(Mode.skill) reverses both.
		/// learn_skill becomes a fresh skill with this id at level 1, and the screen moves to
		/// materials.
		/// </summary>
		private void OnClickSkill(SkMime.SCBD skbd, Peltevex.Game.Devil.SkillItemView view) {
			
			var dv = model_.base_devil;
			if(dv.spt < model_.GetSkillPoint(skbd)) {
				FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_pnt_not_enough"));
				return;
			}

			GameObject.Destroy(view.gameObject);
			var idx = this.model_.base_skill_idx;
			if(skillItemView[idx] != null) {
				skillItemView[idx].GetComponent<CanvasGroup>().alpha = 0;
			}
			if (inheritSkillItemView != null) {
				GameObject.Destroy(inheritSkillItemView.gameObject);
				inheritSkillItemView = null;
			}
			inheritSkillItemView = Peltevex.Game.Devil.SkillItemView.Create(
				view.Skill,
				skbd,
				idx,
				false,
				true,
				false,
				false,
				skill_root[idx], "learn_entry"
			);
			if (view.Skill == null || view.Skill.id == 0) {
				inheritSkillItemView.IsLongPressView = false;
			} else {
				inheritSkillItemView.onLongPress = (i, is_awk) => {
					if (this.onLongPressSkill != null) {
						this.onLongPressSkill(view.Skill, false);
					}
				};
			}
			var aftPtColor = this.ic_aft.color.a;
			if (dv.spt - this.model_.GetSkillPoint(skbd) < 0) {
			    this.aft_pt.color = this.clr_ng;
				this.ic_aft.color = new Color(this.clr_ng.r, clr_ng.g, clr_ng.b, aftPtColor);
			}
			else {
				this.aft_pt.color = this.clr_normal;
				this.ic_aft.color = new Color(this.clr_normal.r, clr_normal.g, clr_normal.b, aftPtColor);
			}
			this.aft_pt.text = (dv.spt - this.model_.GetSkillPoint(skbd)).ToString();
			this.model_.learn_skill = new SkMime.SCSkill();
			this.model_.learn_skill.id = skbd.id;
			this.model_.learn_skill.lv = 1;
			this.ChangeMode(Mode.matdv);
		}

		/// <summary>
		/// Refreshes the new and lock marks on the icon showing devil, found by uniq among the
		/// current scroll's items, then re-runs the validity check because lock state affects
		/// matdv. A devil with no icon on screen only gets the check.
		/// </summary>
		public void UpdateDevil(Mime.SCDevil devil) {
			if (devil == null) {
				return;
			}
			TALVORA.uGUI.ReuseScroll scr = null;
			switch (mode) {
				case Mode.empty:
				case Mode.basedv:
				default:
					scr = rscr;
					break;
				case Mode.skill:
					scr = rscr_skill;
					break;
				case Mode.matdv:
					scr = rscr_mat;
					break;
			}
			IconSBtnView child = null;
			foreach (RectTransform item in scr.ItemList)
			{
				var icons = item.GetComponentsInChildren<Peltevex.Game.Devil.IconSBtnView>();
				child = System.Array.Find(icons, t => (t.Devil.uniq == devil.uniq));
				if(child != null) {
					break;
				}
			}
			if(child != null) {
				child.SetNew(devil.is_new);
				child.DispLock(devil.is_lck);
			}
			DevilSelectableCheck(mode);
		}
	}

}
