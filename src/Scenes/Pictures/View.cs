/*
 * Drives a browse screen over the catalog of entries from Context.devil, shown three per row in a
 * ReuseScroll under five archetype tabs. Setup merges the catalog with the owned SCPictureDevil
 * entries into org_list, the lookup source, while browse_devils holds the order the scroll shows
 * and is replaced by SetSortList. Tapping an entry, a tutorial tap, a tab change or a resource
 * update renders the selected entry as a DevilSimple view plus an exec button whose cost,
 * visibility and gray state depend on the current tab's archetype bit. Create must be used so
 * Setup runs before any of this, and user actions leave through the public Action fields.
 */
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.SortFilter;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using SCBD = Peltevex.Http.Devil.SCBD;
using Peltevex.Http.Pictures;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Sys.UI;
using Button = Peltevex.Game.SortFilter.Button;

namespace Peltevex.Scenes.Pictures
{
	using Manager = Peltevex.Sys.UI.Manager;
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Bit values, one per tab index 0 to 4, tested against type_flag and summon_flag masks;
		/// for example a type_flag of 5 (1 | 4) passes on tab 0 and tab 2 only.
		/// </summary>
		public const int ARCHETYPE_FLAG_BASIC = 1;

		public const int ARCHETYPE_FLAG_STR = 2;

		public const int ARCHETYPE_FLAG_INT = 4;

		public const int ARCHETYPE_FLAG_DEX = 8;

		public const int ARCHETYPE_FLAG_CON = 16;

		/// <summary>
		/// Raised by the sort button's filter click; the new order comes back in through
		/// SetSortList.
		/// </summary>
		public Action onSort;

		public Action<SCDevil> onClickDevilDetail;

		public Action<SCDevil> onClickDevil;

		/// <summary>
		/// Arguments are the entry, the current tab index and whether have_devil_num has reached
		/// limit_devil_num.
		/// </summary>
		public Action<SCDevil, int, bool> onClickDevilExec;

		public Action<SCSkill, bool> onClickSkill;

		public Action<SCDevil> onClickReview;

		public Action<SCDevil> onClickHowTo;

		public Action onClickCardCapacityUp;

		public Action<int> onChangeTab;

		/// <summary>
		/// Raised when the exec button reports an invalid tap, carrying whether the entry holds the
		/// current tab's bit.
		/// </summary>
		public Action<bool> onInactive;

		[SerializeField]
		private Animator anim;

		[SerializeField]
		private Animator browseAnim;

		[SerializeField]
		private Text txt_devil_num;

		[SerializeField]
		private Transform trsDevilSimple;

		[SerializeField]
		private ReuseScroll rscrV;

		[SerializeField]
		private Transform trsTab;

		[SerializeField]
		private Transform trsSortBtn;

		[SerializeField]
		private Transform trsResource;

		[SerializeField]
		private Transform trs_btn;

		[SerializeField]
		private RectTransform tutorial_node;

		/// <summary>
		/// Destroyed and rebuilt on each SetDevilData, so at most one exists under trsDevilSimple.
		/// </summary>
		private DevilSimple.View devil_view;

		/// <summary>
		/// Current tab index; it selects the archetype bit, the archetype skill and the cost.
		/// </summary>
		private int devil_type;

		/// <summary>
		/// Last tapped or focused entry; used to keep the scroll position on re-sort and to
		/// re-render on tab change or resource update.
		/// </summary>
		private SCDevil select_devil;

		/// <summary>
		/// Merged list built once in Setup in catalog order; this class does not reorder it.
		/// </summary>
		private SCPictureDevil[] org_list;

		/// <summary>
		/// Displayed order; scroll row idx shows entries idx*3 to idx*3+2.
		/// </summary>
		private SCPictureDevil[] browse_devils;

		/// <summary>
		/// SCDevil form of org_list, handed out by GetBrowseList so sorting always starts from the
		/// full list.
		/// </summary>
		private SCDevil[] org_devil_list;

		/// <summary>
		/// Owned-over-browsable count text, computed once in Setup and reused on every SetSortList.
		/// </summary>
		private string sort_txt = string.Empty;

		private Tab tab;

		private Button btn;

		private LineView tutorial_line;

		private LineView tutorial_summon_line;

		private int resource;

		private int have_devil_num;

		private int limit_devil_num;

		private ButtonResource btn_exec;

