/*
 * Holds the data for skill point fusion: the learn point response, the selected base devil, the
 * ingredient devils and devil items, and helpers that compute points and check candidates.
 * Initialize has to run first because most members read res. It keeps only devil items of type 5
 * with a nonzero count and builds a devil-id-to-item-id table from them. After a fusion, Reset
 * applies the result devil to the owned list, subtracts the used item counts, removes the consumed
 * devils and clears the selection.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Game.DevilList;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using SCBD = Peltevex.Http.Devil.SCBD;
using Peltevex.Http.Learn;
using Peltevex.Http.Gacha;
using Peltevex.Http.Magatama;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SkillPoint {
	public class Model : Peltevex.Game.DevilList.Model {
		public static readonly int DEVIL_RARITY_WARN = 4;
		public static readonly int TUTORIAL_ID = 305;
		public static readonly int ITEM_LEARN_SKILL_POINT = 99999;

		// 選択中の魔王
		public SCDevil base_devil = null;
		public long[] ingr_devils;
		public SCDevil result_devil = null;
		public Dictionary<int, int> ingredient_devil_item = null;

		public SCDevilItem[] devilItems_;
		private Dictionary<int, int> devilItemIdDict_;	//!< 魔王ID/アイテムIDの対応表

		public bool isTutorial;
		public string tutorialPrefix;

		public SCDevil updateDevil = null;
		public long initialBaseDevilUniq;

		protected LearnPointGetResponse res;

		/// <summary>
		/// Returns the devil preselected on entry only if it is still owned, is not an item, is
		/// selectable and is not in a gate dungeon party; a uniq of 0 means none was given.
		/// </summary>
		public SCDevil InitialBaseDevil {
			get {
				if(this.initialBaseDevilUniq == 0) {
					return null;
				}
				SCDevil _devil = devils.Find(t => t.uniq == this.initialBaseDevilUniq);
				if(_devil == null) {
					return null;
				}
				if(_devil.isItem) {
					return null;
				}
				if(!isSelectable(this.initialBaseDevilUniq)) {
					return null;
				}
				if(isGateDungeon(this.initialBaseDevilUniq)) {
					return null;
				}
				return _devil;
			}
		}

		public void Initialize(LearnPointGetResponse _res) {
			// Tutorial mode is on only when the in-game tutorial id equals TUTORIAL_ID, and the
			// prefix and tutorial record are stored only when a prefix is present.
			this.isTutorial = _res.igt != null && _res.igt.id == TUTORIAL_ID;
			if(_res.igt != null && _res.igt.prfx != null) {
				this.tutorialPrefix = _res.igt.prfx;
				this.igt = _res.igt;
			}

			this.res = _res;
			if(this.res.devil_item != null) {
				// Keeps type 5 items that still have a count; Reset applies the same filter again
				// after counts drop.
				this.devilItems_ = this.res.devil_item.Where(a => a.num != 0 && a.devil_item_type == 5).ToArray();
				this.devilItemIdDict_ = CreateDevilToItemDict(this.devilItems_);
			}

			SetOwnDevils(_res.stock, this.res.devil_max);
			Initialize("skill_point", Peltevex.Game.DevilList.Model.Sort.Order, Peltevex.Game.DevilList.Model.Order.Descend, Peltevex.Game.DevilList.Model.Filter.Race);
		}

		/// <summary>
		/// DevilID/アイテムIDの対応表を作る
		/// </summary>
		/// <param name="devilItems">経験値を持ってるモンスターのアイテム</param>
		/// <returns>DevilID/アイテムIDの対応表</returns>
		private Dictionary<int, int> CreateDevilToItemDict(SCDevilItem[] devilItems) {
			Dictionary<int, int> devilIdToItemId = new Dictionary<int, int>();
			if(this.res.devil_item != null) {
				foreach(SCDevilItem _devilItem in devilItems) {
					// When a devil id repeats, the first item wins, so lookups give the earliest
					// item id in the array.
					if(!devilIdToItemId.ContainsKey(_devilItem.devil_id)) {
						devilIdToItemId.Add(_devilItem.devil_id, _devilItem.id);
					}
				}
			}
			return devilIdToItemId;
		}

		public void Reset() {
			// Copies the fusion result into the matching stock entry so the owned list shows its
			// new state; nothing is updated if the result devil is not in stock.
			SCDevil _newBDevil = Array.Find<SCDevil>(res.stock, (T) => {return T.uniq == result_devil.uniq;});
			if(_newBDevil != null) {
				this.result_devil.copyTo2(_newBDevil);
				UpdateDevils(new SCDevil[1]{_newBDevil});
			}

			// Subtracts each used count from every item with that devil id, so 5 owned with 2 used
			// leaves 3; an item that drops to 0 is filtered out just below.
			foreach(KeyValuePair<int, int> kvp in ingredient_devil_item) {
				foreach(SCDevilItem devilItem in res.devil_item) {
					if(devilItem.devil_id == kvp.Key) {
						devilItem.num -= kvp.Value;
					}
				}
			}
			if(this.res.devil_item != null) {
				this.devilItems_ = this.res.devil_item.Where(a => a.num != 0 && a.devil_item_type == 5).ToArray();
			}

			// Consumed ingredients leave the owned list, and the selection fields are cleared for
			// the next fusion.
			RemoveDevils(ingr_devils);
			ingr_devils = null;
			base_devil = result_devil = null;
			ingredient_devil_item = null;
		}

		public bool isInParty(long uniq) {
			return Array.Exists<long>(res.parties, T => T == uniq);
		}
		public bool isHelper(long uniq) {
			return res.helper == uniq;
		}
		public bool isGateDungeon(long uniq) {
			return Array.Exists<long>(res.dungeon_parties, T => T == uniq);
		}
		public bool isDefence(long uniq) {
			if(res.defence_parties == null) {
				return false;
			}
			return Array.Exists<long>(res.defence_parties, T => T == uniq);
		}

		public bool isSelectable(long uniq) {
			SCDevil d = this.FindDevil(uniq);
			if (d != null) {
				// 魔王アイテムを所持していたら素材にできる
				if (this.devilItems_ != null && this.devilItems_.Length > 0) {
					return true;
				}
				// 所持魔王にbase以外でメイン魔王のIDがあったら素材にできる
				for(int i = 0; i < this.Devils.Length; ++i) {
					SCDevil devil = this.Devils[i];
					if(devil != null && devil.uniq != d.uniq) {
						if(devil.id == d.id) {
							return true;
						}
						if(devil.BD.rarity == d.BD.rarity) {
							return true;
						}
					}
				}
			}
			return false;
		}
		public SCDevil FindDevil(long uniq) {
			return System.Array.Find<SCDevil>(this.Devils, (T) => {return T.uniq == uniq;});
		}
		public SCDevil FindOrgDevil(long uniq) {
			return System.Array.Find<SCDevil>(OrgDevils, (T) => {return T.uniq == uniq;});
		}

		/// <summary>
		/// Items give no points here. A devil with the same id gives point_add_base plus grade
		/// divided by point_div_base in integer division, for example 10 + 7/3 = 12. A devil that
		/// shares only the rarity gives the rarity table entry, with the index clamped, so rarity 9
		/// with a 6-entry table reads entry 5.
		/// </summary>
		public int GetSkillPoint(SCDevil baseDevil, SCDevil devil) {
			int point = 0;
			if(!devil.isItem) {
				// 同IDのスキルポイント
				if(baseDevil.id == devil.id) {
					point += res.point_add_base + devil.BD.grade / res.point_div_base;

					// 同レアリティのスキルポイント
				} else {
					if(baseDevil.BD.rarity == devil.BD.rarity) {
						point += res.rarity_point_ary[Mathf.Clamp(devil.BD.rarity, 0, res.rarity_point_ary.Length-1)];
					}
				}
			}
			return point;
		}

		/// <summary>
		/// Returns -1 when there is no base devil. Otherwise it adds to the base's current skill
		/// points the points of each consumed devil still found in the original list, plus item
		/// value times count. For example, spt 20, one same-id devil worth 12 and 3 items of value
		/// 5 give 47.
		/// </summary>
		public int AfterSkillPoint(SCDevil base_dvl, long[] vanishes, Dictionary<int, int> vanishDevilItem) {
			if(base_dvl == null) {
				return -1;
			}
			int point = 0;

			if(vanishes != null) {
				for(int i = 0; i < vanishes.Length; ++i) {
					SCDevil d = FindOrgDevil(vanishes[i]);
					if(d != null) {
						point += GetSkillPoint(base_dvl, d);
					}
				}
			}

			if(vanishDevilItem != null) {
				foreach(KeyValuePair<int, int> kvp in vanishDevilItem) {
					point += FindDevilItemByDevilId(kvp.Key).value * kvp.Value;
				}
			}
			
			return base_dvl.spt + point;
		}

		/// <summary>
		/// 開発IDから魔王アイテムを取得する
		/// </summary>
		/// <param name="devilId">魔王IDの魔王アイテムを探す場合は、魔王IDを入れる</param>
		/// <returns>魔王アイテム</returns>
		public SCDevilItem FindDevilItemByDevilId(int devilId) {
			// Returns the first kept item for the devil id, or null when none matches.
			return Array.Find<SCDevilItem>(this.devilItems_, dvlItem => { return dvlItem.devil_id == devilId; });
		}
		public SCDevilItem[] FindDevilItemByDevilIds(int[] devilIds) {
			return Array.FindAll<SCDevilItem>(this.devilItems_, dvlItem => {
				// Returns every kept item whose devil id appears in devilIds, in the order of
				// devilItems_.
				return Array.Exists<int>(devilIds, id => dvlItem.devil_id == id);
			});
		}

		/// <summary>
		/// devil_id / num の辞書を魔王アイテムの配列に変換する
		/// </summary>
		public SCDevilItem[] DevilItemDicToArray(Dictionary<int, int> devilItemDict) {
			if(this.devilItems_ == null) {
				return new SCDevilItem[0];
			}

			// 値渡し
			// BEにあげた時に、変更されないようにしている
			SCDevilItem[] _devilItemClone = new SCDevilItem[this.devilItems_.Length];
			for(int i = 0; i < this.devilItems_.Length; ++i) {
				_devilItemClone[i] = new SCDevilItem();
				_devilItemClone[i].CopyTo(this.devilItems_[i]);
			}

			// 配合で使っているものだけを返す
			return _devilItemClone.Where(dvlItem => devilItemDict.Keys.Contains(dvlItem.devil_id)).Select(
				dvlItem => {
					dvlItem.num = devilItemDict[dvlItem.devil_id];
					return dvlItem;
				}
			).ToArray();
		}

		/// <summary>
		/// id から SCDevilItem を探す
		/// </summary>
		/// <param name="id">魔王アイテムID</param>
		/// <returns>魔王アイテム</returns>
		public SCDevilItem FindDevilItemByItemId(int id) {
			return Array.Find<SCDevilItem>(this.devilItems_, dvlItem => { return dvlItem.id == id; });
		}


		public int ToItemId(int devilId) {
			int itemId;
			// Devil ids with no item in the table map to -1.
			if(this.devilItemIdDict_.TryGetValue(devilId, out itemId)) {
				return itemId;
			}
			return -1;
		}

		public override void SortAndFilter() {
			if(devilItems_ != null) {
				// Each kept item becomes a pseudo devil whose uniq field carries the item count.
				// These are sorted among themselves and placed before the filtered and sorted
				// owned devils.
				SCDevil[] devils_ = new SCDevil[devilItems_.Length];
				for(int i = 0; i < devils_.Length; ++i) {
					devils_[i] = SCDevil.CreateFromDevilItem(devilItems_[i]);
					devils_[i].uniq = devilItems_[i].num;
				}
				devils_ = this._SortItem(devils_).ToArray();

				orderedDevils = this._Filter(devils.ToArray()).ToArray();
				orderedDevils = this._Sort(orderedDevils).ToArray();

				orderedDevils = devils_.Concat<SCDevil>(orderedDevils).ToArray();
			}
			else {
				base.SortAndFilter();
			}
		}

		public int GetDevilItemNum(int id) {
			SCDevilItem dvi = Array.Find<SCDevilItem>(devilItems_, T => T.devil_id == id);
			if(dvi == null) {
				return 0;
			}
			return dvi.num;
		}

		public bool IsCongener(int id1, int id2) {
			// The same id counts as congener without a lookup; otherwise both master entries must
			// share org_id.
			if(id1 == id2) {
				return true;
			}
			SCBD bd1 = Context.FindDevil(id1);
			SCBD bd2 = Context.FindDevil(id2);
			return bd1.org_id == bd2.org_id;
		}

		public bool IsIncludeRare(long[] devils) {
			return false;
		}

		public bool IsIncludeLv(long[] devils) {
			foreach(long a in devils) {
				SCDevil d = FindOrgDevil(a);
				// Returns true as soon as any listed devil has reached the max level for its
				// rarity.
				int _maxLv = Peltevex.Common.Context.GetDevilMaxLevel(d.rarity);
				if(_maxLv <= d.lv) {
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeAwaken(long[] devils) {
			foreach(long a in devils) {
				SCDevil d = FindOrgDevil(a);

				if(d.is_awk) {
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeMaga(long[] devils) {
			foreach(long a in devils) {
				SCDevil d = FindOrgDevil(a);
				// Any non-null magatama slot on any listed devil counts.
				foreach(SCMagatama m in d.mgtms) {
					if(m != null) {
						return true;
					}
				}
			}
			return false;
		}
		public bool IsIncludeSkillPoint(long[] devils) {
			foreach(long a in devils) {
				SCDevil d = FindOrgDevil(a);

				if(d.HasSkillPoint) {
					return true;
				}
			}
			return false;
		}
		public bool IsIncludeSkillLearn(long[] devils) {
			foreach(long a in devils) {
				SCDevil d = FindOrgDevil(a);
				if(d.IsSkillLearn || d.IsSkillLevel) {
					return true;
				}
			}
			return false;
		}
		public bool IsIncludeParty(long[] devils) {
			foreach(long a in devils) {
				if(Array.Exists<long>(res.parties, T => T == a)) {
					return true;
				}
			}
			return false;
		}
		public bool IsIncludeDispatch(long[] devils) {
			// Without dispatch data, no devil counts as dispatched.
			if(res.dispatch_devils == null) {
				return false;
			}
			foreach(long a in devils) {
				if(Array.Exists<long>(res.dispatch_devils, T => T == a)) {
					return true;
				}
			}
			return false;
		}
	}
}
