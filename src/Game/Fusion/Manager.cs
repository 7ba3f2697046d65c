/*
 * Runs the demon fusion screen's logic. Initialize loads the server's fusion response: stock,
 * party and assignment lists, magnetite data, limits, facility-scaled bonuses and discounts. Setup
 * then derives the distinct stock ids, starts a background search over every pair of them, and
 * builds the multi-fusion recipes. The UI reads the search results, prices a pair with
 * getMagnetite, and validates a pick with FusionCheck. OnFusionExec then swaps the consumed demons
 * for the result, which re-runs the search and rebuilds the recipes. Most lookups resolve a uniq
 * through GetStockDevilUniq against the current stock array.
 */
using FlyText = Peltevex.Common.UI.FlyText;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Devil;
using Peltevex.Http.Facility;
using Peltevex.Http.Fusion;
using Peltevex.Http.User;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Peltevex.Game.Fusion
{
	public class Manager
	{
        private FusionChart chart;
		private SCBD[] devils;
		private SCDevil[] stock;
		/// <summary>
		/// Ids of every stock entry, in stock order and with repeats; stockIdNormalized holds the
		/// same ids once each, in first-appearance order.
		/// </summary>
		private int[] stockId;
		private int[] stockIdNormalized;
		private long[] parties;
		private long[] gateDungeon;
		private long helper;
		private int[] get_devil;
		private int mag_own;
		SCResourceTable[] rare_tbl;
		int grade_up_magne;
		int[] grade_thres_tbl;
		float[] grade_val_tbl;
		private long[] dispatch_devils;
		private long[] defence_parties;
		/// <summary>
		/// Each limit_* array lists demon master ids blocked for one reason; a null array means
		/// nothing is blocked for that reason.
		/// </summary>
		private int[] limit_level_cap;
		private int[] limit_level;
		private int[] limit_quest;
		private int[] limit_dungeon;
		private int[] limit_pict;
		private int[] limit_invalid;
		private int[] limit_facility_level;
		private int max_devil_num;
		private int[] recipe_ids;
		private Recipe[] recipes;
		/// <summary>
		/// Set only by the background search: searchResultUniq keeps one pair per result id,
		/// resultIds holds those result ids, and searchResultDupl keeps every distinct (a, b,
		/// result) pair.
		/// </summary>
		private Pair[] searchResultUniq;
		private int[] resultIds;
		private Pair[] searchResultDupl;
		/// <summary>
		/// Guards searchGeneration and the publishing of search results, so only the newest search
		/// run writes them.
		/// </summary>
		private readonly object searchLock = new object();
		private int searchGeneration;
		private SCFacility facility;
		private Http.Tutorial.SCInGameTutorial tutorial_data;
		private int exp_bonus;
		private int disc_rarity_4;
		private int disc_rarity_5;
		public int tutorial_idx;
		private long[] tutorial_ingr_devils;
		public int focus_multi;
		private int discount_rate;
		private int[] discount_races;
		private int[] discount_rarities;
		public readonly static int DEVIL_RARITY_WARN = 4;
		public FusionChart Chart
        {
            get { return chart; }
        }

		public int MaxDevilNum
        {
			get { return max_devil_num; }
        }

        public SCFacility Facility { get { return facility; } }
		public Http.Tutorial.SCInGameTutorial TutorialData { get { return tutorial_data; } }

		public SCUser User
		{
			get { return PlayerInfo.Model.User; } 
		}

		public int RemainDiscountTimes { get; set; }
		public int MaxDiscountTimes { get; set; }

		/// <summary>
		/// Symmetric race-by-race result table held as a packed upper triangle, since A+B and B+A
		/// give the same race.
		/// </summary>
		public class FusionChart
        {
            private int size;
            private int[] tbl;

            /// <summary>
            /// Copies size*(size+1)/2 entries, so _tbl must hold at least that many; for size 3
            /// that is 6 entries.
            /// </summary>
            public FusionChart(int _size, int[] _tbl)
            {
				size = _size;
				
				tbl = new int[size * (size + 1) / 2];
				for (int i = 0; i < tbl.Length; ++i)
				{
					tbl[i] = _tbl[i];
				}
            }

            /// <summary>
            /// Races are 1-based. After the swap raceA &lt;= raceB, and row r of the triangle
            /// starts at r*(r+1)/2 and holds columns r..size-1. Example with size 3 and races 2 and
            /// 3: zero-based 1 and 2, index 1*3+2-1 = 4, which is entry (1,2). An out-of-range race
            /// returns 0 instead of reading the table.
            /// </summary>
            public int GetRaceType(int raceA, int raceB)
            {
				raceA--;
				raceB--;

                if(raceB < raceA)
                {
					int w = raceA;
					raceA = raceB;
					raceB = w;
				}

				int index = raceA * size + raceB;
				int start = raceA * (raceA + 1) / 2;
				index -= start;
				return (0 <= raceA && raceB < size) ? tbl[index] : 0;
            }

			public int Size { get { return size; } }
        }

		/// <summary>
		/// A candidate fusion: a and b are ingredient master ids, res is the result id and devil
		/// its master record; uniqA and uniqB start at 0 until specific stock demons are chosen.
		/// </summary>
		public class Pair
        {
			public int a;
			public int b;
			public int res;
            public SCBD devil;
            public long uniqA;
            public long uniqB;

            public Pair(int _a, int _b, int _res, SCBD _devil)
			{
				a = _a;
				b = _b;
				res = _res;
                devil = _devil;
                uniqA = 0;
                uniqB = 0;
			}

            /// <summary>
            /// Builds a new two-element array on each read, so changing it does not change the
            /// pair.
            /// </summary>
            public long[] Uniqs {
				get {
					return new long[2] {
						uniqA, uniqB
					};
				}
			}

        }

		/// <summary>
		/// A multi-ingredient fusion recipe, with one concrete stock demon picked per required
		/// ingredient id.
		/// </summary>
		public class Recipe
        {
            private SCDevil[] devils_;
            private long[] uniqs_;

            private int recipe;
            private SCBDRecipe BD;

            private int mag_;

            /// <summary>
            /// For each ingredient id, takes the first stock demon in FindDevilsFromIdForMulti's
            /// preference order, but only if that one is not an arche. Otherwise the slot stays 0
            /// with a null demon, which IsSelected later treats as unselected.
            /// </summary>
            public Recipe(int _recipe, Game.Fusion.Manager mng)
            {
                this.recipe = _recipe;
				this.BD = Peltevex.Common.Context.FindMultiFusionRecipe(recipe);
                uniqs_ = new long[BD.ingr_id.Length];
                devils_ = new SCDevil[uniqs_.Length];
                for(int i = 0; i < uniqs.Length; i++)
                {
                    var result = mng.FindDevilsFromIdForMulti(ids[i]);
                    if (result.Length != 0 && result[0].IsArcheBasic)
                    {
                        uniqs_[i] = result[0].uniq;
                        devils_[i] = result[0];
                    }
                    else
                    {
                        uniqs[i] = 0;
                    }
                }

                this.mag_ = this.BD.mag;

            }
            
            public int size { get { return uniqs.Length; } }
            public int recipe_id { get { return recipe; } }
            public int result_id { get { return BD.res_id; } }
            public int[] ids { get { return BD.ingr_id; } }
            public long[] uniqs { get { return uniqs_; } }
            public SCDevil[] ingr { get { return devils_; } }

            /// <summary>
            /// Replaces only the first slot holding uniq `from`. The new demon record is looked up
            /// from the manager's current stock, so `to` must be in stock.
            /// </summary>
            public void ResetRecipe(Manager mng, long from, long to)
			{
                for(int i = 0; i < uniqs.Length; i++)
				{
                    if(uniqs[i] == from)
					{
						uniqs[i] = to;
						devils_[i] = mng.GetStockDevilUniq(to);
						break;
					}
				}
			}

            public int mag { get { return mag_; } }

            public int fac_lv { get { return BD.fac_lv; } }

        }

		/// <summary>
		/// Must run before Setup. Per-facility-level tables are indexed by facility level minus one
		/// and clamped to the table's ends. For example, level 3 with a two-entry table uses index
		/// 1.
		/// </summary>
		public void Initialize(Peltevex.Http.Fusion.FusionResponse res)
		{
            var bd_chart = Peltevex.Common.Context.GetFusionChart();

			chart = new FusionChart(bd_chart.size, bd_chart.tbl);
			devils = Peltevex.Common.Context.devil;
			max_devil_num = res.devil_max;
			mag_own = res.magn_own;
			helper = res.helper;
			parties = res.parties;
			gateDungeon = res.dungeon_parties;
			defence_parties = res.defence_parties;
			dispatch_devils = res.dispatch_devils;
			get_devil = res.get_devil;
			rare_tbl = res.mag_tbl;
			grade_thres_tbl = res.result_grad_thr;
			grade_val_tbl = res.result_grad_val;
			limit_level_cap = res.limit_level_cap;
			limit_level = res.limit_level;
			limit_quest = res.limit_quest;
			limit_dungeon = res.limit_dungeon;
			limit_pict = res.limit_pict;
			limit_invalid = res.limit_invalid;
			limit_facility_level = res.limit_facility_level;
			facility = res.facility;
			tutorial_data = res.igt;
			tutorial_idx = 0;
			tutorial_ingr_devils = res.tut_ingr_devils;
			disc_rarity_4 = res.disc_rarity_4[Mathf.Clamp(facility.level - 1, 0, res.disc_rarity_4.Length - 1)];
			disc_rarity_5 = res.disc_rarity_5[Mathf.Clamp(facility.level - 1, 0, res.disc_rarity_5.Length - 1)];
			exp_bonus = res.exp_bonus_per[Mathf.Clamp(facility.level - 1, 0, res.exp_bonus_per.Length - 1)];
			stock = res.stock;
			recipe_ids = res.recipe;
			discount_rate = res.discount_rate;
			discount_races = res.discount_race;
			discount_rarities = res.discount_rarity;
			RemainDiscountTimes = res.remain_discount_times;
			MaxDiscountTimes = res.max_discount_times;
		}

		/// <summary>
		/// Order matters only in that both steps need Initialize's stock and recipe ids; SetStock
		/// starts the background search and InitRecipe picks ingredients from stock.
		/// </summary>
		public void Setup()
		{
			SetStock(stock);
			InitRecipe(recipe_ids);
		}

		/// <summary>
		/// Derives only the id arrays and starts a new search; the stock field itself is assigned
		/// by the callers.
		/// </summary>
		public void SetStock(SCDevil[] _stock)
		{
            //ここでStockをセットする
			List<int> lis = new List<int>();
			foreach (var stockUniq in _stock)
			{
				lis.Add(stockUniq.id);
			}

			stockId = lis.ToArray();
            IEnumerable<int> distinct = stockId.Distinct();
			stockIdNormalized = distinct.ToArray();

			Search();
		}

        /// <summary>
        /// Returns the result master id, or 0 when either id is unknown or nothing fits. The result
        /// race comes from the chart. The minimum grade is the integer average of the two grades
        /// plus one. For example, grades 10 and 15 give 25/2+1 = 13. The lowest-grade demon of that
        /// race at or above it wins, skipping ids in limit_invalid.
        /// </summary>
        public int Fusion(int id0, int id1, out SCBD devil)
        {
			devil = null;

			System.Predicate<SCBD> finder0 = (SCBD T) => T.id == id0;
            System.Predicate<SCBD> finder1 = (SCBD T) => T.id == id1;
            SCBD DevilA = System.Array.Find<SCBD>(devils, finder0);
            SCBD DevilB = System.Array.Find<SCBD>(devils, finder1);

            if (DevilA == null || DevilB == null)
            {
                return 0;
            }

			int race = chart.GetRaceType(DevilA.race, DevilB.race);
			int grade = (DevilA.grade + DevilB.grade) / 2 + 1;

			SCBD[] devs = null;

			System.Predicate<SCBD> finder = (SCBD T) => T.race == race && T.grade >= grade && !IsDisableLimit(T.id); 
			devs = System.Array.FindAll<SCBD>(devils, finder);

            if (devs.Length == 0)
            {
                return 0;
            }
            
			System.Array.Sort<SCBD>(devs, (a, b) => a.grade - b.grade);

			devil = devs[0];

            return devs[0].id;
        }

		/// <summary>
		/// Rejects the pair when either ingredient's master record is marked ingr_disable.
		/// </summary>
		private bool FusionPossible(Pair pair, bool ignore_lock)
		{
			var devCalcBase = Common.Context.FindDevil(pair.a);
			var devCalcEat = Common.Context.FindDevil(pair.b);
			if (devCalcBase.ingr_disable || devCalcEat.ingr_disable)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Orders by arche value, then rarity, then level, all ascending.
		/// </summary>
		public SCDevil[] SelectionPrioritySort(SCDevil[] ary)
		{
			return ary.OrderBy(s => s.arc).ThenBy(s => s.rarity).ThenBy(s => s.lv).ToArray();
		}

		/// <summary>
		/// These read the latest published search; until the first background run finishes they
		/// return null, and later they may lag behind a new stock.
		/// </summary>
		public int[] SearchResult()
		{
			return resultIds;
		}

		public Pair[] AllPair()
			{
				return searchResultDupl;
			}

		public Pair[] ReverseSearch(int res)
			{
				var sorted = System.Array.FindAll<Pair>(searchResultDupl, T => T.res == res);
                return sorted;
			}

		/// <summary>
		/// Each call starts a new thread; a run that finishes after a newer one has started
		/// discards its results.
		/// </summary>
		public void Search()
		{
			System.Threading.Thread thread = new System.Threading.Thread(DoSearchThread);
			thread.Start();
		}

        private void DoSearchThread()
        {
			var compares = new List<Pair>();
			var dups = new List<Pair>();
			int gen;
			int[] ids;
			// Takes a generation number and the id array under the lock, so the publish step below
			// can tell whether a newer search has begun.
			lock (searchLock)
			{
				gen = ++searchGeneration;
				ids = stockIdNormalized;
			}

			// Pairs each id with itself and every id after it, giving each unordered pair once.
			// For example, [3,7,9] yields (3,3),(3,7),(3,9),(7,7),(7,9),(9,9).
			IEnumerable<List<int>> pairs
				= from first in ids
				  from second in ids.Skip(ids.TakeWhile(i => i != first).Count())
				  select new[] { first, second }.ToList();

			foreach (var nonDuplicatePair in pairs)
			{
				var result = this.Fusion(nonDuplicatePair[0], nonDuplicatePair[1], out SCBD ret);
				if (result != 0 && FusionPossible(new Pair(nonDuplicatePair[0], nonDuplicatePair[1], result, ret), true))
				{
					// dups keeps each (a, b, result) once; compares keeps only the first pair
					// found for each result id.
					if (dups.FindIndex(T => (T.res == result && T.a == nonDuplicatePair[0] && T.b == nonDuplicatePair[1])) < 0)
					{
						dups.Add(new Manager.Pair(nonDuplicatePair[0], nonDuplicatePair[1], result, ret));
					}
					if (compares.FindIndex(T => T.res == result) < 0)
					{
						compares.Add(new Manager.Pair(nonDuplicatePair[0], nonDuplicatePair[1], result, ret));
					}
				}
			}

			// Both lists are ordered by result grade descending, then by result id ascending.
			compares.Sort((a, b) => (a.devil.grade != b.devil.grade) ? (b.devil.grade - a.devil.grade) : (a.devil.id - b.devil.id));
			var uniq = compares.ToArray();
			var newIds = new int[uniq.Length];
			for (int i = 0; i < newIds.Length; i++)
			{
				newIds[i] = uniq[i].res;
			}

			dups.Sort((a, b) => (a.devil.grade != b.devil.grade) ? (b.devil.grade - a.devil.grade) : (a.devil.id - b.devil.id));
			var dupl = dups.ToArray();
			lock (searchLock)
			{
				// Publishes only if no Search call started after this run took its generation.
				if (gen == searchGeneration)
				{
					searchResultUniq = uniq;
					resultIds = newIds;
					searchResultDupl = dupl;
				}
			}
		}

		/// <summary>
		/// Returns all stock copies of a master id except one uniq, lowest level first.
		/// </summary>
		public SCDevil[] GetStockDevil(int id, long excludeUniq)
		{
			SCDevil[] ary = System.Array.FindAll<SCDevil>(stock, (SCDevil T) => T.id == id && T.uniq != excludeUniq);
			System.Array.Sort<SCDevil>(ary, (a, b) => a.lv - b.lv);
			return ary;
		}

		public SCDevil GetStockDevilUniq(long uniq)
		{
			return System.Array.Find<SCDevil>(stock, T => T.uniq == uniq);
		}

		public SCDevil[] GetStock()
		{
			return stock;
		}

		public bool isInParty(long uniq)
		{
			return System.Array.Exists<long>(parties, T => T == uniq);
		}

		/// <summary>
		/// Treats the id as new only when a get_devil list exists and does not contain it.
		/// </summary>
		public bool isNewDevil(int id)
		{
			return (get_devil == null) ? false : System.Array.Exists<int>(get_devil, T => T == id) == false;
		}

		public bool isHelper(long uniq)
		{
			return helper == uniq;
		}
		public bool isHelper(long[] uniq)
		{
            foreach (var T in uniq)
            {
				if (helper == T)
				{
					return true;
				}
			}
            return false;
		}

		public bool isGateDungeon(long uniq)
		{
			return System.Array.Exists<long>(gateDungeon, T => T == uniq);
		}

		public bool isGateDungeon(long[] uniq)
		{
            foreach (var T in uniq)
            {
				if (System.Array.Exists<long>(gateDungeon, (long A) => A == T))
				{
					return true;
				}
			}
            return false;
		}

		public bool isDefence(long uniq)
		{
			return System.Array.Exists<long>(defence_parties, T => T == uniq);
		}

		public bool isDefence(long[] uniq)
		{
			foreach (var T in uniq)
			{
				if (System.Array.Exists<long>(defence_parties, (long A) => A == T))
				{
					return true;
				}
			}
			return false;
		}
		public bool isIngredientDisable(int id)
        {
			return Peltevex.Common.Context.FindDevil(id).ingr_disable;
        }

        public int getMagnetiteOwn()
        {
            return mag_own;
        }

		/// <summary>
		/// The pair must fuse to a result, since its grade and rarity are read directly. The base
		/// cost comes from the rare_tbl row whose material_avg is within 0.1 of the ingredients'
		/// mean rarity, indexed by result rarity. Grade gain over the ingredient average is scaled
		/// by the value for the highest threshold index reached.
		/// </summary>
		public int getMagnetite(SCDevil dvA, SCDevil dvB)
		{
			// 結果悪魔の出力
			SCBD resultDevil = null;
			Fusion(dvA.id, dvB.id, out resultDevil);

			// それぞれの素材の入手先物質量を計算してレアリティを求める
			SCBD BD_A = Peltevex.Common.Context.FindDevil(dvA.id);
			SCBD BD_B = Peltevex.Common.Context.FindDevil(dvB.id);
			float mat_ave = (BD_A.rarity + BD_B.rarity) / 2.0f;
			float grade_up_magne = 0.0f;

			// Scans from the end and keeps the first threshold the result grade meets.
			for (int i = grade_thres_tbl.Length - 1; i >= 0; i--)
			{
				if (resultDevil.grade >= grade_thres_tbl[i])
				{
					grade_up_magne = grade_val_tbl[i];
					break;
				}
			}

			if (mat_ave < 0) mat_ave = 0;

			// Stays 0 if no rare_tbl row matches the mean rarity.
			int mag_abs = 0;   // 基礎値
			if (rare_tbl == null)
			{
				return 99999999;
			}

			foreach (var rt in rare_tbl)
			{
				if (System.Math.Abs(rt.material_avg - mat_ave) < 0.1f)
				{
					// 結果悪魔のレアリティを取得
					mag_abs = rt.tgt_rarity[resultDevil.rarity];

					break;
				}
			}

			// 割引率値計算
			float discount_rate = 1.0f;

			// The rarity 4 and 5 facility discounts apply only when neither ingredient has an
			// arche value.
			if (dvA.arc == 0 && dvB.arc == 0) {
				if (resultDevil.rarity == 4) {
					discount_rate = (100 - disc_rarity_4) / 100f;
				} else if (resultDevil.rarity == 5) {
					discount_rate = (100 - disc_rarity_5) / 100f;
				}
			}

			// Example: base 1000, result grade 30 against an ingredient average of 25, value 20
			// gives 1000 + 100 = 1100. A 10 percent rarity discount floors this to 990.
			int result = mag_abs + (int)((resultDevil.grade - ((BD_A.grade + BD_B.grade) / 2.0f)) * grade_up_magne);
			result = Mathf.FloorToInt(result * discount_rate);

			// キャンペーンの計算方法が入ってるのでここに追記する必要がある
			if (RemainDiscountTimes == 0 && MaxDiscountTimes != 0)
			{
				return result;
			}
			if (discount_races != null
				&& discount_races.Contains(resultDevil.race)
				&& discount_rarities != null
				&& discount_rarities.Contains(resultDevil.rarity))
			{
				// Example continued: a discount_rate of 20 turns 990 into 792 through integer
				// division.
				result = result * (100 - this.discount_rate) / 100;
			}

			return result;
		}

		/// <summary>
		/// Sums the stock exp of the given demons and applies exp_bonus as a percent, truncated;
		/// for example, 1000 exp at 20 gives 200. Every uniq must be in stock.
		/// </summary>
		public int GetResultExp(long[] uniqs)
		{
			int base_exp = 0;
			foreach (var u in uniqs)
			{
				var d = GetStockDevilUniq(u);
				base_exp += d.exp;
			}

			return (int)((float)base_exp * (float)exp_bonus * 0.01f);
		}

		public bool isLock(long A)
		{
			SCDevil devil = this.GetStockDevilUniq(A);
			return devil.is_lck;
		}

		/// <summary>
		/// True when the stock demon is not an arche.
		/// </summary>
		public bool isArcheBasic(long A)
		{
			SCDevil devil = this.GetStockDevilUniq(A);
			return !devil.IsArche;
		}

		public bool ArcheRuleInvalid(long A, long B)
		{
			SCDevil devilA = this.GetStockDevilUniq(A);
			SCDevil devilB = this.GetStockDevilUniq(B);

			return (devilA.IsArche && devilB.IsArche);
		}

		/// <summary>
		/// A 0 uniq marks an empty slot, so any zero means the selection is incomplete; an empty
		/// array counts as selected.
		/// </summary>
		public bool IsSelected(long[] uniq)
		{
			foreach (long u in uniq)
			{
				if (u == 0)
				{
					return false;
				}
			}

			return true;
		}

		public bool IsIncludeLock(long[] uniq)
		{
			foreach (long u in uniq)
			{
				var devil = GetStockDevilUniq(u);
				if (devil.is_lck)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Two ingredients are rejected only when both are arches; any other count is rejected if
		/// even one is an arche.
		/// </summary>
		public bool ArcheRuleInvalid(long[] uniq)
        {
            if(uniq.Length == 2)
            {
				return ArcheRuleInvalid(uniq[0], uniq[1]);
            }

			foreach (long u in uniq)
			{
				var devil = GetStockDevilUniq(u);
				if (devil.IsArche)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A level cap block hides the plain level block, because of the else-if. The other reasons
		/// add their own newline-terminated messages.
		/// </summary>
		public bool isLimit(out string msg, int devil_id)
		{
			bool limit = false;
			string outmsg = string.Empty;
			var bd = Common.Context.FindDevil(devil_id);

			if (IsLevelCapLimit(devil_id))
			{
				outmsg += TALVORA.Text.Manager.GetText("fusion_because_limit_level_cap") + "\n";
				limit = true;
			}
			else if (IsLevelLimit(devil_id))
			{
				outmsg += TALVORA.Text.Manager.GetText("fusion_because_limit_level", bd.fusion_limit_level.ToString()) + "\n";
				limit = true;
			}
			if (IsQuestLimit(devil_id))
			{
				outmsg += TALVORA.Text.Manager.GetText("fusion_because_limit_quest", bd.fusion_limit_str) + "\n";
				limit = true;
			}
			if (IsDungeonLimit(devil_id))
			{
				outmsg += TALVORA.Text.Manager.GetText("fusion_because_limit_dungeon", bd.fusion_limit_str) + "\n";
				limit = true;
			}
			if (IsPictLimit(devil_id))
			{
				outmsg += TALVORA.Text.Manager.GetText("fusion_because_limit_pict", bd.fusion_limit_str) + "\n";
				limit = true;
			}
			msg = outmsg;
			return limit;
		}

		/// <summary>
		/// Adds the recipe's facility level requirement to the result demon's own limits.
		/// </summary>
		public bool isLimit(out string msg, Recipe recipe)
        {
			bool result = false;
            string resultmsg = string.Empty;
			result = isLimit(out resultmsg, recipe.result_id);
			if( facility.level < recipe.fac_lv)
            {
				resultmsg += TALVORA.Text.Manager.GetText("fusion_because_limit_recipe_", recipe.fac_lv.ToString()) + "\n";
				result = true;
			}
			msg = resultmsg;
			return result;
		}

		/// <summary>
		/// Blocks a recipe when the facility is below its level, or when its result id is listed in
		/// limit_facility_level.
		/// </summary>
		public bool IsFacilityLimit(Recipe recipe)
        {
			if (facility.level < recipe.fac_lv)
            {
				return true;
            }

            if(limit_facility_level == null)
            {
				return false;
            }

			return (System.Array.Exists(limit_facility_level, T => T == recipe.result_id));
		}

        public bool IsLevelCapLimit(int id)
        {
            if(limit_level_cap == null)
            {
				return false;
            }
            return (System.Array.Exists(limit_level_cap, T => T == id));
        }

		public bool IsLevelLimit(int id)
        {
            if(limit_level == null)
            {
				return false;
            }
            return (System.Array.Exists(limit_level, T => T == id));
        }

		bool IsQuestLimit(int id)
        {
            if(limit_quest == null)
            {
				return false;
            }
            return (System.Array.Exists(limit_quest, T => T == id));
        }

		public bool IsDungeonLimit(int id)
        {
            if(limit_dungeon == null)
            {
				return false;
            }
            return (System.Array.Exists(limit_dungeon, T => T == id));
        }

		bool IsPictLimit(int id)
		{
			if (limit_pict == null)
			{
				return false;
			}
			return (System.Array.Exists(limit_pict, T => T == id));
		}

		bool IsDisableLimit(int id)
		{
			if (limit_invalid == null)
			{
				return false;
			}
			return (System.Array.Exists(limit_invalid, T => T == id));
		}

		// チュートリアルチェック
		public bool isTutorial()
		{
			if (TutorialData == null)
			{
				return false;
			}
			// Only these two tutorial ids count as the fusion tutorial.
			if (TutorialData.id == 300 || TutorialData.id == 316)
			{
				return true;
			}
			return false;
		}

		public void TutorialClear()
		{
			tutorial_data = null;
			tutorial_idx = 0;
		}

		public long[] TutorialDevils()
		{
			return tutorial_ingr_devils;
		}

		/// <summary>
		/// Sorts false before true, so non-arche, unlocked, non-helper and non-dungeon demons come
		/// first, then lower rarity and lower level. Recipe takes the head of this list.
		/// </summary>
		public SCDevil[] FindDevilsFromIdForMulti(int id)
		{
            IEnumerable<SCDevil> query = from T in stock
                    where (T.id == id)
                    orderby T.IsArche, T.is_lck, isHelper(T.uniq), isGateDungeon(T.uniq), T.rarity, T.lv
                    select T;

			var res = query.ToArray();

			return res;
		}

		/// <summary>
		/// With no recipe ids from the server, the full recipe list from Context is used.
		/// </summary>
		private void InitRecipe(int[] sc)
		{
			if(sc == null)
            {
				sc = Peltevex.Common.Context.GetMultiFusionRecipes();
			}

			recipes = new Recipe[sc.Length];
			for(int i = 0; i < recipes.Length; i++)
			{
				recipes[i] = new Recipe(sc[i], this);
			}
		}

		public Recipe[] GetRecipes()
		{
			return recipes;
		}

		/// <summary>
		/// Single throws unless exactly one recipe has this id.
		/// </summary>
		public Recipe GetRecipe(int id)
		{
			var res = recipes.Single((s =>
			{
				return s.recipe_id == id;
			}));

			return (res);
		}

		public Recipe ResetRecipe(int id, long from, long to)
		{
			var recipe = GetRecipe(id);
			recipe.ResetRecipe(this, from, to);
			return recipe;
		}

		/// <summary>
		/// Swapping an ingredient is possible only when stock holds another demon with the same
		/// master id.
		/// </summary>
		public bool CanChange(long uniq)
        {
			var devil = GetStockDevilUniq(uniq);
			var bd_id = devil.BD.id;

			var count = stock.Count(T => T.id == bd_id);
			return 1 < count;
		}

		/// <summary>
		/// Checks run in order and only the first failure shows a message, and only when fly is
		/// set. The tutorial makes the cost zero. A limit on the result id then forces false
		/// without a message of its own.
		/// </summary>
		public bool FusionCheck(long[] uniqs, int result_id, int cost, bool fly, Recipe recipe = null)
        {
			var mag = getMagnetiteOwn();
			var tmp_cost = (isTutorial()) ? (0) : (cost);
			bool result = false;

			if (IsSelected(uniqs) == false)
			{
				if(fly) FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_select_devil"));
			}
			else if (mag < tmp_cost)
			{
				if(fly) FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_not_enough_mag"));
			}
			else if (ArcheRuleInvalid(uniqs) == true)
			{
				if (fly) FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_premium"));
			}
			else if (isGateDungeon(uniqs) == true)
			{
				if (fly) FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_dungeon"));
			}
			else if (isDefence(uniqs) == true)
			{
				if (fly) FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_defence"));
			}
			else if (isHelper(uniqs) == true)
			{
				if (fly) FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_helper"));
			}
			else if (IsIncludeLock(uniqs) == true)
			{
				if (fly) FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_lock"));
			}
			else if (recipe != null && facility.level < recipe.fac_lv)
			{
				if(fly) FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_limit_recipe_"));
			}
			else
			{
				result = true;
			}

			string msg;
			if (isLimit(out msg, result_id))
			{
				result = false;
			}

			return result;
        }

		public bool MultiFusionCheck(Recipe recipe, bool fly)
        {
			return FusionCheck(recipe.uniqs, recipe.result_id, recipe.mag, fly, recipe);
		}

		/// <summary>
		/// Every uniq must appear in stock exactly once, since the new array is sized for removing
		/// all of them and adding one result.
		/// </summary>
		public void OnFusionExec(long[] uniqs, SCDevil result_devil, int cost_mag)
		{
			// 旧stockからuniqsを取り除いて新stockを作る
			int save_num = stock.Length - uniqs.Length + 1;
			SCDevil[] tmp_stock = new SCDevil[save_num];
			int sp = 0;
			for (int i = 0; i < stock.Length; i++)
			{
				if (System.Array.Exists(uniqs, T => T == stock[i].uniq) == false)
				{
					tmp_stock[sp++] = stock[i];
				}
			}
			// The result demon always goes in the last slot.
			tmp_stock[sp] = result_devil;	// 結果はここに代入

			stock = tmp_stock;	// Request時にShallowCopyが渡されるのでこれでOK
			// Re-derives ids and starts a new search, so search results lag until it finishes.
			SetStock(stock);

			mag_own -= cost_mag;
			// Keeps the shared user model's magnetite in step with the local count.
			PlayerInfo.Model.User.mg = mag_own;

			// Rebuilt so each recipe's ingredient picks no longer point at consumed demons.
			InitRecipe(recipe_ids);
		}

		/// <summary>
		/// アーケForセ条件用追加
		/// uniqAかuniqBどちらかのアーケIDを返します
		/// 片方がアーケでないと確定していることが前提です
		/// </summary>
		public int GetArche(long uniqA, long uniqB)
        {
			var devA = this.GetStockDevilUniq(uniqA);
			var devB = this.GetStockDevilUniq(uniqB);

            if (devA.arc != 0)
            {
				return devA.arc;
            }

			return devB.arc;
        }

		public bool IsIncludeRare(long[] devils)
        {
			return false;
		}

		public bool IsIncludeLv(long[] devils)
		{
			foreach (var T in devils)
			{
				var dev = GetStockDevilUniq(T);
				if (dev.IsLevelMax)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeAwaken(long[] devils)
		{
			foreach (var T in devils)
			{
				var dev = GetStockDevilUniq(T);
				if (dev.is_awk)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeMaga(long[] devils)
		{
			foreach (var T in devils)
			{
				var dev = GetStockDevilUniq(T);
                // Any non-null entry in mgtms counts as holding one.
                foreach(var m in dev.mgtms)
                {
                    if(m != null)
                    {
						return true;
                    }
                }
			}
			return false;
		}

		public bool IsIncludeSkillPoint(long[] devils)
		{
			foreach (var T in devils)
			{
				var dev = GetStockDevilUniq(T);
				if (dev.HasSkillPoint)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeSkillLearn(long[] devils)
		{
			foreach (var T in devils)
			{
				var dev = GetStockDevilUniq(T);
				if (dev.IsSkillLearn || dev.IsSkillLevel)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeParty(long[] devils)
		{
			foreach (var T in devils)
			{
				if (System.Array.Exists<long>(parties, (long A) => A == T))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A null dispatch list means no demon is on dispatch.
		/// </summary>
		public bool IsIncludeDispatch(long[] devils)
		{
			if (dispatch_devils == null)
			{
				return false;
			}

			foreach (var T in devils)
			{
				if (System.Array.Exists<long>(dispatch_devils, (long A) => A == T))
				{
					return true;
				}
			}
			return false;
		}
	}
}
