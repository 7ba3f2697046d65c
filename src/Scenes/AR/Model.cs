/*
 * Extends the shared devil list model for the AR screen. It holds a set of ids. InitializeList
 * replaces the shared static devils list with one built from every catalogued devil whose
 * pictures_no is above 0, and marks anlz 1 on those whose id is in the set; the previous contents
 * are saved so ResetList can restore them. The sort key and direction persist in PlayerPrefs.
 * Filters narrow the list by race, skill-category bits or set membership, and a held in-game
 * tutorial forces the filter down to the set alone. The override of SortAndFilter then moves the
 * selected devil to the front. Initialize(int[]) must run before InitializeList and the filters,
 * since they read ids.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Common;
using Peltevex.Game.DevilList;
using Peltevex.Http.Devil;
using Peltevex.Http.Pictures;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.AR
{
	public class Model : Peltevex.Game.DevilList.Model
	{
		public enum Sort : int
		{
			Unknown = -1,
			Order = 0,    // 図鑑番号
			Rarity,     // レアリティ
			Grade,      // グレード
			PhyAtk,     // 攻撃力
			PhyDef,     // 物理防御
			MagAtk,     // 魔法攻撃
			MagDef,     // 魔法防御
			Hp,         // hp
			Race,       // 種族
			Name,        // 名前
			Speed,       // 速度
		}

		// 絞込み方法：所持
		public enum FilterOther : int
		{
			Unknown = -1,
			Have = 0,
			HaveNot
		}

		public bool is_reset = false;
		/// <summary>
		/// A value of -1 means nothing is selected; any other value makes SortAndFilter move the
		/// devil with this id to index 0.
		/// </summary>
		public long selected = -1;        //選ばれたデビル

		/// <summary>
		/// Indexed by (int)Sort, so the entry order must match the enum from Order (0) to Speed
		/// (10).
		/// </summary>
		public string[] sortItems =
		{
			TALVORA.Text.Manager.GetText ("devil_sort_order"),
			TALVORA.Text.Manager.GetText ("devil_sort_rarity"),
			TALVORA.Text.Manager.GetText ("devil_sort_grade"),
			TALVORA.Text.Manager.GetText ("devil_param_phyatk"),
			TALVORA.Text.Manager.GetText ("devil_param_phydef"),
			TALVORA.Text.Manager.GetText ("devil_param_magatk"),
			TALVORA.Text.Manager.GetText ("devil_param_magdef"),
			TALVORA.Text.Manager.GetText ("devil_sort_hp"),
			TALVORA.Text.Manager.GetText ("devil_sort_race"),
			TALVORA.Text.Manager.GetText ("devil_sort_name"),
			TALVORA.Text.Manager.GetText ("devil_sort_speed")
		};

		// 絞込み方法のアイテム
		public List<SCDevil> selecting_devils = new List<SCDevil> ();
		/// <summary>
		/// Under the Other filter type, bit i of FilterIndex selects entry i, matching FilterOther:
		/// bit 0 is Have and bit 1 is HaveNot.
		/// </summary>
		public string[] filterItems4 =
		{
			TALVORA.Text.Manager.GetText ("devil_filter_have"),
			TALVORA.Text.Manager.GetText ("devil_filter_have_not")
		};
		public const int ARCHETYPE_FLAG_BASIC = 1;
		public const int ARCHETYPE_FLAG_STR = 2;
		public const int ARCHETYPE_FLAG_INT = 4;
		public const int ARCHETYPE_FLAG_DEX = 8;
		public const int ARCHETYPE_FLAG_CON = 16;

		/// <summary>
		/// Stored by the array-taking SortAndFilter before it filters, and read by the skill filter
		/// to pick which archetype skill to apply.
		/// </summary>
		int devil_type;
		Peltevex.Http.Devil.SCDevil[] return_list;
		Sort sort_;

		#region Property

		public Sort SortIndex
		{
			get
			{
				// Each get reads the value again from PlayerPrefs, so sort_ mainly serves the
				// setter's change check.
				sort_ = (Sort)PlayerPrefs.GetInt (SortPrefName, -1);
				if (sort_ == Sort.Unknown)
				{
					sort = defaultSort;
					PlayerPrefs.SetInt (SortPrefName, (int)sort);
				}

				return sort_;
			}
			set
			{
				// PlayerPrefs is written only when the value differs from the last one read or
				// set.
				if (sort_ != value)
				{
					sort_ = value;
					PlayerPrefs.SetInt (SortPrefName, (int)value);
				}
			}
		}

		/// <summary>
		/// Hides the base property and follows the same PlayerPrefs pattern; a missing value of -1
		/// becomes defaultOrder, which is stored and returned.
		/// </summary>
		public new Model.Order OrderIndex
		{
			get
			{
				order = (Model.Order)PlayerPrefs.GetInt (OrderPrefName, -1);
				if (order == Model.Order.Unknown)
				{
					order = defaultOrder;
					PlayerPrefs.SetInt (OrderPrefName, (int)order);
				}

				return order;
			}
			set
			{
				if (order != value)
				{
					order = value;
					PlayerPrefs.SetInt (OrderPrefName, (int)value);
				}
			}
		}

		public string SortName
		{
			get
			{
				// Out-of-range values such as -1 or 11 are stored back as Order before indexing,
				// so the lookup into sortItems stays in range.
				if (SortIndex < Sort.Order || SortIndex >= (Sort)sortItems.Length)
				{
					SortIndex = Sort.Order;
				}
				return sortItems[(int)SortIndex];
			}
		}

		public Peltevex.Http.Devil.SCDevil[] Devil_data { get { return orderedDevils; } }

		public int Limit_devil_num { get { return Peltevex.Game.DevilList.Model.DevilMax; } }

		public int Have_devil_num { get { return Peltevex.Game.DevilList.Model.DevilNum; } }

		#endregion

		/// <summary>
		/// Ids from Initialize(int[]); CheckFlg and ConvertIdsToSCDevil test membership against
		/// them.
		/// </summary>
		int[] ids;
		int limit_devil_num;
		int have_devil_num;
		int cost_resource;
		/// <summary>
		/// A copy of the shared list taken by InitializeList, which ResetList puts back.
		/// </summary>
		Peltevex.Http.Devil.SCDevil[] bef_devils;

		/// <summary>
		/// 依頼チュートリアル情報を保持しておく
		/// </summary>
		/// <param name="igt"></param>
		public void SetIgt(SCInGameTutorial igt)
        {
			// Keeps only the first tutorial whose prfx is non-empty; later calls are ignored until
			// ResetIgt clears it.
			if(this.igt == null && igt != null){
				if (!string.IsNullOrEmpty (igt.prfx))
				{
					this.igt = igt;
				}
			}
        }

		public void ResetIgt()
        {
			igt = null;
        }

		/// <summary>
		/// 絞込みの初期化
		/// 戦闘のフィルタリストを初期化
		/// </summary>
		public void Initialize ()
		{
			// 絞込み方法：属性
			for (var i = 0; i < filterItems1.Length; ++i)
			{
				// Race names are copied by position, so devil_race needs at least as many entries
				// as filterItems1.
				filterItems1[i] = Common.Context.devil_race[i].name;
			}
		}

		public void Initialize(string identifier)
		{
			// Besides the race names, this overload also sets the label of the Order sort entry to
			// the pictures-number text.
			this.identifier = identifier;

			// 絞込み方法：属性
			for (var i = 0; i < filterItems1.Length; ++i)
			{
				filterItems1[i] = Common.Context.devil_race[i].name;
			}

			// ソート初期化
			sortItems[(int)Sort.Order] = TALVORA.Text.Manager.GetText("pictures_sort_num");
		}

		public void Initialize (int[] devil_ids)
		{
			ids = devil_ids;
			limit_devil_num = Common.Context.devil.Length;
			have_devil_num = devil_ids.Length;
		}

		/// <summary>
		/// 編成時用ページの初期化
		/// </summary>
		public void InitializeList ()
		{
			// オブジェクトでなく、値渡しで保持
			if(Peltevex.Game.DevilList.Model.devils != null)
            {
				// ToArray puts the element references into a new array, so the Clear below does
				// not empty the saved copy.
				bef_devils = Peltevex.Game.DevilList.Model.devils.ToArray();
            }
			Peltevex.Game.DevilList.Model.devils.Clear ();
			//編成に影響を及ぼさないように作成する
			Peltevex.Game.DevilList.Model.devils.AddRange(ConvertIdsToSCDevil (ids));
			// Both the maximum and the count become the length of the built list, which covers
			// every catalogued devil and not only the ids in the set.
			Peltevex.Game.DevilList.Model.devilMax = Peltevex.Game.DevilList.Model.devils.Count;
			Peltevex.Game.DevilList.Model.devilNum = Peltevex.Game.DevilList.Model.devils.Count;

			SortAndFilter ();
		}

		public void ResetList()
		{
			// If InitializeList has not saved a copy, the shared list is left as it is.
			if(bef_devils != null)
			{
				Peltevex.Game.DevilList.Model.devils.Clear();
                //編成に影響を及ぼさないように作成する
                Peltevex.Game.DevilList.Model.devils.AddRange(bef_devils);
			}
		}

		/// <summary>
		/// ソートとフィルタを初期化
		/// </summary>
		public void ResetSortAndFilter ()
		{
			// The explicit PlayerPrefs writes are needed because the setters skip writing when
			// their cached value already matches.
			SortIndex = Sort.Order;
			PlayerPrefs.SetInt (SortPrefName, (int)Sort.Order);
			OrderIndex = Peltevex.Game.DevilList.Model.Order.Ascend;
			PlayerPrefs.SetInt (OrderPrefName, (int)Peltevex.Game.DevilList.Model.Order.Ascend);
			FilterType = Peltevex.Game.DevilList.Model.Filter.Other;   // 絞込み方法の種別
			PlayerPrefs.SetInt (FilterTypePrefName, (int)Peltevex.Game.DevilList.Model.Filter.Other); // 絞込みの保存
			FilterIndex = 0x00;
			PlayerPrefs.SetInt (FilterIndexPrefName, 0); // 絞込みの保存
		}

		public bool CheckFilter ()
		{
			// True when the sort key or the filter bits differ from their reset values; the order
			// direction and filter type are not checked.
			if (SortIndex != Sort.Order || FilterIndex != 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// フィルター
		/// </summary>
		/// <param name="devils">Devils.</param>
		protected override IEnumerable<SCDevil> _Filter (SCDevil[] devils)
		{
			//依頼チュートリアルの時は全て特定のデビルに絞らないといけない
			if(igt != null)
            {
				// While a tutorial is held, only ids in the set pass, whatever FilterIndex says.
				return devils.Where(d =>
				{
					return CheckFlg(d.id);
				});
			}
			// A FilterIndex of zero means no filter bits are set, so every devil passes whatever
			// the filter type.
			long flag = FilterIndex;
			if (flag == 0x00)
				return devils;
			else if (FilterType == Filter.Race)
				return _FilterRace (devils);
			else if (FilterType == Filter.Attr)
				return _FilterAttr (devils);
			else if (FilterType == Filter.Skill)
				return _FilterSkill (devils);
			else if (FilterType == Filter.Other)
				return devils.Where (d =>
				{
					// Example: FilterIndex 2 keeps only devils not in the set, while 3 tests Have
					// first and then HaveNot, which lets every devil through.
					bool result = false;
					for (int i = 0; i < filterItems4.Length; ++i)
					{
						if ((1 << i & flag) == 0)
							continue;
						switch ((FilterOther)i)
                        {
							case FilterOther.Have:
								result = CheckFlg(d.id);
								break;
							case FilterOther.HaveNot:
								result = !CheckFlg(d.id);
								break;
						}
						if (result)
							return true;
					}
					return false;
				});

			return devils;
		}

		private int GetCost(SCBD dbd, int type)
		{
			if (dbd.arches != null)
			{
				SCBDArche arche = Array.Find(dbd.arches, t => t.type == type);
				if (arche != null)
					return arche.price;
			}
			return 0;
		}

		/// <summary>
		/// ソート
		/// </summary>
		/// <param name="devils">Devils.</param>
		protected override IEnumerable<SCDevil> _Sort (SCDevil[] devils)
		{
			// The key is boxed as object and compared with the default comparer; SortIndex is read
			// from PlayerPrefs again for each devil but stays the same within one sort, so all
			// keys share one type.
			Func<SCDevil, object> _sort = (SCDevil _devil) =>
			{
				SCBD dbd = Common.Context.FindDevil (_devil.id);
				switch (SortIndex)
				{
					case Sort.Order:
						return dbd.pictures_no;
					case Sort.Rarity:
						return _devil.rarity;
					case Sort.Grade:
						return dbd.grade;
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
						return dbd.race;
					case Sort.Name:
						return dbd.name;
					case Sort.Speed:
						return _devil.agi;
					default:
						return 0;
				}
			};

			// Any order value other than Ascend or Descend leaves the input order unchanged.
			switch (OrderIndex)
			{
				case Order.Ascend:
					return devils.OrderBy (d => _sort (d));

				case Order.Descend:
					return devils.OrderByDescending (d => _sort (d));
			}

			return devils;
		}

		protected override IEnumerable<SCDevil> _FilterRace (SCDevil[] devils)
		{
			long flag = FilterIndex;
			if (flag == 0x00)
				return devils;

			// A devil passes when the race ID of any name whose bit is set equals its catalogue
			// race; for example, FilterIndex 5 tests names 0 and 2, and devils missing from the
			// catalogue fail.
			return devils.Where (d =>
			{
				for (int i = 0; i < filterItems1.Length; ++i)
				{
					if ((1 << i & flag) == 0)
						continue;

					int race = Common.Context.GetDevilRaceID (filterItems1[i]);
					SCBD dbd = Common.Context.FindDevil (d.id);
					if (dbd == null || race != dbd.race)
						continue;

					return true;
				}
				return false;
			});
		}

		protected override IEnumerable<SCDevil> _FilterSkill (SCDevil[] devils)
		{
			long flag = FilterIndex;
			if (flag == 0x00)
				return devils;

			// Builds a bit mask of the devil's skill categories and passes the devil when the mask
			// shares any bit with FilterIndex.
			return devils.Where (d =>
			{
				Func<long> attr = () =>
				{
					long _result = 0x00;
					// Before the mask is built, SetArcheSkill writes the archetype skill id for
					// devil_type into the devil's awakening slot at level 1, so the devil object
					// is changed in place.
					SCBD dbd = Common.Context.FindDevil (d.id);
					//アーキタイプをスキルにセット
					d = SetArcheSkill(d, GetArcheSkillId (dbd, devil_type), GetAwkIdx(dbd));

					for (int i = 0; i < d.skl.Length; ++i)
					{
						Peltevex.Http.DevilSkill.SCBD skl = Common.Context.FindDevilSkill (d.skl[i].id);
						if (skl == null)
							continue;
						// Same layout as filterItems3: bits 0 to 7 for the attack attr 1 to 128,
						// bits 8 to 12 for the active types 2 to 6, and bit 13 for passive.
						if (skl.passive != null)
						{
							_result |= 1L << 13;
						}
						else if (skl.active != null)
						{
							// Example: active type 4 sets bit 10, a passive skill sets bit 13, and
							// active types outside 1 to 6 set nothing.
							if (skl.active.type >= 2 && skl.active.type <= 6)
								_result |= 1L << (skl.active.type + 6);

							if (skl.active.type == 1)
							{
								for (int bit = 0; bit < 8; ++bit)
								{
									// Example: type 1 with attr 8 sets bit 3; an attr that is not
									// a single power of two below 256 sets no bit.
									if (skl.active.attr == 1 << bit)
										_result |= 1L << bit;
								}
							}
						}
					}

					return _result;
				};

				return (attr() & flag) != 0;
			});
		}

		/// <summary>
		/// Returns the id of the first archetype with a matching type, or -1, which makes
		/// SetArcheSkill leave the devil unchanged.
		/// </summary>
		int GetArcheSkillId(SCBD dbd, int type)
        {
            if (dbd.arches != null)
			{
                for (int i = 0; i < dbd.arches.Length; i++)
                {
					if (dbd.arches[i].type == type)
						return dbd.arches[i].id;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the index of the first catalogue skill marked as awake, or -1 when there is
		/// none.
		/// </summary>
		int GetAwkIdx(SCBD dbd)
        {
            if (dbd.skl != null)
			{
                for (int i = 0; i < dbd.skl.Length; i++)
                {
					if (dbd.skl[i].is_awake)
						return i;
				}
			}
			return -1;
		}

		SCDevil SetArcheSkill(SCDevil devil, int id, int awk_idx)
        {
			// The write happens only when an archetype id and an awakening index were both found
			// and the devil has that many skills.
			if(devil != null && id != -1 && awk_idx != -1 && devil.skl.Length > awk_idx)
            {
				devil.skl[awk_idx].id = id;
				devil.skl[awk_idx].lv = 1;
			}
			return devil;
        }

		/// <summary>
		/// 絞込み・検索結果を元に、並べ替えもふくめて一覧の表示を更新
		/// </summary>
		public override void SortAndFilter ()
		{
			base.SortAndFilter ();
			if (selected == -1)
				return;
			// The selected devil is moved to index 0 by swapping neighbours, which keeps the
			// others in order; for example, [A,B,S,C] becomes [S,A,B,C]. An id that is not found
			// (-1) or is already first leaves the list unchanged.
			int selectedIndex = Array.FindIndex (orderedDevils, t => t.id == selected);
			if (selectedIndex > 0)
			{
				for (int i = selectedIndex; i >= 1; --i)
				{
					SCDevil swap = orderedDevils[i];
					orderedDevils[i] = orderedDevils[i - 1];
					orderedDevils[i - 1] = swap;
				}
			}
		}

		/// <summary>
		/// 絞込み・検索して、一覧を作る
		/// （一覧の表示更新は行わない）
		/// </summary>
		/// <param name="set_list">フルールデビル一覧すべて</param>
		/// <returns>条件に合致した、フルールデビルリスト</returns>
		public Peltevex.Http.Devil.SCDevil[] SortAndFilter (Peltevex.Http.Devil.SCDevil[] set_list, int devil_type)
		{
			// devil_type is stored first because the skill filter reads it; filtering then runs
			// before sorting, and unlike the override this overload does not move the selected
			// devil forward.
			this.devil_type = devil_type;
			orderedDevils = set_list;
			orderedDevils = _Filter (orderedDevils).ToArray ();
			orderedDevils = _Sort (orderedDevils).ToArray ();

			// The result is a new array, so later reassignments of orderedDevils do not change
			// what the caller received.
			return_list = new Peltevex.Http.Devil.SCDevil[orderedDevils.Length];

			for (int i = 0; i < orderedDevils.Length; i++)
			{
				return_list[i] = orderedDevils[i];
			}

			return return_list;
		}

		private bool CheckFlg (int devil_id)
		{
			// Linear search over ids on every call, which the filters repeat for each devil.
			return Array.IndexOf (ids, devil_id) != -1;
		}

		/// <summary>
		/// idの配列を表示したいデビルの一覧にする
		/// </summary>
		private Peltevex.Http.Devil.SCDevil[] ConvertIdsToSCDevil (int[] list)
		{
			var _list = new List<Http.Devil.SCDevil> ();
			var _all_list = Common.Context.devil;
			foreach (var d in _all_list)
			{
				// Devils with pictures_no of 0 or less never enter the list.
				if (d.pictures_no > 0)
				{
					var devil = new Http.Devil.SCDevil ();
					devil.createFrom (d);
					// Ids in list get anlz 1, and the rest keep whatever createFrom set.
					if (Array.IndexOf (list, devil.id) != -1)
					{
						devil.anlz = 1;
					}
					_list.Add (devil);
				}
			}
			return _list.ToArray ();
		}
	}
}
