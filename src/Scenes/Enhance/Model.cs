/*
 * Holds the data behind the enhance screen, built from one enhance response, and computes cost and
 * experience for a chosen base and its ingredients. Initialize must run first: it stores the
 * response, keeps the held devil items of type 6, maps each devil id to its item id, and loads
 * owned devils into the inherited list. SortAndFilter puts those items, turned into pseudo-devils,
 * ahead of the sorted devils. After an enhancement, Reset writes the new base into the stock,
 * takes used items and devils out of the list, and clears the selection.
 */
using Peltevex.Http;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


namespace Peltevex.Scenes.Enhance
{
	public class Model : Game.DevilList.Model
	{
		private Http.Enhance.EnhanceResponse res;

		public readonly static int DEVIL_RARITY_WARN = 4;

		// 編集画面のベースとなる魔魔
		public Http.Devil.SCDevil base_devil = null;
		public Http.Devil.SCDevil result_devil = null;
		public Http.Devil.SCDevil devil_status = null;

		// 編集画面の魔魔の素材魔魔
		public long[] ingredient_devil = null;

		// 編集画面の魔魔の素材アイテム
		public Dictionary<int, int> ingredient_devil_item = null;
		public long initialBaseDevilUniq = 0;	// はじめから編集元に指定されていた魔魔.なしなら0

		public bool success = false;
		public bool isTutorial = false;

		public Http.Item.SCDevilItem[] devilItems_;
		Dictionary<int, int> devilItemIdDict_;

		public Http.Devil.SCDevil updateDevil = null;

		/// <summary>
		/// Gives the preselected base only if it is still usable: null when no uniq was set, when
		/// it is not owned, when it is an item, when it guards a gate dungeon or when it is already
		/// at max level.
		/// </summary>
		public Http.Devil.SCDevil InitialBaseDevil
		{
			get
			{
				if (initialBaseDevilUniq == 0)
				{
					return null;
				}
				Http.Devil.SCDevil devil = devils.Find(t => t.uniq == initialBaseDevilUniq);

				// 所持していない
				if (devil == null)
				{
					return null;
				}

				// アイテムは対象外
				if (devil.isItem)
				{
					return null;
				}

				// 門番は対象外
				if (isGateDungeon(initialBaseDevilUniq))
				{
					return null;
				}

				if (Common.Context.IsDevilMaxLevel(devil))
				{
					return null;
				}

				return devil;
			}
		}

		public void Initialize(Http.Enhance.EnhanceResponse _res)
		{
			res = _res;

			// The tutorial flag depends on igt being present, so a missing igt never counts as the
			// tutorial.
			isTutorial = (_res.igt != null) && (_res.igt.id == 302);

			if (_res.igt != null)
			{
				igt = _res.igt;
			}

			Game.PlayerInfo.Model.SetMacca(res.money.num);

            if (res.devil_item != null)
			{
				// Only items of type 6 with a non-zero count are kept, so items that are used up
				// drop out of the list.
				devilItems_ = res.devil_item.Where(a => a.num != 0 && a.devil_item_type == 6).ToArray();
			}

			// Must follow the filter above, because the map is built from devilItems_. For
			// duplicate devil ids the first item id wins.
			devilItemIdDict_ = CreateDevilToItemDict(devilItems_);

			// 編集担当(魔魔と素材)
			SetOwnDevils(_res.stock, res.devil_max);

			Initialize("enhance", Sort.Order, Order.Descend, Filter.Race);
		}

		Dictionary<int, int> CreateDevilToItemDict(Http.Item.SCDevilItem[] devilItems)
		{
			Dictionary<int, int> devilDict = new Dictionary<int, int>();
            if (res.devil_item != null)
			{
				foreach (var devilItem in devilItems)
				{
					if (!devilDict.ContainsKey(devilItem.devil_id))
					{
						devilDict.Add(devilItem.devil_id, devilItem.id);
					}
				}
			}
			return devilDict;
		}

		public void Reset()
		{
			// 魔魔のuniqもかわってっからupdateする
			Http.Devil.SCDevil stock_devil = Array.Find(res.stock, (Http.Devil.SCDevil T) => {return T.uniq == devil_status.uniq; });
			
			if(stock_devil != null)
			{
				devil_status.copyTo2(stock_devil);
				UpdateDevils(new Http.Devil.SCDevil[]{stock_devil});
			}

			// アイテムフィールドも更新
			foreach(var di in ingredient_devil_item)
			{
				foreach(var devilItems in res.devil_item)
				{
					if(devilItems.devil_id == di.Key)
					{
						devilItems.num -= di.Value;
					}
				}
			}

            if (res.devil_item != null)
			{
				devilItems_ = res.devil_item.Where(a => a.num != 0 && a.devil_item_type == 6).ToArray();
			}

			RemoveDevils(ingredient_devil);

			base_devil = result_devil = devil_status = null;
			ingredient_devil = null;
			ingredient_devil_item = null;
			success = false;
		}

