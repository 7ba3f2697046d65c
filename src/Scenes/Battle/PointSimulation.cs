/*
 * Picks a battle command for an AI-controlled devil by scoring a plain attack and each affordable
 * active skill against a point table chosen by the unit's AI type, then writing the best choice
 * into the Action. simulate loads the table, records the unit's own group in parts_ and deep
 * clones of living opponents in targets_, fills candidates_, and scores them through doAttack and
 * doSkill. Skill scoring recurses through doSkillReq over target modes and chained skills. The
 * effect evaluators add up table points from GetPoint, which matches table rows by reference key
 * and condition. The arrays are reset by clear() after each decision.
 */
using UnityEngine;
using TALVORA;
using Peltevex;
using Peltevex.Http;
using Peltevex.Http.DevilSkill;
using Peltevex.Game.Battle;
using Peltevex.Scenes.Battle.Act;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Http.Battle;
using Peltevex.Game.Devil;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
	public class PointSimulation
	{
		public class Verbose : TALVORA.Common.Verbose<Verbose> {}
		public class VerboseError : TALVORA.Common.Verbose<Verbose> {}

		// 非対象を意味する定数
		const int TargetTypeNone = -1;

		/// <summary>
		/// Capacity of candidates_. Slot 0 is always the attack, so simulate, which adds one entry
		/// per usable active skill, can hold at most 19 skills.
		/// </summary>
		public const int MaxCandidates = 20;
		/// <summary>
		/// Live references to every member of the acting unit's group, dead ones included. The
		/// array has five fixed slots, so a group must have at most five members. Unused slots stay
		/// null, and doSkillAllOther skips them when the whole array is passed.
		/// </summary>
		ModelDevil[] parts_ = new ModelDevil[5];
		/// <summary>
		/// Deep clones of the opponent group's living members, with unknown info cleared, so
		/// scoring works on copies. GetCorrectTarget maps a chosen clone back to the live devil by
		/// its position.
		/// </summary>
		ModelDevil[] targets_ = new ModelDevil[5]; //敵のグループに属している悪魔
		int numParts_ = 0;
		int numTargets_ = 0;
		int numCandidates_ = 0;
		/// <summary>
		/// Point table rows for the acting unit's AI type. They are rebuilt at the start of each
		/// simulate call, and every GetPoint lookup scans all of them.
		/// </summary>
		PointElement[] mPointTable;
		/// <summary>
		/// Scoring slots: index 0 is the plain attack and 1 onward are skills, with numCandidates_
		/// counting the filled ones. Entry is a struct, so callers pass elements by ref to change
		/// them in place.
		/// </summary>
		Entry[] candidates_ = new Entry[MaxCandidates];

		// 計算用のコンテキストの参照
		PointCalcContext mPointCalcContext = new PointCalcContext();

		public PointSimulation()
		{
			AIPointDebug.GetInstance();

			AIPointDebug.SafeInitialize();
		}

		/// <summary>
		/// Chooses and fills in the unit's command for this turn. The order of steps matters: the
		/// point table and snapshots must exist before scoring, GetCorrectTarget must run while
		/// targets_ still holds the clones, and the winner must be copied out of candidates_ before
		/// clear() wipes them.
		/// </summary>
		public void simulate(Action action, Model model)
		{
			GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
			GameData.WaveData waveData = gameManager.Wave;

			TALVORA.Common.Verbose<Verbose>.Enabled = true;

			// 使用する構造体を初期化
			mPointCalcContext.Clear();
			
			// 行動悪魔
			ModelDevil unit = action.unitEffect_.Unit;
			// Turn and wave feed CheckCondition codes 3 (first turn) and 4 (final wave).
			mPointCalcContext.mTurn = waveData.Turn;
			mPointCalcContext.mWave = model.Wave;
			mPointCalcContext.mWaveMax = model.WaveMax;

			AIPointDebug.SafeCreate(model.Wave, waveData.Turn, unit.Name);

			ModelGroup opGroup = action.oppositeGroup_;
			int aiType = unit.AIType;

			// パラメータマスタ読み込み
			// AI固有のパラメータを読み込む
			SCAIPointTable masterList = null;
			// Takes the first table whose ai_type matches; any later table for the same type is
			// ignored.
			foreach(SCAIPointTable Ref in Common.Context.ai_point_table)
			{
				if (Ref.ai_type == aiType)
				{
					masterList = Ref;
					break;
				}
			}
			// With no table for this AI type the unit passes, and clear() still runs so the
			// counters end at zero.
			if (null == masterList)
			{
				// データなし
				action.command_.Type = CommandType.Pass;
				action.command_.Name = TALVORA.Text.Manager.GetText("battle_action_pass");
				clear();
				return;
			}
			// Each master row is copied into a PointElement, so the next unit, possibly of another
			// AI type, gets its own rows.
			this.mPointTable = new PointElement[masterList.point_set.Length];
			for (int i = 0; i < masterList.point_set.Length; i++)
			{
				this.mPointTable[i] = new PointElement(
					masterList.point_set[i].condition,
					masterList.point_set[i].ref_,
					masterList.point_set[i].calc_op,
					masterList.point_set[i].value
				);
			}

			// 体力の合計
			int unitHP = 0;

			//同じグループにいる自分
			foreach (ModelDevil part in unit.Group)
			{
				parts_[numParts_] = part;
				numParts_++;
				unitHP += part.HPMax;
			}

			// 相手の生きている悪魔の体力合計算出
			int oppositeHPTotal = 0;

			//敵のグループにいる悪魔
			foreach (ModelDevil target in opGroup)
			{
				//死んでいたら除外
				if (ModelDevil.checkStatus(target.getStatus(), ModelDevil.Status.Dead))
				{
					continue;
				}

				//敵のグループの悪魔をコピーして入れる
				targets_[numTargets_] = target.DeepClone();

				//不明な情報にする
				targets_[numTargets_].ClearUnknownInfo();
				// The total uses the max HP of living opponents only. Drain points are later
				// scored as a percentage of this total.
				oppositeHPTotal += target.HPMax;

				numTargets_++;
			}

			mPointCalcContext.mEnemyTotalMaxHp = oppositeHPTotal;

			// アタックの候補1個目
			candidates_[0].type_ = (int) CommandType.Attack;
			// The attack always occupies candidate 0, so it is scored even when no skill
			// qualifies.
			numCandidates_ = 1;

			// スキルの候補[1]以降 行動に沿った順番になっている
			if (!unit.Conditions.hasType(4))
			{
				// Skills are gathered only when the unit lacks condition type 4. Each skill the
				// unit can pay for and has not used up gets a slot, in the order of unit.Actives.
				foreach (SCObsBD skill in unit.Actives)
				{
					if (!unit.HasEnoughCost(skill) || unit.IsOverUseLimit(skill))
					{
						continue;
					}
					candidates_[numCandidates_].type_ = (int) CommandType.Skill;
					candidates_[numCandidates_].SetSkill(skill);
					numCandidates_++;
				}
			}
			// ポイントが高い候補を採用
			{
				// アタックする
				doAttack(ref candidates_[0], action, this.mPointCalcContext);
			}

			// Each skill is scored after the attack, and doSkill resets its entry's score before
			// adding to it.
			for (int i = 1; i < numCandidates_; i++)
			{
				// スキルを使用する
				doSkill(ref candidates_[i], action, this.mPointCalcContext);
			}

			// The attack is the starting winner. A skill replaces the current best only with a
			// positive score strictly above it, so ties go to the earlier candidate and a skill
			// barred with Int32.MinValue is never picked. Example: attack 12, skill A 15 and skill
			// B 15 gives A; attack 0 with every skill negative gives the attack.
			int maxPointIndex = 0;
			for (int i = 1; i < numCandidates_; i++)
			{
				if (0 >= candidates_[i].point_)   continue;
				if (candidates_[maxPointIndex].point_ < candidates_[i].point_)
				{
					maxPointIndex = i;
				}
			}

			// Copied out because clear() below resets every used slot of candidates_.
			Entry sim = candidates_[maxPointIndex];

			// コマンドの決定
			action.command_.Type = (CommandType)sim.type_;
			// アクションに内容を入れる
			switch (action.command_.Type)
			{
				case CommandType.Attack:
					action.command_.Name = TALVORA.Text.Manager.GetText("battle_action_attack");
					// An attack hits exactly one opponent. The winning clone is mapped back to the
					// live devil at the same position.
					action.numTargets_ = 1;
					action.targetEffects_[0].Unit = GetCorrectTarget(sim.target_, opGroup);
					unit.Auto.AddUsedAttack();
					break;
				case CommandType.Skill:
					action.command_.SetSkill(sim.Skill, unit);
					action.command_.Name = sim.Skill.name;
					
					SCObsBD skill_ = action.command_.Skill;
					// True for skills that resurrect. The flag is passed to the party-wide
					// selectors below.
					bool betray = skill_.active != null && skill_.active.heal != null && 0 < skill_.active.heal.ressurect;
					unit.Auto.AddUsedSkillId(sim.Skill.id);
					// Single-enemy targets go through GetCorrectTarget because they were scored on
					// clones. PARTY_S and OWN targets came from parts_ or from the unit itself, so
					// they are already live devils. The all and random modes let Target pick from
					// the live groups.
					switch (skill_.active.target)
					{
						case (byte)SCActive.Target.ENEMY_S:
							Target.Single(action, GetCorrectTarget(sim.target_, opGroup), skill_);
							break;
						case (byte)SCActive.Target.PARTY_S:
						case (byte)SCActive.Target.OWN:
							Target.Single(action, sim.target_, skill_);
							break;
						case (byte)SCActive.Target.ENEMY_A:
							Target.SelectAll(action, action.oppositeGroup_, false, skill_);
							break;
						case (byte)SCActive.Target.ENEMY_R:
							Target.SelectRandom(action, action.oppositeGroup_, false, skill_, unit.Group.Summoner);
							break;
						case (byte)SCActive.Target.PARTY_A:
							Target.SelectAll(action, unit.Group, betray, skill_);
							break;
						case (byte)SCActive.Target.PARTY_R:
							Target.SelectRandom(action, unit.Group, betray, skill_, unit.Group.Summoner);
							break;
					}
					break;
				case CommandType.Pass:
				// Pass, and any type not handled above, ends up as Pass with its localized name.
				default:
					action.command_.Type = CommandType.Pass;
					action.command_.Name = TALVORA.Text.Manager.GetText("battle_action_pass");
					unit.Auto.AIAutoRefresh();
					break;
			}

			// Resets the per-decision arrays so the next call starts empty. mPointTable is kept
			// until the next rebuild.
			clear();

			AIPointDebug.SafeWrite();
		}

		ModelDevil GetCorrectTarget(ModelDevil tmp, ModelGroup oppositeGroup)
		{
			// Finds the clone's position in targets_ by reference. It then walks the live opponent
			// group, skipping dead members exactly as simulate did when it filled targets_, so
			// equal positions refer to the same devil. A clone that is not found maps to position
			// 0, the first living opponent. The method returns null only when there are fewer
			// living opponents than that position.
			int index = 0;
			for (int i = 0; i < numTargets_; i++)
			{
				if (targets_[i] == tmp)
				{
					index = i;
					break;
				}
			}
			

			int idx = 0;
			foreach (ModelDevil target in oppositeGroup)
			{
				//死んでいたら除外
				if (ModelDevil.checkStatus(target.getStatus(), ModelDevil.Status.Dead))
				{
					continue;
				}

				if(idx == index)
				{
					return target;
				}
				idx++;
			}

			return null;
		}

		// 使用した構造体をクリアする
		public void clear()
		{
			// Only the first numCandidates_ slots are reset. The count then returns to zero, so
			// simulate refills from index 0.
			for (int i = 0; i < numCandidates_; i++)
			{
				candidates_[i].Clear();
			}
			numCandidates_ = 0;

			for (int i = 0; i < numTargets_; i++)
			{
				targets_[i] = null;
			}
			numTargets_ = 0;

			for (int i = 0; i < numParts_; i++)
			{
				parts_[i] = null;
			}
			numParts_ = 0;
		}

		// pointTable
		private struct PointCalcContext
		{
			/// <summary>
			/// mTurn, mWave and mWaveMax drive CheckCondition codes 3 and 4.
			/// </summary>
			public int mTurn;
			/// <summary>
			/// mTargetType and mTarget drive codes 1, 2 and 8 and the HP-band codes 5 to 7.
			/// </summary>
			public byte mTargetType;
			public ModelDevil mTarget;
			public int mWave;
			public int mWaveMax;
			public int mEnemyTotalMaxHp;
			public int totalDamage_;	//全体ダメージ
			public int totalHeal_;		//全体回復
			/// <summary>
			/// Set by doSkillDamage when the expected damage kills. doSkillDeath reads it later in
			/// the same doSkill call and then skips its instant-death points.
			/// </summary>
			public bool isDamageDead_;	//ダメージで倒せる
			/// <summary>
			/// Set once a skill is scored as part of a chain. GetPoint then scales every row result
			/// by the battle constant for chain skills.
			/// </summary>
			public bool mIsChainSkill;

			public void Clear()
			{
				// Full reset used once per simulate; ClearTotalValue resets only the per-skill
				// totals. mEnemyTotalMaxHp is not touched here, and simulate overwrites it
				// afterwards.
				this.mTurn = 0;
				this.mTargetType = 0;
				this.mTarget = null;
				this.mWave = 0;
				this.mWaveMax = 0;
				this.mIsChainSkill = false;
				this.ClearTotalValue();
			}

			public void ClearTotalValue()
			{
				this.totalDamage_ = 0;
				this.totalHeal_ = 0;
				this.isDamageDead_ = false;
			}
		}

		// 指定された条件を使用して加算するポイント値を取得する
		static int GetPoint(PointElement[] pointTable, int rf, float val, PointCalcContext context, float factor = 1.0f)
		{
			// Sums the result of every table row whose reference key equals rf and whose condition
			// holds, so several rows for one key stack. Each row applies its operator and value to
			// val, multiplies by factor and truncates through the int cast. Example: a row with op
			// 2 and value 3, given val 50 and factor 1, yields 150. A row keyed 3 contributes
			// nothing to a call with rf 2.
			int point = 0;
			foreach (PointElement elm in pointTable)
			{
				// 指定されたRefには対応していない
				if (elm.mRefereceValue != rf)
				{
					continue;
				}

				// 条件を確認
				if (!CheckCondition(elm.mCondition, context, rf))
				{
					continue;
				}

				// 計算処理
				int tmp = (int)(CalcPoint(val, elm.mValue, elm.mOperator) * factor);
				
				// 連携技はポイント下げる
				if (context.mIsChainSkill) {
					// For a chained skill, each row's result is scaled by the battle constant and
					// truncated again, so the same effect used as a chain link scores differently
					// than when used first.
					tmp = Number.truncate(tmp * BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts.calc_aiauto_chainskill);
				}
				
				AIPointDebug.SafeAddPoint(elm.mCondition, elm.mRefereceValue, tmp);
				point += tmp;
			}
			return point;
		}
		
		// 指定された条件を使用して加算するポイント値を取得する（プレスターン未考慮）
		int GetPoint(int rf, float val, PointCalcContext context)
		{
			// Instance shortcut that uses the table loaded by simulate with a factor of 1.
			return GetPoint(this.mPointTable, rf, val, context);
		}

		// 指定された条件を使用して加算するポイント値を取得する（いわゆる減退想定）
		static int GetPointWithPressturnDec(PointElement[] pointTable, float factor, PointCalcContext context)
		{
			// Reads only rows keyed 1. It feeds 0 as the value, so the row's operator and operand
			// alone set the base, which factor then scales. Example: a row with op 0 and value
			// -10, with factor 2, gives 0 + -10 = -10 and then -20.
			return GetPoint(pointTable, 1, 0, context, factor);
		}

		// 指定された条件を使用して加算するポイント値を取得する（いわゆる増加想定）
		static int GetPointWithPressturnInc(PointElement[] pointTable, float factor, PointCalcContext context)
		{
			// Same as the decrease form, but it reads rows keyed 0. Callers pass a positive
			// factor, such as a press-turn gap or a hit ratio.
			return GetPoint(pointTable, 0, 0, context, factor);
		}

		// プレスターン -10固定 プレスターンポイント
		public const int PressTurnPoint = -10;
		int pressTurnPointWithContext(int num, PointCalcContext context)
		{
			// パーティ全体値から差分値に変換.
			num = 2 - num;

			int point = 0;
			if (0 < num)
			{
				// マスターデータを参照してポイントを取得
				point += GetPointWithPressturnInc(mPointTable, num, context);
			}
			if (0 < -num)
			{
				// マスターデータを参照してポイントを取得
				point += GetPointWithPressturnDec(mPointTable, -num, context);
			}
			return point;
		}

		static int pressTurnPoint(int num)
		{
			// Fixed-rate form with no table lookup: -10 per count, so 3 gives -30.
			return PressTurnPoint * num;
		}

		// 加算ダメージポイント
		public const int DamageHPPoint = 1;

		// 回復ポイント
		public const int RestoreHPPoint = 2;

		// リペルポイント
		//forceの取り扱いは、難しいので一旦保留とする
		public const int RemoveRepel = 5;

		// 致死ダメージを与えるとしたときのポイント
		public const int KillPoint = 20;

		// プレス相手のコストによるポイント
		// その技、自分は死にます！パターンで使用する
		public const int DeadPoint = -20;

		// スキルのコストで減らす場合のポイント (MPをへらすものはふくまない)
		public const int SkillCostHPRatio = 1;
		public const int SkillCostMPRatio = 1;

		public static int skillCostPoint(ModelDevil unit, SCObsBD skill)
		{
			// Returns the unit's raw total cost for the HP-ratio, pray, MP and MP-ratio cost
			// types, and 0 for any other type. No table points are involved.
			switch (skill.active.cost_type)
			{
				case SCObsActive.CostType.HPRATIO:
				case SCObsActive.CostType.PRAYGP:
					return unit.GetSkillTotalCost(skill);
				case SCObsActive.CostType.MP:
				case SCObsActive.CostType.MPRATIO:
					return unit.GetSkillTotalCost(skill);
				default:
					return 0;
			}
		}

		// 通常攻撃を対象に行った場合のポイントを取得する
		int doAttack(ModelDevil unit, ModelDevil target, Action action, PointCalcContext context)
		{
			// Scores one plain attack on one cloned target from its predicted resistance result.
			// Void, repel and drain get press-turn and fixed-key points. Any other result scores
			// expected damage, a kill bonus, a miss penalty, a weakness bonus and an incentive for
			// targets whose analysis is not yet done.
			AIPointDebug.SafeNew("アタック");
			AIPointDebug.SafeAddAction("アタック", true, null);
			AIPointDebug.SafeAddTarget(target.Name);

			//Action.cs▲
			int targetResistance;
			//命中判定
			ActionResultType type = ActionEffect.checkResistance(unit, 1, SkillPassive.AttackEnchant(unit), true, false, null, target, out targetResistance, false);

			float skillPower = 1f;
			int point = 0;
			List<int> analyzeBonus = new List<int>();

			switch (type)
			{
				case ActionResultType.Void:
					// Void is scored as if the press-turn count were 4, which is a gap of -2,
					// before the key 44 rows are added.
					point = pressTurnPointWithContext(4, context);
					point += this.GetPoint(44, 1, context);
					break;
				case ActionResultType.Repel:
					// Repel and drain use the group's actual press-turn count.
					point = pressTurnPointWithContext((int)unit.Group.PressTurn.Count, context);
					point += this.GetPoint(25, 1, context);
					break;
				case ActionResultType.Drain:
					point = pressTurnPointWithContext((int)unit.Group.PressTurn.Count, context);

					//ディハトラを加味していない
					float drainAbsorbResult = ActionEffect.calcPhysicalDamage(ActionResultType.None, analyzeBonus, skillPower, unit, target, null, ActionResultType.Drain, false, null, null, false);
					float drianAbsorbModify = 0;
					// The modifier is fixed at 0 here, so the drain amount goes through
					// percentToRatio(100).
					drainAbsorbResult = drainAbsorbResult * Number.percentToRatio(100 + drianAbsorbModify);
					int drainAbsorbUnRounded = Number.truncate(drainAbsorbResult);
					// Drain points are added only when the truncated amount is positive. The
					// amount is scored as a percentage of all living opponents' max HP.
					if(drainAbsorbUnRounded > 0)
					{
						point += this.GetPoint(24, 1, context);
						point += this.GetPoint(26, Number.percent(drainAbsorbUnRounded, context.mEnemyTotalMaxHp), context);
					}
					break;
				default:
					float damageUnRounded = ActionEffect.calcPhysicalDamage(ActionResultType.None, analyzeBonus, skillPower, unit, target, null, type, false, null, null, false);
					float criticalDamageUnRounded = ActionEffect.calcPhysicalDamage(ActionResultType.None, analyzeBonus, skillPower, unit, target, null, type, true, null, null, false);
					// Both damage values have their sign flipped before use, so they can be
					// compared directly with target HP below.
					int damageUnRounded_ = - Number.truncate(damageUnRounded);
					int criticalDamage_ = - Number.truncate(criticalDamageUnRounded);

					//出目用の下準備
					float criticalRatio = unit.CriticalRatio(target, null, unit.getSummationCiritical() + SkillPassive.CriticalUp(unit, target) + SkillPassive.CriticalDown(target, unit));
					int hitResult = unit.getSummationHit(null) - target.getSummationAvoid();
					float hitRatio = unit.HitRatio(target, null, hitResult);
					AIPointDebug.SafeSetOtherInfo("命中率:" + (int)(hitRatio * 100) );

					// Expected damage blends normal and critical damage by the critical ratio,
					// then scales by hit chance. Example: normal 40, critical 60 and ratio 0.25
					// give 45; times a hit ratio of 0.9 that is 40.5, which the cast turns into
					// 40.
					int damageExpectation = (int)(Mathf.Lerp(damageUnRounded_, criticalDamage_, criticalRatio) * hitRatio);
					int damagePoint = CalcDamagePoint(damageExpectation, target.HP, unit, target);

					//加算されるポイントを算出する
					point += this.GetPoint(3, damagePoint, context);

					//倒せるなら、加算する
					if(target.HP <= damageExpectation)
					{
						// The kill bonus uses the expected value, so a low hit ratio can pull a
						// hit that would be lethal below the target's HP.
						point += this.GetPoint(2, 1, context);
						AIPointDebug.SafeSetOtherInfo("倒せると判断");
					}

					//与えないペナルティ
					//(1 - hitRatio)
					point += GetPointWithPressturnDec(mPointTable, 1 - hitRatio, context);

					//弱点をつくと増減
					if (ActionResultType.Weak == type)
					{
						// A weak hit adds the increase rows scaled by the hit ratio, on top of the
						// miss penalty above that uses 1 - hitRatio. With a hit ratio of 0.8 these
						// are factors 0.8 and 0.2.
						point += GetPointWithPressturnInc(mPointTable, hitRatio, context);
						AIPointDebug.SafeSetOtherInfo("弱点をつける");
					}

					//まだ分析していない場合は、周りを見る動機付けになるようにする
					Analyze analyze = target.Analyze;
					// When bit 1 of the target's Analyze attr is still clear, the key 36 rows are
					// added. A target without Analyze data gets nothing here.
					if (analyze != null && (analyze.attr & 1) == 0)
					{
						point += this.GetPoint(36, 1, context);
					}

					break;
			}

			AIPointDebug.SafeSetTotalPoint(point, TargetTypeNone);
			return point;
		}

		//敵パーティ悪魔毎の攻撃について
		void doAttack(ref Entry entry, Action action, PointCalcContext context)
		{
			//ランクマッチは、使用しないのでは？
			//全体の、最大値を示す必要がある
			context.mTargetType = (int) SCActive.Target.ENEMY_S;
			// context is a copy, so the target type set here affects only this evaluation. Every
			// cloned target is tried and the best score with its target is kept; starting from
			// Int32.MinValue makes the first target always count as the best so far.
			ModelDevil unit = action.Unit;

			//最小値に初期化（少なくても 0 以上は存在する）
			entry.point_ = Int32.MinValue;

			for (int i = 0; i < numTargets_; i++)
			{
				context.mTarget = targets_[i];
				//この中では、ひたすら対象のターゲットのHPに対してのみのダメージを算出している
				//例えば、仲間や自分を回復してしまうことがあるので、適していない？
				int point = doAttack(unit, targets_[i], action, context);
				if (entry.point_ < point)
				{
					entry.point_ = point;
					entry.target_ = targets_[i];
				}
			}

			//最小値は0にする
			if (entry.point_ < 0)
			{
				// A negative best score, and the no-target case that leaves Int32.MinValue, become
				// 0. The attack therefore ends at 0 or above and remains the fallback in simulate.
				entry.point_ = 0;
			}

		}

		void doPass(ref Entry entry, Action action, PointCalcContext context)
		{
			// Pass is worth exactly 0.
			entry.point_ = 0;
		}

		/// <summary>
		/// Counts the resistance outcomes of one skill, either per target or over an area, together
		/// with the product of physical hit ratios. GetPoint later turns these counts into
		/// press-turn points in a single step.
		/// </summary>
		struct PressTurnCount
		{
			public int damage_;
			public int void_;
			public int repel_;
			public int drain_;
			public int weak_;
			public float hitRatio_;
		
			public void reset()
			{
				damage_ = 0;
				void_ = 0;
				repel_ = 0;
				drain_ = 0;
				weak_ = 0;
				// The hit ratio starts at 1, so multiplying in each hit's ratio gives the chance
				// that all of them land. Non-physical hits multiply by 1.
				hitRatio_ = 1.0f;
			}

			/// <summary>
			/// Bad outcomes take priority and return early. A repel or drain returns the decrease
			/// rows scaled by the press-turn count minus 2, when the count is above 2. A void
			/// always returns the decrease rows scaled by 2. Otherwise a weak hit adds the increase
			/// rows scaled by the hit ratio, and any hit ratio below 1 adds the decrease rows
			/// scaled by the miss chance. Example: count 3 with a repel gives factor 1.
			/// </summary>
			public int GetPoint(int pressTurn, PointElement[] pointTable, PointCalcContext context)
			{
				//ポイントは算出するマスターデータを使用する.
				float number = 0.0f;

				// With a press-turn count of 2 or less the gap is not negative, so a repel or
				// drain falls through to the void, weakness and hit checks below.
				if(0 < repel_ || 0 < drain_)
				{
					//反射や吸収の場合はマイナスになるので先に処理する
					number = 2 - pressTurn;
					if (number < 0.0f)
						return GetPointWithPressturnDec(pointTable, -number, context);
				}

				if(0 < void_)
				{
					//弱点のボーナスと組み合わさったが減退扱い、無効もある
					//無効（大まかなルールだが）
					//[0]もったいない、[1]もったいない、[2]融通が効く
					//最大値は必ず過剰解消になるので、マイナスになっている
					number = -2.0f;
					if (number < 0.0f)
						return GetPointWithPressturnDec(pointTable, -number, context);
				}

				int point = 0;
				//弱点は、ポイント増える
				//とくに減らないので、ボーナス相当のボトムアップポイントが加算される。
				if (0 < weak_)
				{
					number = 1.0f;
					if (0 < number)
					{
						point += GetPointWithPressturnInc(pointTable, number * hitRatio_, context);
					}
				}

				//ヒット率が100%以下の場合は、マイナスになる
				if(hitRatio_ < 1.0f)
				{
					point += GetPointWithPressturnDec(pointTable, 1 - hitRatio_, context);
				}

				return point;
			}

			public bool IsBadResult()
			{
				// A void, repel or drain stops a chain, because ConditionChk in doSkillReq will
				// not follow the next skill when this is true.
				return 0 < void_ || 0 < repel_ || 0 < drain_;
			}
		}

		//デフォルトのスキルポイント
		int doSkillDamage(ref PressTurnCount pressTurnCount, 
			ActionResultType resistance,
			ref int unitHP, ref int targetHp,
			ModelDevil unit, ModelDevil target,
			SCObsBD skill, Action action, ref PointCalcContext context, bool isMultiSkill) 
		{
			//Action.cs▲
			//resis以外は、抜かしてい
			//[9]~[11]
			int point = 0;

			//スキルが消滅する連鎖スキルがあるので、その影響を考え再度ターゲットHPを確認する.
			if (target.IsDead())
			{
				// Scores the damage part of a skill on one target and updates both running HP
				// values through ref. targetHp drops by the expected damage so later hits see less
				// HP, and unitHP drops when damage is reflected. A target that is already dead
				// scores nothing.
				return point;
			}

			//マルチが絡む場合は、マルチで該当する悪魔のHPが0であればダメージを与えることはできないので処理をしない
			if (isMultiSkill && targetHp <= 0)
	        {
	            // In multi-hit mode targetHp carries over between repetitions, so once a target
	            // reaches 0 the remaining hits score nothing.
	            return point;
	        }
			
			SCObsActive activeSkill = skill.active;

			int category = activeSkill.category;
			int attr = activeSkill.attr;

			// A skill without a damage block uses power 1.
			float power = (activeSkill.damage != null) ? activeSkill.damage.power.GetDecrypted() : 1.0f;

			int usedGoodCondition = 0;
			List<int> analyzeBonus = new List<int>();

            switch (resistance)
			{
				case ActionResultType.Void:
					// Each outcome increments its count in pressTurnCount, which the caller later
					// turns into press-turn points.
					pressTurnCount.void_++;
					point += this.GetPoint(44, 1, context);
					break;
				case ActionResultType.Repel:
					pressTurnCount.repel_++;
					point += this.GetPoint(25, 1, context);
					//解決策が挙げられていない
					//反射した場合、跳ね返ってくる
					resistance = ActionEffect.checkResistance(target, category, attr, true, false, null, unit, out usedGoodCondition, activeSkill.damage!=null ? (bool)activeSkill.damage.pnt : false);

					// A reflected skill is resolved again with user and target swapped, to find
					// the resistance the unit itself would face. The resulting damage lowers
					// unitHP toward 0. The key 34 rows are added only when unitHP crosses to 0,
					// and the key 33 rows score the damage as a percentage of the target's max HP,
					// capped at 100.
					float damageByRepelResult;
					if(category == 1)
					{
						damageByRepelResult = ActionEffect.calcPhysicalDamage(ActionResultType.None, analyzeBonus, power, unit, target, skill, resistance, false, null, null, false);
					}
					else
					{
						damageByRepelResult = ActionEffect.calcSkillDamage(ActionResultType.None, analyzeBonus, power, unit, target, skill, resistance, null, null, false, false);
					}

					int damageByRepelIntegerResult = - Number.truncate (damageByRepelResult);
					// Once unitHP is already 0, reflected damage neither lowers it further nor
					// adds the key 34 rows again.
					if(0 < unitHP)
					{
						unitHP = Mathf.Max(unitHP - damageByRepelIntegerResult, 0);
						if(unitHP <= 0)
						{
							point += this.GetPoint(34, 1, context);
						}
					}
					point += this.GetPoint(33, Mathf.Min(100, Number.percent(damageByRepelIntegerResult, target.HPMax)), context);

					break;
				case ActionResultType.Drain:
					pressTurnCount.drain_++;
					point += this.GetPoint(24, 1, context);
					float drainResult;
					if(category == 1)
					{
						drainResult = ActionEffect.calcPhysicalDamage(ActionResultType.None, analyzeBonus, power, unit, target, null, ActionResultType.Drain, false, null, null, false);
					}
					else
					{
						drainResult = ActionEffect.calcSkillDamage(ActionResultType.None, analyzeBonus, power, unit, target, skill, ActionResultType.Drain, null, null, false, false);
					}
					// Drained HP is scored against the opponents' total max HP, as in the attack's
					// drain case.
					int drainIntegerResult = Number.truncate(drainResult);
					point += this.GetPoint(26, Number.percent(drainIntegerResult, context.mEnemyTotalMaxHp), context);

					break;
				default:
					// Weak hits count toward weak_, and every other damaging result counts toward
					// damage_.
					if (ActionResultType.Weak == resistance)
					{
						pressTurnCount.weak_++;
					}
					else
					{
						//ResistLogic.cs ■レジストとプレスターンの判定より
						pressTurnCount.damage_++;
					}

					float magnification = 1.0f;
					int result = 0;

					//物理の場合は、クリティカルの考慮が必要
					if (category == 1)
					{
						// Physical skills blend normal and critical damage by the critical ratio
						// and scale it by the hit ratio, as doAttack does. Other categories take
						// the single computed damage with no hit or critical weighting.
						float damageUnRounded = ActionEffect.calcPhysicalDamage(ActionResultType.None, analyzeBonus, power, unit, target, null, resistance, false, null, null, false);
						float criticalDamageUnRounded = ActionEffect.calcPhysicalDamage(ActionResultType.None, analyzeBonus, power, unit, target, null, resistance, true, null, null, false);
						int damageUnRounded_ = - Number.truncate(damageUnRounded);
						int criticalDamage_ = - Number.truncate(criticalDamageUnRounded);

						float criticalRatio = unit.CriticalRatio(target, null, unit.getSummationCiritical() + SkillPassive.CriticalUp(unit, target) + SkillPassive.CriticalDown(target, unit));
						int hitResult = unit.getSummationHit(skill) - target.getSummationAvoid();
						magnification = unit.HitRatio(target, skill, hitResult);

						result = (int)(Mathf.Lerp(damageUnRounded_, criticalDamage_, criticalRatio) * magnification);
					}
					else
					{
						float damageUnRounded = ActionEffect.calcSkillDamage(ActionResultType.None, analyzeBonus, power, unit, target, skill, resistance, null, null, false, false);
						result = - Number.truncate(damageUnRounded);
					}

					// The physical hit ratio is folded into the running product; non-physical hits
					// leave it unchanged.
					pressTurnCount.hitRatio_ *= magnification;

					// Single-target skills score damage under key 3 and area or random skills
					// under key 4. Both use the value from CalcDamagePoint.
					if(activeSkill.IsTargetSingle)
					{
						int damagePoint = CalcDamagePoint(result, targetHp, unit, target);
						point += this.GetPoint(3, damagePoint, context);
					}
					else
					{
						int damagePoint = CalcDamagePoint(result, targetHp, unit, target);
						point += this.GetPoint(4, damagePoint, context);
					}

					// The kill check compares against the running targetHp. The flag it sets lets
					// doSkillDeath skip instant-death points for a target that this damage already
					// kills.
					if (targetHp <= result)
					{
						//点数が加算される「倒せる（ダメージで）」
						point += this.GetPoint(2, 1, context);
						context.isDamageDead_ = true;
					}
					// Clamped at 0, so repeated hits never drive the running HP negative.
					targetHp = Mathf.Max(targetHp - result, 0);

					// ドレインHP
					if (activeSkill != null && 0 < result && 0 < activeSkill.DrainHP())
					{
						// Heals by the drain fraction of the damage, adjusted by DevilCalc.Curse,
						// then clipped so the unit cannot exceed its max HP. The clipped gain is
						// scored under key 11 as a percentage of the unit's max HP, capped at 100.
						// Example, ignoring the curse step: 80 damage with a 0.5 drain gives 40,
						// but a unit at 90 of 100 HP gains only 10.
						int healHP = Number.truncate(Mathf.Abs(result) * activeSkill.DrainHP());
						healHP = DevilCalc.Curse(healHP, unit, SkillSummoner.CurseUp(unit));
						healHP = Mathf.Min(unit.HP + healHP, unit.HPMax) - unit.HP;

						// 点数が加算される「ドレインで自分回復」
						point += this.GetPoint(11, Mathf.Min(100, Number.percent(healHP, unit.HPMax)), context);
					}
					break;
			}

			return point;
		}

		int doSkillWithPress(ref PressTurnCount pressTurnCount, ref Entry entry, ref int unitHP, ref int targetHp, ModelDevil unit, ModelDevil target, SCObsBD skill, Action action, ref PointCalcContext context, bool isMultiSkill)
		{
			// Scores one application through doSkill, then adds the press-turn points from the
			// counts it filled. The area and random branches instead call doSkill once per target
			// and judge press turns once at the end.
			int point = doSkill(ref pressTurnCount, ref entry, ref unitHP, ref targetHp, unit, target, skill, action, ref context, isMultiSkill);
			point += pressTurnCount.GetPoint(unit.Group.PressTurn.Count, mPointTable, context);
			return point;
		}

		int doSkill(ref PressTurnCount pressTurnCount, ref Entry entry, ref int unitHP, ref int targetHp, ModelDevil unit, ModelDevil target, SCObsBD skill, Action action, ref PointCalcContext context, bool isMultiSkill)
		{
			// Resolves resistance once and hands it to every effect evaluator, so all of them
			// agree on void, repel, drain or weak. Effects are summed independently in a fixed
			// order. Damage must run before the instant-death check, because damage sets
			// isDamageDead_.
			int category = skill.active.category;
			int attr = skill.active.attr;

			int number;
			// Piercing is only considered when the skill has a damage block, and then it reads
			// that block's pnt flag.
			bool isPierce = (null != skill.active.damage);
			ActionResultType resistance = ActionEffect.checkResistance(unit, category, attr, isPierce, false, null, target, out number, isPierce ? (bool)skill.active.damage.pnt : false);

			int point = 0;

			SCObsActive active = skill.active;

			// Reset for each application, so a kill flag left by a previous target or hit does not
			// suppress this application's instant-death points.
			context.isDamageDead_ = false;

			//ダメージ関係
			//damge,この辺りは、すでにクールタイムなどを考慮して、actionに入っているので、装備外していても問題ない
			if (active.damage != null)
			{
				point += this.doSkillDamage(ref pressTurnCount, resistance, ref unitHP, ref targetHp, unit, target, skill, action, ref context, isMultiSkill);
			}

			//対象回復
			if (active.heal != null)
			{	
				point += this.doSkillHeal(unit, target, skill, action, ref entry, ref context);
			}

			//ステータス補正
			if (hasBufDebuf(active))
			{
				//バフデバフ、力増減・技攻撃成功率上下・命中回避増減、TARUN、沈静化
				point += this.doSkillBuff(resistance, skill, unit, target, action, context);
			}

			//バットステータス、decode・石化・減退　麻痺・混乱・魅惑、洗脳・封印
			if (active.bad != null && ( active.bad.poison!=0 || active.bad.bind!=0 || active.bad.charm!=0 || active.bad.close!=0 || active.bad.curse!=0 || active.bad.infirmity!=0))
			{
				point += this.doSkillBadStatus(resistance, skill, unit, target, action, context);
			}

			//状態除去
			if (active.heal != null && (active.heal.poison || active.heal.bind || active.heal.charm || active.heal.close || active.heal.curse || active.heal.infirmity))
			{
				point += this.doSkillRemoveBadStatus(resistance, skill, unit, target, action, context);
			}

			//ガード効果関係
			if (active.good != null)
			{
				//チャージ、フォース、ガード
				if (active.good.charge_phy != 0 || active.good.charge_mag != 0)
				{
					point += this.doSkillCharge(resistance, skill, unit, target, action, context);
				}

				point += this.doSkillGood(resistance, skill, unit, target, action, context);
			}

			// 死の宣告
			// doSkillがbaseのスキルの場合のため、doSkillDeath内で計算処理を行う
			if (0 != active.GetOtherInt(3))
			{
				point += this.doSkillDeath(resistance, skill, unit, target, action, context);
			}
			
			// 正常べツ
			if (active.good_cancel != null)
			{
				point += this.doSkillGoodCancel(resistance, skill, unit, target, action, context);
			}

			return point;
		}

		// 対象回復（HP回復）
		int doSkillHeal(ModelDevil unit, ModelDevil target, SCObsBD skill, Action action, ref Entry entry, ref PointCalcContext context)
		{
			// Scores HP restoration on a living target or resurrection on a dead one. Gains are
			// clipped to the target's missing HP, so healing a target at full HP passes 0 to the
			// rows.
			int point = 0;

			int healHP = 0;
			if (!target.IsDead())
			{
				if (0 < skill.active.heal.power || 0 < skill.active.heal.rate_val)
				{
					if (0 < skill.active.heal.power)
					{
						// 回復量、最大HPを超えぬよう調整
						healHP = Mathf.Min(
							target.HP + ActionEffect.calcRestoration(unit, target, skill, null, null),
							target.HPMax) - target.HP;
					}
					// When a skill has both power and rate_val, the rate-based amount overwrites
					// the power-based one.
					if (0 < skill.active.heal.rate_val)
					{
						healHP = Mathf.Min(
							target.HP + ActionEffect.calcHealPercent(null, unit, target, false, skill, null),
							target.HPMax) - target.HP;
					}

					// Single-target heals use key 11 and multi-target heals use key 12. Each
					// scores the gain as a percentage of max HP capped at 100; for example, 30
					// restored on 120 max HP is a quarter of max HP.
					if (skill.active.IsTargetSingle)
					{
						// 点数が加算される「対象回復（単体）」
						point += this.GetPoint(11, Mathf.Min(100, Number.percent(healHP, target.HPMax)), context);
					}
					else
					{
						// 点数が加算される「対象回復（複数）」
						point += this.GetPoint(12, Mathf.Min(100, Number.percent(healHP, target.HPMax)), context);
					}
				}
			}
			else
			{
				// A dead target that has IsTalkDead set scores nothing.
				if (target.IsTalkDead)
				{
					// 会話中の悪魔を回復しようとしたとき.
					return point;
				}

				//蘇生
				if (0 < skill.active.heal.ressurect)
				{
					// Resurrection adds the key 13 rows, plus the restored HP under key 11 or 12.
					healHP = Mathf.Min(
						target.HP + ActionEffect.calcRessurection(target, skill, null, null),
						target.HPMax) - target.HP;

					// 点数が加算される「蘇生」
					point += this.GetPoint(13, 1, context);
					if (skill.active.IsTargetSingle)
					{
						// 点数が加算される「対象回復（単体）」
						point += this.GetPoint(11, Mathf.Min(100, Number.percent(healHP, target.HPMax)), context);
					}
					else
					{
						// 点数が加算される「対象回復（複数）」
						point += this.GetPoint(12, Mathf.Min(100, Number.percent(healHP, target.HPMax)), context);
					}
					// Counts actual resurrections. doSkill uses the count to cap a resurrecting
					// skill at 0 when nobody was revived.
					entry.ResurrectCnt++;
				}
			}

			return point;
		}
		
		bool hasBufDebuf(SCObsActive skillActive)
		{
			// True only when the skill has a buff block with at least one nonzero atk, def, agi,
			// dekaja, dekunda or random field.
			SCObsAtvBuff bufDebuf = skillActive.buff;
			if (null == bufDebuf)
			{
				return false;
			}
			return (0 != bufDebuf.atk ||
					0 != bufDebuf.def ||
					0 != bufDebuf.agi ||
					0 != bufDebuf.dekaja ||
					0 != bufDebuf.dekunda ||
					0 != bufDebuf.random);
		}

		//バフの初期化値は小さくして良い（バフ掛け対象なので、減退は除去対象）
		//デバフ、カジャ・クンダの初期化値は、バフよりも低いので無駄になる割合が高い
		
		// バフデバフ、力増減・技攻撃成功率上下・命中回避増減、TARUN、沈静化
		int doSkillBuff(ActionResultType resistance, SCObsBD skill, ModelDevil unit, ModelDevil target, Action action, PointCalcContext context)
		{
			// カットイン情報と、抵抗結果を比較してバフデバフの結果を求める
			if (target.IsDead())
			{
				return 0;
			}

			// Predicts the stat changes on the target through ActionEffect.calcBuffDebuff, using
			// the action's random buff data, and scores them. Dekaja and dekunda skills score the
			// number of changed stats and return early. Otherwise each raised stat adds the key 20
			// rows, and each lowered stat adds key 35 on the unit's own side or key 21 on the
			// other side.
			Action.ActionData actionData = action.Data;
			Action.ActionData.RandomBuff randBuff = actionData.RandBuff;

			bool selfGroup = unit.IsSameGroup(target);
			ActionResultType tempType = ActionResultType.None;
			ObscuredSByte status_atk, status_def, status_agi;
			ActionEffect.calcBuffDebuff(ref tempType, randBuff, out status_atk, out status_def, out status_agi, null, target, skill, resistance);

			//タルンカジャは別で実装されているので省く
			//自分にわからないまま（元々のデバフ以外）デバフや、バフを掛けているのにポイント加算されているので除外する
			if(status_atk != 0 || status_def != 0 || status_agi != 0)
			{
				//デバフスレン対象なら減算しない（と思う）（つまり握り潰す）
				//デバフスレン状態を確認するためには、自分のターンが回ってくる必要がありめんどくさい
				if (AutoMode.IsCheckUsed(AutoMode.ExclusionType.BuffDebuff, skill.active, unit, target, AutoMode.PriorityType.None) == false)
				{
					// When any stat would change but AutoMode.IsCheckUsed rules the buff or debuff
					// out for this unit and target, this effect scores nothing.
					tempType = tempType & ~ActionResultType.Weak;
					return 0;
				}
			}

			int point = 0;
			if(skill.active.buff.dekaja != 0)
			{

				//カジャの場合は、ステータス軽減の変更ができるので、通常と計算が異なる

				int numPosDebuffs = 0;
				if (0 != status_atk)   ++numPosDebuffs;
				if (0 != status_def)   ++numPosDebuffs;
				if (0 != status_agi)   ++numPosDebuffs;
				// With no changed stats the dekaja branch does not return, so scoring falls
				// through to the dekunda branch and the per-stat checks.
				if (0 < numPosDebuffs)
				{
					point += this.GetPoint(47, numPosDebuffs, context);
					return point;
				}
			}

			if(skill.active.buff.dekunda != 0)
			{
				//クンダの場合は、ステータス軽減の変更ができるので、通常と計算が異なる
				int numNegBuffs = 0;
				if (0 != status_atk)   ++numNegBuffs;
				if (0 != status_def)   ++numNegBuffs;
				if (0 != status_agi)   ++numNegBuffs;
				if (0 < numNegBuffs)
				{
					point += this.GetPoint(48, numNegBuffs, context);
					return point;
				}
			}

			// Example: atk +1 and def -1 on an opponent add the key 20 rows once and the key 21
			// rows once. The same change on an ally adds key 20 and key 35.
			if(0 < status_atk)
			{
				point += this.GetPoint(20, 1, context);
			}
			if(0 > status_atk)
			{
				if (selfGroup)
				{
					point += this.GetPoint(35, 1, context);
				}
				else
				{
					point += this.GetPoint(21, 1, context);
				}
			}
			if(0 < status_def)
			{
				point += this.GetPoint(20, 1, context);
			}
			if(0 > status_def)
			{
				if (selfGroup)
				{
					point += this.GetPoint(35, 1, context);
				}
				else
				{
					point += this.GetPoint(21, 1, context);
				}
			}
			if(0 < status_agi)
			{
				point += this.GetPoint(20, 1, context);
			}
			if(0 > status_agi)
			{
				if (selfGroup)
				{
					point += this.GetPoint(35, 1, context);
				}
				else
				{
					point += this.GetPoint(21, 1, context);
				}
			}

			return point;
		}

		// バッドステータス
		//各悪魔の耐性により、バッドステータス付与状態が異なる。
		int doSkillBadStatus(ActionResultType resistance, SCObsBD skill, ModelDevil unit, ModelDevil target, Action action, PointCalcContext context)
		{
			if (target.IsDead())
			{
				return 0;
			}

			// A result that BattleCommon.Flag.IsExist matches against void, repel, drain or duck
			// scores nothing. Otherwise, for each condition type 1 to 6 the target does not
			// already carry, the chance from GetBadStatusProbability is scored under keys 14 to
			// 19. The six checks pair poison, bind, charm, close, curse and infirmity with types 1
			// to 6 in that order, so applying a status the target already has is not rewarded.
			int point = 0;
			if (BattleCommon.Flag.IsExist(resistance, ActionResultType.Void | ActionResultType.Repel | ActionResultType.Drain | ActionResultType.Duck))
			{
				return point;
			}

			int probability = 0;
			SCObsActive active = skill.active;
			SCObsAtvBad badStatus = active.bad;
			bool ignoreResist = false;
			
			// 力・魔・体貫通、謹慎より一部無視

			// 状態異常付与.耐性がある場合は、ほかの率をつける（耐性があるなら、減退よりight）
			if (false == target.Conditions.hasType(1))
			{
				// The probability itself is the value passed to the rows of the matching key.
				probability = unit.GetBadStatusProbability(target, 1, skill, (float)badStatus.poison, target.ResistPoison, out ignoreResist);
				point += this.GetPoint(14, probability, context);
			}
			if (false == target.Conditions.hasType(2))
			{
				probability = unit.GetBadStatusProbability(target, 2, skill, (float)badStatus.bind, target.ResistBind, out ignoreResist);
				point += this.GetPoint(15, probability, context);
			}
			if (false == target.Conditions.hasType(3))
			{
				//相手が会話中なら、命中しない想定（ポインt低くなってしまう）
				//碌な役職にならないので、もし会話中に機能しないスキルを使ってきた場合は会話中できるだけダメージを与えるくらいしかできない。
				//会話中ダメージ与えないので、止めてしまう場合が多い。
				//同様の現象が、無効は指数で計算（２に加算を掛ける）している
				probability = unit.GetBadStatusProbability(target, 3, skill, (float)badStatus.charm, target.ResistCharm, out ignoreResist);
				point += this.GetPoint(16, probability, context);
			}
			if (false == target.Conditions.hasType(4))
			{
				probability = unit.GetBadStatusProbability(target, 4, skill, (float)badStatus.close, target.ResistClose, out ignoreResist);
				point += this.GetPoint(17, probability, context);
			}
			if (false == target.Conditions.hasType(5))
			{
				probability = unit.GetBadStatusProbability(target, 5, skill, (float)badStatus.curse, target.ResistCurse, out ignoreResist);
				point += this.GetPoint(18, probability, context);
			}
			if (false == target.Conditions.hasType(6))
			{
				probability = unit.GetBadStatusProbability(target, 6, skill, (float)badStatus.infirmity, target.ResistInfirmity, out ignoreResist);
				point += this.GetPoint(19, probability, context);
			}
			
			return point;
		}
		// 除去状態異常.敵にかけてしまうことあるスキルもあるが、指定により除去状態異常状態付与効果を除外してしまっている。
		//相手が会話中なら利用しない
		int doSkillRemoveBadStatus(ActionResultType resistance, SCObsBD skill, ModelDevil unit, ModelDevil target, Action action, PointCalcContext context)
		{
			//これまたスキルの不備
			//除去スキルは全体化されており、敵も除去できるようになっている
			//敵が空の状態は、考慮しない

			if (target.IsDead())
			{
				return 0;
			}

			// Only allies are scored; removing statuses from an opponent always gives 0, whatever
			// the skill's flags.
			bool selfGroup = unit.IsSameGroup(target);
			if (!selfGroup)
			{
				return 0;
			}

			int point = 0;

			//ガードできない状態異常は除去できるポイントになっている

			//無限混乱や拡散呪文のような、二値の結果を持つ場合は、無効や反射の影響を受ける想定で処理を組む
			//考慮すべきは、「教授の恩恵」ではないかと考える
			//これであれば、一見すると鬱陶しい症例が減ると考える
			//戦闘が長くなるので、回復アイテムが豊富であれば、追い返わすことはしないと考える

			//状態異常除去は、全部に追い返されるため、使用することのメリットがないものの様な気がする
			//ここで指しているメリット
			//座して耐えて混乱・バインドの状態異常が回避できるよと、相手に思われること
			//状態異常で弱い状況を与えられたんだから、相手が強い状態のとき混乱を与えて、座して耐えるという選択をすれば、自分の影響力を落とすことがなくできるはずだ
			//状態異常側のスキルは、無効、反射の影響を受けるので、状態異常除去のスキルもそうすべきかも?（無限混乱を一部の精神に無効させ、座して耐えられると、メリットを産み出しながら防御できる想定も産み出される。
			//状態異常除去の場合は、それがない為 有利が底上げされないものの、結局混乱を解除されただとか、ガードで対応したね
			//コストの問題に関わらず、知覚しにくい
			if ((bool)skill.active.heal.poison && target.Conditions.hasType(1))
			{		
				// Each heal flag scores its key, 5 to 10, only when the target actually carries
				// the matching condition type 1 to 6. Cures aimed at allies without that condition
				// score nothing.
				point += this.GetPoint(5, 1, context);
			}
			if ((bool)skill.active.heal.bind && target.Conditions.hasType(2))
			{		
				point += this.GetPoint(6, 1, context);
			}
			if ((bool)skill.active.heal.charm && target.Conditions.hasType(3))
			{		
				point += this.GetPoint(7, 1, context);
			}
			if ((bool)skill.active.heal.close && target.Conditions.hasType(4))
			{			
				point += this.GetPoint(8, 1, context);
			}
			if ((bool)skill.active.heal.curse && target.Conditions.hasType(5))
			{			
				point += this.GetPoint(9, 1, context);
			}
			if ((bool)skill.active.heal.infirmity && target.Conditions.hasType(6))
			{	
				point += this.GetPoint(10, 1, context);
			}
			
			return point;
		}

		// ガードされてしまう効果（チャージ、フォース、ガード）
		int doSkillCharge(ActionResultType resistance, SCObsBD skill, ModelDevil unit, ModelDevil target, Action action, PointCalcContext context)
		{
			if (target.IsDead())
			{
				return 0;
			}

			int point = 0;

			//ガードされるよー
			SCObsAtvGood good = skill.active.good;
			if (null == good)
			{
				return point;
			}
			// Physical and magical charge add keys 22 and 23 only when the target lacks condition
			// types 11 and 12 respectively, so an existing charge is not rewarded again.
			if (0 < good.charge_phy && false == target.Conditions.hasType(11))
			{
				point += this.GetPoint(22, 1, context);
			}
			if (0 < good.charge_mag && false == target.Conditions.hasType(12))
			{
				point += this.GetPoint(23, 1, context);
			}

			return point;
		}

		// ガードされてしまう効果（チャージ、フォース、ガード）
		int doSkillGood(ActionResultType resistance, SCObsBD skill, ModelDevil unit, ModelDevil target, Action action, PointCalcContext context)
		{
			if (target.IsDead())
			{
				return 0;
			}

			int point = 0;

			//ガードされるよー
			SCObsAtvGood good = skill.active.good;
			if (null == good)
			{
				return point;
			}

			// Each protective effect scores only when the target does not already have it. The
			// keys are barrier 27, redia 28, force critical 38, physical repel 39, magic and
			// almighty repel both 40, and death avoidance 45.
			if (good.good_barrier && false == target.HasGoodBarrier)
			{
				point += this.GetPoint(27, 1, context);
			}
			if (good.good_redia && false == target.HasGoodRedia)
			{
				point += this.GetPoint(28, 1, context);
			}
			if (0 < good.force_critical && false == target.HasGoodForceCri)
			{
				point += this.GetPoint(38, 1, context);
			}
			if (0 < good.repel_phy && false == target.HasGoodRepelPhy)
			{
				point += this.GetPoint(39, 1, context);
			}
			if (0 < good.repel_mag && false == target.HasGoodRepelMag)
			{
				point += this.GetPoint(40, 1, context);
			}
			if (0 < good.repel_almighty && false == target.HasGoodRepelAlmightyMag)
			{
				point += this.GetPoint(40, 1, context);
			}
			if (0 < good.avoid_death && false == target.HasGoodAvoidDeath)
			{
				point += this.GetPoint(45, 1, context);
			}
		
			return point;
		}

		// ガードされた場合に無効になる効果（チャージ、フォース、ガード）
		int doSkillGoodCancel(ActionResultType resistance, SCObsBD skill, ModelDevil unit, ModelDevil target, Action action, PointCalcContext context)
		{
			if (target.IsDead())
			{
				return 0;
			}

			int point = 0;

			SCObsAtvGoodCancel goodCancel = skill.active.good_cancel;
			if (null == goodCancel)
			{
				return point;
			}

			// Cancelling counts only against the other side and only when the skill lands. Void,
			// repel, drain or duck results and same-group targets therefore return 0.
			if (BattleCommon.Flag.IsExist(resistance, ActionResultType.Void | ActionResultType.Repel | ActionResultType.Drain | ActionResultType.Duck))
			{
				// 種別：空、跳ね返る、吸収の場合ガードされない
				return point;
			}

			bool selfGroup = unit.IsSameGroup(target);
			if (selfGroup)
			{
				// not guard
				return point;
			}

			// Each cancel flag scores only when the target currently has that effect. The keys are
			// 29 to 32 for the charges, barrier and redia, 41 to 43 for force critical and the
			// repels, and 46 for death avoidance.
			if (goodCancel.charge_phy && target.HasGoodChargePhy)
			{
				point += this.GetPoint(29, 1, context);
			}
			if (goodCancel.charge_mag && target.HasGoodChargeMag)
			{
				point += this.GetPoint(30, 1, context);
			}
			if (goodCancel.barrier && target.HasGoodBarrier)
			{
				point += this.GetPoint(31, 1, context);
			}
			if (goodCancel.redia && target.HasGoodRedia)
			{
				point += this.GetPoint(32, 1, context);
			}
			if (goodCancel.force_cri && target.HasGoodForceCri)
			{
				point += this.GetPoint(41, 1, context);
			}
			if (goodCancel.repel_phy && target.HasGoodRepelPhy)
			{
				point += this.GetPoint(42, 1, context);
			}
			if (goodCancel.repel_mag && target.HasGoodRepelMag)
			{
				point += this.GetPoint(43, 1, context);
			}
			if (goodCancel.repel_mag && target.HasGoodRepelAlmightyMag)
			{
				point += this.GetPoint(43, 1, context);
			}
			if (goodCancel.avoid_death && target.HasGoodAvoidDeath)
			{
				point += this.GetPoint(46, 1, context);
			}
			
			return point;
		}
		// 死の宣告
		int doSkillDeath(ActionResultType resistance, SCObsBD skill, ModelDevil unit, ModelDevil target, Action action, PointCalcContext context)
		{
			if (target.IsDead())
			{
				return 0;
			}

			// Instant death scores nothing when the skill would not land, when
			// AutoMode.IsCheckUsed excludes it, or when the target has condition type 10. It also
			// scores nothing for a boss or for a target already killed by this skill's damage.
			// Otherwise the key 2 kill rows get the skill's chance converted by
			// Number.percentToRatio, instead of the 1 that a damage kill passes.
			int point = 0;

			// スキルを解消する性質上本来無効。以下の条件のうち、こちらで判定可能なもの + 死の宣告不可フラグ
			// ※ガードが判定できていない。チャージ・沈静化は忘れる
			if (BattleCommon.Flag.IsExist(resistance, ActionResultType.Void | ActionResultType.Repel | ActionResultType.Drain | ActionResultType.Duck))
			{
				// 種別：空、跳ね返る、吸収
				return point;
			}
			// スキルを解消しない
			if (false == AutoMode.IsCheckUsed(AutoMode.ExclusionType.Avoid, skill.active, unit, target, AutoMode.PriorityType.None))
			{
				return point;
			}
			// 命を刻んでいるので駄目
			if (target.Conditions.hasType(10))
			{
				return point;
			}
			// BOSS
			if (target.IsBoss)
			{
				return point;
			}
			
			// 不明・全耐性の場合リロールするしかない？
			if (context.isDamageDead_)
			{
				// ダメージで死ぬ場合は死の宣告となるので加算処理はしない.
				return point;
			}

			// 死の宣言のパーセンテージは気持ち高くしたい
			point += this.GetPoint(2, Number.percentToRatio(skill.active.GetOtherFloat(3)), context);

			return point;
		}

		int doSkillDebuff(ref Entry entry, ModelDevil unit, Action action)
		{
			return 0;
		}

		// その他条件（反動や、HP消費）
		int doSkillOther(ref int unitHP, SCObsBD skill, ModelDevil unit, ModelDevil target, Action action, PointCalcContext context) 
		{
			// Single-target wrapper: it puts the target in a one-element array, so recoil and
			// weakness counting share one path with area skills.
			return doSkillAllOther(ref unitHP, skill, unit, new ModelDevil[]{target}, action, context);
		}

		// その他条件（反動や、HP消費）
		int doSkillAllOther(ref int unitHP, SCObsBD skill, ModelDevil unit, ModelDevil[] targets, Action action, PointCalcContext context)
		{
			// Scores side effects that do not depend on resistance: the skill's self-recoil, and
			// how many elements the skill could newly reveal or hit on targets with Analyze data.
			// Null entries, such as the unused slots of the five-slot arrays, are skipped.
			int point = 0;
			int targetAttCnt = 0;
			SCObsActive activeSkill = skill.active;

			// A unit whose running HP is already 0, for example after an HP cost or reflected
			// damage, takes no further recoil points.
			if (0 < unitHP)
			{
				// 自分の反動
				int SelfDamagePer = activeSkill.SelfDamagePer();
				if (0 < SelfDamagePer)
				{
					// Recoil is capped at the remaining unitHP for scoring, under key 33 as a
					// percentage of max HP capped at 100. unitHP then drops, and reaching 0 adds
					// key 34. Example: if getHPByPercent gives 60 and 40 HP remain, 40 is scored
					// and unitHP becomes 0.
					int selfDamage = Mathf.Min(unit.getHPByPercent(SelfDamagePer), unitHP);
					// 点数が加算される「自分に反動」
					point += this.GetPoint(33, Mathf.Min(100, Number.percent(selfDamage, unit.HPMax)), context);
					unitHP = Mathf.Max(unitHP - unit.getHPByPercent(SelfDamagePer), 0);
					if (unitHP <= 0)
					{
						// 点数が加算される「自分に反動（自殺）」
						point += this.GetPoint(34, 1, context);
					}
				}
			}

			// 弱点
			// 自分が唱えるこのスキルに、弱い属性を含むか
			//analyzeを事前につけている場合のみ対象とする。
			ObscuredByte attr = activeSkill.attr;
			// Attr values 0 and 128 are left out of this count. For any other attr, each target
			// whose Analyze attr has none of the skill's attr bits set adds one.
			if (0 != attr && 128 != attr)
			{
				foreach (ModelDevil target in targets)
				{
					if (target == null)
					{
						continue;
					}
					Analyze ana = target.Analyze;
					if (ana == null)
					{
						continue;
					}
					
					if ((ana.attr & attr) == 0)
					{
						// 倍率は計算できないので個数を加算する
						targetAttCnt++;
					}
				}
			}

			//全体の解析は、各属性を調べていて、かつその属性が、どのターゲットもまだ知らない状態だったら加点する為
			if(activeSkill.IsAnalyzeAllOpen() || activeSkill.IsAnalyzeOneOpen())
			{
				// Analysis skills instead count, for each target, how many flags from
				// BattleCommon.AnalyzeFlagLoop are still clear. The largest count so far is kept,
				// including the weakness count from above. A single-target analysis is capped at 1
				// and stops at the first target with a positive count.
				foreach(ModelDevil target in targets)
				{
					if (target == null)
					{
						continue;
					}
					Analyze ana = target.Analyze;
					if(ana == null)
					{
						continue;
					}

					int tmpCnt = 0;
					//未分析だったらカウンタを＋１
					BattleCommon.AnalyzeFlagLoop((int index, int flag) =>
					{
						if ((ana.attr & flag) == 0)
						{
							tmpCnt += 1;
						}
					});

					targetAttCnt = Mathf.Max(targetAttCnt, tmpCnt);


					//一体だけ対象にする場合は、他の解析も1であろうことが理想
					if (targetAttCnt > 0 && activeSkill.IsAnalyzeOneOpen())
					{
						targetAttCnt = 1;
						break;
					}
					
				}
			}
			
			// The final count is the value passed to the key 36 rows.
			if (0 < targetAttCnt)
			{
				// 点数が加算される「弱点を突く」
				point += this.GetPoint(36, targetAttCnt, context);
			}

			return point;
		}

		// そのスキルを使用した場合になるポイントを、スキル単位で取得する
		// その後、「連鎖」条件のスキルによりさらにポイント取得する
		int doSkillReq(SCObsBD skill, ref Entry entry, Action action, PointCalcContext context, ModelDevil unit, int unitHP, int[] targetsHp, ModelDevil prevTarget, ref int prevTargetHp, int prevTargetType, AIPointDebug.Info.Action parentDebugAction = null, bool isMultiSkill = false)
		{
			// Scores one skill for its target mode. When the result allows it, the method recurses
			// into the chain skill from BattleCommon.GetChainSkill, passing the chosen target and
			// the current HP values. Single-target modes try each candidate, keep the best and set
			// entry.target_. Area and random modes sum over all targets and judge press turns
			// once. context arrives by value, so the chain flag and target type set here reach
			// only this call and its recursion.
			int point = 0;
			SCObsActive activeSkill = skill.active;

			//連鎖対象だったら
			//連鎖を、simulation関数から呼んでいるのは、元々のスキル本体を欠いた場合、
			//保存した悪魔の、シークレットが連鎖の値や連鎖条件に入ってしまっている為である
			//activeSkill.chain=4になることがあるため。
			if (prevTargetType != TargetTypeNone)
			{
				//悪魔の競技が連鎖だった場合
				context.mIsChainSkill = true;
			}

			// Marks the entry, so doSkill can check afterwards whether any resurrection was
			// actually counted.
			if(activeSkill.IsRessurect())
			{
				//該当のスキルが蘇生だった予感
				entry.IsResurrect = true;
			}

			SCObsBD nextSkill = BattleCommon.GetChainSkill(skill, unit);
			// The chain is followed only when the counts show no void, repel or drain and a next
			// skill exists.
			System.Func<bool, bool> ConditionChk = (isBad) =>
			{
				if(isBad)
				{
					// 自分死ぬ
					return false;
				}
				if(null == nextSkill)
				{
					// 連鎖条件なし
					return false;
				}

				// skillの結果とnextの連鎖条件と連鎖に必要勝つ目POINTも満たす.
				return true;
			};

			//コスト計算
			System.Func<int> CalcCost = () =>
			{
				// Cost is scored only when parentDebugAction is null, as it is for the top-level
				// call from doSkill. HP-type costs score key 33 as a percentage of max HP, capped
				// at 100. MP-type costs score key 37 with the raw cost.
				int point_ = 0;

				if(null != parentDebugAction)
				{
					// 連鎖技なので連鎖元でコストを評価する
					
				}
				else
				{
					int cost = unit.GetSkillTotalCost(skill);
					switch (activeSkill.cost_type)
					{
					case SCObsActive.CostType.HPRATIO:
					case SCObsActive.CostType.PRAYGP:
						point_ += this.GetPoint(33, Mathf.Min(100, Number.percent(cost, unit.HPMax)), context);
						break;
					case SCObsActive.CostType.MP:
					case SCObsActive.CostType.MPRATIO:
						point_ += this.GetPoint(37, cost, context);
						break;
					}
				}

				return point_;
			};

			switch (activeSkill.target)
			{
				case (byte) SCActive.Target.ENEMY_S:
				{
					context.mTargetType = (int) SCActive.Target.ENEMY_S;
					// Starts at Int32.MinValue, so the first evaluated target always becomes the
					// best.
					point = Int32.MinValue;

					// When chaining from a single-enemy skill, the chain stays on the same target
					// and its running HP instead of choosing a target again.
					if(prevTarget != null && prevTargetType == (int) SCActive.Target.ENEMY_S)
					{
						AIPointDebug.Info.Action debugActPoint = AIPointDebug.SafeAddAction(skill.name, true, parentDebugAction);
						AIPointDebug.SafeAddTarget(prevTarget.Name, prevTarget.Index);
						{
							PressTurnCount bad = new PressTurnCount();
							bad.reset();
							context.mTarget = prevTarget;
							int pointOne = this.doSkillWithPress(ref bad, ref entry, ref unitHP, ref prevTargetHp, unit, prevTarget, skill, action, ref context, isMultiSkill);
							pointOne += this.doSkillOther(ref unitHP, skill, unit, prevTarget, action, context);
							if (ConditionChk(bad.IsBadResult()))
							{
								pointOne += this.doSkillReq(nextSkill, ref entry, action, context, unit, unitHP, targetsHp, prevTarget, ref prevTargetHp, (int) activeSkill.target, debugActPoint, isMultiSkill);
							}

							if (point < pointOne)
							{
								point = pointOne;
								entry.target_ = prevTarget;
							}
						}
					}
					else
					{
						for (int i = 0; i < numTargets_; i++)
						{
							AIPointDebug.Info.Action debugActPoint = AIPointDebug.SafeAddAction(skill.name, true, parentDebugAction);
							ModelDevil target = targets_[i];
							// A local copy of the target's running HP. It is handed by ref to the
							// chain recursion, and it is written back only in multi-hit mode, so
							// the next repetition of the skill sees the reduced HP.
							int targetsHpOne = targetsHp[i];
							AIPointDebug.SafeAddTarget(target.Name, target.Index);
							{
								int pointOne = 0;
								pointOne += CalcCost();
								PressTurnCount bad = new PressTurnCount();
								bad.reset();
								context.mTarget = target;
								pointOne += this.doSkillWithPress(ref bad, ref entry, ref unitHP, ref targetsHpOne, unit, target, skill, action, ref context, isMultiSkill);
								pointOne += this.doSkillOther(ref unitHP, skill, unit, target, action, context);
								if (ConditionChk(bad.IsBadResult()))
								{
									pointOne += this.doSkillReq(nextSkill, ref entry, action, context, unit, unitHP, targetsHp, target, ref targetsHpOne, (int) activeSkill.target, debugActPoint, isMultiSkill);
								}

								if(isMultiSkill)
								{
									targetsHp[i] = targetsHpOne;
								}

								if (point < pointOne)
								{
									point = pointOne;
									entry.target_ = target;
								}
							}
						}
						break;
					}
					break;
				}
				case (byte) SCActive.Target.PARTY_S:
				{
					context.mTargetType = (int) SCActive.Target.PARTY_S;
					point = Int32.MinValue;

					if(prevTarget != null && prevTargetType == (int) SCActive.Target.PARTY_S)
					{
						AIPointDebug.SafeAddAction(skill.name, true, parentDebugAction);
						AIPointDebug.SafeAddTarget(prevTarget.Name, prevTarget.Index);
						{
							PressTurnCount bad = new PressTurnCount();
							bad.reset();
							context.mTarget = prevTarget;
							int pointOne = this.doSkillWithPress(ref bad, ref entry, ref unitHP, ref prevTargetHp, unit, prevTarget, skill, action, ref context, isMultiSkill);
							pointOne += this.doSkillOther(ref unitHP, skill, unit, prevTarget, action, context);
							if (ConditionChk(bad.IsBadResult()))
							{
								pointOne += this.doSkillReq(nextSkill, ref entry, action, context, unit, unitHP, targetsHp, prevTarget, ref prevTargetHp, (int) activeSkill.target, null, isMultiSkill);
							}

							if (point < pointOne)
							{
								point = pointOne;
								entry.target_ = prevTarget;
							}
						}
					}
					else
					{
						for (int i = 0; i < numParts_; i++)
						{
							//自分のグループ全体に効果を考えているので、bool値は見ない。
							ModelDevil target = parts_[i];
							// Party targets use their live HP, since targetsHp tracks opponents
							// only.
							int targetHp = target.HP;

							// Dead allies are considered only when the skill can resurrect.
							if (target.IsDead() && !activeSkill.IsRessurect())
							{
								continue;
							}
							AIPointDebug.Info.Action debugActPoint = AIPointDebug.SafeAddAction(skill.name, true, parentDebugAction);
							AIPointDebug.SafeAddTarget(target.Name, target.Index);
							{
								int pointOne = 0;
								pointOne += CalcCost();
								PressTurnCount bad = new PressTurnCount();
								bad.reset();
								context.mTarget = target;
								pointOne += this.doSkillWithPress(ref bad, ref entry, ref unitHP, ref targetHp, unit, target, skill, action, ref context, isMultiSkill);
								pointOne += this.doSkillOther(ref unitHP, skill, unit, target, action, context);
								if (ConditionChk(bad.IsBadResult()))
								{
									pointOne += this.doSkillReq(nextSkill, ref entry, action, context, unit, unitHP, targetsHp, target, ref targetHp, (int) activeSkill.target, debugActPoint, isMultiSkill);
								}

								if (point < pointOne)
								{
									point = pointOne;
									entry.target_ = target;
								}
							}
						}
						break;
					}
					break;
				}
				case (byte) SCActive.Target.ENEMY_R:
				{
					//ただ一回分のpressで、合算すりゃいい話よ
					PressTurnCount bad = new PressTurnCount();
					bad.reset();
					context.mTargetType = (int)SCActive.Target.ENEMY_R;
					AIPointDebug.Info.Action debugActPoint = AIPointDebug.SafeAddAction(skill.name, false, parentDebugAction);
					if(null == parentDebugAction)
					{
						AIPointDebug.SafeAddTarget("コスト");
						//単体の時と違い、自分から複数飛んでくるので、すべてに値をだすpointにすると、確率が低い＆コストやメリットがつりあわない。
						point += CalcCost();
					}
					// Expected hit count for random skills: the minimum, raised by the summoner's
					// RandomMinUp but not past hit_max, is averaged with hit_max. Example: hit_min
					// 2, a bonus of 1 and hit_max 5 give 3, then (3 + 5) / 2 = 4 hits.
					int randomMax = Mathf.Min((int) activeSkill.hit_min + SkillSummoner.RandomMinUp(unit.Group.Summoner), (int) activeSkill.hit_max);
					int randomMaxV = (randomMax + (int) activeSkill.hit_max) / 2;
					int pointSum = 0;

					for (int i = 0; i < numTargets_; i++)
					{
						AIPointDebug.SafeAddTarget(targets_[i].Name);
						int targetHp = targetsHp[i];
						// Every opponent is assumed to take the full expected number of hits,
						// stopping early once its running HP reaches 0. The sum is then divided by
						// the number of opponents to give a per-target average.
						for (int j = 0; j < randomMaxV; j++)
						{
							//プレスターンとしては、体力0なら何もしない
							if(targetHp <= 0)
							{
								break;
							}
							pointSum += this.doSkill(ref bad, ref entry, ref unitHP, ref targetHp, unit, targets_[i], skill, action, ref context, isMultiSkill);
						}
						if(isMultiSkill)
						{
							targetsHp[i] = targetHp;
						}
					}

					AIPointDebug.SafeSetOtherInfo("最小ヒット数:" + activeSkill.hit_min + " 最大ヒット数:" + activeSkill.hit_max);
					AIPointDebug.SafeSetOtherInfo("ヒット数:" + randomMaxV);
					point += (int) pointSum / this.numTargets_;


					//マルチであろうが、他のPOINTはシングルであって欲しいため、何回も加算されるのはおいしくない。
					AIPointDebug.SafeAddTarget("全体その他");
					// Side effects are scored once for the whole skill over all opponents, not
					// once per hit.
					point += this.doSkillAllOther(ref unitHP, skill, unit, targets_, action, context);

					//合計値は、一つの計算が終わった後初期化が必要
					if (0 != context.totalDamage_)
					{
						// The running totals are reset after the skill whenever damage was
						// recorded.
						context.ClearTotalValue();
					}

					//プレスターン判定, 複数体ダメージの場合、プレスターン判定が１度だけになっているが、これはNG
					AIPointDebug.SafeAddTarget("プレスターン");
					// Press turns are judged once from the counts of all hits. By this point
					// hitRatio_ holds the product of every physical hit's ratio.
					point += bad.GetPoint(unit.Group.PressTurn.Count, mPointTable, context);


					if (ConditionChk(bad.IsBadResult()))
					{
						// target select random. prevは無しでよい
						int prevTargetHpReqRandMulti = 0;
						// Random and area chains start with no previous target, so the chained
						// skill chooses its targets afresh.
						point += this.doSkillReq(nextSkill, ref entry, action, context, unit, unitHP, targetsHp, null, ref prevTargetHpReqRandMulti, (int) activeSkill.target, debugActPoint, isMultiSkill);
					}
					break;
				}
				case (byte) SCActive.Target.ENEMY_A:
				{
					//ただ一回分のpressで、合算すりゃいい話よ
					PressTurnCount bad = new PressTurnCount();
					bad.reset();
					context.mTargetType = (int)SCActive.Target.ENEMY_A;

					AIPointDebug.Info.Action debugActPoint = AIPointDebug.SafeAddAction(skill.name, false, parentDebugAction);
					if (null == parentDebugAction)
					{
						AIPointDebug.SafeAddTarget("コスト");
						point += CalcCost();
					}
					// Each living opponent clone is hit once, and all hits share one set of
					// counts.
					for (int i = 0; i < numTargets_; i++)
					{
						AIPointDebug.SafeAddTarget(targets_[i].Name);
						int targetHp = targetsHp[i];
						point += this.doSkill(ref bad, ref entry, ref unitHP, ref targetHp, unit, targets_[i], skill, action, ref context, isMultiSkill);
						if(isMultiSkill)
						{
							targetsHp[i] = targetHp;
						}
					}

					AIPointDebug.SafeAddTarget("全体その他");
					point += this.doSkillAllOther(ref unitHP, skill, unit, targets_, action, context);

					//合計値は、一つの計算が終わった後初期化が必要
					if (0 != context.totalDamage_)
					{
						context.ClearTotalValue();
					}

					//プレスターン判定, 複数体ダメージの場合、プレスターン判定が１度だけになっているが、これはNG
					AIPointDebug.SafeAddTarget("プレスターン");
					point += bad.GetPoint(unit.Group.PressTurn.Count, mPointTable, context);

					if (ConditionChk(bad.IsBadResult()))
					{	
						int prevTargetHpReqEnemyAll = 0;
						point += this.doSkillReq(nextSkill, ref entry, action, context, unit, unitHP, targetsHp, null, ref prevTargetHpReqEnemyAll, (int) activeSkill.target, debugActPoint, isMultiSkill);
					}
					break;
				}
				case (byte) SCActive.Target.PARTY_A:
				case (byte) SCActive.Target.PARTY_R:
				{
					//ただ一回分のpressで、合算すりゃいい話よ
					PressTurnCount bad = new PressTurnCount();
					bad.reset();
					// Both party-wide modes record ENEMY_A as the target type, which condition
					// code 2 accepts.
					context.mTargetType = (int) SCActive.Target.ENEMY_A;

					AIPointDebug.Info.Action debugActPoint = AIPointDebug.SafeAddAction(skill.name, false, parentDebugAction);
					if (null == parentDebugAction)
					{
						AIPointDebug.SafeAddTarget("コスト");
						point += CalcCost();
					}
					for (int i = 0; i < numParts_; i++)
					{
						ModelDevil target = parts_[i];
						int targetHp = target.HP;
						if (target.IsDead() && !activeSkill.IsRessurect())
						{
							continue;
						}
						AIPointDebug.SafeAddTarget(target.Name);
						context.mTarget = target;
						point += this.doSkill(ref bad, ref entry, ref unitHP, ref targetHp, unit, target, skill, action, ref context, isMultiSkill);
					}

					AIPointDebug.SafeAddTarget("全体その他");
					// parts_ is passed whole; doSkillAllOther skips its unused null slots.
					point += this.doSkillAllOther(ref unitHP, skill, unit, parts_, action, context);

					//合計値は、一つの計算が終わった後初期化が必要
					if (0 != context.totalHeal_)
					{
						context.ClearTotalValue();
					}

					AIPointDebug.SafeAddTarget("プレスターン");
					point += bad.GetPoint(unit.Group.PressTurn.Count, mPointTable, context);

					if (ConditionChk(bad.IsBadResult()))
					{
						int prevTargetHpReqFriendAll = 0;
						point += this.doSkillReq(nextSkill, ref entry, action, context, unit, unitHP, targetsHp, null, ref prevTargetHpReqFriendAll, (int) activeSkill.target, debugActPoint, isMultiSkill);
					}
					break;
				}
				case (byte) SCActive.Target.OWN:
				{
					PressTurnCount bad = new PressTurnCount();
					bad.reset();
					AIPointDebug.Info.Action debugActPoint = AIPointDebug.SafeAddAction(skill.name, true, parentDebugAction);
					AIPointDebug.SafeAddTarget(unit.Name);
					{
						//自分で使う場合は、Ressitは算出していない。
						point += CalcCost();
						// Self-use is treated as a single party target: PARTY_S target type, with
						// the unit as user, as target and as the entry's target.
						context.mTargetType = (int) SCActive.Target.PARTY_S;
						context.mTarget = unit;
						entry.target_ = unit;
						int targetHp = unit.HP;
						point += this.doSkillWithPress(ref bad, ref entry, ref unitHP, ref targetHp, unit, unit, skill, action, ref context, isMultiSkill);
						point += this.doSkillOther(ref unitHP, skill, unit, unit, action, context);

						if (ConditionChk(bad.IsBadResult()))
						{
							point += this.doSkillReq(nextSkill, ref entry, action, context, unit, unitHP, targetsHp, null, ref targetHp, (int) activeSkill.target, debugActPoint, isMultiSkill);
						}
					}
					break;
				}
				default:
					// A target mode not handled above scores 0.
					point = 0;
					break;
			}

			return point;
		}

		// 個別に記載しているスキルパターンでは、スキルが複合されるパターンは無く、単体決め打ちになっている。
		// （隅に呪文繰り返したりはするけど、単体考えれば良いので問題ないな）
		void doSkill(ref Entry entry, Action action, PointCalcContext context)
		{
			// Scores one skill candidate. It checks availability, charges HP-type costs up front,
			// then runs doSkillReq once per hit of a multi-hit skill and sums the results into
			// entry.point_.
			ModelDevil unit = action.unitEffect_.Unit;
			entry.point_ = 0;

			//考える悪魔の行動をとする
			SCObsBD skill = entry.Skill;
			SCObsActive activeSkill = entry.Skill.active;

			AIPointDebug.SafeNewSkill(skill);

			if (!unit.Auto.IsAISkillAvailable(skill.id))
			{
				// A skill the AI may not use is barred with Int32.MinValue, which the
				// positive-score test in simulate always rejects.
				entry.point_ = Int32.MinValue;
				// skill master違反
				AIPointDebug.SafeAddAction(skill.name, false, null);
				AIPointDebug.SafeSetTotalPoint(entry.point_, TargetTypeNone);
				return;
			}

			int unitHP = unit.HP;

			// コスト
			int cost = unit.GetSkillTotalCost(skill);
			switch (activeSkill.cost_type)
			{
				// HP-type costs lower the running unitHP, clamped at 0, before any effect is
				// scored, so recoil and reflection are judged against what remains. MP costs leave
				// it unchanged.
				case SCObsActive.CostType.HPRATIO:
				case SCObsActive.CostType.PRAYGP:
					//全体に対してプレスターン判定を行う必要がある
					unitHP = Mathf.Max(unitHP - cost, 0); // 強制的に0になるようにした(isMultiSkill = trueの時の処理．0ならスキルが発動しない．)
					break;
				case SCObsActive.CostType.MP:
				case SCObsActive.CostType.MPRATIO:
					break;
			}
			ActionEffect.PreSet(action);

			SCObsActive activeSkillChk = skill.active;
			// Skills without a damage block, or with multi of 1 or less, run once.
			int multi = 1;
			if(activeSkillChk != null && activeSkillChk.damage != null && activeSkillChk.damage.multi > 1)
			{
				multi = activeSkillChk.damage.multi;
			}

			// Running HP for each opponent clone, shared by all repetitions, so a multi-hit skill
			// sees damage already dealt by earlier repetitions. Null slots start at 0.
			int[] targetsHp = new int[numTargets_];
			for(int i = 0; i < numTargets_; i++)
			{
				if(targets_[i] != null)
				{
					targetsHp[i] = targets_[i].HP;
				}
				else
				{
					targetsHp[i] = 0;
				}
			}

			for(int i = 0; i < multi; i++)
			{
				int prevTargetHp = 0;
				// Each repetition restarts from the post-cost unitHP, since it is passed by value,
				// and from no previous target. Example: a 3-hit skill calls doSkillReq three times
				// and adds the three results.
				entry.point_ = entry.point_ + this.doSkillReq(skill, ref entry, action, context, unit, unitHP, targetsHp, null, ref prevTargetHp, TargetTypeNone, null, multi > 1);
			}

			// 相手の復活案場合減点
			// とりあえず減点ぎゃ
			// -10 を入れてしまったら、どうしようもないぎゃ
			if (entry.IsResurrect && entry.ResurrectCnt <= 0)
			{
				// 復活相手なし(復活させない.)
				entry.point_ = Mathf.Min(entry.point_, 0);
				// A resurrecting skill that revived nobody is capped at 0 and loses its target, so
				// simulate will never choose it.
				entry.target_ = null;
			}

			AIPointDebug.SafeSetTotalPoint(entry.point_, entry.target_ != null ? entry.target_.Index : TargetTypeNone);

			return;
		}

		
		/////////
		static bool CheckCondition(int condition, PointCalcContext context, int rf)
		{	
			// val から開始した場合を検査する
			System.Func<int, int, int, bool> checkRange = (value, min, max) => 
			{
				//所望の範囲に入っていたらtrue、渡したり

				if(value >= min &&  !(value > max))
				{
					return true;
				}

				return false;
			};

			// Condition codes: 0 always holds. 1, 2 and 8 match single, all and random target
			// types, enemy or party. 5, 6 and 7 match target HP bands of 0-30, 31-50 and 51-70
			// percent. 3 matches the first turn and 4 the final wave. Any other code, or a missing
			// target for 5 to 7, fails.
			bool enableCondition = false;
			switch (condition)
			{
				case 0:
					enableCondition = true;
					break;
				case 1:
					enableCondition = context.mTargetType == (int) SCActive.Target.ENEMY_S
						|| context.mTargetType == (int) SCActive.Target.PARTY_S;
					break;
				case 2:
					enableCondition = context.mTargetType == (int) SCActive.Target.ENEMY_A
						|| context.mTargetType == (int) SCActive.Target.PARTY_A;
					break;
				case 8:
					enableCondition = context.mTargetType == (int) SCActive.Target.ENEMY_R
						|| context.mTargetType == (int) SCActive.Target.PARTY_R;
					break;
				case 5:
					if (context.mTarget != null)
					{
						// The HP percentage is rounded, and checkRange includes both ends.
						// Example: 45 of 150 HP is 30 percent, inside 0 to 30; 46 of 150 rounds to
						// 31, which falls in the next band. A target above 70 percent matches none
						// of the bands.
						int hpRate = (int) Mathf.Round((float) context.mTarget.HP / (float) context.mTarget.HPMax * 100f);
						if (checkRange(hpRate, 0, 30)) return true;
					}
					break;
				case 6:
					if (context.mTarget != null)
					{
						int hpRate = (int) Mathf.Round((float) context.mTarget.HP / (float) context.mTarget.HPMax * 100f);
						if (checkRange(hpRate, 31, 50)) return true;
					}
					break;
				case 7:
					if (context.mTarget != null)
					{
						int hpRate = (int) Mathf.Round((float) context.mTarget.HP / (float) context.mTarget.HPMax * 100f);
						if (checkRange(hpRate, 51, 70)) return true;
					}
					break;
				case 3: 
					if (context.mTurn == 1) 
					{
						return true;
					}
					break;
				case 4: 
					//最後のwave
					if (context.mWave == context.mWaveMax) 
					{
						return true;
					}
					break;
				default:
					break;
			}
			return enableCondition;
		}

		//反映させる計算式の処理
		static int CalcPoint(float fVal0, int val1, int op)
		{
			// Applies the row's operator to the input: 0 adds, 1 subtracts, 2 multiplies and 3
			// divides by the row value, while any other operator gives 0. The float result is
			// rounded with Mathf.Round. Example: input 25, op 1, value 5 gives 20; op 3 with input
			// 7 and value 4 gives 1.75, rounded to 2.
			float tmpVal1 = (float) val1;
			float tmpVal0 = 0;
			switch (op)
			{
				case 0:
					tmpVal0 = fVal0 + tmpVal1;
					break;
				case 1:
					tmpVal0 = fVal0 - tmpVal1;
					break;
				case 2:
					tmpVal0 = fVal0 * tmpVal1;
					break;
				case 3:
					tmpVal0 = fVal0 / tmpVal1;
					break;
				default:
					break;
			}
			return (int) Mathf.Round(tmpVal0);
		}

		int CalcDamagePoint(int damage, int targetHP, ModelDevil unit, ModelDevil target)
		{
			// 倍数
			float rate = Mathf.Max((float) target.HPMax / (float) unit.HPMax, 1f);
			float per = rate * 1.0f;
			// ダメージ算出
			float dmg = (float) Mathf.Min(damage, targetHP) * per;


			return Mathf.Min(100, Number.percent((int) dmg, target.HPMax));
		}

		/// <summary>
		/// One row of the point table: a condition code for CheckCondition, a reference key matched
		/// against GetPoint's rf, an operator for CalcPoint, and the operand value.
		/// </summary>
		private class PointElement
		{
			public int mCondition;
			public int mRefereceValue;
			public int mOperator;
			public int mValue;

			public PointElement(int condition, int referenceValue, int op, int value)
			{
				mCondition = condition;
				mRefereceValue = referenceValue;
				mOperator = op;
				mValue = value;
			}
		}


		/// <summary>
		/// One scored candidate: command type, score, best target (a clone for enemy targets, a
		/// live devil for party ones), the skill, and the resurrection flag and count that doSkill
		/// checks after scoring.
		/// </summary>
		private struct Entry
		{
			public int point_;
			public int type_;
			public ModelDevil target_;
			public bool IsResurrect { get; set;	}
			public int ResurrectCnt { get; set;	}

			//プライベート変数をプロパティ的に扱う
			private SCObsBD skill_;
			public SCObsBD Skill
			{
				get	{ return skill_; }
			}



			public void SetSkill(SCObsBD skill)
			{
				skill_ = skill;
			}

			public void Clear()
			{
				this.point_ = 0;
				this.type_ = 0;
				this.skill_ = null;
				this.IsResurrect = false;
				this.ResurrectCnt = 0;
			}
		}
	}
}