		public Transform TrsResource
		{
			get
			{
				return trsResource;
			}
		}

		/// <summary>
		/// Loads the prefab on the UI layer, then runs Setup before returning the view.
		/// </summary>
		public static View Create(SCPictureDevil[] devils, string sort_name, int resource, int have_devil_num, int limit_devil_num, int focus_tab, SCDevil focus_devil)
		{
			View view = Manager.Create<View>("Prefabs/Pictures/Browse/browse_ui", null, "browse", null, Layer.UI, false);
			view.Setup(devils, sort_name, resource, have_devil_num, limit_devil_num, focus_tab, focus_devil);
			return view;
		}

		/// <summary>
		/// Called by the scroll when a row is first created. Rows 0 and 3 are kept for tutorial
		/// targeting; row 3 covers entries 9 to 11, so its icon 1 is entry 10, the one IgtSummonTap
		/// taps.
		/// </summary>
		public void OnStartItem(int idx, GameObject go)
		{
			LineView component = go.GetComponent<LineView>();
			component.Setup(browse_devils, idx * 3, devil_type);
			if (idx == 0)
			{
				tutorial_line = component;
			}
			if (idx == 3)
			{
				tutorial_summon_line = component;
			}
			component.onClick = OnClickDevil;
			component.onLongPress = OnClickDevilDetail;
		}

		/// <summary>
		/// Rebinds a recycled row to a new index; the tap handlers attached in OnStartItem stay in
		/// place.
		/// </summary>
		public void OnUpdateItem(int idx, GameObject go)
		{
			LineView component = go.GetComponent<LineView>();
			component.Refresh(browse_devils, idx * 3, devil_type);
		}

		public SCDevil[] GetBrowseList()
		{
			return org_devil_list;
		}

		/// <summary>
		/// Creates the sort button only if none exists yet, then updates its label, filter state
		/// and count text. Only with is_reset is the scroll rebuilt, from org_list entries matched
		/// to the given SCDevil order.
		/// </summary>
		public void SetSortList(SCDevil[] browse_list, string sort_name, bool is_filter, bool is_reset)
		{
			if (btn == null)
			{
				btn = Button.Create(trsSortBtn, sort_name, true);
				btn.onClickFilter = delegate
				{
					if (onSort != null)
					{
						onSort();
					}
				};
			}
			btn.ChangeSort(sort_name);
			btn.EnableFilter(is_filter);
			btn.SetNum(sort_txt);
			if (is_reset)
			{
				rscrV.Clear();
				browse_devils = ConvertSCDevilToSCPictureDevil(browse_list);
				// Row count rounds up: 10 entries give (10 + 2) / 3 = 4 rows.
				int num = (browse_devils.Length + 3 - 1) / 3;
				int idx = 0;
				if (select_devil != null)
				{
					// Scroll to the row of the selected entry, e.g. index 7 gives row 2; when it
					// is not found FindIndex returns -1 and -1 / 3 is 0 in C#, so the scroll
					// starts at the top.
					idx = Array.FindIndex(browse_devils, (SCPictureDevil T) => T.devil_id == select_devil.id) / 3;
				}
				rscrV.Setup(num, idx);
			}
		}

		public void RefreshList()
		{
			rscrV.Refresh();
		}

		/// <summary>
		/// Tags nodes for the tutorial by id and suffix pair; pairs not listed change nothing.
		/// ResetTutorialTag with the same pair sets the same nodes back to "Untagged".
		/// </summary>
		public void SetTutorialTag(int id, string suffix)
		{
			switch (id)
			{
			case 322:
				switch (suffix)
				{
				case "001":
					trsTab.tag = "tutorial_tgt_node_0";
					tutorial_node.tag = "tutorial_tgt_wipe_0";
					if (tutorial_line != null)
					{
						tutorial_line.GetTutorialIcon(0).tag = "tutorial_tgt_node_1";
					}
					break;
				}
				break;
			case 323:
				switch (suffix)
				{
				case "002":
					trsTab.tag = "tutorial_tgt_node_0";
					tutorial_node.tag = "tutorial_tgt_wipe_0";
					break;
				case "003":
					trsSortBtn.tag = "tutorial_tgt_node_0";
					break;
				case "007":
					trs_btn.gameObject.tag = "tutorial_tgt_node_0";
					break;
				case "006":
					tutorial_summon_line.GetTutorialIcon(1).tag = "tutorial_tgt_node_0";
					break;
				}
				break;
			}
		}