        public bool isInParty(long uniq)
        {
            return Array.Exists(res.parties, (long T) => { return T == uniq; });
        }

		public bool isHelper(long uniq)
		{
			return (res.helper == uniq);
		}
		
        public bool isGateDungeon(long uniq)
        {
            return Array.Exists(res.dungeon_parties, (long T) => { return T == uniq; });
        }

		public bool isDefence(long uniq)
		{
			if(res.defence_parties == null)
			{
				return false;
			}
			return Array.Exists(res.defence_parties, (long T) => { return T == uniq; });
		}

        /// <summary>
        /// Sums the ingredient values as rare_tbl[rarity-1] × (1 + (lv-1)·lv_bns/1000), times (1 +
        /// race_bns/100) when the race matches the base. For example, with rare_tbl 100, lv 11,
        /// lv_bns 50 and race_bns 20 on a match: 100 × 1.5 × 1.2 = 180. The total is truncated to
        /// int.
        /// </summary>
        private int plusExp(long base_uniq, long[] ingr_uniq)
        {
            Http.Devil.SCDevil base_d = devils.Find((Http.Devil.SCDevil T) => { return (T.uniq == base_uniq); });

			var ingrs = devils.FindAll((Http.Devil.SCDevil T) => { return Array.Exists(ingr_uniq, (long T2) => { return (T2 == T.uniq); }); });
            var fee = 0f;

            foreach (var d in ingrs)
            {
                var base_fee = res.rare_tbl[d.rarity - 1];
                var lv_rate = 1 + ((d.lv-1) * (res.lv_bns * 0.001f));
				var race_rate = (base_d.BD.race == d.BD.race) ? 1 + (res.race_bns * 0.01f) : 1;
                var ingr_fee = base_fee * lv_rate * race_rate;

                fee += ingr_fee;
            }

            return (int)fee;
        }

		public Http.Devil.SCDevil FindOrgDevil(long uniq)
		{
			return Array.Find(OrgDevils, (Http.Devil.SCDevil T) => { return T.uniq == uniq; });
		}

		public Http.Devil.SCDevil FindDevil(long uniq)
		{
			return Array.Find(Devils, (Http.Devil.SCDevil T) => { return T.uniq == uniq;});
		}

		public bool EnoughMoney(int macca)
		{
			return (Game.PlayerInfo.Model.User.mc >= macca);
		}

        /// <summary>
        /// Fee is cost_tbl[rarity-1] × base lv × ingredient count × (100 - fac_discount)/100,
        /// truncated. For example, 10 × 20 × 3 × 0.9 = 540.
        /// </summary>
        public int Cost(Http.Devil.SCDevil base_devil, int ingr_num)
        {
			if(base_devil == null)
			{
				return 0;	// 出ることはないが念の為
			}
            int rare = base_devil.rarity -1;
            int lv = base_devil.lv; 
            
			float discount =  (100 - res.fac_discount) / 100.0f;

			int fee = (int)((res.cost_tbl[rare] * lv) * ingr_num * discount);

            return fee;
        }

        public int CostType()
        {
            if (res.money != null)
                return res.money.id;
            return -1;
        }

		/// <summary>
		/// Devils whose id maps to a devil item are left out of the devil sum, and items add value
		/// × num instead. The total is then capped so base exp never passes the exp floor of its
		/// max level. For example, with floor 1000, base exp 900 and a gain of 300, the result is
		/// 100.
		/// </summary>
		public int PlusExp(Http.Devil.SCDevil baseDevil, Http.Devil.SCDevil[] ingrDevils, Http.Item.SCDevilItem[] ingrDevilItems)
		{
			int exp = 0;

			var uniqs = ingrDevils
				.Where(dvl => !devilItemIdDict_.ContainsKey(dvl.id))
				.Select(dvl => dvl.uniq).ToArray();

			exp += plusExp(baseDevil.uniq, uniqs);

			if (ingrDevilItems != null)
			{
				foreach (var item in ingrDevilItems)
				{
					exp += item.value * item.num;
				}
			}

			int floor = Common.Context.GetExpFloor(Common.Context.GetDevilMaxLevel(baseDevil.rarity));

            if (floor < (exp + baseDevil.exp))
                exp = floor - baseDevil.exp;

			return exp;
		}

		public Http.Item.SCDevilItem FindDevilItemByDevilId(int devilId)
		{
			return Array.Find(devilItems_, (Http.Item.SCDevilItem dvlItem) => { return dvlItem.devil_id == devilId; });
		}

		public Http.Item.SCDevilItem[] FindDevilItemByDevilIds(int[] devilIds)
		{
			return Array.FindAll(devilItems_, dvlItem => Array.Exists(devilIds, id => dvlItem.devil_id == id) );
		}

		public Http.Item.SCDevilItem FindDevilItemByItemId(int id)
		{
			return Array.Find(devilItems_, (Http.Item.SCDevilItem dvlItem) => { return dvlItem.id == id; });
		}

