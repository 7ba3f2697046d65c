/*
 * Holds the data for the devil evolution screen, built from one EvolveResponse on top of the
 * shared devil list model. Initialize stores the response, filters the evolution material items
 * and builds a devil-id-to-item-id map, then fills the owned devil list. SortAndFilter puts those
 * items, wrapped as devils, ahead of the filtered and sorted devils. A selection fills base_devil,
 * ingredient_devil and ingredient_devil_item, and Reset writes the consumed items and devils back
 * into the response and the list before clearing that selection. The other members answer checks
 * about a devil by uniq against the response's party lists or OrgDevils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Evolve;

namespace Peltevex.Scenes.Evolve
{
    public class Model : Peltevex.Game.DevilList.Model
	{
		public const int TUTORIAL_ENHANCE_SELECT_ITEM_TALK_IDX = 2;
		public const int TUTORIAL_ENHANCE_SELECT_ITEM_IDX = 3;
		public const int TUTORIAL_ENHANCE_DECISION_IDX = 4;

		public static readonly int DEVIL_RARITY_WARN = 4;
		public static readonly int TUTORIAL_HIGH_RARITY_DISABLED = 4;

		private Http.Evolve.EvolveResponse res;

		public Http.Devil.SCDevil base_devil;
		public Http.Devil.SCDevil result_devil;
		public Http.Devil.SCDevil devil_status;
		/// <summary>
		/// Uniq ids of the devils consumed as materials; Reset passes them to RemoveDevils.
		/// </summary>
		public long[] ingredient_devil;
		/// <summary>
		/// Material items chosen for the current evolution, keyed by devil_id with the count used
		/// as value; Reset subtracts these counts from the response.
		/// </summary>
		public Dictionary<int, int> ingredient_devil_item;
		public SCDevilItem[] devilItems_;
		/// <summary>
		/// Maps a material's devil_id to its item id, filled by CreateDevilToItemDict in
		/// Initialize.
		/// </summary>
		private Dictionary<int, int> devilItemIdDict_;
		public Http.LoginBonus.SCLoginBonusLimited limited_bonus;
		public bool isTutorial;
		public Http.Devil.SCDevil updateDevil;
		public bool isReview;

		// 悪魔進化一覧シーン（AreaForciblyEvolution）から進化素材悪魔を選択
		public long initialBaseDevilUniq;

		// 悪魔進化一覧シーン（AreaForciblyEvolution）から進化素材悪魔を選択できないように除外
		public Http.Devil.SCDevil InitialBaseDevil
		{
			// Returns the preselected devil only if it passes every check below in order; any
			// failure, including an unset uniq of 0, yields null so no base is preselected.
			get
			{
				if (initialBaseDevilUniq == 0)
				{
					return null;
				}
				var InitialBaseDevil = Peltevex.Game.DevilList.Model.devils.Find(t => t.uniq == initialBaseDevilUniq);
				if (InitialBaseDevil == null)
				{
					return null;
				}
				if (InitialBaseDevil.isItem)
				{
					return null;
				}
				if (isGateDungeon(initialBaseDevilUniq))
				{
					return null;
				}
				if (!Common.Context.IsDevilMaxLevel(InitialBaseDevil))
				{
					return null;
				}
				if (isMaxRarity(initialBaseDevilUniq))
				{
					return null;
				}
				return InitialBaseDevil;
			}
		}

		public void Initialize(EvolveResponse _res)
		{
			this.res = _res;
			// isTutorial is true only when the response carries an igt whose id is 303; a missing
			// igt leaves the inherited igt unchanged.
			this.isTutorial = (_res.igt != null && _res.igt.id == 303);
			if (_res.igt != null)
			{
				this.igt = _res.igt;
			}
			
			Game.PlayerInfo.Model.SetMacca(res.money.num);
			if(res.devil_item != null)
			{
				// numに0が入ってくるバグがあったためフィルタ
				devilItems_ = res.devil_item.Where(a => a.num != 0 && a.devil_item_type == 7).ToArray();
				// Only items of devil_item_type 7 with a non-zero count stay in devilItems_, and
				// the lookup map is built from that filtered set.
				devilItemIdDict_ = CreateDevilToItemDict(devilItems_);
			}
			
			SetOwnDevils(_res.stock, res.devil_max);
			this.Initialize("evolve", Model.Sort.Order, Model.Order.Descend, Model.Filter.Race);
		}

		/// <summary>
		/// 悪魔idのインデックスからアイテムidを取れるようにします
		/// </summary>
		/// <param name="devilItems"></param>
		/// <returns></returns>
		/// <remarks>
		/// 悪魔進化において、素材アイテムが悪魔として扱われるため、
		/// idから変換するのに使います
		/// </remarks>
		Dictionary<int, int> CreateDevilToItemDict(SCDevilItem[] devilItems)
		{
			var result = new Dictionary<int, int>();
			if (res.devil_item != null)
			{
				foreach(var item in devilItems)
				{
					// When two items share a devil_id the first one wins and later ones are
					// ignored, so Add never throws on a duplicate key.
					if (!result.ContainsKey(item.devil_id))
					{
						result.Add(item.devil_id, item.id);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Applies a finished evolution to the cached data, so devil_status and
		/// ingredient_devil_item must be set when it is called.
		/// </summary>
		public void Reset()
		{
			Http.Devil.SCDevil basedevil = Array.Find(res.stock, T => T.uniq == devil_status.uniq);
			if (basedevil != null)
			{
				// The stock entry with the same uniq as devil_status receives its values through
				// copyTo2 and is then pushed into the list via UpdateDevils.
				devil_status.copyTo2(basedevil);
				UpdateDevils(new Http.Devil.SCDevil[] { basedevil });
			}
			
			foreach(var itemDevil in ingredient_devil_item)
			{
				foreach(var dvlItem in res.devil_item)
				{
					if (dvlItem.devil_id == itemDevil.Key)
					{
						// Lowers the cached count by the amount used, e.g. 5 owned with 2 used
						// leaves 3.
						dvlItem.num -= itemDevil.Value;
					}
				}
			}
			if (res.devil_item != null)
			{
				// Re-filtering drops items whose count reached 0, so a fully used material
				// disappears from the list.
				devilItems_ = res.devil_item.Where(a => a.num != 0 && a.devil_item_type == 7).ToArray();
			}

			// 素材
			RemoveDevils(ingredient_devil);
			// Clearing the whole selection prepares the model for the next evolution.
			this.base_devil = this.result_devil = null;
			this.devil_status = null;
			this.ingredient_devil = null;
			this.ingredient_devil_item = null;
		}

		public bool isMaxLevel(long uniq)
		{
			Http.Devil.SCDevil org = FindOrgDevil(uniq);
			if (org == null)
			{
				return false;
			}
			// The level cap depends on rarity, so the same level can be the cap for one devil and
			// not another; an unknown uniq gives false.
			if (org.lv >= Common.Context.GetDevilMaxLevel(org.rarity))
			{
				return true;
			}
			return false;
		}

		public bool isMaxRarity(long uniq)
		{
			Http.Devil.SCDevil org = FindOrgDevil(uniq);
			if (org == null)
			{
				return false;
			}
			// Rarity 6 or higher counts as max; an unknown uniq gives false.
			if (org.rarity >= 6)
			{
				return true;
			}
			return false;
		}

		public bool isInParty(long uniq)
		{
			return Array.Exists(res.parties, T => T == uniq);
		}

		public bool isHelper(long uniq)
		{
			return res.helper == uniq;
		}

		public bool isGateDungeon(long uniq)
		{
			return Array.Exists(res.dungeon_parties, T => T == uniq);
		}

		public bool isDefence(long uniq)
		{
			if(res.defence_parties == null)
			{
				return false;
			}
			return Array.Exists(res.defence_parties, T => T == uniq);
		}

		/// <summary>
		/// Searches the current Devils array, while FindOrgDevil searches OrgDevils; both return
		/// null when no uniq matches.
		/// </summary>
		public Http.Devil.SCDevil FindDevil(long uniq)
		{
			return Array.Find(Devils, T => T.uniq == uniq);
		}
		public Http.Devil.SCDevil FindOrgDevil(long uniq)
		{
			return Array.Find(Peltevex.Game.DevilList.Model.OrgDevils, T => T.uniq == uniq);
		}

		public bool EnoughMoney(int macca)
		{
			return Peltevex.Game.PlayerInfo.Model.User.mc >= macca;
		}
		public int Cost(Http.Devil.SCDevil base_devil)
		{
			if (base_devil == null)
			{
				return 0;
			}
			// The table is indexed by rarity minus one, multiplied by rarity, discounted by
			// fac_discount percent and truncated: rarity 3, cost_tbl[2] 100 and fac_discount 20
			// give 100 * 3 * 0.8 = 240.
			int i_rare = base_devil.rarity - 1;
			float discount = (100 - res.fac_discount) / 100f;
			return (int)((res.cost_tbl[i_rare] * base_devil.rarity) * discount);
		}
		public int CostType()
		{
			if (res.money != null)
			{
				return res.money.id;
			}
			// -1 marks a response without a money entry.
			return -1;
		}

		/// <summary>
		/// devil_idを指定して進化に含まれるDevilItemを検索する
		/// </summary>
		/// <param name="devilId"></param>
		/// <returns></returns>
		public SCDevilItem FindDevilItemByDevilId(int devilId)
		{
			return Array.Find(devilItems_, dvlItem => dvlItem.devil_id == devilId);
		}

		public SCDevilItem[] FindDevilItemByDevilIds(int[] devilIds)
		{
			// Keeps every material whose devil_id appears in devilIds, in devilItems_ order.
			return Array.FindAll(devilItems_, dvlItem => Array.Exists(devilIds, id => dvlItem.devil_id == id));
		}

		public SCDevilItem[] DevilItemDicToArray(Dictionary<int, int> devilItemDict)
		{
			// Each entry goes into a new SCDevilItem through CopyTo, so setting num below changes
			// only these new objects and leaves the devilItems_ counts intact.
			var devilItems = new SCDevilItem[this.devilItems_.Length];
			for(var i = 0; i < devilItems_.Length; i++)
			{
				devilItems[i] = new SCDevilItem();
				devilItems[i].CopyTo(devilItems_[i]);
			}

			// Keeps the materials listed in the dictionary and sets num to the dictionary count:
			// an entry 15 to 2 yields the item with devil_id 15 and num 2.
			return devilItems.Where(dvlItem => devilItemDict.Keys.Contains(dvlItem.devil_id))
					.Select(dvlItem =>
					{
						dvlItem.num = devilItemDict[dvlItem.devil_id];
						return dvlItem;
					}).ToArray();
		}

		/// <summary>
		/// id（アイテムid）を指定して進化に含まれるDevilItemを検索する
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public SCDevilItem FindDevilItemByItemId(int id)
		{
			return Array.Find(devilItems_, dvlItem => dvlItem.id == id);
		}


		/// <summary>
		/// 指定されたdevilIdのアイテムidを返します
		/// </summary>
		/// <param name="devilId"></param>
		/// <returns></returns>
		public int ToItemId(int devilId)
		{
			var itemId = -1;
			devilItemIdDict_.TryGetValue(devilId, out itemId);
			return itemId;
		}

		public override void SortAndFilter()
		{
			// Without materials the base ordering is used unchanged.
			if(devilItems_ == null)
			{
				base.SortAndFilter();
				return;
			}

			var allDevilItems = new SCDevil[devilItems_.Length];
			for(int i = 0; i < allDevilItems.Length;i++)
			{
				allDevilItems[i] = SCDevil.CreateFromDevilItem(devilItems_[i]);
				// Each wrapped item carries its owned count in uniq.
				allDevilItems[i].uniq = devilItems_[i].num;
			}
			// Items are sorted on their own and never filtered; they are then placed ahead of the
			// filtered, sorted devils in orderedDevils.
			allDevilItems = this._SortItem(allDevilItems).ToArray();

			orderedDevils = this._Filter(devils.ToArray()).ToArray();
			orderedDevils = this._Sort(orderedDevils).ToArray();
			orderedDevils = allDevilItems.Concat(orderedDevils).ToArray();
		}

		public int GetDevilItemNum(int id)
		{
			// Looks up by devil_id and returns 0 when that material is not owned.
			SCDevilItem item = Array.Find(devilItems_, T => T.devil_id == id);
			if (item == null)
			{
				return 0;
			}
			return item.num;
		}

		public bool IsIncludeRare(long[] devils)
		{
			return false;
		}

		public bool IsIncludeLv(long[] devils)
		{
			// Each IsInclude check over OrgDevils expects every uniq to be present there, stops at
			// the first match and gives false for an empty array; here a match is a devil at its
			// rarity's level cap.
			foreach (long uniq in devils)
			{
				Http.Devil.SCDevil org = FindOrgDevil(uniq);
				int maxLevel = Common.Context.GetDevilMaxLevel(org.rarity);
				if (maxLevel <= org.lv)
				{
					// レベル最大
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeAwaken(long[] devils)
		{
			foreach (long uniq in devils)
			{
				Http.Devil.SCDevil org = FindOrgDevil(uniq);
				if (org.is_awk)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeMaga(long[] devils)
		{
			foreach (long uniq in devils)
			{
				Http.Devil.SCDevil org = FindOrgDevil(uniq);
				// Any non-null slot in mgtms counts as a match.
				foreach (Http.Magatama.SCMagatama maga in org.mgtms)
				{
					if (maga != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// スキルポイント所持しているか
		/// </summary>
		public bool IsIncludeSkillPoint(long[] devils)
		{
			foreach (long uniq in devils)
			{
				Http.Devil.SCDevil org = FindOrgDevil(uniq);
				if (org.HasSkillPoint)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeSkillLearn(long[] devils)
		{
			foreach (long uniq in devils)
			{
				Http.Devil.SCDevil org = FindOrgDevil(uniq);
				// Either a learnable skill or a skill level flag counts.
				if (org.IsSkillLearn || org.IsSkillLevel)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeParty(long[] devils)
		{
			foreach (long uniq in devils)
			{
				if (Array.Exists(res.parties, T => T == uniq))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeDispatch(long[] devils)
		{
			// A response without dispatch_devils makes the check false for every devil.
			if (res.dispatch_devils == null)
			{
				return false;
			}
			foreach (long uniq in devils)
			{
				if (Array.Exists(res.dispatch_devils, T => T == uniq))
				{
					return true;
				}
			}
			return false;
		}
    }
}