		public void ResetTutorialTag(int id, string suffix)
		{
			switch (id)
			{
			case 322:
				switch (suffix)
				{
				case "001":
					trsTab.tag = "Untagged";
					tutorial_node.tag = "Untagged";
					if (tutorial_line != null)
					{
						tutorial_line.GetTutorialIcon(0).tag = "Untagged";
					}
					break;
				}
				break;
			case 323:
				switch (suffix)
				{
				case "002":
					trsTab.tag = "Untagged";
					tutorial_node.tag = "Untagged";
					break;
				case "003":
					trsSortBtn.tag = "Untagged";
					break;
				case "007":
					trs_btn.tag = "Untagged";
					break;
				case "006":
					tutorial_summon_line.GetTutorialIcon(1).tag = "Untagged";
					break;
				}
				break;
			}
		}

		/// <summary>
		/// Acts as a tap on the first displayed entry, built fresh from the catalog with its
		/// analyze value; OnClickDevil then replaces arc 0 with the current tab.
		/// </summary>
		public void TutorialTap()
		{
			if (browse_devils != null && browse_devils[0] != null)
			{
				SCDevil devil = new SCDevil();
				SCBD devil_data = Context.FindDevil(browse_devils[0].devil_id);
				devil.createFrom(devil_data);
				devil.arc = 0;
				devil.anlz = browse_devils[0].analyze;
				OnClickDevil(devil);
			}
		}

		/// <summary>
		/// Same as TutorialTap but for entry 10, which sits in the row saved as
		/// tutorial_summon_line.
		/// </summary>
		public void IgtSummonTap()
		{
			if (browse_devils != null && browse_devils[10] != null)
			{
				SCDevil devil = new SCDevil();
				SCBD devil_data = Context.FindDevil(browse_devils[10].devil_id);
				devil.createFrom(devil_data);
				devil.arc = 0;
				devil.anlz = browse_devils[10].analyze;
				OnClickDevil(devil);
			}
		}

		/// <summary>
		/// Stores new counts and re-renders the selected entry so the exec button's gray state
		/// matches the new resource; it expects select_devil to be set.
		/// </summary>
		public void UpdateResource(int resource, int have_devil_num)
		{
			this.resource = resource;
			this.have_devil_num = have_devil_num;
			RefreshDevil(select_devil);
		}

		private void Setup(SCPictureDevil[] devils, string sort_name, int resource, int have_devil_num, int limit_devil_num, int focus_tab, SCDevil focus_devil)
		{
			this.resource = resource;
			this.have_devil_num = have_devil_num;
			this.limit_devil_num = limit_devil_num;
			anim.SetTrigger("entry");
			SCBD[] catalog = Context.devil;
			// A null owned list is treated as empty, so every browsable catalog entry shows with
			// type_flag 0.
			if (devils == null)
			{
				devils = new SCPictureDevil[0];
			}
			org_list = CreateList(catalog, devils);
			org_devil_list = ConvertSCPictureDevilToSCDevil(org_list);
			browse_devils = org_list;
			rscrV.onStartItem = OnStartItem;
			rscrV.onUpdateItem = OnUpdateItem;
			// Hidden until SetDevilData decides whether the selected entry can be summoned on the
			// current tab.
			btn_exec = ButtonResource.Create(TALVORA.Text.Manager.GetText("pictures_browse_confirm_exec"), string.Empty, ButtonResource.TextColor.Ticket, null, null, trs_btn, "browse", ButtonResource.Size.Small, Cue.DecideNormal);
			btn_exec.gameObject.SetActive(false);
			browseAnim.SetTrigger("entry");
			// Counted while devil_type is still the field default 0, so ownership is checked
			// against the basic bit; the denominator counts catalog entries whose pictures_no is
			// not 0.
			sort_txt = TALVORA.Text.Manager.GetText("game_num_slash_max", CountHaveDevil(devils), CountCanBrowseDevil(catalog));
			btn = Button.Create(trsSortBtn, sort_name, true);
			btn.onClickFilter = delegate
			{
				if (onSort != null)
				{
					onSort();
				}
			};
			btn.SetNum(sort_txt);
			string[] tabNames = new string[5]
			{
				TALVORA.Text.Manager.GetText("devil_arche_basic"),
				TALVORA.Text.Manager.GetText("devil_arche_str"),
				TALVORA.Text.Manager.GetText("devil_arche_int"),
				TALVORA.Text.Manager.GetText("devil_arche_dex"),
				TALVORA.Text.Manager.GetText("devil_arche_con")
			};
			tab = Tab.Create(Tab.Num.Five, trsTab);
			for (int i = 0; i < tabNames.Length; i++)
			{
				tab.SetText(i, tabNames[i]);
			}
			tab.onChangeTab = TabChange;
			// Only values of 5 or more fall back to tab 0.
			if (focus_tab >= tabNames.Length)
			{
				focus_tab = 0;
			}
			// Stored before tab.SetOn so that TabChange, if it runs, can render the focused entry.
			if (focus_devil != null)
			{
				select_devil = focus_devil;
			}
			tab.SetOn(focus_tab);
		}