		/// <summary>
		/// Works on copies of devilItems_, so the counts set from the dictionary do not change the
		/// held items. Only items whose devil_id is a key are returned.
		/// </summary>
		public Http.Item.SCDevilItem[] DevilItemDicToArray(Dictionary<int, int> devilItemDict)
		{
			Http.Item.SCDevilItem[] clones = new Http.Item.SCDevilItem[devilItems_.Length];
			for(int i = 0; i < devilItems_.Length; i++)
			{
				clones[i] = new Http.Item.SCDevilItem();
				clones[i].CopyTo(devilItems_[i]);
			}

			return clones
				.Where(dvlItem => devilItemDict.Keys.Contains(dvlItem.devil_id))
				.Select(dvlItem =>
				{
					dvlItem.num = devilItemDict[dvlItem.devil_id];
					return dvlItem;
				}).ToArray();
		}

		public int ToItemId(int devilId)
		{
			int itemId = -1;
			if (!devilItemIdDict_.TryGetValue(devilId, out itemId))
			{
				itemId = -1;
			}
			return itemId;
		}

		/// <summary>
		/// Items become pseudo-devils whose uniq carries the held count. They are sorted by
		/// _SortItem, are not filtered, and are placed before the filtered and sorted owned devils.
		/// </summary>
		public override void SortAndFilter()
		{
            if (devilItems_ != null)
			{
				var instantiatedDevils = new Http.Devil.SCDevil[devilItems_.Length];
				for (int i = 0; i < instantiatedDevils.Length; i++)
				{
					instantiatedDevils[i] = Http.Devil.SCDevil.CreateFromDevilItem(devilItems_[i]);
					instantiatedDevils[i].uniq = devilItems_[i].num;
				}

				instantiatedDevils = _SortItem(instantiatedDevils).ToArray();

                orderedDevils = _Filter(devils.ToArray()).ToArray();
                orderedDevils = _Sort(orderedDevils).ToArray();

				orderedDevils = instantiatedDevils.Concat(orderedDevils).ToArray();
			}
			else
			{
				base.SortAndFilter();
			}
		}

		public int GetDevilItemNum(int id)
		{
			Http.Item.SCDevilItem item = Array.Find(devilItems_, (Http.Item.SCDevilItem T) => {return T.devil_id == id; });
			if(item == null)
			{
				return 0;
			}

			return item.num;
		}

		/// <summary>
		/// In this and the following checks, a 0 entry is an empty slot and is skipped. Each check
		/// returns true at the first match.
		/// </summary>
		public bool IsIncludeRareOrg(long[] devils)
		{
			foreach(long devil in devils)
			{
				if(devil == 0)
				{
					continue;
				}
				Http.Devil.SCDevil org = FindOrgDevil(devil);
				if(DEVIL_RARITY_WARN <= org.rarity)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeLvOrg(long[] devils)
		{
			foreach(long devil in devils)
			{
				if(devil == 0)
				{
					continue;
				}
				Http.Devil.SCDevil org = FindOrgDevil(devil);
				int maxLevel = Common.Context.GetDevilMaxLevel(org.rarity);
				if(maxLevel <= org.lv)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeAwakenOrg(long[] devils)
		{
			foreach(long devil in devils)
			{
				if(devil == 0)
				{
					continue;
				}
				Http.Devil.SCDevil org = FindOrgDevil(devil);
				if(org.is_awk)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeMagaOrg(long[] devils)
		{
			foreach(long devil in devils)
			{
				if(devil == 0)
				{
					continue;
				}
				Http.Devil.SCDevil org = FindOrgDevil(devil);

				// Any non-null entry in mgtms counts.
				foreach(var mgtm in org.mgtms)
				{
					if(mgtm != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsIncludeSkillPointOrg(long[] devils)
		{
			foreach(long devil in devils)
			{
				if(devil == 0)
				{
					continue;
				}
				Http.Devil.SCDevil org = FindOrgDevil(devil);

				if(org.HasSkillPoint)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeSkillLearnOrg(long[] devils)
		{
			foreach(long devil in devils)
			{
				if(devil == 0)
				{
					continue;
				}
				Http.Devil.SCDevil org = FindOrgDevil(devil);

				if((org.IsSkillLearn) || (org.IsSkillLevel))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeParty(long[] devils)
		{
			foreach(long devil in devils)
			{
				if(devil == 0)
				{
					continue;
				}

				if(Array.Exists(res.parties, (long T) => { return T == devil; }))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeDispatch(long[] devils)
		{
			if(res.dispatch_devils == null)
			{
				return false;
			}

			foreach(long devil in devils)
			{
				if(devil == 0)
				{
					continue;
				}

				if(Array.Exists(res.dispatch_devils, (long T) => { return T == devil; }))
				{
					return true;
				}
			}
			return false;
		}
	}
}
