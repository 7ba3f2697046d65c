/*
 * Models one side of a battle, player or enemy, as an array of devil units plus a shared
 * press-turn counter, a summoner, per-id analyze records and a world passive. The constructor
 * orders the incoming devils, appends an optional helper, builds the action order and totals unit
 * press turns into ModelPressTurn. During a turn, currentActiveUnit and nextActiveUnit walk the
 * action order through the nextActive_ and prevActive_ cursors, skipping dead units, and return
 * null once press turns run out unless told to ignore them. The select methods fill an Action's
 * targetEffects_ and numTargets_ by HP, weakness, status or random choice. Init runs each unit's
 * Init and then Reset(false), which puts both cursors back at the first position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Utility;
using Peltevex.Http;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Scenes.Battle.Skill;
using Peltevex.Scenes.Battle.Devil;
using Peltevex.Game;
using Peltevex.Game.Battle;
using Peltevex.Game.Devil;
using RandomWELL = Peltevex.Common.RandomWELL;
using SCDevil = Peltevex.Http.Battle.SCDevil;


namespace Peltevex.Scenes.Battle
{
	public class ModelGroup : IEnumerable
	{
		/// <summary>
		/// Slot array of the group's units. Each unit also carries an Index; it starts equal to its
		/// slot, and ResetOrder swaps Index values along with slots, so the two stay equal after
		/// reordering.
		/// </summary>
		private ModelDevil[]			units_				= new ModelDevil[0];

		public enum GroupType
		{
			Player,
			Enemy,
			None,
		}

		private GroupType				groupType_;
		public GroupType				Type 				{ get { return groupType_; } }

		/// <summary>
		/// Maps an action position to a slot in units_. SpeedOrder builds it, and CurrentActive,
		/// PrevActive and OrderUnit read through it.
		/// </summary>
		private int[]					atvOrder_;

		private ModelPressTurn			pressTurn_;

		private ModelSummoner			summoner_;

		public int 						Length 				{ get { return units_.Length; } }

		/// <summary>
		/// Indexes by slot, not by action order. Use OrderUnit for action order.
		/// </summary>
		public ModelDevil this[int index]
		{
			get { return units_[index]; }
		}
		
		public int LiveCount
		{
			get { return units_.Count (devil =>!devil.IsDead()); }
		}
		
		public int DeadCount
		{
			get { return units_.Count (devil => devil.IsDead()); }
		}
		
		public bool DeadAny
		{
			get { return Array.Exists(units_, devil => devil.IsDead()); }
		}

		/// <summary>
		/// True when some unit is dead and IsTalkDead is false for that unit.
		/// </summary>
		public bool DeadAnyWithTalk
		{
			get { return Array.Exists(units_, devil => devil.IsDead() && !devil.IsTalkDead); }
		}

		public int DeadOnceCount
		{
			get { return units_.Count (devil => devil.IsDeadOnce()); }
		}

		public ModelPressTurn PressTurn
		{
			get { return pressTurn_; }
		}

		public bool ExistHelper
		{
			get
			{
				foreach (var unit in units_) { if (unit.IsHelper) { return true; } }
				return false;
			}
		}

		public ModelDevil CurrentActive
		{
			// Does not check for death. With an empty group, the array access throws.
			get { return units_[atvOrder_[nextActive_]]; }
		}
		
		public ModelDevil PrevActive
		{
			get { return units_[atvOrder_[prevActive_]]; }
		}

		/// <summary>
		/// Starts at the last unit returned by nextActiveUnit. If that unit is dead, it steps
		/// forward through action order with wraparound until it finds a living unit or comes back
		/// to the start. Example with 3 units and prevActive_ = 1 dead: it checks positions 2, then
		/// 0, then stops at 1. If that finds nobody, it scans slots in order, and it returns a dead
		/// unit only when all are dead.
		/// </summary>
		public ModelDevil PrevActiveAlive
		{
			get
			{
				var activeDevil = units_[atvOrder_[prevActive_]];
				int next = prevActive_;
				if (activeDevil.IsDead())
				{
					do{
						next = clampRotate(next + 1, units_.Length);
						activeDevil = OrderUnit(next);
						if(false == activeDevil.IsDead()){break;}
						
					}while(next != prevActive_);
				}
				if (activeDevil.IsDead())
				{
					foreach (var devil in units_)
					{
						if (devil == null || devil.IsDead()){continue;}
						activeDevil = devil;
						break;
					}
				}
				return activeDevil;
			}
		}

		/// <summary>
		/// Action position of the unit that nextActiveUnit returns next. prevActive_ holds the
		/// position it returned last time.
		/// </summary>
		private ObscuredInt						nextActive_;
		private ObscuredInt						prevActive_;

		public ModelSummoner					Summoner 		{ get { return summoner_; } }

		private Analyze[]						analyze_;
		public Analyze[]						AnalizeInfo		{ get { return analyze_; } }

		public bool								IsPlayer 		{ get { return groupType_ == GroupType.Player; } }
		public bool								IsEnemy 		{ get { return groupType_ == GroupType.Enemy; } }

		private Devil.WorldPassive				worldPassive_	= new Devil.WorldPassive();
		public Devil.WorldPassive				WorldPsv		{ get { return worldPassive_; } }
		
		/// <summary>
		/// Both arrays get one extra slot when a helper is given. Example: 4 devils plus a helper
		/// gives 5 slots, with the helper at slot 4.
		/// </summary>
		public ModelGroup(GroupType groupType, SCDevil[] devils, SCDevil helper, Peltevex.Http.Summoner.SCSummoner summoner, bool isAlzFake)
		{
			units_ 		= new ModelDevil[helper != null ? devils.Length + 1 : devils.Length];
			atvOrder_ 	= new int[helper != null ? devils.Length + 1 : devils.Length];
			
			if (isAlzFake)
			{
			}
			
			groupType_ = groupType;
			
			var _devils = new List<SCDevil>(devils);
			
			// Only the player's devils are reordered here. SortOrder yields uniq ids, each is
			// matched back to its devil, and ids with no matching devil are skipped.
			if (IsPlayer)
			{
				// 自分ユーザーな場合のみ並び順を保証する
				var order = Peltevex.Game.Battle.Common.SortOrder(_devils);
				var newDevils = new List<SCDevil>();
				foreach (var elm in order)
				{
					var item = _devils.Find(_data => (long)_data.uniq == elm);
					if (item == null){continue;}
					newDevils.Add(item);
				}
				_devils = newDevils;
			}
			
			// Every unit must end up with an Analyze. Devils with no record from CreateAnalyze get
			// a new one with attr 0, appended so FindAnalyze finds it later. Devils sharing an id
			// share the first matching record.
			analyze_ = Analyze.CreateAnalyze(_devils.ToArray());
			
			for(int i = 0; i < _devils.Count; i++)
			{
				var analyze = FindAnalyze(_devils[i].id);
				if (analyze == null)
				{
					analyze			= new Analyze();
					analyze.id		= _devils[i].id;
					analyze.attr	= 0;
					Array.Resize(ref analyze_, analyze_.Length+1);
					analyze_[analyze_.Length - 1] = analyze;
				}
				// The slot number i becomes the unit's initial Index.
				units_[i] = new ModelDevil(_devils[i], this, i, analyze, isAlzFake);
			}
			
			if (helper != null)
			{
				var helperAnalyze = FindAnalyze(helper.id);
				if (helperAnalyze == null)
				{
					helperAnalyze		= new Analyze();
					helperAnalyze.id	= helper.id;
					helperAnalyze.attr	= 0;
					Array.Resize(ref analyze_, analyze_.Length+1);
					analyze_[analyze_.Length - 1] = helperAnalyze;
				}
				// The helper takes the slot after the regular devils, and its Pressturn is forced
				// to 1 whatever its data holds.
				units_[_devils.Count] = new ModelDevil(helper, this, _devils.Count, helperAnalyze, isAlzFake);
				units_[_devils.Count].IsHelper	= true;
				units_[_devils.Count].Pressturn	= 1;
			}
			
			summoner_ = new ModelSummoner(summoner);

			// This must run after units_ is filled, because SpeedOrder reads each unit's Uniq and
			// InitData.
			SpeedOrder();

			// The starting press-turn count is the sum of every unit's Pressturn. The bonus is the
			// summoner's param-1 sum for key 13, passed through Number.roundUp.
			int totalPressturn = 0;
			foreach (var unit in units_){totalPressturn += unit.Pressturn;}
			worldPassive_.Setup(units_);
			int plusPressTurn = Number.roundUp(summoner_.getSummationParam1(13));
			pressTurn_	= new ModelPressTurn(totalPressturn, plusPressTurn, groupType_);

			// Clears the last-used list, so displayUsedSummonerSkill starts with nothing to show.
			summoner_.clearLastUsed();
		}

		/// <summary>
		/// Adds each last-used summoner skill to the cast display and then clears the list, so each
		/// use is shown once.
		/// </summary>
		public void displayUsedSummonerSkill(SummonerSkillCast summonerSkillCast)
		{
			if (summoner_ == null || summoner_.CountLastUsed <= 0){return;}
			var skills = summoner_.LastUsed;
			for (var i = 0; i < summoner_.CountLastUsed; ++i)
			{
				summonerSkillCast.addItem(skills[i]);
			}
			summoner_.clearLastUsed();
		}

		/// <summary>
		/// Same as displayUsedSummonerSkill, but reads and clears the message stored for one
		/// timing. It does nothing when no message exists for that timing.
		/// </summary>
		public void DisplayUsedSummonerSkill(SummonerSkillCast summonerSkillCast, ModelSummoner.MessageTiming timing)
		{
			if (summoner_ == null){return;}
			var message = summoner_.FindMessage(timing);
			if (message == null){return;}
			var skills = message.LastUsed;
			for (var i = 0; i < message.CountLastUsed; ++i)
			{
				summonerSkillCast.addItem(skills[i]);
			}
			message.ClearLastUsed();
		}

		/// <summary>
		/// Collects only the summoner skills with disp_type 2. It raises no event when none
		/// qualify.
		/// </summary>
		public void ShowStartSummonerSkill()
		{
			if (summoner_ == null){return;}
			List<Peltevex.Http.SummonerSkill.SCObsBD> target = new List<Peltevex.Http.SummonerSkill.SCObsBD>();
			foreach (var skill in summoner_.Skills)
			{
				if (skill.disp_type != 2){continue;}
				
				target.Add(skill);
			}
			if (target.Count == 0){return;}
			EventManager.SafeTrigger(new EventSummonerMessage(){skills = target});
		}

		public int findIndex(Predicate<ModelDevil> predicate)
		{
			return Array.FindIndex(units_, predicate);
		}

		/// <summary>
		/// Null units, dead units and a null func never match, so the result is -1 in those cases.
		/// </summary>
		public int FindIndexWithAlive(Func<ModelDevil, bool> func)
		{
			var index = Array.FindIndex(units_, delegate (ModelDevil devil) {
				if(devil == null){return false;}
				if(devil.IsDead()){return false;}
				if(func == null){return false;}
				return func(devil);
			});
			return index;
		}
		
		public bool IsExistWithAlive(Func<ModelDevil, bool> func)
		{
			return 0 <= FindIndexWithAlive(func);
		}
		
		/// <summary>
		/// Weak is a bit mask. Example: Weak 0b0101 with attr 4 matches, while attr 2 does not.
		/// </summary>
		private static bool matchWeakpoint(ModelDevil unit, int attr)
		{
			if (unit.IsDead()){return false;}
			return 0 != (unit.Weak & attr);
		}
		
		private static bool matchHaveBadStatus(ModelDevil unit, int status)
		{
			return unit.Conditions.hasType((short)status);
		}
		
		private static bool matcNotHaveStatusWithNotDead(ModelDevil unit, int status)
		{
			return !unit.IsDead() && !unit.Conditions.hasType((short)status);
		}

		/// <summary>
		/// Used with 0 to pick units with HP above zero.
		/// </summary>
		private static bool matchGreaterThanHP(ModelDevil unit, int hp)
		{
			return unit.HP > hp;
		}

		private static bool matchLessThanEqualHP(ModelDevil unit, int hp)
		{
			return unit.HP <= hp;
		}

		/// <summary>
		/// Used with 0 to find units at zero HP that did not die by talk, which makes them
		/// candidates for revival.
		/// </summary>
		private static bool matchLessThanEqualHPWithTalk(ModelDevil unit, int hp)
		{
			return unit.HP <= hp && !unit.IsTalkDead;
		}

		/// <summary>
		/// Starts from the identity order, which the player keeps because its devils were already
		/// sorted in the constructor. For the enemy, each sorted uniq is mapped back to its slot.
		/// Example: slot uniqs [30, 10, 20], with SortOrder returning [10, 20, 30], give atvOrder_
		/// [1, 2, 0].
		/// </summary>
		public void SpeedOrder()
		{
			for (int i = 0; i < atvOrder_.Length; i++) atvOrder_[i] = i;
			if (IsPlayer){return;}
			
			{
				List<long> uniqs = new List<long>();
				List<SCDevil> devils = new List<SCDevil>();
				for (int i = 0; i < atvOrder_.Length; i++)
				{
					uniqs.Add(OrderUnit(i).Uniq);
					devils.Add(OrderUnit(i).InitData);
				}
				var sortUniqs = Peltevex.Game.Battle.Common.SortOrder(devils.ToList());
				for (int i = 0; i < sortUniqs.Count; i++)
				{
					atvOrder_[i] = uniqs.FindIndex(_data => _data == sortUniqs[i]);
				}
			}
		}
	
		public IEnumerator<ModelDevil> GetEnumerator()
		{
			return ((IEnumerable<ModelDevil>)units_).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return units_.GetEnumerator();
		}
		
		/// <summary>
		/// Null slots are skipped here, unlike in most other loops.
		/// </summary>
		public void Init()
		{
			foreach (var unit in units_)
			{
				if (unit == null){continue;}
				unit.Init();
			}
			Reset(false);
		}
		
		/// <summary>
		/// Always rewinds the cursors and per-turn action counts. Only when resetPressTurn is true
		/// does it rebuild the press turns, adding a random summoner bonus for key 13 and
		/// SkillSummoner.PressUpWithDead when summoner data exists.
		/// </summary>
		public void Reset(bool resetPressTurn)
		{
			ResetNextActive();
			
			foreach (var unit in units_)
			{
				unit.ResetActionCountInTurn();
			}
			
			if(resetPressTurn)
			{
				int totalPressturn = 0;
				foreach (var unit in units_) { if (unit.IsDead()) { totalPressturn += unit.Pressturn;} }
				int plusPressTurn = 0;
				if(summoner_.SCSummoner != null)
				{
					float rate;
					if (summoner_.tryGetSummationParam1RandomByParam2(out rate, 13))
					{
						plusPressTurn += Number.roundUp(rate);
					}
					plusPressTurn += SkillSummoner.PressUpWithDead(this);
				}
				pressTurn_.reset(totalPressturn, plusPressTurn);
			}
		}

		public void ResetNextActive()
		{
			nextActive_ = 0;
			prevActive_ = 0;
		}
		
		/// <summary>
		/// Bubble sort of the non-helper slots by AGI, highest first. It assumes the helper sits in
		/// the last slot, so that slot is left in place. The swap exchanges Index values too, so
		/// each Index keeps matching its slot. atvOrder_ is not rebuilt here. It always returns
		/// true.
		/// </summary>
		public bool ResetOrder()
		{
			int end = ExistHelper ? units_.Length - 1 : units_.Length;
			int i;
			System.Action<int, int> swap = (int i0, int i1) => {
				ModelDevil temp = units_[i0];
				units_[i0] = units_[i1];
				units_[i1] = temp;
				
				var t = units_[i0].Index;
				units_[i0].Index = units_[i1].Index;
				units_[i1].Index = t;
			};
			for (i = 1; i < end; i++)
			{
				for (int j = end - 1; j >= i; j--)
				{
					if (units_[j - 1].AGI < units_[j].AGI) { swap(j - 1, j); }
				}
			}
			return true;
		}
		
		public ModelDevil getUnitByUniqueId(long uniqId)
		{
			foreach (var unit in units_)
			{
				if (uniqId == unit.Uniq) return unit;
			}
			return null;
		}
		
		/// <summary>
		/// Matches on the unit's Index field, not on the slot.
		/// </summary>
		public ModelDevil getUnitByIndex(int index)
		{
			foreach (var unit in units_)
			{
				if (index == unit.Index){return unit;}
			}
			return null;
		}

		/// <summary>
		/// Returns the slot holding the unit with this Index. It returns 0 when no unit matches,
		/// which looks the same as slot 0.
		/// </summary>
		public int getOrderByIndex(int index)
		{
            for (int i = 0; i < units_.Length; i++)
            {
                if (index == units_[i].Index){return i;}
            }
			return 0;
		}
		
		public ModelDevil getFirstUnit()
		{
			return currentActiveUnit(true);
		}
		
		/// <summary>
		/// Returns the current unit without advancing the cursors, unless that unit is marked Dead.
		/// In that case nextActiveUnit skips ahead and moves the cursors.
		/// </summary>
		public ModelDevil currentActiveUnit(bool ignorePressTurn = false)
		{
			if (!ignorePressTurn && pressTurn_.isEmpty()) { return null; }
			
			var unit = CurrentActive;
			
			if (ModelDevil.checkStatus(unit.getStatus(), ModelDevil.Status.Dead))//遅延死亡対応
			{
				return nextActiveUnit(ignorePressTurn);
			}

			return unit;
		}

		public ModelDevil OrderUnit(int index)
		{
			return units_[atvOrder_[index]];
		}

		/// <summary>
		/// Returns the current unit and advances the cursor past it, with wraparound. Example: 3
		/// units, nextActive_ = 2 and alive: it returns the unit at position 2, then sets
		/// prevActive_ = 2 and nextActive_ = 0. If the current unit is dead, it searches forward
		/// for a living one and moves the cursor past that unit. If everyone is dead, it returns
		/// the dead current unit.
		/// </summary>
		public ModelDevil nextActiveUnit(bool ignorePressTurn = false)
		{
			if (!ignorePressTurn && pressTurn_.isEmpty()) { return null; }
			
			
			var unit = CurrentActive;
			var next = clampRotate(nextActive_ + 1, units_.Length);
			
			if (ModelDevil.checkStatus(unit.getStatus(), ModelDevil.Status.Dead))//遅延死亡対応
			{
				while (next != nextActive_)
				{
					if (!ModelDevil.checkStatus(OrderUnit(next).getStatus(), ModelDevil.Status.Dead))
					{
						unit = OrderUnit(next);
						next = clampRotate(next + 1, units_.Length);
						break;
					}
					next = clampRotate(next + 1, units_.Length);
				}
			}
			
			prevActive_ = nextActive_;
			nextActive_ = next;
			
			return unit;
		}
		
		/// <summary>
		/// An empty group counts as all dead.
		/// </summary>
		public bool isAllDead()
		{
			foreach (var unit in units_)
			{
				if (ModelDevil.checkStatus(unit.getStatus(), ModelDevil.Status.Dead) == false)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Keeps the requested target if that unit is alive. Otherwise it picks the living unit
		/// with the lowest Index, or returns the original index when none is alive.
		/// </summary>
		public int adjustTarget(int targetIndex)
		{
			var target = getUnitByIndex(targetIndex);
			if (targetable(target)) return targetIndex;
			
			for (int i = 0; i < units_.Length; i++)
			{
				target = getUnitByIndex(i);
				if (targetable(target)) return target.Index;
			}
			
			return targetIndex;
		}
		
		public ModelDevil findByEnemyType(int type)
		{
			foreach (var unit in units_)
			{
				if (unit.EnemyType == type)
					return unit;
			}
			return null;
		}
		
		/// <summary>
		/// Returns the first boss, gatekeeper or not. FindBoss skips gatekeepers.
		/// </summary>
		public ModelDevil findBossOrGateKeeper()
		{
			foreach (var unit in units_)
			{
				if (unit.IsBoss == true)
					return unit;
			}
			return null;
		}
		
		public ModelDevil FindBoss()
		{
			foreach (var unit in units_)
			{
				if(unit.IsBoss == true && !unit.IsGateKeeper)
				{
					return unit;
				}
			}
			return null;
		}
		
		
		/// <summary>
		/// The press-turn operations delegate to ModelPressTurn, and their bool results come from
		/// there.
		/// </summary>
		public bool decPressTurn()
		{
			return pressTurn_.dec();
		}
		public bool decHalfPressTurn()
		{
			return pressTurn_.decHalf();
		}
		public void decHalfPassPressTurn()
		{
			pressTurn_.decHalfPass();
		}
		
		public bool addPressTurn()
		{
			return pressTurn_.add();
		}
		
		public bool addHalfPressTurn()
		{
			return pressTurn_.addHalf();
		}
		
		public void decAllPressTurn()
		{
			pressTurn_.decAll();
		}
		
		/// <summary>
		/// Picks the living unit with the highest HP. The strict comparison keeps the earliest slot
		/// on ties. Units with 0 HP are never picked, because bestHP starts at 0. When nothing
		/// qualifies, the action is left unchanged.
		/// </summary>
		public void selectOne(Action action)
		{
			int result = -1;
			int bestHP = 0;
			for (int i = 0; i < units_.Length; i++)
			{
				if (ModelDevil.checkStatus(units_[i].getStatus(),ModelDevil.Status.Dead)){continue;}
				if (bestHP < units_[i].HP)
				{
					bestHP = units_[i].HP;
					result = i;
				}
			}
			//actionとModelとのリンクを設定
			if (result < 0){return;}
			action.numTargets_			= 1;
			action.targetEffects_[0].Unit	= units_[result];
		}
		
		/// <summary>
		/// Chooses randomly among units with HP above zero. When none exist, numTargets_ is set to
		/// 0.
		/// </summary>
		public void selectOneRandom(Action action)
		{
			int result = RandomWELL.selectRandom(units_, 0, matchGreaterThanHP);
			if(0 <= result)
			{
				action.numTargets_				= 1;
				action.targetEffects_[0].Unit	= units_[result];
			}
			else
			{
				action.numTargets_				= 0;
			}
		}
		
		/// <summary>
		/// A running-minimum predicate. ObjectUtil.select passes the current lowest value by ref,
		/// seeded with int.MaxValue, and this returns true only when it finds a new lower living
		/// HP.
		/// </summary>
		public static bool matchLowestHP(ModelDevil unit, ref int lowestHP)
		{
			if (ModelDevil.checkStatus(unit.getStatus(),ModelDevil.Status.Dead)){return false;}
			if (unit.HP < lowestHP)
			{
				lowestHP = unit.HP;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Falls back to a random living target when no unit was selected.
		/// </summary>
		public void selectOneLowestHP(Action action)
		{
			int result = ObjectUtil.select(units_, int.MaxValue, matchLowestHP);
			
			if (result < 0)
			{
				selectOneRandom(action);		
			}
			else
			{
				action.numTargets_					= 1;
				action.targetEffects_[0].Unit		= units_[result];
			}
		}
		public static bool matchLowestHPPerdecemmille(ModelDevil unit, ref int lowestHPPerdecemmille)
		{
			if (unit.IsDead()){return false;}
			if (unit.HPPerdecemmille < lowestHPPerdecemmille)
			{
				lowestHPPerdecemmille = unit.HPPerdecemmille;
				return true;
			}
			return false;
		}
		
		public void selectOneLowestHPRatio(Action action)
		{
			int result = ObjectUtil.select(units_, int.MaxValue, matchLowestHPPerdecemmille);
			
			if (result < 0)
			{
				selectOneRandom(action);		
			}
			else
			{
				action.numTargets_					= 1;
				action.targetEffects_[0].Unit		= units_[result];
			}
		}
		
		public void selectOneWeakPoint(Action action, int attribute)
		{
			// Attribute 0 or 128 skips the weakness search and picks at random.
			if (attribute == 0 || attribute == 128)
			{
				selectOneRandom(action);
				return;
			}	
			
			int candidate = RandomWELL.selectRandom(units_, attribute, matchWeakpoint);
			if (candidate < 0)
			{
				selectOneRandom(action);
				return;
			}
			else
			{
				action.numTargets_             	 = 1;
				action.targetEffects_[0].Unit	 = units_[candidate];
			}
		}
		
		/// <summary>
		/// The branches are tried in order. No active part means a random target. A heal with
		/// ressurect above 0 picks a dead unit that did not die by talk. A bad-status heal picks a
		/// unit with the matching condition. Any other heal picks the lowest HP ratio. Heal
		/// branches that find no candidate fall through to the buff check, and the last fallback is
		/// random.
		/// </summary>
		public void selectOneRestore(Action action, Peltevex.Http.DevilSkill.SCObsBD skill, bool isTargetLow)
		{
			if (skill.active == null)
			{
				selectOneRandom(action);
				return;
			}
			
			var active = skill.active;
			
			if (skill.active.heal != null)
			{
				var atvHeal = skill.active.heal;
				if (0 < atvHeal.ressurect)
				{
					int candidate = RandomWELL.selectRandom(units_, 0, matchLessThanEqualHPWithTalk);
					if (0 <= candidate)
					{
						action.numTargets_					= 1;
						action.targetEffects_[0].Unit		= units_[candidate];
						return;
					}
				}
				else if (active.IsBadHeal())
				{
					//ターゲットはスキル定義で複数いる場合可変。回復方法によって判定。
					int candidate = -1;
					// The first set cure flag, in this order, chooses the condition type passed to
					// hasType.
					if (atvHeal.poison){candidate = RandomWELL.selectRandom(units_, 1, matchHaveBadStatus);}
					else if (atvHeal.bind){candidate = RandomWELL.selectRandom(units_, 2, matchHaveBadStatus);}
					else if (atvHeal.charm){candidate = RandomWELL.selectRandom(units_, 3, matchHaveBadStatus);}
					else if (atvHeal.close){candidate = RandomWELL.selectRandom(units_, 4, matchHaveBadStatus);}
					else if (atvHeal.infirmity){candidate = RandomWELL.selectRandom(units_, 6, matchHaveBadStatus);}
					else if (atvHeal.curse){candidate = RandomWELL.selectRandom(units_, 5, matchHaveBadStatus);}
					
					if (0 <= candidate)
					{
						action.numTargets_					= 1;
						action.targetEffects_[0].Unit		= units_[candidate];
						return;
					}
				}
				else
				{
					//体力回復は残り体力の少ない個体
					selectOneLowestHPRatio(action);
					return;
				}
			}
			
			// When isTargetLow is set, this block is skipped. Otherwise the first buff field that
			// is set chooses a condition type, and the pick is a living unit that does not yet
			// have that condition.
			if (active.good != null && !isTargetLow)
			{
				//ターゲットはスキル定義で複数いる場合可変。バフ効果によって判定。
				var atvGood = active.good;
					
				int candidate = -1;
				if (atvGood.charge_phy > 0){candidate = RandomWELL.selectRandom(units_, 11, matcNotHaveStatusWithNotDead);}
				else if (atvGood.charge_mag > 0){candidate = RandomWELL.selectRandom(units_, 12, matcNotHaveStatusWithNotDead);}
				else if (atvGood.force_critical > 0){candidate = RandomWELL.selectRandom(units_, 13, matcNotHaveStatusWithNotDead);}
				else if (atvGood.good_barrier){candidate = RandomWELL.selectRandom(units_, 14, matcNotHaveStatusWithNotDead);}
				else if (atvGood.good_redia){candidate = RandomWELL.selectRandom(units_, 15, matcNotHaveStatusWithNotDead);}
				else if (atvGood.repel_phy > 0){candidate = RandomWELL.selectRandom(units_, 8, matcNotHaveStatusWithNotDead);}
				else if (atvGood.repel_mag > 0){candidate = RandomWELL.selectRandom(units_, 9, matcNotHaveStatusWithNotDead);}
				else if (atvGood.repel_almighty > 0){candidate = RandomWELL.selectRandom(units_, 16, matcNotHaveStatusWithNotDead);}
				else if (atvGood.avoid_death > 0){candidate = RandomWELL.selectRandom(units_, 10, matcNotHaveStatusWithNotDead);}
				
				if (0 <= candidate)
				{
					action.numTargets_					= 1;
					action.targetEffects_[0].Unit		= units_[candidate];
					return;
				}
			}
			
			selectOneRandom(action);
		}
		
		/// <summary>
		/// Lists living units in slot order, starting from a count of zero.
		/// </summary>
		public void selectAll(Action action)
		{
			action.numTargets_ = 0;
			for (int i = 0; i < units_.Length; i++)
			{
				if (units_[i].IsDead()){continue;}
				action.targetEffects_[action.numTargets_].Unit = units_[i];
				action.numTargets_++;
			}
		}
		
		/// <summary>
		/// Dead units count only if they did not die by talk.
		/// </summary>
		public void selectAllDeads(Action action)
		{
			action.numTargets_ = 0;
			for (int i = 0; i < units_.Length; i++)
			{
				if (units_[i].IsTalkDead){continue;}
				if (!units_[i].IsDead()){continue;}
				action.targetEffects_[action.numTargets_].Unit = units_[i];
				action.numTargets_++;
			}
		}

		/// <summary>
		/// Draws with replacement, so the same unit can fill several of the count targets. When the
		/// skill's analyze-open check reports true, the draw is limited to living units that pass
		/// IsAnalyzeBlindCheck, unless none pass. Example: with 3 candidates and a draw of 1, the
		/// second candidate in slot order is taken. A group with no living units leaves the action
		/// untouched.
		/// </summary>
		public void selectRandom(Action action, int count)
		{			
			int liveCount = LiveCount;
			if (liveCount <= 0){return;}
			
			action.numTargets_ = 0;
			
			var skill = action.command_.Skill;
			bool isBlind = false;
			if (skill != null)
			{
				bool? isResult = null;
				Peltevex.Scenes.Battle.Skill.Common.AnalyzeOpenWorked(skill, this, isWorked => isResult = isWorked);
				if (isResult != null && (bool)isResult)
				{
					isBlind = true;
					var num = units_.Count(devil => !devil.IsDead() && Peltevex.Scenes.Battle.Skill.Common.IsAnalyzeBlindCheck(devil));
					if (num <= 0)
					{
						isBlind = false;
					}
					else
					{
						liveCount = num;
					}
				}
			}
			
			while (action.numTargets_ < count)
			{
				int selected = UnityEngine.Random.Range(0, liveCount);
				int aliveCount = 0;
				for (int i = 0; i < units_.Length; i++)
				{
					if (units_[i].IsDead()){continue;}
					if (isBlind && Peltevex.Scenes.Battle.Skill.Common.IsAnalyzeBlindCheck(units_[i]) == false)
					{
						continue;
					}
					if (aliveCount == selected)
					{
						action.targetEffects_[action.numTargets_].Unit = units_[i];
						action.numTargets_++;
						break;
					}
					aliveCount++;
				}
			}
		}
		
		/// <summary>
		/// RandomWELL fills list with up to count distinct dead, non-talk-dead slots. The targets
		/// are written from the end of the list back to the start.
		/// </summary>
		public void selectRandomDeads(Action action, int count)
		{			
			int deadCount = Length - LiveCount;
			if (deadCount <= 0){return;}
			
			int[] list;
			int pickedCount = RandomWELL.selectMultipleRandom(out list, count, units_, 0, matchLessThanEqualHPWithTalk);
			
			action.numTargets_ = pickedCount;
			while(0 < pickedCount)
			{
				pickedCount--;
				action.targetEffects_[pickedCount].Unit = units_[list[pickedCount]];
			};
		}
		
		/// <summary>
		/// Returns the first record with this id, or null.
		/// </summary>
		public Analyze FindAnalyze(int id)
		{
			if (analyze_ == null){return null;}
			
			foreach(var analyze in analyze_)
			{
				if (analyze.id == id)
				{
					return analyze;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns whether attr sets any bit that was not already set, checked before UpdateAnalyze
		/// changes the record. Example: attr 0b0011 plus 0b0100 gives true, while adding 0b0001
		/// gives false.
		/// </summary>
		public bool updateAnalyze(ModelDevil devil, int attr)
		{
			var analyze = devil.Analyze;
			if (analyze == null){return false;}
			
			bool addsNewBit = (analyze.attr != (analyze.attr | (ushort)attr));
			devil.UpdateAnalyze(attr);
			return addsNewBit;
		}
		
		/// <summary>
		/// Gathers the condition texts for every unit and raises a single info event, and only when
		/// at least one text exists.
		/// </summary>
		public void updateGoodConditions()
		{
			var texts = new List<string>();
			for (int i = 0; i < units_.Length; i++)
			{
				ModelDevil unit = units_[i];
				var useConditions = unit.updateGoodConditions();
				var eventTexts = useConditions.Select(type => Const.Text.Condition(false, type, Const.Text.Name(unit)));
				if (eventTexts.Count() <= 0){continue;}
				texts.AddRange(eventTexts);
			}
			if (0 < texts.Count)
			{
				EventManager.SafeTrigger(new EventBattleInfo(){enumerator = texts.GetEnumerator()});
			}
		}

		public void ClearAllStatus()
		{
			for (int i = 0; i < units_.Length; ++i)
			{
				units_[i].ClearAllCondition();
			}
		}
		
		// 移動で状態クリアするものを消す
		public void ClearWaveMoveStatus()
		{
			for (int i = 0; i < units_.Length; ++i)
			{
				ModelDevil unit = units_[i];
				if(null == unit){continue;}
				unit.clearBuffDebuff();
			}
		}
		
		// 移動で付与バフ効果クリアするものを消す
		public void ClearWaveMoveEnhance()
		{
			for (int i = 0; i < units_.Length; ++i)
			{
				ModelDevil unit = units_[i];
				if(null == unit){continue;}
				unit.Enhance.WaveClear();
			}
		}
		
		/// <summary>
		/// The values come from the first living unit in slot order only, narrowed to sbyte. With
		/// no living unit, the cleared Buff is returned.
		/// </summary>
		public ModelDevil.Buff getBuffInfo()
		{
			var buff = new ModelDevil.Buff();
			buff.clear();
			for(int i = 0; i < units_.Length; i++)
			{
				if(!units_[i].IsDead())
				{
					buff.atkTurn_		= (sbyte)units_[i].BuffAttackTurn;
					buff.vitTurn_		= (sbyte)units_[i].BuffVitalityTurn;
					buff.agiTurn_		= (sbyte)units_[i].BuffAgilityTurn;
					buff.atk_			= (sbyte)units_[i].BuffAttack;
					buff.vit_			= (sbyte)units_[i].BuffVitality;
					buff.agi_			= (sbyte)units_[i].BuffAgility;
					buff.isAtkChantPlayer_	= units_[i].BuffAttackChantPlayer;
					buff.isVitChantPlayer_	= units_[i].BuffVitalityChantPlayer;
					buff.isAgiChantPlayer_	= units_[i].BuffAgilityChantPlayer;
					break;
				}
			}
			return buff;
		}
		
		/// <summary>
		/// On the player's turn, this decrements only the buffs not chanted by the player. On the
		/// enemy's turn, it decrements only those chanted by the player.
		/// </summary>
		public void decBuffTurn()
		{
			var battle_mng = BattleCommon.Singleton<GameManager>.Instance;
			bool isPlayerGroup = battle_mng.IsPlayerTurn;
			for(int i = 0; i < units_.Length; i++)
			{
				ModelDevil devil = units_[i];
				if(isPlayerGroup)
				{
					if(!devil.BuffAttackChantPlayer)
						devil.decTurnBuffAttack();
					if(!devil.BuffVitalityChantPlayer)
						devil.decTurnBuffVitality();
					if(!devil.BuffAgilityChantPlayer)
						devil.decTurnBuffAgility();
				}
				else
				{
					if(devil.BuffAttackChantPlayer)
						devil.decTurnBuffAttack();
					if(devil.BuffVitalityChantPlayer)
						devil.decTurnBuffVitality();
					if(devil.BuffAgilityChantPlayer)
						devil.decTurnBuffAgility();
				}
			}
		}
		
		public void checkBuffStatus()
		{
		}
		
		/// <summary>
		/// Drops every unit's HP to zero with incHP(-HP) and sets DefeatType to 1.
		/// </summary>
		public void forceDefeatTypes()
		{
			if(units_ == null){return;}

			for(int i = 0; i < units_.Length; i++)
			{
				units_[i].incHP(-units_[i].HP);
				units_[i].DefeatType = 1;
			}
		}

		/// <summary>
		/// Example output: [{"uniq": 5,"type": 1},{"uniq": 7,"type": 0}]. A comma goes between
		/// entries but not after the last one.
		/// </summary>
		public string getDefeatTypesAsJson()
		{
			if(units_ == null){return string.Empty;}

			StringBuilder buf = SharedStringBuilder.get();
			buf.Append('[');
			for(int i = 0; i < units_.Length; i++)
			{
				buf.AppendFormat("{{\"uniq\": {0},\"type\": {1}}}", units_[i].Uniq, units_[i].DefeatType);
				if(i < (units_.Length - 1))
				{
					buf.Append(',');
				}
			}
			buf.Append(']');
			return buf.ToString();
		}

		public bool IsExistRareDevil()
		{
			foreach(var unit in units_)
			{
				if (unit.IsRare){return true;}
			}
			return false;
		}

		public void AIAutoRefresh()
		{
			foreach (var unit in units_)
			{
				if (unit == null){continue;}
				unit.Auto.Refresh();
			}
		}

		/// <summary>
		/// Wraps only at the top. Example: clampRotate(3, 3) gives 0, and clampRotate(2, 3) gives
		/// 2.
		/// </summary>
		static private int clampRotate(int value, int endVal)
		{
			return (endVal <= value) ? 0 : value;
		}

		/// <summary>
		/// A value below minVal wraps to endVal - 1, and a value at or above endVal wraps to
		/// minVal.
		/// </summary>
		static private int clampRotate(int value, int minVal, int endVal)
		{
			if (value < minVal) return endVal -1;
			if (endVal <= value) return minVal;
			
			return value;
		}

		private bool targetable(ModelDevil unit)
		{
			return unit != null && !unit.IsDead();
		}
	}
}