		/// <summary>
		/// Applies the current tab's archetype skill to the given SCDevil in place, sets arc to the
		/// tab and renders it.
		/// </summary>
		private void RefreshDevil(SCDevil devil)
		{
			SCBD devil_data = Context.FindDevil(devil.id);
			devil = SetArcheSkill(devil, GetArcheSkillId(devil_data, devil_type), GetAwkIdx(devil_data));
			devil.arc = devil_type;
			SetDevilData(devil, devil_data);
		}

		private void ResetDevilData()
		{
			btn_exec.TextValue = string.Empty;
		}

		/// <summary>
		/// Cost comes from the arche matching the tab. The button shows only when summon_flag has
		/// the tab's bit and Context.IsLock(45) is false. It is clickable only when the owned entry
		/// also has that bit, and then it is grayed, but still clickable, when cost exceeds
		/// resource. For example summon_flag 3 on tab 1 (bit 2) shows the button; a type_flag of 1
		/// leaves it without a handler and gray.
		/// </summary>
		private void SetDevilData(SCDevil devil, SCBD devil_data)
		{
			int cost = GetCost(devil_data, devil_type);
			btn_exec.TextValue = TALVORA.Text.Manager.GetText("pictures_ticket", cost);
			bool is_lock_time = true;
			SCPictureDevil checkDevil = GetCheckDevil(devil_data.id);
			if (CheckSummon(devil_data))
			{
				btn_exec.gameObject.SetActive(!Context.IsLock(45));
				if (CheckType(checkDevil))
				{
					btn_exec.SetGrayScale(!CheckSummonCost(cost));
					btn_exec.onClick = delegate
					{
						OnClickDevilExec(devil);
					};
					is_lock_time = false;
				}
				else
				{
					btn_exec.onClick = null;
					btn_exec.SetGrayScale(true);
				}
				SetInactive(devil);
			}
			else
			{
				btn_exec.gameObject.SetActive(false);
				SetInactive(devil);
			}
			txt_devil_num.text = TALVORA.Text.Manager.GetText("pictures_no", devil_data.pictures_no);
			if (devil_view != null)
			{
				// The old view is removed first so views do not stack under trsDevilSimple.
				UnityEngine.Object.Destroy(devil_view.gameObject);
				devil_view = null;
			}
			devil_view = global::Peltevex.Scenes.DevilSimple.View.Create(devil, is_lock_time, false, true, trsDevilSimple, 0, false, false, false, true);
			// Removing the view's own raycaster, scaler and Canvas lets it render and take input
			// through this screen's canvas; the two dependents go before the Canvas they require.
			GraphicRaycaster component = devil_view.GetComponent<GraphicRaycaster>();
			UnityEngine.Object.Destroy(component);
			CanvasScaler component2 = devil_view.GetComponent<CanvasScaler>();
			UnityEngine.Object.Destroy(component2);
			Canvas component3 = devil_view.GetComponent<Canvas>();
			UnityEngine.Object.Destroy(component3);
			devil_view.onClickReview = delegate(SCDevil _devil)
			{
				if (onClickReview != null)
				{
					onClickReview(_devil);
				}
			};
			devil_view.onClickSkill = delegate(SCSkill skl, bool is_awk)
			{
				OnClickSkill(skl, is_awk);
			};
			devil_view.onClickHowTo = delegate(SCDevil _devil)
			{
				if (onClickHowTo != null)
				{
					onClickHowTo(_devil);
				}
			};
		}

