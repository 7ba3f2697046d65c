/*
 * Holds the client-side state of the magatama screen, built from one MagatamaResponse that
 * Initialize stores and that every later call reads or changes in place. Server results from
 * selling, setting, removing and enhancing come back through the On... handlers, which overwrite
 * stock devils, the magatama list and the money count, and push the new money to the player info
 * model. Listing goes through SortAndFilter, which narrows by part, applies up to five bitmask
 * filters and one sort key, all kept in PlayerPrefs. Tutorial mode, marked by a non-null igt,
 * zeroes costs and puts the tutorial magatama first instead of filtering and sorting. Notification
 * entries decide event discounts and free removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Magatama;
using Peltevex.Http.Notification;

namespace Peltevex.Scenes.Magatama
{
	/// <summary>
	/// Builds on the devil list model and relies on its Devils, SortName, igt, SetOwnDevils,
	/// RemoveDevils and base Initialize. The magatama sort and filter state here is kept apart from
	/// the devil sort state.
	/// </summary>
	public class Model : Game.DevilList.Model
	{
		
		/// <summary>
		/// Set only by Initialize, and almost every other member dereferences it, so Initialize
		/// must run first. RefreshMagatama, the On... handlers and SetMagaChecked change it in
		/// place.
		/// </summary>
		private MagatamaResponse res;

		/// <summary>
		/// Tutorial mode is any state where the inherited igt is set. Initialize sets it only when
		/// the response carries one and never clears it.
		/// </summary>
		public bool isTutorial {
			get{ return igt != null; }
		}

		private List<SCNotification> notification_list = new List<SCNotification>();
		/// <summary>
		/// Reading returns a fresh copy. Assigning appends to the existing entries instead of
		/// replacing them, and a null assignment is ignored, so repeated sets pile up entries.
		/// </summary>
		public SCNotification[] Notification_list {
			get{ return notification_list.ToArray(); }
			set{ if(value != null) notification_list.AddRange(value); }
		}

		/// <summary>
		/// tuto_maga is the in-game tutorial magatama picked in Initialize. tuto_magas is resolved
		/// from tutorial_mgtms and stays null when that list is missing or empty.
		/// </summary>
		private SCMagatama tuto_maga;
		private SCMagatama[] tuto_magas;

		public SCDevil base_devil;		// 素材悪魔
		public SCDevil result_devil;	// 結果悪魔
		public long[] ingredient_devil;	// 消える悪魔
		public bool success;			// 付け変えできたか

		public int MaxMagaNum { get { return res.mgtm_max; } }

		public string DevilSortName { get { return SortName; } }


		#region SortFilter

		public enum SortFilterType {
			Devil = 0,
			Magatama = 1,
		}
		/// <summary>
		/// Values index MagaSortItems, so the enum order and the name array order must stay
		/// aligned. Unknown marks "nothing stored yet" in PlayerPrefs.
		/// </summary>
		public enum MagaSort {
			Unknown = -1,
			Series = 0,
			Rarity,
			ObtainDate,
			Lv,
		}
		public enum MagaFilter {
			Unknown = -1,
			Series = 0,
			Rarity,
			Main,
			Sub,
		}
		/// <summary>
		/// Each value is a bit position in the main-effect mask stored in MagaFilterIndex3, and
		/// also the index of its label in MagaFilterItems3. For example, PhyAtkAdd is 2, so
		/// selecting it sets bit 2 (mask 4).
		/// </summary>
		public enum MagaFilterMainParam {
			Unknown = -1,
			HpAdd = 0,
			HpMul,
			PhyAtkAdd,
			PhyAtkMul,
			PhyDefAdd,
			PhyDefMul,
			MagAtkAdd,
			MagAtkMul,
			MagDefAdd,
			MagDefMul,
			PhyHitMul,
			PhyEvaMul,
			SttHitMul,
			SttEvaMul,
			SpdMul,
			CriMul,
			RecMul,
		}
		/// <summary>
		/// Bit positions for the sub-effect mask in MagaFilterIndex4, labelled by MagaFilterItems4
		/// in the same order.
		/// </summary>
		public enum MagaFilterSubParam {
			Unknown = -1,
			HpAdd = 0,
			PhyAtkAdd,
			PhyDefAdd,
			MagAtkAdd,
			MagDefAdd,
		}
		/// <summary>
		/// Bit positions for the option-effect mask in MagaFilterIndex5. None takes bit 0, so each
		/// real parameter sits one bit higher than in MagaFilterMainParam: HpAdd is bit 1 here but
		/// bit 0 in the main mask.
		/// </summary>
		public enum MagaFilterOptParam {
			Unknown = -1,
			None = 0,
			HpAdd,
			HpMul,
			PhyAtkAdd,
			PhyAtkMul,
			PhyDefAdd,
			PhyDefMul,
			MagAtkAdd,
			MagAtkMul,
			MagDefAdd,
			MagDefMul,
			PhyHitMul,
			PhyEvaMul,
			SttHitMul,
			SttEvaMul,
			SpdMul,
			CriMul,
			RecMul,
		}

		// ソート
		private MagaSort magaSort;
		/// <summary>
		/// Cached copies that the property getters refresh from PlayerPrefs; the setters compare
		/// against them to skip writes that change nothing.
		/// </summary>
		private Order magaOrder;
		// フィルタ
		private MagaFilter magaFilter;
		/// <summary>
		/// Each index is a bitmask for one filter, and 0 means that filter is off.
		/// </summary>
		private long magaFilterIndex1;
		private long magaFilterIndex2;
		private long magaFilterIndex3;
		private long magaFilterIndex4;
		private long magaFilterIndex5;

		// 名前
		public readonly string[] MagaSortItems = {TALVORA.Text.Manager.GetText("magatama_sort_series"), TALVORA.Text.Manager.GetText("magatama_sort_rarity"), TALVORA.Text.Manager.GetText("magatama_sort_obt"), TALVORA.Text.Manager.GetText("magatama_sort_lv")};
		/// <summary>
		/// Sized from the series count when the model is built and filled by
		/// InitializeMagatamaFilter. Position i holds the label for bit i of the series mask.
		/// </summary>
		public readonly string[] MagaFilterItems1 = new string[Peltevex.Common.Context.magatamaSeries.Length];
		/// <summary>
		/// Position r-1 labels rarity r, matching bit r-1 of the rarity mask.
		/// </summary>
		public readonly string[] MagaFilterItems2 = {TALVORA.Text.Manager.GetText("magatama_filter_rarity_r1"), TALVORA.Text.Manager.GetText("magatama_filter_rarity_r2"), TALVORA.Text.Manager.GetText("magatama_filter_rarity_r3"), TALVORA.Text.Manager.GetText("magatama_filter_rarity_r4"), TALVORA.Text.Manager.GetText("magatama_filter_rarity_r5"), TALVORA.Text.Manager.GetText("magatama_filter_rarity_r6")};
		public readonly string[] MagaFilterItems3 = {TALVORA.Text.Manager.GetText("magatama_filter_prm_hp_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_hp_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_atk_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_atk_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_def_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_def_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_atk_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_atk_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_def_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_def_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_hit_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_eva_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_stt_hit_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_stt_eva_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_spd_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_cri_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_rec_mul")};
		public readonly string[] MagaFilterItems4 = {TALVORA.Text.Manager.GetText("magatama_filter_prm_hp_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_atk_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_def_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_atk_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_def_add")};
		public readonly string[] MagaFilterItems5 = {TALVORA.Text.Manager.GetText("magatama_filter_prm_none"), TALVORA.Text.Manager.GetText("magatama_filter_prm_hp_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_hp_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_atk_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_atk_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_def_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_def_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_atk_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_atk_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_def_add"), TALVORA.Text.Manager.GetText("magatama_filter_prm_mag_def_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_hit_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_phy_eva_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_stt_hit_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_stt_eva_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_spd_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_cri_mul"), TALVORA.Text.Manager.GetText("magatama_filter_prm_rec_mul")};
		
		// 機能
		private readonly int[][] MagaFilterMainParamTypes = {new int[] {(int)MagaFilterMainParam.HpAdd, 1}, new int[] {(int)MagaFilterMainParam.HpMul, 2}, new int[] {(int)MagaFilterMainParam.PhyAtkAdd, 3}, new int[] {(int)MagaFilterMainParam.PhyAtkMul, 4}, new int[] {(int)MagaFilterMainParam.PhyDefAdd, 5}, new int[] {(int)MagaFilterMainParam.PhyDefMul, 6}, new int[] {(int)MagaFilterMainParam.MagAtkAdd, 7}, new int[] {(int)MagaFilterMainParam.MagAtkMul, 8}, new int[] {(int)MagaFilterMainParam.MagDefAdd, 9}, new int[] {(int)MagaFilterMainParam.MagDefMul, 10}, new int[] {(int)MagaFilterMainParam.PhyHitMul, 11}, new int[] {(int)MagaFilterMainParam.PhyEvaMul, 12}, new int[] {(int)MagaFilterMainParam.SttHitMul, 13}, new int[] {(int)MagaFilterMainParam.SttEvaMul, 14}, new int[] {(int)MagaFilterMainParam.SpdMul, 15}, new int[] {(int)MagaFilterMainParam.CriMul, 16}, new int[] {(int)MagaFilterMainParam.RecMul, 19}};
		/// <summary>
		/// Each row pairs a filter bit position (first column) with the effect type code it matches
		/// (second column), and _FilterParam finds the row by type. The sub table keeps only the
		/// additive types.
		/// </summary>
		private readonly int[][] MagaFilterSubParamTypes = {new int[] {(int)MagaFilterSubParam.HpAdd, 1}, new int[] {(int)MagaFilterSubParam.PhyAtkAdd, 3}, new int[] {(int)MagaFilterSubParam.PhyDefAdd, 5}, new int[] {(int)MagaFilterSubParam.MagAtkAdd, 7}, new int[] {(int)MagaFilterSubParam.MagDefAdd, 9}};
		/// <summary>
		/// The leading {0,0} row maps effect type 0 to the None bit, so an option effect of type 0
		/// passes when None is selected.
		/// </summary>
		private readonly int[][] MagaFilterOptParamTypes = {new int[2], new int[] {(int)MagaFilterOptParam.HpAdd, 1}, new int[] {(int)MagaFilterOptParam.HpMul, 2}, new int[] {(int)MagaFilterOptParam.PhyAtkAdd, 3}, new int[] {(int)MagaFilterOptParam.PhyAtkMul, 4}, new int[] {(int)MagaFilterOptParam.PhyDefAdd, 5}, new int[] {(int)MagaFilterOptParam.PhyDefMul, 6}, new int[] {(int)MagaFilterOptParam.MagAtkAdd, 7}, new int[] {(int)MagaFilterOptParam.MagAtkMul, 8}, new int[] {(int)MagaFilterOptParam.MagDefAdd, 9}, new int[] {(int)MagaFilterOptParam.MagDefMul, 10}, new int[] {(int)MagaFilterOptParam.PhyHitMul, 11}, new int[] {(int)MagaFilterOptParam.PhyEvaMul, 12}, new int[] {(int)MagaFilterOptParam.SttHitMul, 13}, new int[] {(int)MagaFilterOptParam.SttEvaMul, 14}, new int[] {(int)MagaFilterOptParam.SpdMul, 15}, new int[] {(int)MagaFilterOptParam.CriMul, 16}, new int[] {(int)MagaFilterOptParam.RecMul, 19}};
		/// <summary>
		/// Holds the series id at position i. _FilterSeries finds a magatama's series here and
		/// tests bit i of the mask.
		/// </summary>
		private readonly int[] MagaFilterSeriesIds = new int[Peltevex.Common.Context.magatamaSeries.Length];
		public readonly string MagaFilterMsg = TALVORA.Text.Manager.GetText("magatama_filter_msg");

		#endregion
		

		/// <summary>
		/// res must be stored before SetOwnDevils and GetMagatama, which read it. The base list is
		/// always initialized with the same fixed devil sort and filter settings.
		/// </summary>
		public void Initialize(MagatamaResponse _res)
		{
			res = _res;

			SetOwnDevils(_res.stock, res.devil_max);
			Initialize("magatama", Sort.Order, Order.Descend, Filter.Race);

			// The tutorial magatama is the one named by in_game_tutorial_mgtm when that is
			// non-zero, and null if mgtms lacks it. Otherwise it is the first magatama, and
			// otherwise it is left unchanged.
			if(res.in_game_tutorial_mgtm != 0) {
				tuto_maga = GetMagatama (res.in_game_tutorial_mgtm);
			} else if(0 < res.mgtms.Length) {
				tuto_maga = res.mgtms [0];
			}

			if (res.tutorial_mgtms != null && 0 < res.tutorial_mgtms.Length) {
				tuto_magas = new SCMagatama[res.tutorial_mgtms.Length];
				tuto_magas = GetMagatama(res.tutorial_mgtms);
			}
			
			// With two specific tutorial ids, mgtms is sorted ascending by uniq in place. This
			// runs after tuto_maga was chosen, so tuto_maga still points to whatever was first
			// before the sort.
			if(_res.igt != null) {
				igt = _res.igt;
				if(igt.id == 306 || igt.id == 319) {
					Array.Sort(res.mgtms, CompareByUniq);
				}
			}

			// Fills the series labels and ids that the series filter depends on.
			InitializeMagatamaFilter();
		}

		/// <summary>
		/// Replaces the magatama list with a copy of the new array only when it is non-empty. Null
		/// or empty input keeps the current list, and the series tables are rebuilt either way.
		/// </summary>
		public void RefreshMagatama(SCMagatama[] mgtms) {
			if (mgtms != null && 0 < mgtms.Length) {
				res.mgtms = new SCMagatama[mgtms.Length];
				Array.Copy(mgtms, res.mgtms, mgtms.Length);
			}

			InitializeMagatamaFilter ();
		}

		/// <summary>
		/// Sorts ascending by uniq. It returns only -1, 0 or 1 from the sign of the long
		/// difference, so the result fits an int comparer.
		/// </summary>
		static private int CompareByUniq(SCMagatama a, SCMagatama b) {
			long dif = a.uniq - b.uniq;
			if (dif < 0)
				return -1;
			if (0 < dif)
				return 1;
			return 0;
		}

		/// <summary>
		/// Commits a finished operation. The stock devil with result_devil's uniq is passed to
		/// result_devil.copyTo, the devils listed in ingredient_devil are removed from the
		/// inherited list, and the working fields are cleared. result_devil must be set beforehand.
		/// </summary>
		public void Reset() {
			result_devil.copyTo (Array.Find (res.stock, delegate(SCDevil T) {return T.uniq == result_devil.uniq;}));
			RemoveDevils (ingredient_devil);
			base_devil = result_devil = null;
			ingredient_devil = null;
			success = false;

		}

		public bool isInParty (long uniq) {
			return Array.Exists(res.parties, delegate (long T) { return T == uniq; });
		}

		public bool isHelper (long uniq) {
			return res.helper == uniq;
		}

		public bool isGateDungeon (long uniq) {
			return Array.Exists(res.dungeon_parties, delegate (long T) { return T == uniq; });
		}


		/// <summary>
		/// A missing defence list counts as no defending devils.
		/// </summary>
		public bool isDefence (long uniq) {
			if (res.defence_parties == null) {
				return false;
			}
			return Array.Exists(res.defence_parties, delegate (long T) { return T == uniq; });
		}



		/// <summary>
		/// Searches the inherited Devils list, not res.stock, and returns null when no devil has
		/// that uniq.
		/// </summary>
		public SCDevil FindDevil (long uniq) {
			return Array.Find(Devils, delegate (SCDevil T) { return T.uniq == uniq; });
		}

		/// <summary>
		/// Part type 0 counts every magatama, and any other value counts only that part, so 0 means
		/// "all parts" here and in SortAndFilter.
		/// </summary>
		public int GetMagatamaPartNum(int part_type) {
			if (part_type == 0)return res.mgtms.Length;
			return res.mgtms.Count (T => T.part == part_type);
		}

		/// <summary>
		/// The result depends on tutorial mode and on the saved filter and sort settings.
		/// </summary>
		public SCMagatama[] GetMagatamaFromPartType(int part_type) {
			return SortAndFilter(part_type);
		}

		public SCMagatama[] Maga {
			get { return res.mgtms; }
		}

		/// <summary>
		/// Returns null when no held magatama has that uniq.
		/// </summary>
		public SCMagatama GetMagatama(long uniq) {
			return Array.Find(res.mgtms, delegate (SCMagatama T) { return T.uniq == uniq; });
		}

		/// <summary>
		/// The result keeps the order of res.mgtms, not of uniqs, and drops uniqs that are not
		/// held. For uniqs {5, 3} with mgtms ordered 3, 5, the result is 3 then 5.
		/// </summary>
		public SCMagatama[] GetMagatama(long[] uniqs) {
			SCMagatama[] _r = Array.FindAll(res.mgtms, delegate (SCMagatama T) { return Array.Exists(uniqs, delegate (long T2) { return T2 == T.uniq; }); });
			return _r;
		}

		/// <summary>
		/// Removes the sold entries by comparing with == against the given objects. The price is
		/// added to the current money, unlike remove and enhance, which overwrite it with a total
		/// from the server.
		/// </summary>
		public void OnMagaSold(SCMagatama[] maga, int price) {
			res.mgtms = Array.FindAll(res.mgtms, delegate (SCMagatama T) { return !Array.Exists(maga, delegate (SCMagatama T2) { return T == T2; }); });
			res.money.num += price;
			Game.PlayerInfo.Model.SetMacca (res.money.num);
		}
		/// <summary>
		/// Only the stock devil is merged; the magatama list is left as it is.
		/// </summary>
		public void OnMagaSet(SCDevil result_devil, long maga_uniq) {
			result_devil.copyTo (Array.Find (res.stock, delegate(SCDevil T) {return T.uniq == result_devil.uniq;}));
		}
		/// <summary>
		/// makka is the new total money, not a cost. base_devil switches to the updated devil so
		/// later reads see the result.
		/// </summary>
		public void OnMagaRemove(SCDevil result_devil, SCMagatama maga, int makka) {
			result_devil.copyTo (Array.Find (res.stock, delegate(SCDevil T) {return T.uniq == result_devil.uniq;}));
			res.money.num = makka;
			base_devil = result_devil;
			Game.PlayerInfo.Model.SetMacca (makka);

		}
		/// <summary>
		/// Either result may be absent. A null devil or one with uniq 0 leaves the stock and
		/// base_devil unchanged, and a result magatama not found in mgtms is ignored. Money is
		/// overwritten with makka in every case.
		/// </summary>
		public void OnMagaEnhance(SCMagatama result_maga, SCDevil result_devil, int makka) {
			SCMagatama target_maga = null;
			if (result_devil != null && result_devil.uniq != 0) {
				result_devil.copyTo (Array.Find (res.stock, delegate(SCDevil T) {return T.uniq == result_devil.uniq;}));
				base_devil = result_devil;
			}
			if (result_maga != null) {
				target_maga = Array.Find (res.mgtms, delegate(SCMagatama T) {	return T.uniq == result_maga.uniq; });
				if (target_maga != null) {
					result_maga.copyTo (target_maga);
				}
			}
			res.money.num = makka;
			Game.PlayerInfo.Model.SetMacca (makka);
		}

		/// <summary>
		/// Collects the uniqs passed to SetMagaChecked, which is the only method here that adds to
		/// it.
		/// </summary>
		private List<long> used_maga = new List<long> ();

		public long[] GetUsedMaga() {
			return used_maga.ToArray ();
		}

		public long[] GetNewMaga() {
			return res.new_mgtms;
		}

		/// <summary>
		/// Checked slots are set to 0, so a uniq of 0 matches them and reports true.
		/// </summary>
		public bool IsNewMaga(long uniq) {
			return Array.Exists(res.new_mgtms, delegate(long T) {return T == uniq;});
		}

		/// <summary>
		/// Moves the first matching new uniq into used_maga and overwrites its slot with 0 instead
		/// of shrinking the array. GetNewMaga keeps its length and IsNewMaga turns false for that
		/// uniq. A uniq that is not new does nothing.
		/// </summary>
		public void SetMagaChecked(long uniq) {
			var ind = Array.FindIndex(res.new_mgtms, delegate(long T) {return T == uniq;});
			if(0 <= ind) {
				used_maga.Add(res.new_mgtms[ind]);
				res.new_mgtms[ind] = 0;
			}
		}

		/// <summary>
		/// Returns the same array as GetNewMaga.
		/// </summary>
		public long[] GetNewSeries() {
			return res.new_mgtms;
		}

		/// <summary>
		/// True when any discount notification is active and its end_ts is still after the client
		/// clock. The comparison is strict, so at end_ts exactly the event counts as over.
		/// </summary>
		public bool IsMagaEnhanceEvent() {
			if (notification_list == null)
				return false;
			foreach (var notif in notification_list) {
				if (notif.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_DISCOUNT &&
				    notif.is_active &&
				    TALVORA.Common.Time.Manager.clientTime < notif.end_ts)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Same test as above for release notifications.
		/// </summary>
		public bool IsMagaRemoveEvent() {
			if (notification_list == null)
				return false;
			foreach (var notif in notification_list) {
				if (notif.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_RELEASE &&
					notif.is_active &&
					TALVORA.Common.Time.Manager.clientTime < notif.end_ts)
					return true;
			}

			return false;
		}
		/// <summary>
		/// Same test for free-removal notifications.
		/// </summary>
		public bool IsMagaRemoveItem() {
			if (notification_list == null)
				return false;
			foreach (var notif in notification_list) {
				if (notif.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_FREE &&
					notif.is_active &&
					TALVORA.Common.Time.Manager.clientTime < notif.end_ts)
					return true;
			}

			return false;
		}
			
		// 魔玉の除外にかかる費用
		public int RemoveCost(SCMagatama maga) {
			// Removal is free in the tutorial and whenever a release event or free-removal
			// notification is live. Otherwise the cost is the master entry for the magatama's
			// rarity, with rarity 1 at index 0, so rarity 4 reads remove_cost[3].
			if (isTutorial)return 0;
			
			if(IsMagaRemoveEvent() || IsMagaRemoveItem()) return 0;
			
			var _magaBD = Common.Context.FindMagatama(maga.id);
			return Common.Context.magatamaParam.remove_cost[_magaBD.rarity-1];
		}

		public SCMagatama GetTutorialMaga() {
			return tuto_maga;
		}

		public SCMagatama[] GetTutorialMagas() {
			return tuto_magas;
		}

		public SCItem GetOwnMoney() {
			return res.money;
		}

		public int GetSellBonusRate() {
			return res.sell_bonus_rate;
		}

		public int GetDiscount() {
			return res.fac_discount;
		}

		// 魔玉の加速にかかる値引き
		public int EventEnhanceDiscount() {
			// Returns the value of the first active, unexpired discount notification in list
			// order, or 0. When several overlap, the one added earliest wins.
			if (notification_list != null) {
				foreach (var notif in notification_list) {
					if (notif.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_DISCOUNT &&
						notif.is_active &&
						TALVORA.Common.Time.Manager.clientTime < notif.end_ts)
						return notif.value;
				}
			}
			return 0;
		}

		// 魔玉の除外にかかる値引き
		public int EventRemoveDiscount() {
			// Release and free notifications are checked together, so whichever of the two types
			// comes first in the list supplies the value.
			if (notification_list != null) {
				foreach (var notif in notification_list) {
					// 期限つき
					if (notif.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_RELEASE ||
						notif.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_FREE) {
						if (notif.is_active && TALVORA.Common.Time.Manager.clientTime < notif.end_ts)
							return notif.value;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Picks one of six per-rarity enhancement cost tables: rarity 1 maps to enhace_cost_1 and
		/// rarity 6 to enhace_cost_6. In the tutorial it returns six zeros, after maga.BD has
		/// already been read for the rarity.
		/// </summary>
		public int[] EnhancePriceTbl (SCMagatama maga)
		{
			int rarity = maga.BD.rarity-1;
			// ゼロコストで無限加速
			if (isTutorial) {
				return new int[6];
			}
			Http.Magatama.SCBDMagatamaParam maga_bd_param = Common.Context.magatamaParam;
			int[][] cost_params = { maga_bd_param.enhace_cost_1, maga_bd_param.enhace_cost_2, maga_bd_param.enhace_cost_3, maga_bd_param.enhace_cost_4, maga_bd_param.enhace_cost_5, maga_bd_param.enhace_cost_6 };
			
			return cost_params[rarity];
		}


		/// <summary>
		/// Reads PlayerPrefs on every get and writes Series back when nothing is stored. The setter
		/// compares with the field the last get loaded and writes only on a change.
		/// </summary>
		public MagaSort MagaSortIndex {
			get {
				magaSort = (MagaSort)UnityEngine.PlayerPrefs.GetInt(MagaSortPrefName, -1);
				if(magaSort == MagaSort.Unknown) {
					magaSort = MagaSort.Series;
					UnityEngine.PlayerPrefs.SetInt(MagaSortPrefName, (int)magaSort);
				}
				return magaSort;
			}
			set {
				if(magaSort != value) {
					magaSort = value;
					UnityEngine.PlayerPrefs.SetInt(MagaSortPrefName, (int)value);
				}
			}
		}

		/// <summary>
		/// Same pattern as above, with a missing value defaulting to Descend.
		/// </summary>
		public Order MagaOrderIndex {
			get {
				magaOrder = (Order)UnityEngine.PlayerPrefs.GetInt(MagaOrderPrefName, -1);
				if(magaOrder == Order.Unknown) {
					magaOrder = Order.Descend;
					UnityEngine.PlayerPrefs.SetInt(MagaOrderPrefName, (int)magaOrder);
				}
				return magaOrder;
			}
			set {
				if(magaOrder != value) {
					magaOrder = value;
					UnityEngine.PlayerPrefs.SetInt(MagaOrderPrefName, (int)value);
				}
			}
		}

		/// <summary>
		/// Same pattern, defaulting to Series.
		/// </summary>
		public MagaFilter MagaFilterType {
			get {
				magaFilter = (MagaFilter)UnityEngine.PlayerPrefs.GetInt(MagaFilterTypePrefName, -1);
				if(magaFilter == MagaFilter.Unknown) {
					magaFilter = MagaFilter.Series;
					UnityEngine.PlayerPrefs.SetInt(MagaFilterTypePrefName, (int)magaFilter);
				}
				return magaFilter;
			}
			set {
				if(magaFilter != value) {
					magaFilter = value;
					UnityEngine.PlayerPrefs.SetInt(MagaFilterTypePrefName, (int)value);
				}
			}
		}

		/// <summary>
		/// PlayerPrefs has no long setter, so the mask is stored as a string. A stored "-1" or a
		/// missing key becomes 0 and is saved. Text that fails to parse gives 0 from TryParse
		/// without being rewritten.
		/// </summary>
		public long MagaFilterIndex1 {
			get {
				var index = UnityEngine.PlayerPrefs.GetString(MagaFilterIndexPrefName1, (-1).ToString());
				if(long.TryParse(index, out magaFilterIndex1) && magaFilterIndex1 == -1) {
					magaFilterIndex1 = 0;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName1, magaFilterIndex1.ToString());
				}
				return magaFilterIndex1;
			}
			set {
				if(magaFilterIndex1 != value) {
					magaFilterIndex1 = value;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName1, value.ToString());
				}
			}
		}

		/// <summary>
		/// Rarity mask: bit r-1 selects rarity r.
		/// </summary>
		public long MagaFilterIndex2 {
			get {
				var index = UnityEngine.PlayerPrefs.GetString(MagaFilterIndexPrefName2, (-1).ToString());
				if(long.TryParse(index, out magaFilterIndex2) && magaFilterIndex2 == -1) {
					magaFilterIndex2 = 0;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName2, magaFilterIndex2.ToString());
				}
				return magaFilterIndex2;
			}
			set {
				if(magaFilterIndex2 != value) {
					magaFilterIndex2 = value;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName2, value.ToString());
				}
			}
		}

		/// <summary>
		/// Main-effect mask, using the bits of MagaFilterMainParam.
		/// </summary>
		public long MagaFilterIndex3 {
			get {
				var index = UnityEngine.PlayerPrefs.GetString(MagaFilterIndexPrefName3, (-1).ToString());
				if(long.TryParse(index, out magaFilterIndex3) && magaFilterIndex3 == -1) {
					magaFilterIndex3 = 0;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName3, magaFilterIndex3.ToString());
				}
				return magaFilterIndex3;
			}
			set {
				if(magaFilterIndex3 != value) {
					magaFilterIndex3 = value;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName3, value.ToString());
				}
			}
		}

		/// <summary>
		/// Sub-effect mask, using the bits of MagaFilterSubParam.
		/// </summary>
		public long MagaFilterIndex4 {
			get {
				var index = UnityEngine.PlayerPrefs.GetString(MagaFilterIndexPrefName4, (-1).ToString());
				if(long.TryParse(index, out magaFilterIndex4) && magaFilterIndex4 == -1) {
					magaFilterIndex4 = 0;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName4, magaFilterIndex4.ToString());
				}
				return magaFilterIndex4;
			}
			set {
				if(magaFilterIndex4 != value) {
					magaFilterIndex4 = value;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName4, value.ToString());
				}
			}
		}

		/// <summary>
		/// Option-effect mask, using the bits of MagaFilterOptParam, where bit 0 is None.
		/// </summary>
		public long MagaFilterIndex5 {
			get {
				var index = UnityEngine.PlayerPrefs.GetString(MagaFilterIndexPrefName5, (-1).ToString());
				if(long.TryParse(index, out magaFilterIndex5) && magaFilterIndex5 == -1) {
					magaFilterIndex5 = 0;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName5, magaFilterIndex5.ToString());
				}
				return magaFilterIndex5;
			}
			set {
				if(magaFilterIndex5 != value) {
					magaFilterIndex5 = value;
					UnityEngine.PlayerPrefs.SetString(MagaFilterIndexPrefName5, value.ToString());
				}
			}
		}

		/// <summary>
		/// Resets a stored sort value outside MagaSortItems to Series and saves it before indexing
		/// the names.
		/// </summary>
		public string MagaSortName {
			get {
				if(MagaSortIndex < 0 || (int)MagaSortIndex >= MagaSortItems.Length) {
					MagaSortIndex = MagaSort.Series;
				}
				return MagaSortItems[(int)MagaSortIndex];
			}
		}

		public bool IsMagaAscend {
			get { return MagaOrderIndex == Order.Ascend; }
		}

		public bool IsMagaDescend {
			get { return MagaOrderIndex == Order.Descend; }
		}

		/// <summary>
		/// Any non-zero mask counts as an active filter; MagaFilterType plays no part.
		/// </summary>
		public bool EnableMagaFilter {
			get {
				return MagaFilterIndex1 != 0 || MagaFilterIndex2 != 0 || MagaFilterIndex3 != 0 || MagaFilterIndex4 != 0 || MagaFilterIndex5 != 0;
			}
		}
		
		#region private

		private string MagaSortPrefName {
			get { return "MagaSort"; }
		}
		private string MagaOrderPrefName {
			get { return "MagaOrder"; }
		}
		private string MagaFilterTypePrefName {
			get { return "MagaFilterType"; }
		}
		private string MagaFilterIndexPrefName1 {
			get { return "MagaFilterIndex1"; }
		}
		private string MagaFilterIndexPrefName2 {
			get { return "MagaFilterIndex2"; }
		}
		private string MagaFilterIndexPrefName3 {
			get { return "MagaFilterIndex3"; }
		}
		private string MagaFilterIndexPrefName4 {
			get { return "MagaFilterIndex4"; }
		}
		private string MagaFilterIndexPrefName5 {
			get { return "MagaFilterIndex5"; }
		}
		#endregion

		/// <summary>
		/// Copies names and ids in series order, so label i and bit i of the series mask refer to
		/// the same series.
		/// </summary>
		public void InitializeMagatamaFilter() {
			for(int i = 0; i < Peltevex.Common.Context.magatamaSeries.Length; ++ i) {
				MagaFilterItems1[i] = Peltevex.Common.Context.magatamaSeries[i].name;
				MagaFilterSeriesIds[i] = Peltevex.Common.Context.magatamaSeries[i].id;
			}
		}

		public void SetMagaOrder(bool ascend) {
			if(ascend) MagaOrderIndex = Order.Ascend;
			else MagaOrderIndex = Order.Descend;
		}
		
		public Peltevex.Http.Magatama.SCMagatama[] SortAndFilter(int part) {
			// mgtmsTmp is the stored array itself, so the tutorial swap below reorders res.mgtms
			// permanently.
			var mgtmsTmp = res.mgtms;
			// チュートリアルの時
			if(isTutorial && 0 < mgtmsTmp.Length) {
				var tuto_maga = mgtmsTmp [0];
				var ind = Array.FindIndex (mgtmsTmp, delegate(SCMagatama T) {return T.uniq == res.in_game_tutorial_mgtm;});
				if (0 < ind) {
					mgtmsTmp [0] = mgtmsTmp [ind];
					mgtmsTmp [ind] = tuto_maga;
				}
                var enmtmsTmp = mgtmsTmp as IEnumerable<Peltevex.Http.Magatama.SCMagatama>;
                if(part != 0)
                    enmtmsTmp = enmtmsTmp.Where(t => t.part == part);
                return enmtmsTmp.ToArray();
			}
			// チュートリアル以外
            var ret = mgtmsTmp as IEnumerable<Peltevex.Http.Magatama.SCMagatama>;
			// Filtering runs before sorting. Both are lazy LINQ steps that run only when ToArray
			// is called.
			if(part != 0)
                ret = ret.Where(t => t.part == part);
			ret = _Filter(ret);	// フィルタリング
			ret = _Sort(ret); // ソート
			return ret.ToArray();
		}
        
        /// <summary>
        /// Filters stack as an AND, so a magatama must pass every non-zero mask. Within one mask,
        /// any set bit is enough.
        /// </summary>
        protected IEnumerable<Peltevex.Http.Magatama.SCMagatama> _Filter(IEnumerable<Peltevex.Http.Magatama.SCMagatama> mgtms) {
            var ret = mgtms;
            if(MagaFilterIndex1 != 0)   ret = _FilterSeries(ret);
            if(MagaFilterIndex2 != 0)   ret = _FilterRarity(ret);
            if(MagaFilterIndex3 != 0)   ret = _FilterParamMain(ret);
            if(MagaFilterIndex4 != 0)   ret = _FilterParamSub(ret);
            if(MagaFilterIndex5 != 0)   ret = _FilterParamOpt(ret);
            return ret;
        }
        
		/// <summary>
		/// Example: with series ids {10, 20, 30} and mask 5 (bits 0 and 2), series 10 and 30 are
		/// kept. A series missing from the table never passes.
		/// </summary>
		protected IEnumerable<Peltevex.Http.Magatama.SCMagatama> _FilterSeries(IEnumerable<Peltevex.Http.Magatama.SCMagatama> mgtms) {
			var maragaSery = MagaFilterIndex1;
			if(maragaSery == 0) return mgtms;
			
			return mgtms.Where(delegate(SCMagatama m){
			        var mBD = Peltevex.Common.Context.FindMagatama(m.id);
			        var i = Array.FindIndex(MagaFilterSeriesIds, t => t == mBD.series);
			        if(i < 0) return false;
			        return (1 << i & maragaSery) != 0;
			    });
		}
		
		/// <summary>
		/// Tests bit rarity-1, so mask 6 (bits 1 and 2) keeps rarities 2 and 3.
		/// </summary>
		protected IEnumerable<Peltevex.Http.Magatama.SCMagatama> _FilterRarity(IEnumerable<Peltevex.Http.Magatama.SCMagatama> mgtms) {
			var maragaRarity = MagaFilterIndex2;
			if(maragaRarity == 0) return mgtms;
			
			return mgtms.Where(m => (1 << Common.Context.FindMagatama(m.id).rarity - 1 & maragaRarity) != 0);
		}
		
		/// <summary>
		/// Only the first effect is tested, against the main table.
		/// </summary>
		protected IEnumerable<Peltevex.Http.Magatama.SCMagatama> _FilterParamMain(IEnumerable<Peltevex.Http.Magatama.SCMagatama> mgtms) {
			var maragaMaragaParamMain = MagaFilterIndex3;
			if(maragaMaragaParamMain == 0) return mgtms;
			
			return mgtms.Where(delegate(SCMagatama m){
				return _FilterParam(m.effs [0], MagaFilterMainParamTypes, maragaMaragaParamMain);
			});
		}
		
		/// <summary>
		/// Only the second effect is tested, against the sub table.
		/// </summary>
		protected IEnumerable<Peltevex.Http.Magatama.SCMagatama> _FilterParamSub(IEnumerable<Peltevex.Http.Magatama.SCMagatama> mgtms) {
			var maragaMaragaParamSub = MagaFilterIndex4;
			if(maragaMaragaParamSub == 0) return mgtms;
			
			return mgtms.Where(delegate(SCMagatama m){
				return _FilterParam(m.effs [1], MagaFilterSubParamTypes, maragaMaragaParamSub);
			});
		}
		
		/// <summary>
		/// Effects at positions 2 to 4 are option slots, and a magatama passes if any one of them
		/// matches. One with two or fewer effects has no options and passes only when the None bit
		/// (bit 0) is set.
		/// </summary>
		protected IEnumerable<Peltevex.Http.Magatama.SCMagatama> _FilterParamOpt(IEnumerable<Peltevex.Http.Magatama.SCMagatama> mgtms) {
			var maragaMaragaParamOpt = MagaFilterIndex5;
			if(maragaMaragaParamOpt == 0) return mgtms;
			
			return mgtms.Where(m => {
				if(m.effs.Length <= 2) {
					if((1L << (int)MagaFilterOptParam.None & maragaMaragaParamOpt) != 0) return true;
					return false;
				}
				for(int i = 2; i < 5; ++ i) {
					if(i >= m.effs.Length) break;
					if(_FilterParam(m.effs[i], MagaFilterOptParamTypes, maragaMaragaParamOpt)) return true;
				}
				return false;
			});
		}
		
		/// <summary>
		/// Finds the row whose second column equals the effect type and tests the bit named in its
		/// first column. An unknown type never passes. In the main table, type 4 maps to PhyAtkMul
		/// at bit 3, so it passes mask 8.
		/// </summary>
		protected bool _FilterParam(Peltevex.Http.Magatama.SCMagatamaEffect me, int[][] prms, long flag) {
			var i = Array.FindIndex(prms, t => t[1] == me.type);
			if(i < 0) return false;
			return (1 << prms[i][0] & flag) != 0;
		}

		
		/// <summary>
		/// The key selector boxes series, rarity, uniq or lv, with ObtainDate using uniq as its
		/// key. LINQ ordering is stable, so ties keep the filtered order. MagaSortIndex is read
		/// again for each element's key, inside the lazy pipeline.
		/// </summary>
		protected IEnumerable<Peltevex.Http.Magatama.SCMagatama> _Sort(IEnumerable<Peltevex.Http.Magatama.SCMagatama> mgtms) {
			Func<Peltevex.Http.Magatama.SCMagatama, object> _sort = delegate(SCMagatama _maga) {
				switch(MagaSortIndex) {
				case MagaSort.Series:
				default:
					return _maga.BD.series;
				case MagaSort.Rarity:
					return _maga.BD.rarity;
				case MagaSort.ObtainDate:
					return _maga.uniq;
				case MagaSort.Lv:
					return _maga.lv; 
				}
			};
			
			if(MagaOrderIndex == Order.Ascend)
				return mgtms.OrderBy(d => _sort(d));
			else
				return mgtms.OrderByDescending(d => _sort(d));
		}
		
		// ソートの実装
		protected SCMagatama[] SortedMaga(int part) {
			// Uses the same tutorial handling as SortAndFilter but applies no filters. In the
			// tutorial it returns res.mgtms itself and ignores part, while the other paths return
			// new arrays.
			SCMagatama[] mgtmsTmp = res.mgtms;
			
			// ソートの種類を選択
			Func<Peltevex.Http.Magatama.SCMagatama, object> _sort = delegate(SCMagatama _maga) {
				switch(MagaSortIndex) {
				case MagaSort.Series:
				default:
					return _maga.BD.series;
				case MagaSort.Rarity:
					return _maga.BD.rarity;
				case MagaSort.ObtainDate:
					return _maga.uniq;
				case MagaSort.Lv:
					return _maga.lv; 
				}
			};
			
			// チュートリアルのときはチュートリアルに使われる魔玉を先頭に
			if(isTutorial && 0 < mgtmsTmp.Length) {
				var tuto_maga = mgtmsTmp [0];
				var ind = Array.FindIndex (mgtmsTmp, delegate(SCMagatama T) {return T.uniq == res.in_game_tutorial_mgtm;});
				if (0 < ind) {
					mgtmsTmp [0] = mgtmsTmp [ind];
					mgtmsTmp [ind] = tuto_maga;
				}
				return mgtmsTmp;
			}
			// チュートリアル以外のとき
			// 全ての部位をソート
			if(part == 0) {
				if(MagaOrderIndex == Order.Ascend)
					return mgtmsTmp.OrderBy(d => _sort(d)).ToArray();
				return mgtmsTmp.OrderByDescending(d => _sort(d)).ToArray();
			}
			
			// 指定した部位だけをソート
			if(MagaOrderIndex == Order.Ascend)
				return mgtmsTmp.Where(T => T.part == part).OrderBy(d => _sort(d)).ToArray();
			return mgtmsTmp.Where(T => T.part == part).OrderByDescending(d => _sort(d)).ToArray();
		}
	}
}
