/*
 * Works out what one battle action does and writes the outcome into the action's Effect objects
 * (hp_, mp_, result_ flags, buffs, conditions), which are separate from the units' own stats.
 * calcAction is the entry point: it pays costs, calls PreSet, then runs calcActionOne for each
 * target. calcActionOne calls checkResistance once per target, then calcDamage (which hands off to
 * calcPhysicalDamage or calcSkillDamage) and the healing, buff, condition and death helpers.
 * Damage comes back as a negative number and is added to hp_, so healing is positive. consumeTurn
 * and PressturnSkill then read the result flags to change the group's press turns, so they must
 * run after the per-target calculation has set them.
 */
using System;
using System.Collections.Generic;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// Holds no state of its own. Every method reads shared state through BattleCommon.Singleton
	/// (GameManager, ConditionalManager, MissionManager) and writes only into the Action and its
	/// Effects, or into the group's press turns.
	/// </summary>
	public static class ActionEffect
	{
		public static bool IsResultValid(Game.Battle.ActionResultType result)
		{
			// Void, Repel, Drain and Duck are the outcomes where the hit did not land as normal.
			// DamageAfter, calcBuffDebuff, calcDeath, calcConditionChange, calcBadResist,
			// calcRemovalGoodStatus and the MP drain and MP damage steps all use this test to skip
			// their side effects on those outcomes.
			if (BattleCommon.Flag.IsExist(result, Game.Battle.ActionResultType.Void | Game.Battle.ActionResultType.Repel | Game.Battle.ActionResultType.Drain | Game.Battle.ActionResultType.Duck))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 対象決定時の計算(値が複数対象分になる攻撃の場合は複数回呼ぶ)
		/// </summary>
		public static void CalcBeforeAction(Action action, ModelDevil target)
		{
			var uEffect = action.UnitEffect;
			var unit = action.Unit;
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;
			var cond = BattleCommon.Singleton<ConditionalManager>.Instance;

			// Clears the ConditionalManager flag while targets are being chosen. calcAction sets
			// it back to true before the real calculation runs its AddSpMatch calls.
			cond.IsAddEnable = false;

			// 現状は 1:1対戦を想定しているので分かりやすさと軽さの為に主対象を置き換えている
			action.numTargets_ = 1;
			// Each call overwrites the previous target and resets the count to one. For a value
			// that covers several targets, the caller runs this once per target, as the summary
			// says.
			action.unitEffect_.Unit = target;

			// 解析モードを閉じる
			EventManager.SafeTrigger<UI.EventAnalyzeShow>(new UI.EventAnalyzeShow(false, null));
		}

		/// <summary>
		/// アクションの計算
		/// 影響対象となる数は事前に登録しておく
		/// ターゲットが選択されていない場合は選択へ移行する
		/// </summary>
		public static void calcAction(Action action)
		{
			var uEffect = action.UnitEffect;
			var unit = action.Unit;
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;
			var missionManager = BattleCommon.Singleton<MissionManager>.Instance;
			var cond = BattleCommon.Singleton<ConditionalManager>.Instance;

			// 条件成立判定を有効化
			cond.IsAddEnable = true;

			// A chain skill skips the whole cost, pass, item and mission block below and goes
			// straight to PreSet and the per-target loop.
			if (action.IsChainSkill())
			{
				// チェインスキル
			}
			else if (!action.IsSPSkillSummoner && (!action.IsSPSkillOther || action.SpOtherSkill.IsCost()))
			{
				// Pass ends the action here, so PreSet, the target loop and the hit-count
				// conditions are all skipped. consumeTurn later sees the Pass flag and takes its
				// own pass path.
				if (action.command_.IsPass)
				{
					// パス設定
					// hp と mp を 0 でセットしないとリストア判定になる
					uEffect.result_ = Game.Battle.ActionResultType.Pass;
					// With zero targets, the effect list is never walked by countConsume,
					// isAnySetResult or CallTargets. The action then counts only as a pass.
					action.numTargets_ = 0;

					// PASS条件追加
					cond.AddSpMatch(unit, (int)Conditional.Base.SkillType.Pass);

					return;
				}

				if (action.command_.IsAttack)
				{
					// 攻撃系による勲章発動系
					missionManager.SelectCommandWithAttack();
				}
				if (action.command_.IsSkill)
				{
					if (unit != null)
					{
						// スキル消費
						var useSkill = action.command_.Skill;
						// An SP skill uses the skill but pays no cost and does not raise the use
						// count. The MP-return step below still runs unless the action is a magic
						// counter.
						if (!action.IsSpSkill)
						{
							//SPスキル発動以外はコスト消費
							unit.SkillCostCalc(useSkill, unit.Group.Summoner);

							unit.IncSkillUseCount(useSkill.id);
						}


						// スキル消費でMPが戻る
						if (!action.IsMagicCounter)
						{
							// The MP returned for using this skill is added straight to the unit,
							// not to uEffect.mp_. It takes effect at once rather than through the
							// effect results.
							int retMp = unit.getSummationMPReturn(useSkill);
							unit.incMP(retMp);
						}
					}
				}
				if (action.command_.IsItemUse)
				{
					// The item is used both through the effect and as a mission event. Both calls
					// take the same ItemID, cast to int.
					uEffect.useItem((int)action.command_.ItemID);
					missionManager.UseItem((int)action.command_.ItemID);
				}
			}

			// The random buff is rolled once here, before any target is calculated. Every target
			// then reads the same data.RandBuff in calcBuffDebuff, so a multi-target random buff
			// applies the same values to all of them.
			PreSet(action);

			// 計算用のhpを外部に保持する
			List<CalcHPData> targetsHp = new List<CalcHPData>();

			Http.DevilSkill.SCObsBD skill = action.command_.Skill;
			// HP tracking and re-targeting happen only for a random enemy-targeting skill that
			// deals damage. For other actions targetsHp stays empty, so isDeadF returns false and
			// setHPDataF changes nothing.
			bool existsAoeRndSkill = (skill != null && skill.active != null && skill.active.damage != null && skill.active.IsTargetEnemyRandom);
			if (existsAoeRndSkill)
			{
				//ランダム対象のスキルの場合、事前に値を保持しておく
				for (int i = 0; i < action.numTargets_; i++)
				{
					ModelDevil enemyUnit = action.targetEffects_[i].Unit;
					if (enemyUnit == null)
					{
						continue;
					}

					// Trackers are unique by Uniq. When several target slots point at the same
					// enemy, they share one CalcHPData, so the damage from each hit adds up. For
					// example, 100 HP hit by -60 twice goes to -20 and counts as dead for later
					// slots.
					if (targetsHp.Exists(_data => _data.Uniq == enemyUnit.Uniq))
					{
						continue;
					}

					targetsHp.Add(CalcHPData.Create(enemyUnit));
				}
			}

			// This only counts deaths caused by earlier slots of this action. A unit with no
			// tracker is reported as alive here, whatever its real HP is.
			Func<ModelDevil, bool> isDeadF = (_target) =>
			{
				var data = targetsHp.Find(_data => _target.Uniq == _data.Uniq);
				if (data != null && data.IsDead)
				{
					return true;
				}

				return false;
			};

			for (int i = 0; i < action.numTargets_; i++)
			{
				Config.Manager.EventTriggerRateLog(action.command_.Name, false);

				// 対象が既に倒れている場合は生存している対象から選び直す
				if (existsAoeRndSkill && isDeadF(action.targetEffects_[i].Unit))
				{
					// Re-picks a target from the same group. It skips units that are already dead
					// and units this action has already brought to zero, and adds a tracker for
					// any candidate not yet tracked. If no candidate is left, the slot keeps its
					// dead target and calcActionOne still runs on it.
					var group = action.targetEffects_[i].Group;
					if (group != null)
					{
						var enables = new List<ModelDevil>();
						foreach (ModelDevil elm in group)
						{
							if (elm.IsDead())
							{
								continue;
							}

							if (isDeadF(elm))
							{
								continue;
							}

							var data = targetsHp.Find(_data => elm.Uniq == _data.Uniq);
							if (data == null)
							{
								targetsHp.Add(CalcHPData.Create(elm));
							}

							enables.Add(elm);
						}

						if (0 < enables.Count)
						{
							// RandomWELL.value is given the candidate count, and toInt() is used
							// as the list index. With three candidates, the pick is one of indexes
							// 0 to 2.
							var rnd = Common.RandomWELL.value(enables.Count);
							action.targetEffects_[i].Unit = enables[rnd.toInt()];
						}
					}
				}

				// Each slot's calculation can update targetsHp through setHPDataF. This changes
				// which units later slots see as dead, so the slots must be processed in order.
				calcActionOne(action, action.targetEffects_[i], targetsHp);

				Config.Manager.EventTriggerRateLog("END", true);
			}

			// ランダム対象スキルの命中数による条件判定
			if (action.command_.IsSkill && action.command_.Skill != null)
			{
				var playSkillLocal = action.command_.Skill;
				var active = playSkillLocal.active;
				var damage = active.damage;
				// The check is IsTargetRandom, which is wider than the IsTargetEnemyRandom check
				// used for HP tracking. Any random-target damaging skill records HitLimit, even
				// when some hits failed.
				if (active.IsTargetRandom && damage != null)
				{
					cond.AddSpMatch(unit, (int)Conditional.Base.SkillType.HitLimit);

					// ヒットした数と想定される最大数だったら
					if (action.numTargets_ == active.hit_max)
					{
						// いずれかの対象に無効・反射・吸収・回避のどれかがかかっていれば除く
						bool isAchievement = true;
						// AllHits is recorded only when the number of hits equals hit_max and no
						// target slot carries Void, Repel, Drain or Duck. One dodged hit is enough
						// to block it.
						if (action.isAnySetResult(Game.Battle.ActionResultType.Void | Game.Battle.ActionResultType.Repel | Game.Battle.ActionResultType.Drain | Game.Battle.ActionResultType.Duck))
						{
							isAchievement = false;
						}

						if (isAchievement)
						{
							cond.AddSpMatch(unit, (int)Conditional.Base.SkillType.AllHits);
						}
					}
				}
			}

			// Closes the analyze display again at the end, in the same way CalcBeforeAction does
			// during target selection.
			EventManager.SafeTrigger<UI.EventAnalyzeShow>(new UI.EventAnalyzeShow(false, null));
		}

		/// <summary>
		/// ターン消費処理
		/// </summary>
		/// <param name="action">行動内容</param>
		public static void consumeTurn(Action action)
		{
			var unit = action.Unit;
			// With no acting unit, nothing is consumed and pressturnConsumeResult_ is left as it
			// was.
			if (unit == null)
			{
				return;
			}

			var gameManager = BattleCommon.Singleton<GameManager>.Instance;

			var group = unit.Group;
			var skillData = action.command_.Skill;
			var item = action.command_.IsItemUse;

			// The count before any change. decNum is taken from it at the end, but the pass,
			// restore and keep paths return earlier and leave decNum and isSkillAction unset by
			// this method.
			int turn = group.PressTurn.Count;
			var model = gameManager.Model;
			bool isSkillAction = false;

			// 行動回数を加算
			unit.IncActionCount();

			// Pass is tested before Restore, so an effect carrying both flags takes the pass path.
			// If PassCostCut returns true the pass costs nothing; otherwise it uses the half-turn
			// pass consumption.
			if (action.unitEffect_.isSetResult(Game.Battle.ActionResultType.Pass))
			{
				//パス経由による消費量変動
				if (SkillSummoner.PassCostCut(group.Summoner))
				{
					return;
				}

				group.decHalfPassPressTurn();
				return;
			}
			else if (action.unitEffect_.isSetResult(Game.Battle.ActionResultType.Restore))
			{
				//回復の場合は１つのみ消費
				group.decPressTurn();
				// A restore action costs exactly one press turn, whatever the other flags on the
				// targets say.
				return;
			}
			else
			{
				bool isSkillKeep = false;

				// 継続スキルチェック
				action.CallTargets((target) =>
				{
					// Each target is checked. Every target that triggers a keep skill adds its own
					// popup line. Any one of them makes the action consume no turns and leaves
					// isSkillAction set to true, because the return below skips the final
					// assignment.
					var kSkill = SkillPassive.PressturnKeep(action.Unit, target.Unit, target.result_);
					if (kSkill != null)
					{
						// 文字表示用
						action.unitEffect_.AddDmgPopupInfo(TALVORA.Text.Manager.GetText("battle_info_active", unit.Name, kSkill.name));
						isSkillKeep = true;

						// 消費スキル保持
						action.pressturnConsumeResult_.isSkillAction = true;
					}
				});

				if (isSkillKeep)
				{
					return;
				}

				int baseDmg = 0;
				bool baseIsHalf = false;
				// countConsume turns the per-target result flags into a base turn cost and a half
				// flag. When there is no cost and no half flag, for example a pure buff, the
				// action still costs one turn.
				countConsume(out baseDmg, out baseIsHalf, action);
				if (baseDmg == 0 && !baseIsHalf)
				{
					// 消費が無い場合は通常の１つを消費する
					baseDmg = 1;
				}

				// アクティブスキルとパッシブスキルで増減値を決める
				int skillTurnValue = skillData != null ? skillData.active.PressBonus() : 0;
				// An item with the halving summoner skill turns a cost of 1 into a half-turn cost.
				// A larger cost is halved by integer division, so 3 becomes 1 and 2 becomes 1.
				if (item && SkillSummoner.UseItemPressturnHalf(group.Summoner))
				{
					if (baseDmg == 1)
					{
						baseIsHalf = true;
					}
					else
					{
						baseDmg /= 2;
					}
				}

				// The active skill's bonus and the unit's passive bonus are added into one signed
				// count. Positive values add turns and negative values remove them.
				if (unit != null)
				{
					//アクティブとパッシブは加算
					skillTurnValue += SkillPassive.PressturnBonus(unit);
				}

				// A result of -1 keeps the cost worked out above. 0, 1 and 2 force that exact cost
				// and clear the half flag. Any other value forces 99, which in practice empties
				// the group, because the removal loop stops once decPressTurn returns false.
				switch (SkillSummoner.PressturnCut(group.Summoner, action))
				{
					case -1:
						break;
					case 0:
						baseDmg = 0;
						baseIsHalf = false;
						break;
					case 1:
						baseDmg = 1;
						baseIsHalf = false;
						break;
					case 2:
						baseDmg = 2;
						baseIsHalf = false;
						break;
					default:
						baseDmg = 99;
						baseIsHalf = false;
						break;
				}

				// 召喚者メッセージイベント
				EventManager.SafeTrigger<UI.EventSummonerMessage>(new UI.EventSummonerMessage() { group = unit.Group, timing = ModelSummoner.MessageTiming.Pressturn });

				// 無効、反射、吸収、回避いずれかがあれば
				if (action.isAnySetResult(Game.Battle.ActionResultType.Void | Game.Battle.ActionResultType.Repel | Game.Battle.ActionResultType.Drain | Game.Battle.ActionResultType.Duck))
				{
					// ダメージ有りとみなす
					action.pressturnConsumeResult_.isDamage = true;
				}

				// Turns are added first and removed second. For example, a skillTurnValue of -2
				// leaves the first loop idle and runs the second loop twice (i = -2, -1).
				// isSkillAction records whether any of these changes took effect.
				for (int i = 0; i < skillTurnValue; i++)
				{
					isSkillAction |= group.addPressTurn();
				}

				for (int i = skillTurnValue; i < 0; i++)
				{
					isSkillAction |= group.decPressTurn();
				}

				// ハーフ消費の時はハーフターンのみ消費
				if (baseIsHalf && baseDmg <= 1)
				{
					// ハーフターンが無ければボーナスターン
					var isBonusTurn = !group.PressTurn.hasHalf();
					// A half cost with a base of 1 or less uses up a half turn. When the group has
					// none, the action is flagged as a bonus turn before the change. If the half
					// flag comes with a cost of 2 or more, for example a Weak target and a Repel
					// target together, the full cost is taken instead.
					action.pressturnConsumeResult_.bonusTurn = isBonusTurn;
					group.decHalfPassPressTurn();
				}
				else
				{
					for (int i = 0; i < baseDmg; i++)
					{
						// Removal stops at the first failed decrement, so a cost larger than the
						// remaining turns does no further work.
						if (!group.decPressTurn())
						{
							break;
						}
					}
				}
			}

			// Positive when turns were lost overall. For example, starting at 4 with one bonus
			// turn added and two removed leaves 3, so decNum is 1. A net gain gives a negative
			// value.
			int turn_diff = turn - group.PressTurn.Count;

			action.pressturnConsumeResult_.decNum = turn_diff;
			action.pressturnConsumeResult_.isSkillAction = isSkillAction;
		}

		/// <summary>
		/// プレスターン増減処理
		/// </summary>
		/// <param name="action">スキル行動内容</param>
		public static void PressturnSkill(Action action, bool isDamage)
		{
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;

			// The group to change is found from the acting effect's unit, not from a target slot.
			// Without that unit or a skill there is nothing to do.
			var target = action.unitEffect_.Unit;
			var battleInfo = action.command_.Name;
			var skill = action.command_.Skill;

			if (target == null || skill == null)
			{
				return;
			}

			var dataSkill = skill.active;

			var model = gameManager.Model;
			ModelGroup group = null;
			// A skill aimed at its own side changes that side's turns. Otherwise the other side's
			// group is chosen. Which side counts as "own" depends on whether the effect unit is a
			// player unit.
			if (dataSkill.IsTargetPart)
			{
				//スキルの対象が自分
				if (target.IsPlayer)
				{
					group = model.PlayerGroup;
				}
				else
				{
					group = model.EnemyGroup;
				}
			}
			else
			{
				//スキルの対象が相手
				if (target.IsPlayer)
				{
					group = model.EnemyGroup;
				}
				else
				{
					group = model.PlayerGroup;
				}
			}

			int turn = group.PressTurn.Count;
			int skillTurnCount = 0;

			// The damage amount is further adjusted by the current wave's GetPressDmg. The heal
			// amount is used as SkillActive returns it.
			if(isDamage)
            {
				//ダメージ計算
				skillTurnCount = SkillActive.PressturnDamage(skill);
				skillTurnCount = BattleCommon.Singleton<GameManager>.Instance.Wave.GetPressDmg(skillTurnCount);
            }
            else
            {
				//回復計算
				skillTurnCount = SkillActive.PressturnHeal(skill);
			}

			// Zero or less means the skill has no press-turn effect. The method returns before any
			// popup text or result fields are written.
			if (skillTurnCount <= 0)
			{
				//プレスターン増減無し
				return;
			}

			// The popup uses the command name, or the skill name when the command has none.
			if (string.IsNullOrEmpty(battleInfo))
			{
				battleInfo = skill.name;
			}
			action.unitEffect_.AddDmgPopupInfo(TALVORA.Text.Manager.GetText("battle_info_active", target.Name, battleInfo));

			int damagedTurn = 0;
			// damagedTurn counts only the changes that actually took effect. Removing 3 turns from
			// a group with 1 left counts 1, and only that many RecvPressTurnDamage records are
			// added below.
			for (int i = 0; i < skillTurnCount; i++)
			{
				if(isDamage)
                {
					if (group.decPressTurn())
					{
						damagedTurn++;
					}
				}
				else
                {
					if (group.addPressTurn())
					{
						damagedTurn++;
					}
				}
			}

			// Negative on the heal path, since turns were added.
			int turn_diff = turn - group.PressTurn.Count;

			if (isDamage)
			{
				//被ダメ条件追加
				var cond = BattleCommon.Singleton<ConditionalManager>.Instance;
				for (int i = 0; i < damagedTurn; i++)
				{
					// This overload is keyed by the group's player flag rather than by a unit, and
					// it is called once per turn actually removed.
					cond.AddSpMatch(group.IsPlayer, (int)Conditional.Base.SkillType.RecvPressTurnDamage);
				}
			}

			// These three fields overwrite whatever consumeTurn wrote earlier for the same action.
			action.pressturnConsumeResult_.decNum = turn_diff;
			action.pressturnConsumeResult_.isSkillAction = true;
			action.pressturnConsumeResult_.isDamage = isDamage;
		}

		/// <summary>
		/// 耐性判定
		/// </summary>
		/// <param name="unit">攻撃ユニット</param>
		/// <param name="target">攻撃対象</param>
		/// <param name="usedGoodCondition">対象が使った良い状態</param>
		public static Game.Battle.ActionResultType checkResistance(ModelDevil unit, int skillCategory, int skillAttr, bool skillDamage, bool death, Action.Effect targetEffect, ModelDevil target, out int usedGoodCondition, bool isSkillPnt)
		{
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;
			var cond = BattleCommon.Singleton<ConditionalManager>.Instance;

			// Set first so that every early return reports that no good status was used.
			usedGoodCondition = 0;

			// A skill with no attribute is never resisted. It returns None before any good-status,
			// piercing or condition check.
			if (skillAttr <= 0)
			{
				return Game.Battle.ActionResultType.None;
			}

			bool isAlmighty = skillAttr == Game.Attribute.All;
			// Piercing needs an attacking unit. With a null unit, every block below applies and
			// nothing is marked as pierced.
			bool isPnt = unit != null && SkillPassive.CanPenatrateAttr(unit, skillAttr, target, isSkillPnt);

			// 貫通ダメージ設定
			System.Action setPntF = () =>
			{
				// Marks the hit as piercing damage only when piercing actually got past a block
				// that would otherwise have stopped it.
				if (targetEffect != null && isPnt)
				{
					targetEffect.IsPntDamage = true;
				}
			};

			// 反射状態
			if (skillDamage)
			{
				// Good-status repels are checked before the piercing-resistance test below, so at
				// this point piercing is judged on the first isPnt value. Physical and magic good
				// repels do not apply to almighty attacks, but the almighty magic repel applies to
				// any magic-category hit.
				if (!isAlmighty)
				{
					if (skillCategory == (int)Http.DevilSkill.SCActive.Category.PHYSICAL && target.HasGoodRepelPhy)
					{
						if (!isPnt)
						{
							usedGoodCondition = (int)Const.CONDITION.GOOD_REPEL_PHYSICAL;
							return Game.Battle.ActionResultType.Repel;
						}
						setPntF();
					}

					if (skillCategory == (int)Http.DevilSkill.SCActive.Category.MAGIC && target.HasGoodRepelMag)
					{
						if (!isPnt)
						{
							usedGoodCondition = (int)Const.CONDITION.GOOD_REPEL_MAGICAL;
							return Game.Battle.ActionResultType.Repel;
						}
						setPntF();
					}
				}

				if (skillCategory == (int)Http.DevilSkill.SCActive.Category.MAGIC && target.HasGoodRepelAlmightyMag)
				{
					if (!isPnt)
					{
						usedGoodCondition = (int)Const.CONDITION.GOOD_REPEL_ALMIGHTY;
						return Game.Battle.ActionResultType.Repel;
					}
					setPntF();
				}
			}

			// 貫通耐性
			string pntResistName = string.Empty;
			// Piercing resistance cancels piercing for every check that follows, except for
			// almighty attacks. The popup is skipped during point simulation or when there is no
			// effect to write to.
			if (!isAlmighty && isPnt && SkillPassive.IsPntResist(unit, target, skillAttr, out pntResistName, isSkillPnt))
			{
				isPnt = false;
				if (!gameManager.IsPointSimuration && targetEffect != null)
				{
					targetEffect.AddOtherInfo(TALVORA.Text.Manager.GetText("battle_psv_skill_pnt_resist", Const.Text.Name(target), pntResistName));
				}
			}

			// 吸収
			if ((target.Drain & skillAttr) != 0)
			{
				// The attribute checks run in a fixed order: Drain, Repel, Void, Strong, Weak.
				// Each is an attribute bitmask test, and the first block that piercing does not
				// cancel decides the result. A pierced block falls through to the next check, so a
				// target that both drains and is weak to an attribute returns Weak to a piercing
				// attacker.
				if (unit == null || !isPnt)
				{
					cond.AddSpMatch(target, (int)Conditional.Base.SkillType.UseDrain);
					return Game.Battle.ActionResultType.Drain;
				}
				setPntF();
			}

			// 反射
			if ((target.Repel & skillAttr) != 0)
			{
				if (unit == null || !isPnt)
				{
					cond.AddSpMatch(target, (int)Conditional.Base.SkillType.UseRepel);
					return Game.Battle.ActionResultType.Repel;
				}
				setPntF();
			}

			// 無効
			if ((target.Void & skillAttr) != 0)
			{
				if (unit == null || !isPnt)
				{
					cond.AddSpMatch(target, (int)Conditional.Base.SkillType.UseVoid);
					return Game.Battle.ActionResultType.Void;
				}
				setPntF();
			}

			// 耐性
			if ((target.Strong & skillAttr) != 0)
			{
				if (unit == null || !isPnt)
				{
					// Strong records no ConditionalManager match, unlike the Drain, Repel and Void
					// outcomes.
					return Game.Battle.ActionResultType.Strong;
				}
				setPntF();
			}

			// 弱点
			if ((target.Weak & skillAttr) != 0)
			{
				// Weak is never cancelled by piercing and returns at once. The HitWeak match is
				// recorded for the attacking unit, not the target.
				cond.AddSpMatch(unit, (int)Conditional.Base.SkillType.HitWeak);
				return Game.Battle.ActionResultType.Weak;
			}

			// None means plain damage. Its ratio comes from calc_dmg_res_none in
			// getResistanceRatio.
			return Game.Battle.ActionResultType.None;
		}

		/// <summary>
		/// 反射の計算
		/// </summary>
		public static void calcRepeling(Action action, int targetIndex)
		{
			Game.Battle.ActionResultType resistance;
			var skill = action.command_.Skill;
			var uEffect = action.UnitEffect;
			var unit = action.Unit;
			var targetEffect = action.targetEffects_[targetIndex];
			var usedGoodConditions = new List<int>();

			Config.Manager.EventTriggerRateLog("【反射】", false);

			int usedGoodCondition = 0;
			if (action.command_.IsAttack)
			{
				// For a reflected normal attack, the attacker is checked against its own hit: it
				// appears as both the hitting unit and the target. Its attack enchant supplies the
				// attribute.
				resistance = checkResistance(unit, (int)Http.DevilSkill.SCActive.Category.PHYSICAL, SkillPassive.AttackEnchant(unit), true, false, uEffect, unit, out usedGoodCondition, false);
			}
			else
			{
				bool damageValid = (null != skill.active.damage);
				// For a reflected skill, the reflecting target stands in as the hitting side and
				// the original attacker as the target. The skill's own pierce setting still
				// applies.
				resistance = checkResistance(action.targetEffects_[targetIndex].Unit, (int)skill.active.category, (int)skill.active.attr, damageValid, false, uEffect, unit, out usedGoodCondition, damageValid ? (bool)skill.active.damage.pnt : false);
			}

			if (usedGoodCondition != 0)
			{
				usedGoodConditions.Add(usedGoodCondition);
			}

			switch (resistance)
			{
				case Game.Battle.ActionResultType.Void:
					action.unitEffect_.result_ = resistance;
					break;

				case Game.Battle.ActionResultType.Drain:
					action.unitEffect_.result_ = resistance;
					// A drained reflection heals the attacker by the size of whatever hp_ the
					// target slot currently holds. This read has to happen before clearEffects
					// wipes that slot below.
					action.unitEffect_.hp_ += UnityEngine.Mathf.Abs((int)action.targetEffects_[targetIndex].hp_);
					break;

				case Game.Battle.ActionResultType.Repel:
					action.unitEffect_.result_ = resistance;
					foreach (var c in usedGoodConditions)
					{
						uEffect.addCondition((short)c, 2, false, 0);
					}
					break;

				default:
					{
						action.unitEffect_.result_ = resistance | Game.Battle.ActionResultType.Damage;

						float damage = 0f;
						// A skill with no damage data would fail on this read. The surrounding
						// branch relies on the skill having a damage block whenever it is not a
						// normal attack.
						float skillPow = (skill == null ? 1f : skill.active.damage.power.GetDecrypted());
						bool isPhysical = false;
						if (action.command_.IsAttack || skill.active.IsPhy())
						{
							// The reflected hit is worked out with the attacker on both sides and
							// isRepel set, which adds the repel damage bonus. Critical is always
							// false for reflected physical damage.
							damage = calcPhysicalDamage(action.unitEffect_.result_, usedGoodConditions, skillPow, unit, unit, skill, resistance, false, unit.Group.Summoner, unit.Group.Summoner, true);
							isPhysical = true;
						}
						else
						{
							damage = calcSkillDamage(action.unitEffect_.result_, usedGoodConditions, skillPow, unit, unit, skill, resistance, unit.Group.Summoner, unit.Group.Summoner, true, false);
						}

						foreach (var c in usedGoodConditions)
						{
							uEffect.addCondition((short)c, 2, false, 0);
						}

						// The roles are swapped here. The reflecting slot is passed as the
						// receiving effect and the attacker's effect as the struck one, so any
						// condition from SkillPassive.AddBadCondition lands on the reflector's
						// effect.
						DamageAfter(targetEffect, uEffect, resistance, isPhysical);

						action.unitEffect_.hp_ += Utility.Number.truncate(damage);
					}
					break;
			}

			// The reflected hit replaces everything the target slot had, so its own effects are
			// cleared. The Drain case above must read hp_ before this line.
			action.targetEffects_[targetIndex].clearEffects(false);

			Config.Manager.EventTriggerRateLog("END", true);
		}

		/// <summary>
		/// 反撃の計算
		/// </summary>
		public static void calcCounter(Action action, int targetIndex)
		{
			Game.Battle.ActionResultType resistance;
			var counterEffect = action.targetEffects_[targetIndex];
			var counterUnit = counterEffect.Unit;
			var unit = action.Unit;
			var usedGoodConditions = new List<int>();

			int usedGoodCondition = 0;
			// The counter is a physical hit from the countering unit against the acting effect's
			// unit. A normal attack uses the counter unit's attack enchant; a skill uses the plain
			// physical attribute.
			if (action.command_.IsAttack)
			{
				resistance = checkResistance(counterUnit, (int)Http.DevilSkill.SCActive.Category.PHYSICAL, SkillPassive.AttackEnchant(counterUnit), true, false, action.unitEffect_, action.unitEffect_.Unit, out usedGoodCondition, false);
			}
			else
			{
				resistance = checkResistance(counterUnit, (int)Http.DevilSkill.SCActive.Category.PHYSICAL, Game.Attribute.Phy, true, false, action.unitEffect_, action.unitEffect_.Unit, out usedGoodCondition, false);
			}

			if (usedGoodCondition != 0)
			{
				usedGoodConditions.Add(usedGoodCondition);
			}

			switch (resistance)
			{
				case Game.Battle.ActionResultType.Void:
					action.unitEffect_.result_ = resistance;
					break;

				case Game.Battle.ActionResultType.Drain:
					{
						action.unitEffect_.result_ = resistance | Game.Battle.ActionResultType.Drain;

						// With Drain resistance, calcPhysicalCounterDamage returns a positive
						// value, so the acting unit's hp_ rises.
						float damage = calcPhysicalCounterDamage(action.unitEffect_.result_, counterEffect.getCounterPower(), counterUnit, unit, resistance, counterUnit.Group.Summoner, unit.Group.Summoner);

						// 吸収軽減計算
						float drainCutRatio = 0f;
						damage *= Utility.Number.percentToRatio(100f + drainCutRatio);

						action.unitEffect_.hp_ += Utility.Number.truncate(damage);
					}
					break;

				case Game.Battle.ActionResultType.Repel:
					action.unitEffect_.result_ = Game.Battle.ActionResultType.Repel;
					// A repelled counter does no damage to either side. Only the result flag is
					// set.
					break;

				default:
					{
						action.unitEffect_.result_ = resistance | Game.Battle.ActionResultType.Damage;

						float damage = calcPhysicalCounterDamage(action.unitEffect_.result_, counterEffect.getCounterPower(), counterUnit, unit, resistance, counterUnit.Group.Summoner, unit.Group.Summoner);

						// The counter unit's effect is passed as the receiving side, so any
						// condition from SkillPassive.AddBadCondition lands on it.
						DamageAfter(counterEffect, action.UnitEffect, resistance, true);

						action.unitEffect_.hp_ += Utility.Number.truncate(damage);
					}
					break;
			}

			// Good statuses used by the acting unit are marked as consumed in every case,
			// including Void and Drain. In calcRepeling this happens only for Repel and normal
			// damage.
			foreach (var c in usedGoodConditions)
			{
				action.UnitEffect.addCondition((short)c, 2, false, 0);
			}

			action.targetEffects_[targetIndex].clearEffects(false);
		}

		/// <summary>
		/// 状態による継続ダメージの計算
		/// </summary>
		/// <param name="oppositeSummoner">相手側の召喚者</param>
		public static void calcConditionEffect(Action.Effect effect, ModelSummoner oppositeSummoner)
		{
			var conditions = effect.Unit.Conditions;
			var consts = BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts;

			// 毒
			if (conditions.hasType((int)Const.CONDITION.POISON))
			{
				// The poison rate goes up by a summoner percentage of itself, then becomes a share
				// of max HP. For example, a base of 10 raised by 50 percent gives 15 percent, and
				// on 1000 max HP that is 150, stored as -150 on the condition.
				float poisonUp = SkillSummoner.DamageUp_Poison(oppositeSummoner);
				float poisonRate = (float)consts.poison_dmg;
				poisonRate += poisonRate * Utility.Number.percentToRatio(poisonUp);
				float poisonDamage = effect.Unit.HPMax * Utility.Number.percentToRatio(poisonRate);
				effect.addCondition((short)Const.CONDITION.POISON, 3, false, -Utility.Number.truncate(poisonDamage));
			}

			// 召喚者スキルによる継続ダメージ
			if (!effect.Unit.IsGateKeeper)
			{
				// The summoner damage-over-time rate depends on the unit's current conditions. It
				// does not apply to gatekeeper units, and it is stored under the SPIDER condition
				// code with a negative per-turn value.
				float dotRate = SkillSummoner.DotDamage(oppositeSummoner, conditions);
				if (dotRate > 0f)
				{
					int dotDamage = -Utility.Number.truncate(effect.Unit.HPMax * Utility.Number.percentToRatio(dotRate));
					effect.addCondition((short)Const.CONDITION.SPIDER, 3, false, dotDamage);
				}
			}
		}

		/// <summary>
		/// ダメージ後に攻撃側へ状態異常を付与する
		/// </summary>
		private static void DamageAfter(Action.Effect unitEffect, Action.Effect targetEffect, Game.Battle.ActionResultType resist, bool isPhysical)
		{
			// Retaliation conditions apply only when the hit landed normally. Note which effect
			// receives the condition: the first argument's effect, using the second argument's
			// result flags.
			if (!IsResultValid(resist))
			{
				return;
			}

			short badCondition = SkillPassive.AddBadCondition(targetEffect.Unit, unitEffect.Unit, targetEffect.result_, isPhysical);
			if (badCondition != 0)
			{
				unitEffect.addCondition(badCondition, 1, unitEffect.Unit, 0);
			}
		}

		/// <summary>
		/// アイテム使用による回復
		/// </summary>
		private static void calcActionOneItemUse(Action action, Action.Effect targetEffect)
		{
			// The Restore flag is added for every item. hp_ is set rather than added, to a quarter
			// of max HP for ItemID 520 (>> 2, so 1001 gives 250) or to full max HP for 521. Any
			// other ID changes no HP here.
			targetEffect.result_ |= Game.Battle.ActionResultType.Restore;

			switch ((int)action.command_.ItemID)
			{
				case 520:
					targetEffect.hp_ = targetEffect.Unit.HPMax >> 2;
					break;
				case 521:
					targetEffect.hp_ = targetEffect.Unit.HPMax;
					break;
			}
		}

		/// <summary>
		/// ランダムバフなど、計算前に事前に行う処理
		/// </summary>
		/// <param name="action"></param>
		public static void PreSet(Action action)
		{
			if (action.command_.IsSkill || action.command_.IsItemUse)
			{
				var skill = action.command_.Skill;
				var data = action.Data;
				var randBuff = data.RandBuff;

				sbyte atk;
				sbyte vit;
				sbyte agi;
				// The random buff is written only when SkillActive.RandomBuff reports one.
				// Otherwise whatever data.RandBuff already holds is what calcBuffDebuff will read.
				if (SkillActive.RandomBuff(skill, out atk, out vit, out agi))
				{
					randBuff.Atk = atk;
					randBuff.Vit = vit;
					randBuff.Agi = agi;
				}
			}
		}

		/// <summary>
		/// A working copy of one unit's HP, used only while a random multi-hit skill is calculated.
		/// It lets later hit slots see deaths caused by earlier ones without touching the real
		/// unit.
		/// </summary>
		private class CalcHPData
		{
			public long Uniq { get; private set; }
			public int Hp { get; private set; }

			/// <summary>
			/// Values taken from the unit's ENDURE conditions at creation, in condition-list order.
			/// Each one is used once to bring HP back up.
			/// </summary>
			private List<int> endurePsv_ = new List<int>();

			public bool IsDead
			{
				get
				{
					return Hp <= 0;
				}
			}

			public CalcHPData()
			{
			}

			/// <summary>
			/// Starts from the unit's current HP, not from any damage already pending in its
			/// effect.
			/// </summary>
			public static CalcHPData Create(ModelDevil unit)
			{
				var data = new CalcHPData();
				data.Uniq = unit.Uniq;
				data.Hp = unit.HP;

				for (int i = 0; i < unit.Conditions.Size; i++)
				{
					var cond = unit.Conditions[i];

					if ((short)cond.type_ != (int)Const.CONDITION.ENDURE)
					{
						continue;
					}

					data.endurePsv_.Add((short)cond.value_);
				}

				return data;
			}

			/// <summary>
			/// damage is negative for a hit. When HP reaches zero or below, the first endure value
			/// becomes the new HP and is removed. For example, 30 HP hit for -50 with one endure
			/// value of 1 ends at 1; a further -5 then leaves -4, which counts as dead.
			/// </summary>
			public void CalcDamage(int damage)
			{
				Hp += damage;

				if (Hp <= 0)
				{
					if (endurePsv_.Count <= 0)
					{
						return;
					}

					Hp = endurePsv_[0];

					endurePsv_.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// アクション個別の計算
		/// </summary>
		private static void calcActionOne(Action action, Action.Effect targetEffect, List<CalcHPData> targetsHp)
		{
			var uEffect = action.UnitEffect;
			var unit = action.Unit;
			var target = targetEffect.Unit;
			var data = action.Data;

			// Changes the HP tracker only when one exists for this target, which is only for
			// random enemy-targeting damage skills.
			Action<int> setHPDataF = (_damage) =>
			{
				var hpData = targetsHp.Find(_data => _data.Uniq == target.Uniq);
				if (hpData != null)
				{
					hpData.CalcDamage(Utility.Number.truncate(_damage));
				}
			};

			ConditionalManager condManager = BattleCommon.Singleton<ConditionalManager>.Instance;


			// アクションの内容
			Config.Manager.EventTriggerRateLog(string.Format("{0} -> {1}", unit != null ? unit.Name : "null", target != null ? target.Name : "null"));

			// Despite its name, calcDamage fills this list with the attacker's consumed good
			// statuses (its charge). They are later added to the attacker's effect with code 2.
			var badResists = new List<int>();
			var usedGoodConditions = new List<int>();
			int targetUsedGoodCondition = (int)Const.CONDITION.INFO_NONE;

			// 対象に対しての影響を計算
			if (action.command_.IsAttack)
			{
				badResists.Clear();
				usedGoodConditions.Clear();
				targetUsedGoodCondition = (int)Const.CONDITION.INFO_NONE;

				// A normal attack is always resisted as a physical hit with the attacker's attack
				// enchant as its attribute. The target's used good status is kept so it can be
				// marked consumed.
				var resistance = checkResistance(unit, (int)Http.DevilSkill.SCActive.Category.PHYSICAL, SkillPassive.AttackEnchant(unit), true, false, targetEffect, targetEffect.Unit, out targetUsedGoodCondition, false);
				if (targetUsedGoodCondition != (int)Const.CONDITION.INFO_NONE)
				{
					usedGoodConditions.Add(targetUsedGoodCondition);
				}

				var damage = calcDamage(action, ref targetEffect.result_, badResists, targetUsedGoodCondition, Game.Battle.CommandType.Attack, uEffect.Unit, targetEffect.Unit, null, resistance, uEffect.Group.Summoner, targetEffect.Group.Summoner);

				// チュートリアル補正
				var tutorial = BattleCommon.Singleton<Tutorial.Manager>.Instance.GetPlayingTutorial();
				if (tutorial != null)
				{
					// During a tutorial, the tutorial may replace the damage for this target.
					damage = tutorial.IsDmgAdj(damage, target);
				}

				targetEffect.hp_ = targetEffect.hp_ + Utility.Number.truncate(damage);
				foreach (var b in badResists)
				{
					uEffect.addCondition((short)b, 2, false, 0);
				}
				foreach (var c in usedGoodConditions)
				{
					targetEffect.addCondition((short)c, 2, false, 0);
				}

				DamageAfter(uEffect, targetEffect, resistance, true);
				// A normal attack ends here. It does not update the HP tracker and does not run
				// the skill effect steps below.
				return;
			}

			if (!action.command_.IsSkill && !action.command_.IsItemUse)
			{
				return;
			}

			var skill = action.command_.Skill;
			var active = skill.active;

			// 対象に対しての影響を計算
			badResists.Clear();
			usedGoodConditions.Clear();
			targetUsedGoodCondition = (int)Const.CONDITION.INFO_NONE;

			// Damage and MP drain need both units. MP damage, healing, buffs and conditions below
			// still run when the acting unit is null.
			bool isDamage = (unit != null && target != null);
			bool damageValid = (null != active.damage);
			bool isDeath = (0 < active.GetOtherInt((int)OtherEffects.EFFECT.DECIDE_DEATH_TYPE));

			// The resistance is decided once per target. The same result then gates damage, MP
			// changes, buffs, conditions, resistance changes, death and good-status removal.
			var checkResult = checkResistance(unit, (int)active.category, (int)active.attr, damageValid, isDeath, targetEffect, target, out targetUsedGoodCondition, damageValid ? (bool)active.damage.pnt : false);

			if (targetUsedGoodCondition != (int)Const.CONDITION.INFO_NONE)
			{
				usedGoodConditions.Add(targetUsedGoodCondition);
			}

			// ダメージ
			if ((isDamage && skill.active.damage != null))
			{
				// トリプルアタック等の対策のためにスキル結果に入れてはいけない
				float damage = calcDamage(action, ref targetEffect.result_, badResists, targetUsedGoodCondition, Game.Battle.CommandType.Skill, unit, target, skill, checkResult, uEffect.Group.Summoner, targetEffect.Group.Summoner);

				// 吸収
				// calcDamageの呪殺対策の為、他のより下にしない
				if (0f < skill.active.DrainHP() && (targetEffect.result_ & Game.Battle.ActionResultType.Damage) != 0)
				{
					// HP drain happens only when the Damage flag is set, which calcDamage does not
					// set on Void, Repel, Drain or a dodge. The amount is the size of the damage
					// times the skill's CONCENTRATE value, then the curse adjustment, and it is
					// worked out before the turn-based PVP increase below.
					Config.Manager.EventTriggerRateLog("吸収");

					float drainCutRatio = 0f;

					var drainVal = Utility.Number.truncate(UnityEngine.Mathf.Abs(damage) * skill.active.GetOtherFloat((int)OtherEffects.EFFECT.CONCENTRATE) * Utility.Number.percentToRatio(100f + drainCutRatio));

					// 呪殺補正
					drainVal = DevilCalc.Curse(drainVal, unit, SkillSummoner.CurseUp(unit));

					// 回復
					uEffect.hp_ += drainVal;

					// 回復したHPが0になることはないのでDrainの扱いと同等に扱われることは無いのでDrainを省く
					uEffect.result_ |= Game.Battle.ActionResultType.DrainHP;
				}

				damage = Act.Calc.PVP.DamageUp_EachTurnDamage(action, damage);

				targetEffect.hp_ = targetEffect.hp_ + Utility.Number.truncate(damage);
				DamageAfter(uEffect, targetEffect, checkResult, active.IsPhy());

				// The tracker receives the same truncated value that was added to hp_, so a later
				// hit slot can treat this unit as dead.
				setHPDataF(Utility.Number.truncate(damage));
			}

			// MP 吸収
			if (isDamage)
			{
				// The drain is capped at the target's current MP, so 12 against 5 MP moves 5 from
				// the target to the attacker. MP already taken by earlier effects in this action
				// is not subtracted first.
				int mpVal = calcDrainMP(skill);
				if (0 < mpVal)
				{
					if (IsResultValid(checkResult))
					{
						// MP 吸収
						if (target.MP < mpVal)
						{
							mpVal = target.MP;
						}
						targetEffect.mp_ -= mpVal;
						uEffect.mp_ += mpVal;
						uEffect.result_ |= Game.Battle.ActionResultType.DrainMP;
					}
				}
			}

			// MP ダメージ
			{
				// The MP damage is capped at the target's current MP and only marks DamageMP on
				// the target. Nothing is given to the attacker.
				int mpDamage = SkillActive.MPDamage(skill);
				if (0 < mpDamage)
				{
					if (IsResultValid(checkResult))
					{
						mpDamage = UnityEngine.Mathf.Min(mpDamage, target.MP);
						targetEffect.mp_ -= mpDamage;
						targetEffect.result_ |= Game.Battle.ActionResultType.DamageMP;
					}
				}
			}


			// 回復
			if (skill.active.heal != null)
			{
				// Power healing, resurrection, percentage healing and MP healing are each checked
				// on their own. Their amounts add up on the same effect, so one skill can apply
				// several of them.
				if (0f < skill.active.heal.power)
				{
					targetEffect.result_ |= Game.Battle.ActionResultType.Restore;
					targetEffect.hp_ = targetEffect.hp_ + calcRestoration(unit, target, skill, uEffect.Group.Summoner, targetEffect.Group.Summoner);
				}

				// 蘇生
				if (0 < skill.active.heal.ressurect)
				{
					targetEffect.result_ |= Game.Battle.ActionResultType.Restore;
					targetEffect.result_ |= Game.Battle.ActionResultType.Resurrect;
					targetEffect.hp_ = targetEffect.hp_ + calcRessurection(target, skill, uEffect.Group.Summoner, targetEffect.Group.Summoner);
				}


				if (0 < skill.active.heal.rate_val)
				{
					targetEffect.result_ |= Game.Battle.ActionResultType.Restore;
					targetEffect.hp_ = targetEffect.hp_ + calcHealPercent(action, unit, target, action.IsCommandItem, skill, uEffect.Group.Summoner);
				}

				int mpAdd = SkillActive.MPHeal(skill);
				if (0 < mpAdd)
				{
					targetEffect.mp_ += mpAdd;
					targetEffect.result_ |= Game.Battle.ActionResultType.Restore;
				}
			}

			// 状態変更
			{
				var randBuff = data.RandBuff;

				// Writes the buff values straight into the target effect's buff_ fields. It reads
				// the random values rolled earlier in PreSet.
				calcBuffDebuff(ref targetEffect.result_, randBuff,
					out targetEffect.buff_.atk_, out targetEffect.buff_.vit_, out targetEffect.buff_.agi_,
					targetEffect, target, skill, checkResult);
			}

			{
				// Good statuses are applied even to a resisted target. Bad conditions and
				// resistance changes are gated by checkResult inside their own methods.
				calcCharge(uEffect, targetEffect, skill);

				calcConditionChange(uEffect, targetEffect, skill, checkResult);

				calcBadResist(uEffect, targetEffect, skill, checkResult);

				// 即死
				if (isDeath)
				{
					bool isUsedGoodStatusAvoidDeath = false;
					// An instant kill adds minus the target's current HP, and that value goes into
					// the tracker as well.
					int deathVal = calcDeath(ref targetEffect.result_, targetUsedGoodCondition, unit, target, skill, checkResult, targetEffect, uEffect.Group.Summoner, targetEffect.Group.Summoner, out isUsedGoodStatusAvoidDeath);
					targetEffect.hp_ = targetEffect.hp_ + deathVal;

					setHPDataF(deathVal);
				}
			}

			// 効果が消える系 良い効果だけ消える
			calcRemovalGoodStatus(targetEffect, skill, checkResult);

			// Skills that open the analysis for a single target raise the event here, with the
			// target's index.
			if (active.IsAnalyzeOneOpen())
			{
				// 打って解析を見せるタイミング
				EventManager.SafeTrigger<UI.EventAnalyzeTarget>(new UI.EventAnalyzeTarget(target.Index));
			}


			// 状態が見えるようにしておく
			foreach (var b in badResists)
			{
				// Statuses are marked as used only after every effect is worked out: the
				// attacker's charge on uEffect and the target's good status on targetEffect, both
				// with code 2.
				uEffect.addCondition((short)b, 2, false, 0);
			}
			foreach (var g in usedGoodConditions)
			{
				targetEffect.addCondition((short)g, 2, false, 0);
			}
		}


		/// <summary>
		/// 耐性計算（割合）
		/// </summary>
		private static float getResistanceRatio(Game.Battle.ActionResultType resistance, ModelSummoner summoner)
		{
			Http.Const.SCObsConst consts = BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts;
			// The switch matches single values only. The resistance passed in comes from
			// checkResistance, which returns one outcome, not a combination of flags.
			switch (resistance)
			{
				case Game.Battle.ActionResultType.Weak:
					return (float)consts.calc_dmg_res_weak;
				case Game.Battle.ActionResultType.Strong:
					return (float)consts.calc_dmg_res_strong;
				case Game.Battle.ActionResultType.Void:
					return 0f;
				case Game.Battle.ActionResultType.Repel: // 反射は呼ばない想定
					return (float)consts.calc_dmg_res_none;
				case Game.Battle.ActionResultType.Drain:
					if (summoner != null && summoner.SCSummoner != null)
					{
						float hBoosterRateDrain = SkillSummoner.HealBoost_Drain(summoner);
						float drainRestoreRateAdj = Utility.Number.percentToRatio(hBoosterRateDrain);
						// For Drain, the summoner's heal boost is added on top of the normal ratio
						// unless it is below 0.001. For example, a 20 percent boost gives
						// calc_dmg_res_none + 0.2.
						return (drainRestoreRateAdj < 0.001f) ? (float)consts.calc_dmg_res_none : (float)consts.calc_dmg_res_none + drainRestoreRateAdj;
					}
					return (float)consts.calc_dmg_res_none;
				default:
					return (float)consts.calc_dmg_res_none;
			}
		}

		/// <summary>
		/// 物理 ダメージ計算（回復は負数で返す）
		/// </summary>
		/// <param name="result">ActionResultTypeのフラグ</param>
		/// <param name="unitUsedGoodConditions">攻撃ユニットで、防具に関わる耐性以外で使ったパッシブスキルをここに格納する</param>
		/// <param name="skillPower">技倍率</param>
		/// <param name="unit">攻撃ユニット</param>
		/// <param name="opposite">相手ユニット 攻撃予定されて居るモンスター</param>
		/// <param name="skill">null可</param>
		/// <param name="resistance">耐性 反射は計算に含めない 計算前に予測しておく</param>
		/// <param name="critical">このクリティカルはキャラ固有スキルなども含む</param>
		/// <param name="partSummoner">攻撃する側の召喚者</param>
		/// <param name="oppositeSummoner">攻撃される側の召喚者</param>
		/// <param name="isRepel">反射によるダメージ計算か</param>
		public static float calcPhysicalDamage(Game.Battle.ActionResultType result, List<int> unitUsedGoodConditions, float skillPower, ModelDevil unit, ModelDevil opposite, Http.DevilSkill.SCObsBD skill, Game.Battle.ActionResultType resistance, bool critical, ModelSummoner partSummoner, ModelSummoner oppositeSummoner, bool isRepel = false)
		{
			// The result is negative for damage and positive for a drained hit, because the Drain
			// case flips the sign twice. isRepel adds the repel damage bonus from the summoner of
			// the opposing group.
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;

			#region 大文字略語の定義(トラブルシューティング用)
			Const.Calc C = gameManager.Calc;
			Http.Const.SCObsConst consts = BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts;
			#endregion

			Config.Manager.EventTriggerRateLog("【物理攻撃ダメージ】");

			// スキル倍率
			float corSkill = 1f;

			// スキル固定値
			float corFixed = 0f;

			if (skill != null)
			{
				var active = skill.active;

				// 固定ダメージ
				if (0 < (short)active.damage.fix)
				{
					// Fixed damage skips every other factor, including resistance, crits and
					// damage cuts. Only the player PVP adjustment is applied before the negative
					// value is returned.
					float returnFice = -(short)active.damage.fix;

					// プレイヤーPVPダメージ調整
					returnFice = Act.Calc.PVP.PlayerDamageUp(unit, returnFice);

					return returnFice;
				}
				else
				{
					// getSkillCorrect sets the skill multiplier and flat bonus from the skill's
					// status and status_val, using the calc_dmg_sub_correct constant.
					unit.getSkillCorrect(out corSkill, out corFixed, (float)consts.calc_dmg_sub_correct, (sbyte)skill.active.damage.status, (float)skill.active.damage.status_val);
				}
			}


			// 武器による属性
			float attributeCorrection = 0f;

			if (skill == null)
			{
				attributeCorrection = SkillPassive.BoostAttribute(unit, SkillPassive.AttackEnchant(unit));
			}
			else
			{
				attributeCorrection = SkillPassive.BoostAttribute(unit, (int)skill.active.attr);
			}

			// チャージによる物理威力上昇
			float equipBonus = 0f;
			// A physical charge adds its condition value plus the summoner's physical bonus as an
			// extra percentage. It is also recorded as used, so the caller can mark the charge
			// consumed.
			if (unit.Conditions.hasType((int)Const.CONDITION.CHARGE_PHYSICAL))
			{
				unitUsedGoodConditions.Add((int)Const.CONDITION.CHARGE_PHYSICAL);
				equipBonus += (short)unit.Conditions.getType((int)Const.CONDITION.CHARGE_PHYSICAL).value_;
				equipBonus += SkillSummoner.DamageUp_Physical(partSummoner);
			}

			// スキル
			attributeCorrection += unit.getSummationDamage(skill);

			attributeCorrection += SkillPassive.DamageUpBonus(unit, opposite, result, skill != null ? skill.active.target.GetDecrypted() : 0);

			attributeCorrection += SkillSummoner.DamageUp(partSummoner, oppositeSummoner, unit, opposite);

			//スキルダメージ増加アップ
			attributeCorrection += SkillSummoner.DamageUp(partSummoner, unit, opposite, skill);

			if (isRepel)
			{
				//反射ダメージアップ加算
				var oppGroup = gameManager.Model.GetOppGroup(unit);
				attributeCorrection += SkillSummoner.DamageUp_Repel(oppGroup.Summoner);
			}

			// クリティカル補正
			float critical_correct = critical ? (float)consts.calc_dmg_cri : 1f;

			float physicalAttackPower = unit.PhysicalAttackPower;
			if (skill != null)
			{
				//能力強化分の計算を考慮した攻撃力を求める
				float tmpPower = 0f;
				if (Skill.Common.CalcDamageAtk(unit, skill, out tmpPower))
				{
					// When Skill.Common.CalcDamageAtk returns true, the attack power it gives
					// replaces the unit's plain attack power, both for the subtraction below and
					// for the minimum floor.
					physicalAttackPower = tmpPower;
				}
			}

			// 計算した攻撃力
			float physicalCalcAP = physicalAttackPower - (opposite.PhysicalDefensePower * (float)consts.calc_phydmg_base);
			// Defense is scaled by calc_phydmg_base and subtracted, with a floor of zero. For
			// example, 200 attack against 100 defense with a base of 0.5 gives 150.
			physicalCalcAP = UnityEngine.Mathf.Max(physicalCalcAP, 0f);


			// バフデバフ補正
			var ret = physicalCalcAP;
			// Buffs are applied as (attacker's attack ratio minus defender's defense ratio plus
			// 1). Ratios of 1.2 and 1.0 scale 150 up to 180. A large enough defense buff can push
			// the value to zero or below, and the floor then takes over.
			ret *= unit.BuffRatioAtk - opposite.BuffRatioDef + 1;

			// あまりに低い数値になることを防ぐ為に
			float minVal = (physicalAttackPower * consts.calc_phydmg_min);
			var d_bufAP = ret;
			if (d_bufAP < minVal)
			{
				// The floor is a share of the attacker's own power, so heavy defense or debuffs
				// never reduce a hit below attack power times calc_phydmg_min.
				d_bufAP = minVal;
			}

			// スキル補正 テーブル値必須
			float sCorrect = d_bufAP * skillPower * corSkill;

			// 固定値補正 テーブル値必須
			float cCorrect = sCorrect + corFixed;


			// 乱数補正 テーブル値必須
			float randomV = Common.RandomWELL.Range(C.PhydmgRandMin, C.PhydmgRandMax);

			// The remaining factors are multiplied together: critical, resistance ratio, scale,
			// random roll, and the two percentage bonuses (attribute and charge). A Strong or Weak
			// resistance changes the damage only through its ratio.
			float dmgVal = cCorrect * critical_correct * getResistanceRatio(resistance, oppositeSummoner) * consts.calc_phydmg_scale * randomV *
			Utility.Number.percentToRatio(100f + attributeCorrection) *
					Utility.Number.percentToRatio(100f + equipBonus);

			// ダメージ軽減
			var damageCutBonus = SkillPassive.DamageCut(opposite, unit, result, skill != null ? skill.active.target.GetDecrypted() : 0, true);
			damageCutBonus += SkillSummoner.DamageCut(oppositeSummoner, opposite, result);

			float rlt = dmgVal;
			// The cut is taken from the damage, but never more than all of it. A 150 percent cut
			// leaves 0 rather than turning the damage into healing.
			rlt -= UnityEngine.Mathf.Min(rlt, rlt * Utility.Number.percentToRatio(damageCutBonus));

			// ジンガイ低階級補正算出
			rlt = Act.Calc.Park.LowGradeDamgeUp(rlt, unit);

			// プレイヤーPVP補正をかける
			rlt = Act.Calc.PVP.PlayerDamageUp(unit, rlt);

			if (resistance == Game.Battle.ActionResultType.Drain)
			{
				rlt = -rlt;
			}

			// ダメージ計算
			return -rlt;
		}

		/// <summary>
		/// 物理 反撃ダメージ計算
		/// </summary>
		/// <param name="unit">反撃を与える側</param>
		/// <param name="opposite">反撃を食らう側</param>
		public static float calcPhysicalCounterDamage(Game.Battle.ActionResultType result, float skillPower, ModelDevil unit, ModelDevil opposite, Game.Battle.ActionResultType resistance, ModelSummoner partSummoner, ModelSummoner oppositeSummoner)
		{
			// Works like calcPhysicalDamage but without a skill multiplier, critical, charge or
			// player PVP adjustment. skillPower is the counter power taken from the countering
			// effect, and the counter damage bonus from the attacker's summoner is added.
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;

			#region 大文字略語の定義(トラブルシューティング用)
			Const.Calc C = gameManager.Calc;
			Http.Const.SCObsConst consts = BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts;
			#endregion

			// スキル倍率
			float corSkill = 1f;

			// スキル固定値 
			float corFixed = 0f;

			// 武器による属性
			float attributeCorrection = SkillPassive.BoostAttribute(unit, Game.Attribute.Phy);

			attributeCorrection += SkillPassive.DamageUpBonus(unit, opposite, result, 0);

			attributeCorrection += SkillSummoner.DamageUp(partSummoner, oppositeSummoner, unit, opposite);

			//スキルダメージ増加アップ
			attributeCorrection += SkillSummoner.DamageUp(partSummoner, unit, opposite, (Http.DevilSkill.SCObsBD)null);

			//カウンターダメージアップ
			attributeCorrection += SkillSummoner.DamageUp_Counter(partSummoner);

			// 計算した攻撃力
			float physicalCalcAP = unit.PhysicalAttackPower - (opposite.PhysicalDefensePower * (float)consts.calc_phydmg_base);
			physicalCalcAP = UnityEngine.Mathf.Max(physicalCalcAP, 0f);

			// バフデバフ補正
			var ret = physicalCalcAP;
			ret *= unit.BuffRatioAtk - opposite.BuffRatioDef + 1;

			// あまりに低い数値になることを防ぐ為に
			float minVal = (unit.PhysicalAttackPower * consts.calc_phydmg_min);
			var d_bufAP = ret;
			if (d_bufAP < minVal)
			{
				d_bufAP = minVal;
			}

			// スキル補正 テーブル値必須
			float sCorrect = d_bufAP * skillPower * corSkill;

			// 固定値補正 テーブル値必須
			float cCorrect = sCorrect + corFixed;

			// 乱数補正 テーブル値必須
			float randomV = Common.RandomWELL.Range(C.PhydmgRandMin, C.PhydmgRandMax);

			float dmgVal = (cCorrect * getResistanceRatio(resistance, oppositeSummoner) * consts.calc_phydmg_scale * randomV *
				Utility.Number.percentToRatio(100f + attributeCorrection));

			// note::実際は物理か魔法だが、物理は反撃が発生するのみなのでリテラル扱い
			var damageCutBonus = SkillPassive.DamageCut(opposite, unit, result, 0, true);

			damageCutBonus += SkillSummoner.DamageCut(oppositeSummoner, opposite, result);

			dmgVal -= UnityEngine.Mathf.Min(dmgVal, dmgVal * Utility.Number.percentToRatio(damageCutBonus));

			// ジンガイ低階級補正算出
			dmgVal = Act.Calc.Park.LowGradeDamgeUp(dmgVal, unit);

			if (resistance == Game.Battle.ActionResultType.Drain)
			{
				dmgVal = -dmgVal;
			}

			// ダメージ計算
			return -dmgVal;
		}

		/// <summary>
		/// 割合でダメージを計算
		/// </summary>
		/// <param name="rate">最大HPに対するダメージ率（0〜100）</param>
		/// <param name="target">攻撃予定だったターゲット</param>
		/// <returns>マイナスで返す</returns>
		public static float calcSkillDamagePercent(float rate, ModelDevil target)
		{
			float ret = 0f;
			// With no target there is nothing to scale by, so the result is 0 rather than a
			// negative value.
			if (target == null)
			{
				return 0f;
			}

			// For example, a rate of 25 on 800 max HP returns -200. Resistance and damage cuts are
			// not applied.
			float val = target.HPMax * Utility.Number.percentToRatio(rate);

			ret = -val;

			return ret;
		}

		/// <summary>
		/// 魔法 ダメージ計算
		/// </summary>
		/// <param name="skill">null可</param>
		/// <param name="resistance">有効、反射、吸収、耐性結果を計算に含めない</param>
		/// <param name="partSummoner">攻撃する側の召喚者</param>
		/// <param name="oppositeSummoner">攻撃される側の召喚者</param>
		/// <param name="isRepel">反射によるダメージ計算か</param>
		public static float calcSkillDamage(Game.Battle.ActionResultType result, List<int> unitUsedGoodCondition, float skillPower, ModelDevil unit, ModelDevil opposite, Http.DevilSkill.SCObsBD skill, Game.Battle.ActionResultType resistance, ModelSummoner partSummoner, ModelSummoner oppositeSummoner, bool isRepel = false, bool isMagicCounter = false)
		{
			// The magical version of calcPhysicalDamage, using the magic constants and random
			// range and a non-physical damage cut. It returns 0 when either unit is missing.
			if (unit == null || opposite == null)
			{
				return 0;
			}

			Config.Manager.EventTriggerRateLog("【魔法攻撃ダメージ】");

			var gameManager = BattleCommon.Singleton<GameManager>.Instance;

			#region 大文字略語の定義(トラブルシューティング用)
			Const.Calc C = gameManager.Calc;
			Http.Const.SCObsConst consts = BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts;
			#endregion

			var active = skill.active;

			// Fixed damage returns before any resistance or cut is applied, as on the physical
			// path.
			if (0 < (short)active.damage.fix)
			{
				float returnFice = -(short)active.damage.fix;

				// プレイヤーPVPダメージ調整
				returnFice = Act.Calc.PVP.PlayerDamageUp(unit, returnFice);

				return returnFice;
			}


			// スキル倍率
			float corSkill = 1f;

			// スキル固定値 
			float corFixed = 0f;

			if (skill != null)
			{
				unit.getSkillCorrect(out corSkill, out corFixed, (float)consts.calc_dmg_sub_correct, (sbyte)skill.active.damage.status, (float)skill.active.damage.status_val);
			}


			// 武器による属性
			float attributeCorrection = SkillPassive.BoostAttribute(unit, (int)skill.active.attr);

			// チャージによる魔法威力上昇
			float equipBonus = 0f;
			// A magic counter does not use the magical charge or the unit's summed skill damage
			// bonus. A normal cast uses both and records the charge as consumed.
			if (!isMagicCounter && unit.Conditions.hasType((int)Const.CONDITION.CHARGE_MAGICAL))
			{
				unitUsedGoodCondition.Add((int)Const.CONDITION.CHARGE_MAGICAL);
				equipBonus += (short)unit.Conditions.getType((int)Const.CONDITION.CHARGE_MAGICAL).value_;
				equipBonus += SkillSummoner.DamageUp_Magic(partSummoner);
			}
			// スキル
			if (!isMagicCounter)
			{
				attributeCorrection += unit.getSummationDamage(skill);
			}

			attributeCorrection += SkillPassive.DamageUpBonus(unit, opposite, result, skill != null ? skill.active.target.GetDecrypted() : 0);

			attributeCorrection += SkillSummoner.DamageUp(partSummoner, oppositeSummoner, unit, opposite);

			//スキルダメージ増加アップ
			attributeCorrection += SkillSummoner.DamageUp(partSummoner, unit, opposite, skill);

			// Only the caller decides isRepel; calcDamage passes false on this path. The bonus
			// comes from the summoner of the unit's opposing group.
			if (isRepel)
			{
				//反射ダメージアップ加算
				var oppGroup = gameManager.Model.GetOppGroup(unit);
				attributeCorrection += SkillSummoner.DamageUp_Repel(oppGroup.Summoner);
			}

			float magicalAttackPower = unit.MagicalAttackPower;
			if (skill != null)
			{
				//能力強化分の計算を考慮した攻撃力を求める
				float tmpPower = 0f;
				if (Skill.Common.CalcDamageAtk(unit, skill, out tmpPower))
				{
					magicalAttackPower = tmpPower;
				}
			}

			// 計算した攻撃力
			float magicalCalcAP = magicalAttackPower - (opposite.MagicalDefensePower * (float)consts.calc_magdmg_base);
			magicalCalcAP = UnityEngine.Mathf.Max(magicalCalcAP, 0f);

			// バフデバフ補正
			var ret = magicalCalcAP;
			ret *= unit.BuffRatioAtk - opposite.BuffRatioDef + 1;

			// あまりに低い数値になることを防ぐ為に
			var minVal = (magicalAttackPower * consts.calc_magdmg_min);
			var d_bufAP = ret;
			if (d_bufAP < minVal)
			{
				d_bufAP = minVal;
			}

			// スキル補正 テーブル値必須 
			float sCorrect = d_bufAP * skillPower * corSkill;

			// 固定値補正 テーブル値必須
			float cCorrect = sCorrect + corFixed;

			// 乱数補正 テーブル値必須
			float randomV = Common.RandomWELL.Range(C.MagdmgRandMin, C.MagdmgRandMax);

			float dmgVal = (cCorrect * getResistanceRatio(resistance, oppositeSummoner) * consts.calc_magdmg_scale * randomV *
			Utility.Number.percentToRatio(100f + attributeCorrection) *
					Utility.Number.percentToRatio(100f + equipBonus));

			// ダメージ軽減
			var damageCutBonus = SkillPassive.DamageCut(opposite, unit, result, skill != null ? skill.active.target.GetDecrypted() : 0, false);
			damageCutBonus += SkillSummoner.DamageCut(oppositeSummoner, opposite, result);

			// The cut is capped at the damage itself, so the value never changes sign before the
			// Drain flip below.
			dmgVal -= UnityEngine.Mathf.Min(dmgVal, dmgVal * Utility.Number.percentToRatio(damageCutBonus));

			// ジンガイ低階級補正算出
			dmgVal = Act.Calc.Park.LowGradeDamgeUp(dmgVal, unit);

			// プレイヤーPVP補正をかける
			dmgVal = Act.Calc.PVP.PlayerDamageUp(unit, dmgVal);

			if (resistance == Game.Battle.ActionResultType.Drain)
			{
				dmgVal = -dmgVal;
			}

			// ダメージ計算
			return -dmgVal;
		}

		/// <summary>
		/// ダメージ計算の種別を変える(*)
		/// 全般的にtargetの条件も見る
		/// MPコントロールなどのように、対象の属性攻撃で変化を起こすスキルもある為 
		/// </summary>
		/// <param name="result">ActionResultTypeのフラグ</param>
		/// <param name="unitUsedGoodConditions">攻撃ユニットが使った良い状態</param>
		/// <param name="targetUsedGoodCondition">対象が使ったパッシブスキル</param>
		/// <param name="type">CommandType</param>
		/// <param name="unit">攻撃ユニット</param>
		/// <param name="target">攻撃予定だったターゲット</param>
		/// <param name="skill">null可</param>
		/// <param name="resistance">耐性 反射は計算に含めない</param>
		/// <param name="partSummoner">攻撃する側の召喚者</param>
		/// <param name="oppositeSummoner">攻撃される側の召喚者</param>
		public static float calcDamage(Action action, ref Game.Battle.ActionResultType result, List<int> unitUsedGoodConditions, int targetUsedGoodCondition, Game.Battle.CommandType type, ModelDevil unit, ModelDevil target, Http.DevilSkill.SCObsBD skill, Game.Battle.ActionResultType resistance, ModelSummoner partSummoner, ModelSummoner oppositeSummoner)
		{
			ConditionalManager condManager = BattleCommon.Singleton<ConditionalManager>.Instance;

			// A normal attack or a physical skill rolls to hit and to crit. Magic and gimmick
			// skills fall through to the code below, which has no hit or crit roll.
			if (type == Game.Battle.CommandType.Attack || skill.active.IsPhy())
			{
				// 結果が有効でも回避は別で動いているのでこのメソッドで無効になる可能性がある
				if (targetUsedGoodCondition != (int)Const.CONDITION.GOOD_REPEL_PHYSICAL && !unit.isHit(unit, target, skill))
				{
					Config.Manager.EventTriggerRateLog("回避");

					result = (result | Game.Battle.ActionResultType.Duck);

					if (unit.Conditions.hasType((int)Const.CONDITION.CHARGE_PHYSICAL))
					{
						unitUsedGoodConditions.Add((int)Const.CONDITION.CHARGE_PHYSICAL);
					}

					condManager.AddSpMatch(unit, (int)Conditional.Base.SkillType.UseAvoid);

					return 0f;
				}

				Config.Manager.EventTriggerRateLog("命中した");
				Config.Manager.EventTriggerRateLog("【クリティカル確率(%)】");

				// CRI率取得
				float cri = unit.getSummationCiritical();
				// The crit rate adds up the unit's base rate, its own passive bonus, the target's
				// passive reduction and the attacker's summoner bonus. IsCritical may add to
				// unitUsedGoodConditions.
				cri += SkillPassive.CriticalUp(unit, target);
				cri += SkillPassive.CriticalDown(target, unit);
				cri += SkillSummoner.CriticalRateUp(partSummoner, unit);

				bool is_critical = unit.IsCritical(target, skill, cri, unitUsedGoodConditions);

				// スキル計算用の属性はskillが無いと参照できないので
				float skilPow = (skill == null ? 1f : skill.active.damage.power.GetDecrypted());

				switch (resistance)
				{
					case Game.Battle.ActionResultType.Void:
						// The crit is rolled before this switch, so even a voided hit has gone
						// through IsCritical. Void sets only the Void flag and consumes the
						// charge; it does not set Damage.
						result = (result | Game.Battle.ActionResultType.Void);

						if (unit.Conditions.hasType((int)Const.CONDITION.CHARGE_PHYSICAL))
						{
							unitUsedGoodConditions.Add((int)Const.CONDITION.CHARGE_PHYSICAL);
						}

						return 0;

					case Game.Battle.ActionResultType.Repel:
						// Repel and Drain set their own flag but not Damage. This keeps the HP
						// drain step in calcActionOne from firing for them.
						result = (result | Game.Battle.ActionResultType.Repel); // ちゃんとここで結果を入れる

						return calcPhysicalDamage(result, unitUsedGoodConditions, skilPow, unit, target, skill, resistance, is_critical, partSummoner, oppositeSummoner);

					case Game.Battle.ActionResultType.Drain:
						result = (result | Game.Battle.ActionResultType.Drain); // ちゃんとここで結果を入れる

						var absMinus = calcPhysicalDamage(result, unitUsedGoodConditions, skilPow, unit, target, skill, resistance, is_critical, partSummoner, oppositeSummoner);

						// 吸収軽減計算
						float drainCutRatio = 0f;
						// With drainCutRatio at 0 the multiplier is 100 percent, so the value from
						// calcPhysicalDamage is returned as it is, positive.
						absMinus *= Utility.Number.percentToRatio(100f + drainCutRatio);

						return absMinus;

					default:
						// Weak, Strong or None is merged into the flags together with Damage. A
						// critical also sets Critical and records HitCritical, and countConsume
						// later reads these flags.
						result = (result | resistance);

						if (is_critical)
						{
							result = (result | (Game.Battle.ActionResultType.Damage | Game.Battle.ActionResultType.Critical));

							condManager.AddSpMatch(unit, (int)Conditional.Base.SkillType.HitCritical);
						}
						else
						{
							result = (result | Game.Battle.ActionResultType.Damage);
						}


						return calcPhysicalDamage(result, unitUsedGoodConditions, skilPow, unit, target, skill, resistance, is_critical, partSummoner, oppositeSummoner);
				}
			}

			// ギミックスキルは最大HPの割合でダメージ
			if (action != null && action.IsSPSkillOther)
			{
				var skillOther = action.SpOtherSkill;
				var gimmickSkill = skillOther as Gimmick.Control.Gimmick;
				// A gimmick of type SkillNormal ignores the skill's damage data and deals its
				// Param2 as a percentage of the target's max HP.
				if (gimmickSkill != null && gimmickSkill.GimmickType == (int)Gimmick.Control.GimmickType.SkillNormal)
				{
					result = (result | resistance | Game.Battle.ActionResultType.Damage);
					return calcSkillDamagePercent(gimmickSkill.Param2, target);
				}
			}

			// Records RecvBadStatus on the target with the skill id, except for assist, chain and
			// SP skills. It runs on every magical outcome, Void included.
			System.Action conditionalPostF = () =>
			{
				// アシスト・チェイン・SPスキル以外で条件追加
				if (!action.IsAssist && !action.IsChainSkill() && !action.IsSpSkill)
				{
					condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RecvBadStatus, skill.id, unit);
				}
			};

			// スキル威力
			float skillPow = (float)skill.active.damage.power;
			switch (resistance)
			{
				case Game.Battle.ActionResultType.Void:
					conditionalPostF();
					result = (result | Game.Battle.ActionResultType.Void);

					// A voided magical hit still marks the magical charge as consumed, so the
					// charge is used up without dealing damage.
					if (unit.Conditions.hasType((int)Const.CONDITION.CHARGE_MAGICAL))
					{
						unitUsedGoodConditions.Add((int)Const.CONDITION.CHARGE_MAGICAL);
					}

					return 0;

				case Game.Battle.ActionResultType.Repel:
					conditionalPostF();
					result = (result | Game.Battle.ActionResultType.Repel); // ちゃんとここで結果を入れる
					// Every magical outcome passes isRepel as false, and each one passes the
					// action's magic-counter flag on to calcSkillDamage.
					return calcSkillDamage(result, unitUsedGoodConditions, skillPow, unit, target, skill, resistance, partSummoner, oppositeSummoner, false, action.IsMagicCounter);

				case Game.Battle.ActionResultType.Drain:
					conditionalPostF();
					result = (result | Game.Battle.ActionResultType.Drain); // ちゃんとここで結果を入れる
					return calcSkillDamage(result, unitUsedGoodConditions, skillPow, unit, target, skill, resistance, partSummoner, oppositeSummoner, false, action.IsMagicCounter);

				default:
					conditionalPostF();
					result = (result | resistance | Game.Battle.ActionResultType.Damage);
					return calcSkillDamage(result, unitUsedGoodConditions, skillPow, unit, target, skill, resistance, partSummoner, oppositeSummoner, false, action.IsMagicCounter);
			}
		}

		public static int calcRestoration(ModelDevil unit, ModelDevil target, Http.DevilSkill.SCObsBD skill, ModelSummoner partSummoner, ModelSummoner oppositeSummoner)
		{
			// The heal is based on the caster's magic power, so with no caster it gives 0.
			if (unit == null)
			{
				return 0;
			}

			var gameManager = BattleCommon.Singleton<GameManager>.Instance;

			#region 大文字略語の定義(トラブルシューティング用)
			Const.Calc C = gameManager.Calc;
			Http.Const.SCObsConst consts = BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts;
			#endregion

			// 回復量
			float val = skill.active.heal.power;

			float corSkill = 1f;
			float corFixed = 0f;
			unit.getSkillCorrect(out corSkill, out corFixed, (float)consts.calc_heal_sub_correct, (sbyte)skill.active.heal.status, (float)skill.active.heal.status_val);

			float attributeCorrection = SkillPassive.BoostAttribute(unit, Game.Attribute.Heal);

			//回復ダメージ増加アップ
			attributeCorrection += SkillSummoner.HealBoost(partSummoner, unit);

			// スキル
			attributeCorrection += unit.getSummationRestoration(skill);

			float randomV = Common.RandomWELL.Range(C.HealRandMin, C.HealRandMax);

			// 回復量 ＝ (魔法攻撃力 * 回復倍率 + 補正固定値) * 回復スケール + 回復固定値
			float magicalAttackPower = unit.MagicalAttackPower;
			float healFixedVal = (short)skill.active.heal.fixed_val;
			float healScale = (float)consts.calc_heal_scale;
			// For example, 100 magic power times a heal power of 2, plus a flat bonus of 10, gives
			// a base of 210. This is then scaled by calc_heal_scale, the heal's fixed value is
			// added, and the random roll and attribute bonus are applied before the curse
			// adjustment.
			float baseVal = magicalAttackPower * val * corSkill + corFixed;
			float dmgVal = (baseVal * healScale + healFixedVal) * randomV * Utility.Number.percentToRatio(100f + attributeCorrection);

			// 呪殺補正
			dmgVal = DevilCalc.Curse(Utility.Number.truncate(dmgVal), target, SkillSummoner.CurseUp(target));

			// The result is positive and is added to hp_ by the caller.
			return Utility.Number.truncate(dmgVal);
		}

		/// <summary>
		/// 蘇生系計算
		/// </summary>
		public static int calcRessurection(ModelDevil target, Http.DevilSkill.SCObsBD skill, ModelSummoner partSummoner, ModelSummoner oppositeSummoner)
		{
			// The resurrect value is a percentage of the target's max HP, so 50 on 600 max HP
			// restores 300. RecvResurrection is recorded only when the target is actually dead at
			// this point.
			var val = Utility.Number.percentToRatio((sbyte)skill.active.heal.ressurect);
			var buf = val * target.HPMax;

			if (target.IsDead())
			{
				//蘇生を条件追加
				ConditionalManager condManager = BattleCommon.Singleton<ConditionalManager>.Instance;
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RecvResurrection);
			}

			return Utility.Number.truncate(buf);
		}

		/// <summary>
		/// 割合回復計算
		/// </summary>
		public static int calcHealPercent(Action action, ModelDevil unit, ModelDevil target, bool isUsedItem, Http.DevilSkill.SCObsBD skill, ModelSummoner partSummoner)
		{
			//回復増加アップ計算量
			float bonusHealPercentage = 0f;

			// 回復量
			float healVal = 0f;

			bool isCheckHealSkill = false;

			// ギミックスキルは最大HPの割合で回復
			if (action != null && action.IsSPSkillOther)
			{
				var skillOther = action.SpOtherSkill;
				var gimmickSkill = skillOther as Gimmick.Control.Gimmick;
				// A gimmick of type SkillOther heals its Param2 as a percentage of max HP. It
				// skips the skill's rate and every bonus.
				if (gimmickSkill != null && gimmickSkill.GimmickType == (int)Gimmick.Control.GimmickType.SkillOther)
				{
					healVal = target.HPMax * Utility.Number.percentToRatio(gimmickSkill.Param2);

					isCheckHealSkill = true;
				}
			}

			if (!isCheckHealSkill)
			{
				// Items, and skills with no caster, heal the plain rate. Otherwise the caster's
				// heal attribute boost, the summoner's heal boost for the target, and the caster's
				// summed restoration bonus all add to the percentage.
				if (!isUsedItem && unit != null)
				{
					//アビは回復倍率UP対象
					bonusHealPercentage = SkillPassive.BoostAttribute(unit, Game.Attribute.Heal);

					//回復ダメージ増加アップ
					bonusHealPercentage += SkillSummoner.HealBoost(partSummoner, target);

					bonusHealPercentage += unit.getSummationRestoration(skill);
				}

				// For example, a rate of 30 on 1000 max HP with a 20 percent bonus gives 300 times
				// 1.2, which is 360, before the curse adjustment.
				healVal = target.HPMax * Utility.Number.percentToRatio((sbyte)skill.active.heal.rate_val) * Utility.Number.percentToRatio(100f + bonusHealPercentage);
			}

			var gameManager = BattleCommon.Singleton<GameManager>.Instance;

			// 呪殺補正
			healVal = DevilCalc.Curse(Utility.Number.truncate(healVal), target, SkillSummoner.CurseUp(target));

			return Utility.Number.truncate(healVal);
		}

		/// <summary>
		/// バフ・デバフ計算
		/// ランダムでの指定と固定の指定が別れるので、ランダム値を一時記録する
		/// </summary>
		public static void calcBuffDebuff(ref Game.Battle.ActionResultType result, Action.ActionData.RandomBuff randBuff, out CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte buff_atk, out CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte buff_vit, out CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte buff_agi, Action.Effect targetEffect, ModelDevil target, Http.DevilSkill.SCObsBD skill, Game.Battle.ActionResultType resistance)
		{
			// All three outputs are zeroed first, so any early return leaves no buff change on the
			// effect.
			buff_atk = buff_vit = buff_agi = 0;

			// 有効でなければ適応しない
			if (!IsResultValid(resistance) || !IsResultValid(result))
			{
				return;
			}

			var active = skill.active;

			if (active.buff != null)
			{
				var buff = active.buff;
				// A random buff takes the values rolled earlier in PreSet and always sets the Buff
				// flag. A fixed buff sets the flag only when some value or a cancel flag is
				// non-zero.
				if (0 < (sbyte)buff.random)
				{
					buff_atk = randBuff.Atk;
					buff_vit = randBuff.Vit;
					buff_agi = randBuff.Agi;
					result = result | Game.Battle.ActionResultType.Buff;
				}
				else
				{
					if (
						0 != (sbyte)buff.atk || 0 != (sbyte)buff.def || 0 != (sbyte)buff.agi
						|| 0 != (sbyte)buff.dekaja || 0 != (sbyte)buff.dekunda)
					{
						result = result | Game.Battle.ActionResultType.Buff;
					}
					buff_atk = buff.atk;
					buff_vit = buff.def;
					buff_agi = buff.agi;
				}

				// Dekaja replaces each stat that has a positive stack with its negative,
				// cancelling it. Attack +2 becomes -2. Stats with no positive stack keep the
				// skill's own value.
				if ((sbyte)buff.dekaja != 0)
				{
					bool isWorked = false;

					// バフカウントがある場合
					if (0 < target.BuffAttack)
					{
						// バフ分デクリメント
						buff_atk = (sbyte)(-target.BuffAttack);

						isWorked = true;
					}

					// バフカウントがある場合
					if (0 < target.BuffVitality)
					{
						// バフ分デクリメント
						buff_vit = (sbyte)(-target.BuffVitality);

						isWorked = true;
					}

					// バフカウントがある場合
					if (0 < target.BuffAgility)
					{
						// バフ分デクリメント
						buff_agi = (sbyte)(-target.BuffAgility);

						isWorked = true;
					}

					// スキル発動したか
					if (targetEffect != null)
					{
						targetEffect.SetInfoSkillWorked(isWorked);
					}
				}
				// Dekunda does the reverse for negative stacks. When a skill has both flags it
				// runs second, so its worked-or-not report is the one left on the effect.
				if ((sbyte)buff.dekunda != 0)
				{
					bool isWorked = false;

					// デバフカウントがある場合
					if (target.BuffAttack < 0)
					{
						// デバフ分インクリメント
						buff_atk = (sbyte)(-target.BuffAttack);

						isWorked = true;
					}

					// デバフカウントがある場合
					if (target.BuffVitality < 0)
					{
						// デバフ分インクリメント
						buff_vit = (sbyte)(-target.BuffVitality);

						isWorked = true;
					}

					// デバフカウントがある場合
					if (target.BuffAgility < 0)
					{
						// デバフ分インクリメント
						buff_agi = (sbyte)(-target.BuffAgility);

						isWorked = true;
					}

					// スキル発動したか
					if (targetEffect != null)
					{
						targetEffect.SetInfoSkillWorked(isWorked);
					}
				}
			}
		}

		/// <summary>
		/// 良い状態を付与する計算（有効かどうかは見ない）
		/// </summary>
		public static void calcCharge(Action.Effect unitEffect, Action.Effect targetEffect, Http.DevilSkill.SCObsBD skill)
		{
			ConditionalManager condManager = BattleCommon.Singleton<ConditionalManager>.Instance;

			ModelDevil unit = unitEffect.Unit;
			ModelDevil target = targetEffect.Unit;

			var consts = BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts;

			var active = skill.active;
			var good = active.good;
			// Runs without checking resistance, so good statuses apply even to a target that
			// voided or dodged.
			if (active == null || good == null)
			{
				return;
			}

			// 状態を持っていれば解除する
			Action<short> checkBandBF = (_cond) =>
			{
				// Removes a status with code 2, but only if the target currently has it, so
				// nothing is recorded for a status it lacks.
				if (targetEffect.Unit.Conditions.hasType(_cond))
				{
					targetEffect.addCondition(_cond, 2, unit.IsPlayer, 0);
				}
			};

			// 物理チャージ
			if (0 < (short)good.charge_phy)
			{
				// 魔法チャージは解除する
				checkBandBF((short)Const.CONDITION.CHARGE_MAGICAL);

				targetEffect.addCondition((short)Const.CONDITION.CHARGE_PHYSICAL, 1, unit.IsPlayer, (short)good.charge_phy, skill.name);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.BarrirOk);
				targetEffect.SetInfoSkillWorked(true);
			}

			// 魔法チャージ
			if (0 < (short)good.charge_mag)
			{
				// 物理チャージは解除する
				checkBandBF((short)Const.CONDITION.CHARGE_PHYSICAL);
				targetEffect.addCondition((short)Const.CONDITION.CHARGE_MAGICAL, 1, unit.IsPlayer, (short)good.charge_mag, skill.name);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.MgcBarrirOk);
				targetEffect.SetInfoSkillWorked(true);
			}

			// 他の反射状態は解除する
			// 物理反射
			if (0 < (sbyte)good.repel_phy)
			{
				// Only one good repel is kept. Granting physical, magical or almighty repel first
				// removes the other two.
				checkBandBF((short)Const.CONDITION.GOOD_REPEL_MAGICAL);
				checkBandBF((short)Const.CONDITION.GOOD_REPEL_ALMIGHTY);

				targetEffect.addCondition((short)Const.CONDITION.GOOD_REPEL_PHYSICAL, 1, unit.IsPlayer, (sbyte)good.repel_phy, skill.name);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.PhyRefraction);
				targetEffect.SetInfoSkillWorked(true);
			}
			// 魔法反射
			if (0 < (sbyte)good.repel_mag)
			{
				checkBandBF((short)Const.CONDITION.GOOD_REPEL_PHYSICAL);
				checkBandBF((short)Const.CONDITION.GOOD_REPEL_ALMIGHTY);
				targetEffect.addCondition((short)Const.CONDITION.GOOD_REPEL_MAGICAL, 1, unit.IsPlayer, (sbyte)good.repel_mag, skill.name);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.MgcRefraction);
				targetEffect.SetInfoSkillWorked(true);
			}
			// 万能反射
			if (0 < (sbyte)good.repel_almighty)
			{
				checkBandBF((short)Const.CONDITION.GOOD_REPEL_PHYSICAL);
				checkBandBF((short)Const.CONDITION.GOOD_REPEL_MAGICAL);
				targetEffect.addCondition((short)Const.CONDITION.GOOD_REPEL_ALMIGHTY, 1, unit.IsPlayer, (sbyte)good.repel_almighty, skill.name);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.MgcRefraction);
			}

			// バリア
			if ((bool)good.good_barrier)
			{
				// 衰弱は解除する
				if (targetEffect.Unit.Conditions.hasType((int)Const.CONDITION.INFIRMITY))
				{
					targetEffect.addCondition((short)Const.CONDITION.INFIRMITY, 2, unit.IsPlayer, 0);
				}

				// Barrier and RIDIA durations come from the battle constants, not from the skill
				// data.
				targetEffect.addCondition((short)Const.CONDITION.GOOD_BARRIER, 1, unit.IsPlayer, consts.barrier_turn_num, TALVORA.Text.Manager.GetText("battle_barrier"));

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RecvBarrier);
				targetEffect.SetInfoSkillWorked(true);
			}

			// リディア
			if ((bool)good.good_redia)
			{
				targetEffect.addCondition((short)Const.CONDITION.RIDIA, 1, unit.IsPlayer, consts.redia_turn_num, skill.name);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RecvRidia);
				targetEffect.SetInfoSkillWorked(true);
			}

			// クリティカル
			if (0 < (sbyte)good.force_critical)
			{
				targetEffect.addCondition((short)Const.CONDITION.ALWAYS_CRITICAL, 1, unit.IsPlayer, (sbyte)good.force_critical, skill.name);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.LethalBlow);
				targetEffect.SetInfoSkillWorked(true);
			}

			// 死に無効の付与計算
			if (0 < (sbyte)good.avoid_death)
			{
				targetEffect.addCondition((short)Const.CONDITION.AVOID_DEATH, 1, unit.IsPlayer, (sbyte)good.avoid_death, skill.name);

				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Regist);
				condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RecvEndureState);
				targetEffect.SetInfoSkillWorked(true);
			}
		}

		/// <summary>
		/// 死亡計算
		/// </summary>
		/// <param name="isUsedGoodStatusAvoidDeath">良い効果で死を回避出来た場合のみ true</param>
		public static int calcDeath(ref Game.Battle.ActionResultType result, int targetUsedGoodCondition, ModelDevil unit, ModelDevil target, Http.DevilSkill.SCObsBD skill, Game.Battle.ActionResultType resistance, Action.Effect targetEffect, ModelSummoner partSummoner, ModelSummoner oppositeSummoner, out bool isUsedGoodStatusAvoidDeath)
		{
			// The checks run in order: invalid result (Void), boss, summoner death immunity, good
			// avoid-death status, then the roll. Each of these except a successful roll returns 0,
			// flagged as Void or EscapeDeath.
			isUsedGoodStatusAvoidDeath = false;

			// 有効でなければ適応しない
			if (!IsResultValid(resistance) || !IsResultValid(result))
			{
				result = (result | Game.Battle.ActionResultType.Void);
				return 0;
			}

			if (target.IsBoss)
			{
				result = result | Game.Battle.ActionResultType.EscapeDeath;
				return 0;
			}

			if (oppositeSummoner != null && SkillSummoner.IsDeathAVoid(oppositeSummoner))
			{
				result = result | Game.Battle.ActionResultType.EscapeDeath;
				return 0;
			}

			if (target.HasGoodAvoidDeath)
			{
				// isUsedGoodStatusAvoidDeath is set only on this path.
				isUsedGoodStatusAvoidDeath = true;

				targetEffect.AddDmgPopupInfo(TALVORA.Text.Manager.GetText("battle_info_avoid_death", target.Name));


				result = (result | Game.Battle.ActionResultType.EscapeDeath);

				return 0;
			}

			int successRatio = skill.active.GetOtherInt((int)OtherEffects.EFFECT.DECIDE_DEATH_TYPE);
			// The chance is the skill's DECIDE_DEATH_TYPE value, rolled with
			// BattleCommon.Random.LE_I. A value of 0 or below can never succeed.
			if (0 < successRatio && BattleCommon.Random.LE_I(successRatio))
			{
				targetEffect.AddDmgPopupInfo(TALVORA.Text.Manager.GetText("battle_info_instant_kill", target.Name, skill.name));

				// ダメージタイプ入れないと名前の赤字とかにならない
				result = (result | resistance | Game.Battle.ActionResultType.Damage | Game.Battle.ActionResultType.Death);

				// 残りHP分のダメージ
				return -target.HP;
			}

			result = (result | Game.Battle.ActionResultType.EscapeDeath);
			return 0;
		}

		public static int calcDrainMP(Http.DevilSkill.SCObsBD skill)
		{
			// With no skill the drain is 0. Otherwise the amount is the skill's DRAIN_MP value.
			return skill == null ? 0 : (int)skill.active.GetOtherInt((int)OtherEffects.EFFECT.DRAIN_MP);
		}

		/// <summary>
		/// 状態異常付与のスキル
		/// 
		/// 有効 以外では無効
		/// </summary>
		public static void calcConditionChange(Action.Effect unitEffect, Action.Effect targetEffect, Http.DevilSkill.SCObsBD skill, Game.Battle.ActionResultType resistance)
		{
			ConditionalManager condManager = BattleCommon.Singleton<ConditionalManager>.Instance;

			var unit = unitEffect.Unit;
			var target = targetEffect.Unit;

			// 抵抗
			if (!IsResultValid(resistance) || !IsResultValid(targetEffect.result_))
			{
				return;
			}

			bool hasBarrier = target.HasGoodBarrier;

			var active = skill.active;
			var bad = active.bad;
			if (bad != null)
			{
				// Rolls one bad status with IsBadStatusHit. When the target defended, a popup is
				// shown, but only if the condition has a display name.
				Func<float, short, int, bool> checkBadHitF = (rate, resist, badType) =>
				{
					bool isDefend = false;
					if (unit.IsBadStatusHit(target, badType, skill, rate, resist, out isDefend))
					{	// 状態異常の付与に成功

						return true;
					}

					if (isDefend)
					{
						string badName = Const.Text.Condition(badType);
						if (0 < badName.Length)
						{
							targetEffect.AddDmgPopupInfo(TALVORA.Text.Manager.GetText("battle_info_bad_avoid", target.Name, badName));
						}
					}

					return false;
				};


				// 状態変更
				if (hasBarrier)
				{
					// バリアが張ってあるため、効果がない
					if (active.IsBad())
					{
						var condition = target.Conditions.getType((int)Const.CONDITION.GOOD_BARRIER);
						targetEffect.AddDmgPopupInfo(TALVORA.Text.Manager.GetText("battle_info_block", target.Name, condition.name_));
					}
				}
				else
				{
					// Each bad status is rolled on its own against the target's matching
					// resistance, so one skill can apply several. Each success records RegistBad
					// and a status-specific match.
					if (checkBadHitF(bad.poison, target.ResistPoison, (int)Const.CONDITION.POISON))
					{
						targetEffect.addCondition((short)Const.CONDITION.POISON, 1, unit.IsPlayer, 0);

						//条件成立
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RegistBad);
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.DebuffPois);
					}

					if (checkBadHitF(bad.bind, target.ResistBind, (int)Const.CONDITION.SPIDER))
					{
						targetEffect.addCondition((short)Const.CONDITION.SPIDER, 1, unit.IsPlayer, 0);

						//条件成立
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RegistBad);
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.DebuffSpider);
					}

					if (checkBadHitF(bad.charm, target.ResistCharm, (int)Const.CONDITION.CHARM))
					{
						targetEffect.addCondition((short)Const.CONDITION.CHARM, 1, unit.IsPlayer, 0);

						//条件成立
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RegistBad);
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.DebuffCharm);
					}

					if (checkBadHitF(bad.close, target.ResistClose, (int)Const.CONDITION.CLOSE))
					{
						targetEffect.addCondition((short)Const.CONDITION.CLOSE, 1, unit.IsPlayer, 0);

						//条件成立
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RegistBad);
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.DebuffClose);
					}

					if (checkBadHitF(bad.curse, target.ResistCurse, (int)Const.CONDITION.CURSE))
					{
						targetEffect.addCondition((short)Const.CONDITION.CURSE, 1, unit.IsPlayer, 0);

						//条件成立
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RegistBad);
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.DebuffCurse);
					}

					if (checkBadHitF(bad.infirmity, target.ResistInfirmity, (int)Const.CONDITION.INFIRMITY))
					{
						// Infirmity removes the barrier when the target's condition list contains
						// one.
						if (targetEffect.Unit.Conditions.hasType((int)Const.CONDITION.GOOD_BARRIER))
						{
							targetEffect.addCondition((short)Const.CONDITION.GOOD_BARRIER, 2, unit.IsPlayer, 0);
						}
						targetEffect.addCondition((short)Const.CONDITION.INFIRMITY, 1, unit.IsPlayer, 0);

						//条件成立
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.RegistBad);
						condManager.AddSpMatch(target, (int)Conditional.Base.SkillType.Infirmity);
					}
				}
			}

			//状態解除を行う
			Skill.Common.BadHealWorked(target, skill, (bool isWorked) =>
			{
				targetEffect.SetInfoSkillWorked(isWorked);
			},
			(type) =>
			{
				//状態変化を追加する
				targetEffect.addCondition(type, 2, false, 0);
			});
		}

		/// <summary>
		/// 状態異常の耐性変化
		/// 
		/// 有効 以外では無効
		/// </summary>
		public static void calcBadResist(Action.Effect unitEffect, Action.Effect targetEffect, Http.DevilSkill.SCObsBD skill, Game.Battle.ActionResultType resistance)
		{
			// 抵抗
			if (!IsResultValid(resistance))
			{
				return;
			}

			var unit = unitEffect.Unit;
			var target = targetEffect.Unit;

			// データ無いなら何もせずに終了
			if (skill == null || skill.active == null || skill.active.bad_resist == null)
			{
				return;
			}

			//状態異常耐性をスキルで変化させる
			Skill.Common.BadResistWorked(target, skill, (isWorked) =>
			{
				targetEffect.SetInfoSkillWorked(isWorked);
			},
			(status, value) =>
			{
				// Each change is kept in BadResists as a (status, value) pair and shown in a popup
				// when its text is not empty.
				targetEffect.BadResists.Add(new BattleCommon.Tuple<int, int>() { V1 = status, V2 = value });

				string str = Const.Text.BadResist(true, Const.Text.Name(target), status);
				if (0 < str.Length)
				{
					targetEffect.AddDmgPopupInfo(str);
				}
			});
		}

		/// <summary>
		/// 良い状態 解除計算
		/// 
		/// 有効 以外では無効
		/// </summary>
		public static void calcRemovalGoodStatus(Action.Effect target, Http.DevilSkill.SCObsBD skill, Game.Battle.ActionResultType resistance)
		{
			// 抵抗
			if (!IsResultValid(resistance))
			{
				return;
			}

			// Removes the good statuses the skill cancels on the target, each marked with code 2,
			// and reports whether any were removed.
			Skill.Common.GoodCancelWorked(target.Unit, skill, (bool isWorked) =>
			{
				target.SetInfoSkillWorked(isWorked);
			},
			(type) =>
			{
				target.addCondition(type, 2, false, 0);
			});
		}

		public static void countConsume(out int result, out bool isHalf, Action action)
		{
			isHalf = false;

			// カウント
			result = 0;
			// For each target, the first flag found in this order sets its cost: Drain, Repel,
			// Void, Weak, Critical, Strong, Duck, Damage. The largest cost across all targets is
			// kept. Weak and Critical only set the half flag. For example, one Weak target plus
			// one Repel target with repel_turn_dmg 3 gives 4 with isHalf true, and consumeTurn
			// then takes 4 full turns.
			for (int i = 0; i < action.numTargets_; i++)
			{
				if (action.targetEffects_[i].isSetResult(Game.Battle.ActionResultType.Drain))
				{
					// 吸収
					result = UnityEngine.Mathf.Max(result, 1 + Common.Context.consts.drain_turn_dmg);
				}
				else if (action.targetEffects_[i].isSetResult(Game.Battle.ActionResultType.Repel))
				{
					// 反射
					result = UnityEngine.Mathf.Max(result, 1 + Common.Context.consts.repel_turn_dmg);
				}
				else if (action.targetEffects_[i].isSetResult(Game.Battle.ActionResultType.Void))
				{
					// 無効
					result = UnityEngine.Mathf.Max(result, 1 + Common.Context.consts.avoid_turn_dmg);
				}
				else if (action.targetEffects_[i].isSetResult(Game.Battle.ActionResultType.Weak))
				{
					// 弱点はハーフ消費
					isHalf = true;
				}
				else if (action.targetEffects_[i].isSetResult(Game.Battle.ActionResultType.Critical))
				{
					// クリティカル時はハーフ
					isHalf = true;
				}
				else if (action.targetEffects_[i].isSetResult(Game.Battle.ActionResultType.Strong))
				{
					// 耐性
					result = UnityEngine.Mathf.Max(result, 1);
				}
				else if (action.targetEffects_[i].isSetResult(Game.Battle.ActionResultType.Duck))
				{
					// 回避
					result = UnityEngine.Mathf.Max(result, 2);
				}
				else if (action.targetEffects_[i].isSetResult(Game.Battle.ActionResultType.Damage))
				{
					// ダメージ有るなら最低通常ターン分は消費され
					result = UnityEngine.Mathf.Max(result, 1);
				}
			}
		}

		/// <summary>
		/// Returns the highest-priority outcome found on any target. The priority order is Drain,
		/// Repel, Void, Duck, Weak, Critical.
		/// </summary>
		private static Game.Battle.ActionResultType turnConsumeType(Action action)
		{
			Game.Battle.ActionResultType result = Game.Battle.ActionResultType.None;
			var mainResults = new[]
			{
				Game.Battle.ActionResultType.Drain,
				Game.Battle.ActionResultType.Repel,
				Game.Battle.ActionResultType.Void,
				Game.Battle.ActionResultType.Duck,
				Game.Battle.ActionResultType.Weak,
				Game.Battle.ActionResultType.Critical };
			int n = mainResults.Length;
			for (int i = 0; i < action.numTargets_; i++)
			{
				for (int j = 0; j < n; j++)
				{
					if (action.targetEffects_[i].isSetResult(mainResults[j]))
					{
						result = mainResults[j];
						// Shrinking n to j limits later targets to outcomes with higher priority.
						// For example, if target 0 is Weak (j = 4), target 1 can replace it only
						// with Drain, Repel, Void or Duck.
						n = j;
						break;
					}
				}
			}

			return result;
		}
	}
}