		/// <summary>
		/// The handler re-checks ownership at tap time, using the tab current at that moment.
		/// </summary>
		private void SetInactive(SCDevil devil)
		{
			btn_exec.onInvalied = delegate
			{
				if (onInactive != null)
				{
					onInactive(CheckType(GetCheckDevil(devil.id)));
				}
			};
		}

		/// <summary>
		/// Equal values count as affordable: cost 5 with resource 5 passes.
		/// </summary>
		private bool CheckSummonCost(int cost)
		{
			return cost <= resource;
		}

		/// <summary>
		/// The first pass adds a placeholder with type_flag 0 for each catalog entry with
		/// pictures_no above 0, in catalog order. The second pass swaps in owned entries by
		/// devil_id. Owned ids not in the catalog are dropped, and for a repeated id the later
		/// entry wins.
		/// </summary>
		private SCPictureDevil[] CreateList(SCBD[] devil_base, SCPictureDevil[] have_devils)
		{
			List<SCPictureDevil> list = new List<SCPictureDevil>();
			for (int i = 0; i < devil_base.Length; i++)
			{
				if (devil_base[i].pictures_no > 0)
				{
					SCPictureDevil entry = new SCPictureDevil();
					entry.devil_id = devil_base[i].id;
					entry.type_flag = 0;
					list.Add(entry);
				}
			}
			for (int j = 0; j < have_devils.Length; j++)
			{
				if (list.Find((SCPictureDevil t) => t.devil_id == have_devils[j].devil_id) != null)
				{
					int index = list.FindIndex((SCPictureDevil t) => t.devil_id == have_devils[j].devil_id);
					list[index] = have_devils[j];
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Each entry becomes a catalog-based SCDevil carrying that entry's analyze value.
		/// </summary>
		private SCDevil[] ConvertSCPictureDevilToSCDevil(SCPictureDevil[] list)
		{
			List<SCDevil> result = new List<SCDevil>();
			for (int i = 0; i < list.Length; i++)
			{
				SCBD devil_data = Context.FindDevil(list[i].devil_id);
				SCDevil devil = new SCDevil();
				devil.createFrom(devil_data);
				devil.anlz = list[i].analyze;
				result.Add(devil);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Keeps the input order and returns the org_list instances themselves; ids absent from
		/// org_list are dropped.
		/// </summary>
		private SCPictureDevil[] ConvertSCDevilToSCPictureDevil(SCDevil[] list)
		{
			List<SCPictureDevil> result = new List<SCPictureDevil>();
			for (int i = 0; i < list.Length; i++)
			{
				for (int j = 0; j < org_list.Length; j++)
				{
					if (list[i].id == org_list[j].devil_id)
					{
						result.Add(org_list[j]);
						break;
					}
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Counts entries whose org_list match holds the current tab's bit; entries missing from
		/// org_list are not counted.
		/// </summary>
		private int CountHaveDevil(SCPictureDevil[] devils)
		{
			int num = 0;
			for (int i = 0; i < devils.Length; i++)
			{
				if (CheckType(GetCheckDevil(devils[i].devil_id)))
				{
					num++;
				}
			}
			return num;
		}

		private int CountCanBrowseDevil(SCBD[] devils)
		{
			int num = 0;
			for (int i = 0; i < devils.Length; i++)
			{
				if (devils[i].pictures_no != 0)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Selection and re-render happen only when onClickDevil has a subscriber.
		/// </summary>
		private void OnClickDevil(SCDevil devil)
		{
			if (onClickDevil != null)
			{
				select_devil = devil;
				RefreshDevil(devil);
				onClickDevil(devil);
			}
		}

		private void OnClickDevilExec(SCDevil devil)
		{
			if (onClickDevilExec != null)
			{
				// The last argument is true at or past the cap, e.g. 100 of 100.
				onClickDevilExec(devil, devil_type, have_devil_num >= limit_devil_num);
			}
		}

		/// <summary>
		/// Applies the archetype skill and arc to the passed SCDevil without re-rendering, then
		/// hands it out.
		/// </summary>
		private void OnClickDevilDetail(SCDevil devil)
		{
			if (onClickDevilDetail != null)
			{
				select_devil = devil;
				SCBD devil_data = Context.FindDevil(devil.id);
				devil = SetArcheSkill(devil, GetArcheSkillId(devil_data, devil_type), GetAwkIdx(devil_data));
				devil.arc = devil_type;
				onClickDevilDetail(devil);
			}
		}

		private void OnClickSkill(SCSkill skill, bool is_awk)
		{
			onClickSkill(skill, is_awk);
		}

		/// <summary>
		/// Renders from a fresh catalog SCDevil so the previous tab's skill swap does not carry
		/// over. It is skipped when there is no selection or its id is -1. The host is notified
		/// either way.
		/// </summary>
		private void TabChange(int value)
		{
			devil_type = value;
			if (select_devil != null && select_devil.id != -1)
			{
				SCBD devil_data = Context.FindDevil(select_devil.id);
				SCDevil devil = new SCDevil();
				devil.createFrom(devil_data);
				devil = SetArcheSkill(devil, GetArcheSkillId(devil_data, devil_type), GetAwkIdx(devil_data));
				devil.arc = devil_type;
				devil.anlz = GetAnlz(select_devil.id);
				SetDevilData(devil, devil_data);
			}
			if (onChangeTab != null)
			{
				onChangeTab(value);
			}
		}

		private SCPictureDevil GetCheckDevil(int devil_id)
		{
			return Array.Find(org_list, (SCPictureDevil T) => T.devil_id == devil_id);
		}

		/// <summary>
		/// Reads the devil_type field; any index outside 0 to 4 gives the basic bit.
		/// </summary>
		private int GetCheckArchetype(int type)
		{
			switch (devil_type)
			{
			case 0:
			default:
				return ARCHETYPE_FLAG_BASIC;
			case 1:
				return ARCHETYPE_FLAG_STR;
			case 2:
				return ARCHETYPE_FLAG_INT;
			case 3:
				return ARCHETYPE_FLAG_DEX;
			case 4:
				return ARCHETYPE_FLAG_CON;
			}
		}

		/// <summary>
		/// An entry missing from org_list (null) counts as not owned.
		/// </summary>
		private bool CheckType(SCPictureDevil check_devil)
		{
			if (check_devil == null)
			{
				return false;
			}
			return (check_devil.type_flag & GetCheckArchetype(devil_type)) != 0;
		}

		private bool CheckSummon(SCBD dbd)
		{
			if (dbd == null)
			{
				return false;
			}
			return (dbd.summon_flag & GetCheckArchetype(devil_type)) != 0;
		}

		/// <summary>
		/// Returns the id of the first arche whose type equals the tab index, or -1 when arches is
		/// null or none match.
		/// </summary>
		private int GetArcheSkillId(SCBD dbd, int type)
		{
			if (dbd.arches != null)
			{
				for (int i = 0; i < dbd.arches.Length; i++)
				{
					if (dbd.arches[i].type == type)
					{
						return dbd.arches[i].id;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Index of the first awake skill, or -1.
		/// </summary>
		private int GetAwkIdx(SCBD dbd)
		{
			if (dbd.skl != null)
			{
				for (int i = 0; i < dbd.skl.Length; i++)
				{
					if (dbd.skl[i].is_awake)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Replaces the awake skill with the archetype skill at level 1. The SCDevil is returned
		/// unchanged when either lookup gave -1 or the index is past skl.
		/// </summary>
		private SCDevil SetArcheSkill(SCDevil devil, int id, int awk_idx)
		{
			if (devil != null && id != -1 && awk_idx != -1 && devil.skl.Length > awk_idx)
			{
				devil.skl[awk_idx].id = id;
				devil.skl[awk_idx].lv = 1;
			}
			return devil;
		}

		/// <summary>
		/// With no matching arche the cost is 0, which passes CheckSummonCost whenever resource is
		/// not negative.
		/// </summary>
		private int GetCost(SCBD dbd, int type)
		{
			if (dbd.arches != null)
			{
				SCBDArche arche = Array.Find(dbd.arches, (SCBDArche t) => t.type == type);
				if (arche != null)
				{
					return arche.price;
				}
			}
			return 0;
		}

		/// <summary>
		/// Falls back to 0 when the id is not in org_list.
		/// </summary>
		private int GetAnlz(int devil_id)
		{
			for (int i = 0; i < org_list.Length; i++)
			{
				if (org_list[i].devil_id == devil_id)
				{
					return org_list[i].analyze;
				}
			}
			return 0;
		}
	}
}
