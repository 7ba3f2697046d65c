/*
 * Keeps the player's owned devil roster in static state shared by every instance, and gives each
 * list screen its own filtered, sorted view of it. The static Set, Add, Remove and UpdateOwnDevils
 * methods maintain a list of owned devils. Alongside it they keep a dictionary from each devil's
 * uniq to its master record, which filtering and sorting read for race, grade and name. An
 * instance is keyed by an identifier that suffixes its PlayerPrefs names, so sort key, direction,
 * filter type and filter bitmask persist per screen. Initialize has to run before the view is
 * read: it sets the identifier and defaults, fills the race labels and builds orderedDevils, which
 * later edits refresh through SortAndFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using TALVORA.Text;


namespace Peltevex.Game.DevilList {
	public class Model {
		/// <summary>
		/// Values double as indices into sortItems, so the enum order and the label array order
		/// have to stay in step; the values are also what PlayerPrefs stores.
		/// </summary>
		public enum Sort { Unknown = -1, Order, Lv, Rarity, Grade, PhyAtk, PhyDef, MagAtk, MagDef, Hp, Race, Name, Speed, Num, SkillPt }
		public enum Order { Unknown = -1, Ascend, Descend }
		public enum Filter { Unknown = -1, Race, Attr, Skill, Other }

		/// <summary>
		/// Value i is bit i of the filter mask when FilterType is Attr; even values select
		/// resistant devils and odd values weak ones, matching the filterItems2 order.
		/// </summary>
		public enum FilterAttr { Unknown = -1, PhyS, PhyW, FireS, FireW, IceS, IceW, ElecS, ElecW, ForceS, ForceW, LightS, LightW, DarkS, DarkW }
		public enum FilterOther { Unknown = -1, Basic, Str, Int, Dex, Con }
		/// <summary>
		/// Value i matches bit i of the mask that _FilterSkill builds per devil; SkillCard has no
		/// label in filterItems3 and no bit set by that method.
		/// </summary>
		public enum FilterSkill { Unknown = -1, Phy, Fire, Ice, Elec, Force, Light, Dark, Almighty, Heal, Buff, Debuff, Good, Bad, Passive, SkillCard }

		public readonly string[] sortItems = { Manager.GetText("devil_sort_order"), Manager.GetText("devil_sort_lv"), Manager.GetText("devil_sort_rarity"), Manager.GetText("devil_sort_grade"), Manager.GetText("devil_param_phyatk"), Manager.GetText("devil_param_phydef"), Manager.GetText("devil_param_magatk"), Manager.GetText("devil_param_magdef"), Manager.GetText("devil_sort_hp"), Manager.GetText("devil_sort_race"), Manager.GetText("devil_sort_name"), Manager.GetText("devil_sort_speed"), Manager.GetText("devil_sort_num"), Manager.GetText("devil_sort_learn_pt") };
		/// <summary>
		/// Race labels, filled in Initialize in the order of Context.devil_race; position i is bit
		/// i of the race filter mask.
		/// </summary>
		public readonly string[] filterItems1 = new string[Context.devil_race.Length];
		public readonly string[] filterItems2 = { Manager.GetText("devil_filter_phy_strong"), Manager.GetText("devil_filter_phy_weak"), Manager.GetText("devil_filter_fire_strong"), Manager.GetText("devil_filter_fire_weak"), Manager.GetText("devil_filter_ice_strong"), Manager.GetText("devil_filter_ice_weak"), Manager.GetText("devil_filter_elec_strong"), Manager.GetText("devil_filter_elec_weak"), Manager.GetText("devil_filter_force_strong"), Manager.GetText("devil_filter_force_weak"), Manager.GetText("devil_filter_light_strong"), Manager.GetText("devil_filter_light_weak"), Manager.GetText("devil_filter_dark_strong"), Manager.GetText("devil_filter_dark_weak") };
		public readonly string[] filterItems3 = { Manager.GetText("skill_filter_phy"), Manager.GetText("skill_filter_fire"), Manager.GetText("skill_filter_ice"), Manager.GetText("skill_filter_elec"), Manager.GetText("skill_filter_force"), Manager.GetText("skill_filter_light"), Manager.GetText("skill_filter_dark"), Manager.GetText("skill_filter_almighty"), Manager.GetText("skill_filter_heal"), Manager.GetText("skill_filter_buff"), Manager.GetText("skill_filter_debuff"), Manager.GetText("skill_filter_good"), Manager.GetText("skill_filter_bad"), Manager.GetText("skill_filter_passive") };
		public readonly string[] filterItems4 = { Manager.GetText("devil_arche_basic"), Manager.GetText("devil_arche_str"), Manager.GetText("devil_arche_int"), Manager.GetText("devil_arche_dex"), Manager.GetText("devil_arche_con") };

		public readonly string filterTab1 = Manager.GetText("devil_filter_race");
		public readonly string filterTab2 = Manager.GetText("devil_filter_attr");
		public readonly string filterTab3 = Manager.GetText("devil_filter_skill");
		public readonly string filterTab4 = Manager.GetText("devil_filter_other");
		public readonly string filterMsg = Manager.GetText("devil_list_filter_msg");

		public static int DevilMax { get { return devilMax; } }
		public static int DevilNum { get { return devilNum; } }
		/// <summary>
		/// Returns a new array copy of the shared roster on each read, so callers can't change the
		/// list through it.
		/// </summary>
		public static SCDevil[] OrgDevils { get { return devils.ToArray(); } }

		public string Desc { get; set; }
		public SCDevil[] Devils { get { return orderedDevils; } } // 並び替えされたデビル
		/// <summary>
		/// Throws if read before SortAndFilter has built orderedDevils, since GetUniqIds reads the
		/// array's length.
		/// </summary>
		public long[] DevilUniqIds { get { return GetUniqIds(orderedDevils); } } // 並び替えされたデビルのuniqIdリスト
		public SCInGameTutorial igt = null;
		public string prg = null;
		public int focusIndex = -1;

		protected static int devilMax = 0;
		protected static int devilNum = 0;
		protected static List<SCDevil> devils = new List<SCDevil>();
		/// <summary>
		/// Maps each owned devil's uniq to its master record from Context.FindDevil; entries are
		/// added and removed together with the roster list.
		/// </summary>
		protected static Dictionary<long, Http.Devil.SCBD> devilsDict = new Dictionary<long, SCBD>();

		/// <summary>
		/// The filtered and sorted view returned by Devils; null until SortAndFilter first runs.
		/// </summary>
		protected SCDevil[] orderedDevils = null;

		protected Sort sort = Sort.Unknown;
		protected Order order = Order.Unknown;
		protected Filter filter = Filter.Unknown;
		/// <summary>
		/// Bitmask of selected filter items for the current FilterType; 0 means no filter.
		/// </summary>
		protected long filterIndex = -1;

		/// <summary>
		/// Suffix appended to each PlayerPrefs key so separate screens keep separate settings.
		/// </summary>
		protected string identifier = null;
		protected Sort defaultSort = Sort.Unknown;
		protected Order defaultOrder = Order.Unknown;
		protected Filter defaultFilter = Filter.Unknown;

		public Sort SortIndex {
			get {
				// The stored value wins over the cached field on every read. A missing key yields
				// -1 (Unknown), which is replaced by defaultSort and written back so later reads
				// find it.
				sort = (Sort)PlayerPrefs.GetInt(SortPrefName, -1);
				if (sort == Sort.Unknown) {
					sort = defaultSort;
					PlayerPrefs.SetInt(SortPrefName, (int)sort);
				}
				return sort;
			}
			set {
				// Compares against the value last loaded or set, so writing the same value again
				// skips the PlayerPrefs write.
				if (sort != value) {
					sort = value;
					PlayerPrefs.SetInt(SortPrefName, (int)value);
				}
			}
		}

		public Order OrderIndex {
			get {
				// Same read-then-default scheme as SortIndex, falling back to defaultOrder.
				order = (Order)PlayerPrefs.GetInt(OrderPrefName, -1);
				if (order == Order.Unknown) {
					order = defaultOrder;
					PlayerPrefs.SetInt(OrderPrefName, (int)order);
				}
				return order;
			}
			set {
				if (order != value) {
					order = value;
					PlayerPrefs.SetInt(OrderPrefName, (int)value);
				}
			}
		}

		public Filter FilterType {
			get {
				// Same read-then-default scheme, falling back to defaultFilter.
				filter = (Filter)PlayerPrefs.GetInt(FilterTypePrefName, -1);
				if (filter == Filter.Unknown) {
					filter = defaultFilter;
					PlayerPrefs.SetInt(FilterTypePrefName, (int)filter);
				}
				return filter;
			}
			set {
				if (filter != value) {
					filter = value;
					PlayerPrefs.SetInt(FilterTypePrefName, (int)value);
				}
			}
		}

		public long FilterIndex {
			get {
				// The mask is stored as a string because a long can't go through
				// PlayerPrefs.SetInt. A missing key parses to -1, which is reset to 0 (no filter)
				// and saved. An unparsable string leaves filterIndex at 0 from TryParse without
				// saving it.
				string saved = PlayerPrefs.GetString(FilterIndexPrefName, (-1).ToString());
				if (long.TryParse(saved, out filterIndex) && -1 == filterIndex) {
					filterIndex = 0;
					PlayerPrefs.SetString(FilterIndexPrefName, filterIndex.ToString());
				}
				return filterIndex;
			}
			set {
				if (filterIndex != value) {
					filterIndex = value;
					PlayerPrefs.SetString(FilterIndexPrefName, value.ToString());
				}
			}
		}

		public string SortName {
			get {
				// An out-of-range stored sort, for example 20 against the 14 labels, is rewritten
				// as Lv before indexing.
				if ((int)SortIndex < 0 || (int)SortIndex >= sortItems.Length) {
					SortIndex = Sort.Lv;
				}
				return sortItems[(int)SortIndex];
			}
		}

		public bool IsAscend { get { return OrderIndex == Order.Ascend; } }
		public bool IsDescend { get { return OrderIndex == Order.Descend; } }
		/// <summary>
		/// Any nonzero bit in the mask counts as an active filter.
		/// </summary>
		public bool EnableFilter { get { return FilterIndex != 0; } }

		protected string SortPrefName { get { return "DevilSort" + identifier; } }
		protected string OrderPrefName { get { return "DevilOrder" + identifier; } }
		protected string FilterTypePrefName { get { return "DevilFilterType" + identifier; } }
		protected string FilterIndexPrefName { get { return "DevilFilterIndex" + identifier; } }

		//===================================================================================
		// 全悪魔セット
		//===================================================================================
		public static void SetOwnDevils(SCDevil[] devils, int devilMax) {
			// Replaces the whole roster and rebuilds the dictionary, and a null array leaves both
			// unchanged. Dictionary.Add throws if two entries share a uniq. devilMax and devilNum
			// are overwritten from the arguments.
			if (devils == null) {
				return;
			}
			Model.devils.Clear();
			Model.devils.AddRange(devils);
			devilsDict.Clear();
			for (int i = 0; i < devils.Length; ++i) {
				devilsDict.Add(devils[i].uniq, Context.FindDevil(devils[i].id));
			}
			Model.devilMax = devilMax;
			devilNum = devils.Length;
		}

		//===================================================================================
		// 悪魔を全悪魔に追加
		//===================================================================================
		public static void AddOwnDevils(params SCDevil[] devils) {
			if (devils == null) {
				return;
			}
			for (int i = 0; i < devils.Length; ++i) {
				// Devils whose uniq is already held are skipped, so repeats in the batch or roster
				// don't raise the count or reach Dictionary.Add.
				if (Model.devils.Exists(t => (t.uniq == devils[i].uniq))) {
					continue;
				}
				Model.devils.Add(devils[i]);
				devilsDict.Add(devils[i].uniq, Context.FindDevil(devils[i].id));
				++devilNum;
			}
		}

		//===================================================================================
		// 悪魔を全悪魔から削除
		//===================================================================================
		public static void RemoveOwnDevils(params long[] uniqs) {
			if (uniqs == null) {
				return;
			}
			for (int i = 0; i < uniqs.Length; ++i) {
				// Only the first list entry with this uniq is removed; unknown uniqs are ignored
				// and leave devilNum as is.
				int index = devils.FindIndex(t => (t.uniq == uniqs[i]));
				if (index < 0) {
					continue;
				}
				devils.RemoveAt(index);
				devilsDict.Remove(uniqs[i]);
				--devilNum;
			}
		}
		//===================================================================================
		// 全てのデビルに変化した悪魔を反映
		//===================================================================================
		public static void UpdateOwnDevils(params SCDevil[] devils) {
			if (devils == null) {
				return;
			}
			for (int i = 0; i < devils.Length; i++) {
				// New uniqs are appended as in AddOwnDevils. For a known uniq only the list slot
				// is replaced, and the dictionary keeps the master record it already had.
				int index = Model.devils.FindIndex(t => (t.uniq == devils[i].uniq));
				if (index < 0) {
					Model.devils.Add(devils[i]);
					devilsDict.Add(devils[i].uniq, Context.FindDevil(devils[i].id));
					++devilNum;
				} else {
					Model.devils[index] = devils[i];
				}
			}
		}

		//===================================================================================
		// 全悪魔所持数をセット
		//===================================================================================
		public static void SetOwnDevilMax(int devilMax) {
			// Sets the capacity directly without checking it against the roster.
			Model.devilMax = devilMax;
		}

		//===================================================================================
		// 全悪魔数をセット
		//===================================================================================
		public static void SetOwnDevilNum(int devilNum) {
			// Overrides the count kept by the add and remove methods; the roster list itself is
			// untouched.
			Model.devilNum = devilNum;
		}

		//===================================================================================
		// 初期化
		//===================================================================================
		public void Initialize(string identifier,
				Sort defaultSort = Sort.Order, Order defaultOrder = Order.Descend, Filter defaultFilter = Filter.Race) {
			// The defaults only matter when nothing is stored under this identifier yet.
			this.identifier = identifier;
			this.defaultSort = defaultSort;
			this.defaultOrder = defaultOrder;
			this.defaultFilter = defaultFilter;

			// フィルタの種族は定義順に
			for (int i = 0; i < filterItems1.Length; ++i) {
				// Relies on filterItems1 and Context.devil_race having the same length, as the
				// field initializer sized it from that array.
				filterItems1[i] = Context.devil_race[i].name;
			}
			// SortAndFilter rebuilds orderedDevils from a fresh copy of the full roster: it
			// filters first, then sorts by the stored key and direction.
			SortAndFilter();
		}

		//===================================================================================
		// デビル更新
		//===================================================================================
		public void UpdateDevils(params SCDevil[] devils) {
			// Changes the shared roster, so other Model instances see it too but keep their old
			// orderedDevils until they re-sort.
			UpdateOwnDevils(devils);
			SortAndFilter();
		}

		//===================================================================================
		// デビル削除
		//===================================================================================
		public void RemoveDevils(params long[] uniqs) {
			if (uniqs == null) {
				return;
			}
			// Same removal steps as RemoveOwnDevils, followed by a refresh of this instance's
			// view.
			for (int i = 0; i < uniqs.Length; ++i) {
				int index = devils.FindIndex(t => (t.uniq == uniqs[i]));
				if (index < 0) {
					continue;
				}
				devils.RemoveAt(index);
				devilsDict.Remove(uniqs[i]);
				--devilNum;
			}
			SortAndFilter();
		}

		//===================================================================================
		// フィルターと並び替え
		//===================================================================================
		public virtual void SortAndFilter() {
			// フィルター
			orderedDevils = _Filter(devils.ToArray()).ToArray();
			// ソート
			orderedDevils = _Sort(orderedDevils).ToArray();
		}

		public virtual void SortSelected(long[] selected) {
			// Reorders the current view without filtering again; see _SortSelected.
			orderedDevils = _SortSelected(orderedDevils, selected).ToArray();
		}

		//===================================================================================
		// 並び替え後の指定悪魔のIndexを取得
		//===================================================================================
		public virtual int GetOrderedIndex(long uniq) {
			// Index in the sorted view, or -1 if the devil is filtered out or not owned.
			return Array.FindIndex(Devils, t => (t.uniq == uniq));
		}

		//===================================================================================
		// 昇順/降順を設定
		//===================================================================================
		public virtual void SetOrder(bool ascend) {
			// Only stores the direction; the view changes on the next SortAndFilter.
			if (ascend) {
				OrderIndex = Order.Ascend;
			} else {
				OrderIndex = Order.Descend;
			}
		}

		public virtual void SetIdentifier(string identifier) {
			// Switching identifier switches which stored settings are read next, but orderedDevils
			// is not recomputed here.
			this.identifier = identifier;
		}

		public static long[] GetUniqIds(SCDevil[] dvls) {
			long[] uniqIds = new long[dvls.Length];
			for (int i = 0; i < dvls.Length; ++i) {
				uniqIds[i] = dvls[i].uniq;
			}
			return uniqIds;
		}

		public static SCDevil GetDevil(long uniq) {
			// Linear search over a fresh copy. Returns null when no owned devil has this uniq,
			// which GetDevilID turns into 0.
			return Array.Find(OrgDevils, t => (t.uniq == uniq));
		}

		public static int GetDevilID(long uniq) {
			SCDevil dvl = GetDevil(uniq);
			if (dvl == null) {
				return 0;
			}
			return dvl.id;
		}

		public virtual void ClearSortFilter() {
			// With the keys gone, the next getter reads fall back to the defaults given to
			// Initialize and save them again.
			PlayerPrefs.DeleteKey(SortPrefName);
			PlayerPrefs.DeleteKey(OrderPrefName);
			PlayerPrefs.DeleteKey(FilterTypePrefName);
			PlayerPrefs.DeleteKey(FilterIndexPrefName);
			SortAndFilter();
		}

		protected virtual IEnumerable<SCDevil> _Filter(SCDevil[] devils) {
			// The mask is read once here. FilterType decides how its bits are read, and any other
			// type leaves the list whole.
			long flag = FilterIndex;
			if (flag == 0) {
				return devils;
			}
			if (FilterType == Filter.Race) {
				return _FilterRace(devils);
			} else if (FilterType == Filter.Attr) {
				return _FilterAttr(devils);
			} else if (FilterType == Filter.Skill) {
				return _FilterSkill(devils);
			} else if (FilterType == Filter.Other) {
				return _FilterOther(devils);
			}
			return devils;
		}

		protected virtual IEnumerable<SCDevil> _FilterRace(SCDevil[] devils) {
			long flag = FilterIndex;
			if (flag == 0) {
				return devils;
			}
			// A devil passes when its master race matches the race of any set bit. Example: mask 5
			// (bits 0 and 2) keeps devils of the first and third race in filterItems1. The
			// dictionary lookup needs the uniq to be present, which holds for devils taken from
			// the roster.
			return devils.Where(d => {
				for (int i = 0; i < filterItems1.Length; ++i) {
					if ((flag & ((long)1 << i)) == 0) {
						continue;
					}
					int race = Context.GetDevilRaceID(filterItems1[i]);
					if (race != devilsDict[d.uniq].race) {
						continue;
					}
					return true;
				}
				return false;
			});
		}

		protected virtual IEnumerable<SCDevil> _FilterAttr(SCDevil[] devils) {
			long flag = FilterIndex;
			if (flag == 0) {
				return devils;
			}
			return devils.Where(d => {
				int attrW = d.wk;
				int attrS = d.st;
				int attrV = d.av;
				int attrR = d.rp;
				int attrD = d.dr;
				// Copies of the wk, st, av, rp and dr masks are passed by ref, so skill-based
				// resist changes apply without altering the devil itself.
				Devil.Model.ApplySkillResist(d, ref attrW, ref attrS, ref attrV, ref attrR, ref attrD);
				for (int i = 0; i < filterItems2.Length; ++i) {
					if ((flag & ((long)1 << i)) == 0) {
						continue;
					}
					int devilAttr = 0;
					int bd = 0;
					// bd is the element bit: phy 1, fire 2, ice 4, elec 8, force 16, light 32,
					// dark 64. Strong entries test the union of st, av, rp and dr, and weak
					// entries test wk alone. Example: mask 8 sets bit 3, FireW, so the devil
					// passes if its adjusted wk has bit 2.
					switch ((FilterAttr)i) {
						case FilterAttr.PhyS:
							devilAttr = attrS | attrV | attrR | attrD;
							bd = 1;
							break;
						case FilterAttr.PhyW:
							devilAttr = attrW;
							bd = 1;
							break;
						case FilterAttr.FireS:
							devilAttr = attrS | attrV | attrR | attrD;
							bd = 2;
							break;
						case FilterAttr.FireW:
							devilAttr = attrW;
							bd = 2;
							break;
						case FilterAttr.IceS:
							devilAttr = attrS | attrV | attrR | attrD;
							bd = 4;
							break;
						case FilterAttr.IceW:
							devilAttr = attrW;
							bd = 4;
							break;
						case FilterAttr.ElecS:
							devilAttr = attrS | attrV | attrR | attrD;
							bd = 8;
							break;
						case FilterAttr.ElecW:
							devilAttr = attrW;
							bd = 8;
							break;
						case FilterAttr.ForceS:
							devilAttr = attrS | attrV | attrR | attrD;
							bd = 16;
							break;
						case FilterAttr.ForceW:
							devilAttr = attrW;
							bd = 16;
							break;
						case FilterAttr.LightS:
							devilAttr = attrS | attrV | attrR | attrD;
							bd = 32;
							break;
						case FilterAttr.LightW:
							devilAttr = attrW;
							bd = 32;
							break;
						case FilterAttr.DarkS:
							devilAttr = attrS | attrV | attrR | attrD;
							bd = 64;
							break;
						case FilterAttr.DarkW:
							devilAttr = attrW;
							bd = 64;
							break;
					}
					if ((devilAttr & bd) == 0) {
						continue;
					}
					return true;
				}
				return false;
			});
		}

		protected virtual IEnumerable<SCDevil> _FilterSkill(SCDevil[] devils) {
			long flag = FilterIndex;
			if (flag == 0) {
				return devils;
			}
			return devils.Where(d => {
				// Builds a mask of the devil's skill kinds whose bit positions follow FilterSkill,
				// so it can be ANDed with the stored mask directly. Skills that Context can't find
				// are skipped, and a skill with a passive part sets only the Passive bit.
				long skill = ((Func<long>)(() => {
					long val = 0;
					for (int i = 0; i < d.skl.Length; i++) {
						var skl = Context.FindDevilSkill(d.skl[i].id);
						if (skl == null) {
							continue;
						}
						if (skl.passive != null) {
							val |= 1 << 13;
						} else if (skl.active != null) {
							// Active types 2 to 6 set bits 8 to 12, Heal through Bad. Type 1 maps
							// its attr bit to bits 0 to 7; for example attr 16 sets bit 4, Force.
							// Any other type or attr adds nothing.
							switch (skl.active.type) {
								case 2:
									val |= 1 << 8;
									break;
								case 3:
									val |= 1 << 9;
									break;
								case 4:
									val |= 1 << 10;
									break;
								case 5:
									val |= 1 << 11;
									break;
								case 6:
									val |= 1 << 12;
									break;
								case 1:
									switch (skl.active.attr) {
										case 1:
											val |= 1 << 0;
											break;
										case 2:
											val |= 1 << 1;
											break;
										case 4:
											val |= 1 << 2;
											break;
										case 8:
											val |= 1 << 3;
											break;
										case 16:
											val |= 1 << 4;
											break;
										case 32:
											val |= 1 << 5;
											break;
										case 64:
											val |= 1 << 6;
											break;
										case 128:
											val |= 1 << 7;
											break;
									}
									break;
							}
						}
					}
					return val;
				}))();
				// Passes when the devil has any of the selected kinds.
				return (skill & flag) != 0;
			});
		}

		protected virtual IEnumerable<SCDevil> _FilterOther(SCDevil[] devils) {
			long flag = FilterIndex;
			if (flag == 0) {
				return devils;
			}
			// A devil passes if any selected archetype bit matches its IsArche property. b is
			// reassigned on every pass because each index below filterItems4.Length hits a case.
			return devils.Where(d => {
				bool b = false;
				for (int i = 0; i < filterItems4.Length; ++i) {
					if ((flag & ((long)1 << i)) == 0) {
						continue;
					}
					switch ((FilterOther)i) {
						case FilterOther.Basic:
							b = d.IsArcheBasic;
							break;
						case FilterOther.Str:
							b = d.IsArcheStr;
							break;
						case FilterOther.Int:
							b = d.IsArcheInt;
							break;
						case FilterOther.Dex:
							b = d.IsArcheDex;
							break;
						case FilterOther.Con:
							b = d.IsArcheCon;
							break;
					}
					if (!b) {
						continue;
					}
					return true;
				}
				return false;
			});
		}

		/// <summary>
		/// Sorts by uniq when SortIndex is Num and by rarity otherwise, with no tie-breakers; an
		/// Unknown direction returns the input order.
		/// </summary>
		protected IEnumerable<SCDevil> _SortItem(SCDevil[] devils) {
			Func<SCDevil, object> _sortRarity = _devil => _devil.rarity;
			Func<SCDevil, object> _sortNum = _devil => _devil.uniq;
			if (OrderIndex == Order.Ascend) {
				return devils.OrderBy(d => ((SortIndex == Sort.Num) ? _sortNum(d) : _sortRarity(d)));
			} else if (OrderIndex == Order.Descend) {
				return devils.OrderByDescending(d => ((SortIndex == Sort.Num) ? _sortNum(d) : _sortRarity(d)));
			}
			return devils;
			
		}

		protected virtual IEnumerable<SCDevil> _Sort(SCDevil[] devils) {
			Func<SCDevil, object> _sort = _SortFunc;
			if (OrderIndex == Order.Ascend) {
				// Ties on the chosen key fall back to id, then lv, both ascending whatever
				// direction the main key uses. LINQ ordering is stable, so full ties keep the
				// filter order.
				return devils.OrderBy(d => _sort(d)).ThenBy(d => d.id).ThenBy(d => d.lv);
			} else if (OrderIndex == Order.Descend) {
				return devils.OrderByDescending(d => _sort(d)).ThenBy(d => d.id).ThenBy(d => d.lv);
			}
			return devils;
		}
		
		/// <summary>
		/// Keys are boxed, so OrderBy compares them through the default comparer for object; within
		/// one sort the case fixes the key's type for every devil.
		/// </summary>
		protected object _SortFunc(SCDevil _devil) {
			// Grade, Race and Name come from the master record, falling back to 0 or an empty
			// string when the uniq isn't in the dictionary.
			bool exists = devilsDict.ContainsKey(_devil.uniq);
			switch (SortIndex) {
				case Sort.Lv:
					return _devil.lv;
				case Sort.Order:
					return _devil.uniq;
				case Sort.Rarity:
					return _devil.rarity;
				case Sort.Grade:
					return exists ? devilsDict[_devil.uniq].grade : 0;
				case Sort.PhyAtk:
					return _devil.patk;
				case Sort.PhyDef:
					return _devil.pdef;
				case Sort.MagAtk:
					return _devil.matk;
				case Sort.MagDef:
					return _devil.mdef;
				case Sort.Hp:
					return _devil.hp;
				case Sort.Race:
					return exists ? devilsDict[_devil.uniq].race : 0;
				case Sort.Name:
					return exists ? devilsDict[_devil.uniq].name : string.Empty;
				case Sort.Speed:
					return _devil.agi;
				case Sort.Num:
					// Counts owned copies of the same devil id across the whole roster, not just
					// the filtered view. Example: three owned devils with id 5 each get key 3.
					return devils.Count(T => T.id == _devil.id);
				case Sort.SkillPt:
					return _devil.spt;
				default:
					return 0;
			}
		}

		protected SCDevil[] _SortSelected(SCDevil[] devils, long[] selected) {
			// A null or empty array on either side returns the given devils unchanged.
			if (devils == null || selected == null || 0 >= devils.Length || 0 >= selected.Length) {
				return devils;
			}
			bool hit = false;
			List<SCDevil> newSelected = new List<SCDevil>();
			List<SCDevil> newDevils = new List<SCDevil>(devils);
			for (int i = 0; i < devils.Length; i++) {
				SCDevil dvl = devils[i];
				for (int j = 0; j < selected.Length; j++) {
					if (dvl.uniq != selected[j]) {
						continue;
					}
					// List.Remove drops the first element equal to dvl, and the break matches each
					// view entry to at most one selected uniq.
					newDevils.Remove(dvl);
					newSelected.Add(dvl);
					hit = true;
					break;
				}
			}
			// Selected devils are ordered by the main key only, with no id or lv tie-break, and
			// placed in front of the rest, which keep their earlier order. Example: view [A,B,C,D]
			// with C and A selected gives A and C in key order, then B, D.
			if (hit) {
				Func<SCDevil, object> _sort = _SortFunc;
				if (OrderIndex == Order.Ascend) {
					newSelected = newSelected.OrderBy(d => _sort(d)).ToList();
				} else if (OrderIndex == Order.Descend) {
					newSelected = newSelected.OrderByDescending(d => _sort(d)).ToList();
				}
				newDevils.InsertRange(0, newSelected);
			}
			return newDevils.ToArray();
		}

		public SCDevil[] GetOrderedDevilsWith(SCDevil baseDevil) {
			bool exist = false;
			List<SCDevil> newDevils = new List<SCDevil>();
			// Adds baseDevil at the front only when its uniq is absent from the view; otherwise
			// the result is a copy of the view. orderedDevils has to be built already.
			for (int i = 0; i < orderedDevils.Length; i++) {
				SCDevil dvl = orderedDevils[i];
				if (dvl.uniq == baseDevil.uniq) {
					exist = true;
					break;
				}
			}
			if(!exist) {
				newDevils.Add(baseDevil);
			}
			newDevils.AddRange(orderedDevils);
			return newDevils.ToArray();
		}
	}
}
