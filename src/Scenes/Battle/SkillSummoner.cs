/*
 * Works out the battle modifiers that summoner skills grant, such as damage and heal bonuses,
 * press-turn savings, MP cost waivers, wave-change recovery, buff turn extensions and chance-based
 * effects. Each public method passes a closure and a SummonerSkillInfo type to CallFunc or
 * CallFuncOne. Those helpers walk the summoner's skill array and run the closure on each skill of
 * that type, and the closure writes its result into a captured local that the method returns.
 * CallFunc visits every matching skill, while CallFuncOne stops at the first skill whose closure
 * returns true. When a closure returns true and the skill's disp_type is OnlyDisplay, Message
 * either raises an event at once (Quick) or queues the skill on the model for a later timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Peltevex.Game.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.SummonerSkill;
using Peltevex.Scenes.Battle.Config;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Utility;
using SCObsBD = Peltevex.Http.SummonerSkill.SCObsBD;

namespace Peltevex.Scenes.Battle
{

	/// <summary>
	/// Holds no state: every member is static, and the public constructor creates an empty
	/// instance.
	/// </summary>
	public class SkillSummoner
	{

		/// <summary>
		/// Sentinel with two uses: "no result" for press-turn cost, and a skill type that CallFunc
		/// and CallFuncOne treat as matching nothing.
		/// </summary>
		const int Invalid = -1;

		public SkillSummoner() { }

		/// <summary>
		/// Sums the percentage bonuses for a hit by unit; targetModel and target are not read.
		/// Separate branches add bonuses for helper (coop) units, assist units, charmed units,
		/// kills against the opponent and fallen allies. Example: an assist unit with an
		/// AssistBoost of 10, plus 2 fallen allies with a MemberDeadBoost of 5, gives 10 + 10 = 20
		/// before any kill bonus.
		/// </summary>
		public static float DamageUp(ModelSummoner unitModel,
								  ModelSummoner targetModel,
                                  ModelDevil unit, ModelDevil target)
		{
			float ret = 0;
			var manager = BattleCommon.Singleton<GameManager>.Instance;
			var data = manager.Data;
			var model = manager.Model;

			// 召喚士コープ悪魔ダメージアップ
			if(unit.IsHelper)
			{
				ret += DamageUpWithDevil_Coop(unitModel);
			}

			// 召喚士アシスト効果増
			if(unit.IsAssist)
			{
				ret += DamageUp_Assist(unitModel);
			}

			// 召喚士魅了敵ダメージ増
			if(unit.Conditions.hasType((int)ModelDevil.Conditional.Charm))
			{
				// どの召喚士のスキルを取るか(相手のもの)
				var oppModel = model.GetOppGroup(unit).Summoner;
				// The charm bonus is read from the summoner of the group opposing unit, not from
				// unitModel, so a charmed devil's hits use the other side's skill.
				ret += DamageUp_Charm(oppModel);
			}

			// 撃破数
			var deadCnt = manager.GetOppData(unit).GetDeadCntFilterTalk();
			if(deadCnt > 0)
			{
				ret += DamageUp_Kill(unitModel, deadCnt);
			}

			// 戦闘不能味方ダメージ増加
			ret += DamageUp_Dead(unitModel, unit.Group.DeadCount);

			// The fallen-ally bonus above is added without a guard because DamageUp_Dead returns 0
			// itself when DeadCount is 0 or less.
			return ret;
		}
		
		/// <summary>
		/// Gives the attribute bonus for a devil skill hit. A null skill, or one with no active
		/// part, counts as physical. Otherwise the active attribute picks the boost type, and a
		/// penetration bonus is added when SkillPassive.CanPenatrateAttr reports that this hit
		/// penetrates.
		/// </summary>
		public static float DamageUp(ModelSummoner model,
								  ModelDevil unit, ModelDevil target, Peltevex.Http.DevilSkill.SCObsBD skill)
		{
			float ret = 0;

			// 召喚士でないと属性は確認しない

			if (skill == null || skill.active == null)
			{
				ret += DamageUp_Attr(model, BusterId.Physical);
				return ret;
			}

			SCObsActive active = skill.active;

			// The attribute is narrowed to byte, so the next check can only trigger on 0, and such
			// skills get neither bonus.
			byte attr = (byte)active.attr;


			if (attr <= 0)
			{
				return ret;
			}

			// 貫通確定の召喚士スキル効果
			if (SkillPassive.CanPenatrateAttr(unit, attr, target, active.damage == null ? false : (bool)active.damage.pnt))
			{
				// A skill with no damage block was passed to the penetration check as pnt false.
				ret += DamageUp_Penatrate(model);
			}

			// 属性攻撃ダメ増
			ret += DamageUp_Attr(model, attr);

			// The two bonuses add, so a penetration bonus of 15 plus a fire bonus of 10 returns
			// 25.
			return ret;
		}

		/// <summary>
		/// Returns the press-turn icon cost set by a summoner skill: Invalid (-1) when no skill
		/// applies, 1 when a bad result (void, repel, drain, duck) costs one icon, 0 when a
		/// weakness hit costs none. Skills are read from the summoner of action.unitEffect_'s
		/// group, and the model argument is not read.
		/// </summary>
		public static int PressturnCut(ModelSummoner model, Action action)
		{
			int ret = Invalid;
			
			var group = action.unitEffect_.Group;

			var skill = action.command_.Skill;

			// ret still holds Invalid here, so this block always runs.
			if (ret == Invalid)
			{
				// Bad
				if (action.isAnySetResult(ActionResultType.Void | ActionResultType.Repel | ActionResultType.Drain | ActionResultType.Duck))
				{
					// Any one of the four bad flags leads here, and this branch wins over Weak
					// when both kinds of flag are set.
					ret = PressturnCut_Bad(group.Summoner);
				}
				else if (action.isAnySetResult(ActionResultType.Weak))
				{
					// 弱点
					if (PressturnAllCut_Week(group.Summoner))
					{
						// 0 means no icon is used; a failed roll leaves Invalid.
						ret = 0;
					}
				}
			}

			return ret;
		}


		/// <summary>
		/// No roll: the result is true as soon as the summoner owns one UseItemPressturnHalf skill,
		/// and CallFuncOne stops there.
		/// </summary>
		public static bool UseItemPressturnHalf(ModelSummoner model)
		{
			bool isResult = false;

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				Manager.EventTriggerRateLog("召喚士アイテム使用時のプレス半減 : " + skill.name, false);

			   isResult = true;
				return true;

			}, (int)SummonerSkillInfo.UseItemPressturnHalf, ModelSummoner.MessageTiming.Quick);

			return isResult;
		}

		/// <summary>
		/// CallFunc rolls each MPCostCut skill through Random.LE(param1). Once one roll passes,
		/// isResult stays true, so later skills of the type also return true and can queue their
		/// own message.
		/// </summary>
		public static bool MPCostCut(ModelSummoner model)
		{
			bool isResult = false;

			CallFunc(model, delegate (SCObsBD skill)
			{
				Manager.EventTriggerRateLog("召喚士確率MP消費無し : " + skill.name + " 確率 " + skill.param1, false);

				var rate = skill.param1;
				if (BattleCommon.Random.LE(rate))
				{
					isResult = true;
				}
				return isResult;
			},
			(int)SummonerSkillInfo.MPCostCut, ModelSummoner.MessageTiming.Quick);

			return isResult;
		}

		/// <summary>
		/// 毒ダメージ(JSON編集なし)
		/// </summary>
		/// <param name="model"></param>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public static float DotDamage(ModelSummoner model, ModelDevil.ConditionArray conditions)
		{

			// 召喚士ダメージ軽減
			int damageType = Invalid;
			// Only units with the SummonerSkill_STATUS_ABN_DAMAGE condition look up the skill.
			// Otherwise damageType stays Invalid, DoDotDamage matches nothing, and the result is
			// 0.
			if (conditions.hasType((int)ModelDevil.Conditional.SummonerSkill_STATUS_ABN_DAMAGE))
			{
				damageType = (int)SummonerSkillInfo.STATUS_ABN_DAMAGE;
			}

			return DoDotDamage(model, damageType);
		}

		/// <summary>
		/// Battle-start first-strike roll. CallFuncOne rolls each FirstSteal skill in turn until
		/// one passes, so two such skills give two chances.
		/// </summary>
		public static bool FirstSteal(ModelSummoner model)
		{
			bool isResult = false;

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				Manager.EventTriggerRateLog("召喚士先制奪取 : " + skill.name + " 確率 " + skill.param1, false);


				// 確率
				if (BattleCommon.Random.LE(skill.param1))
				{
					isResult = true;
				}

				return isResult;

			}, (int)SummonerSkillInfo.FirstSteal, ModelSummoner.MessageTiming.BattleStart);

			return isResult;
		}

		/// <summary>
		/// Wave-change HP recovery. Percentages from all WaveMoveHeal skills are summed before
		/// healing, so skills of 10 and 15 heal 25% of HPMax.
		/// </summary>
		public static bool WaveMoveHeal(ModelSummoner model, ModelGroup playerGroup)
		{
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{
				if(skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士Wave回復 : " + skill.name + " " + skill.param1, false);
				}


				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.WaveMoveHeal, ModelSummoner.MessageTiming.Quick);

			if (ret > 0f)
			{

				// percentToRatio(ret) heals the skill's percent: with ret 20 each living devil
				// gains 0.2 × HPMax. Dead devils are skipped, so
				// this never revives.
				var rate = Number.percentToRatio(ret);
				foreach (ModelDevil devil in playerGroup)
				{
					if (devil.IsDead())
					{
						continue;
					}

					// The amount is truncated, so 25% of HPMax 157 heals 39.
					devil.incHP((int)(devil.HPMax * rate), false);
				}

				// true means a positive total was found, even if every devil in the group was dead
				// and none was healed.
				return true;
			}

			return false;

		}

		/// <summary>
		/// MP version: each WaveMoveHealMP skill rolls Random.LE(param2), and on success adds
		/// param1 as a flat MP amount, not a percentage.
		/// </summary>
		public static bool WaveMoveHealMP(ModelSummoner model, ModelGroup group)
		{
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{
				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士Wave回復(MP) : " + skill.name + " " + skill.param1, false);
				}

				// 確率
				if (BattleCommon.Random.LE(skill.param2))
				{
					ret += skill.param1;
				}

				// Returns the running total's state, so after one roll passes, later skills report
				// true even when their own roll fails.
				return ret > 0f; ;

			}, (int)SummonerSkillInfo.WaveMoveHealMP, ModelSummoner.MessageTiming.Quick);

			if (ret > 0f)
			{
				foreach (ModelDevil devil in group)
				{
					if (devil.IsDead())
					{
						continue;
					}

					// The flat total is truncated, so 12.7 gives each living devil 12 MP.
					devil.incMP((int)ret);
				}

				return true;
			}

			return false;

		}

		/// <summary>
		/// Sums param1 over the AssistBoost skills, the same type HealBoost_Assist reads.
		/// </summary>
		public static float DamageUp_Assist(ModelSummoner model)
		{
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士アシスト効果増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.AssistBoost, ModelSummoner.MessageTiming.Hit);

			return ret;

		}

		/// <summary>
		/// Reads the same AssistBoost skills as DamageUp_Assist, so one skill raises both assist
		/// damage and assist healing.
		/// </summary>
		public static float HealBoost_Assist(ModelSummoner model)
		{
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士アシスト回復増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.AssistBoost, ModelSummoner.MessageTiming.Hit);

			return ret;
		}

		/// <summary>
		/// 召喚士戦闘不能味方ダメージ増加
		/// </summary>
		public static float DamageUp_Dead(ModelSummoner model, int deadCount = 0, bool isDisplay = false)
		{
			// Adds deadCount × param1 per MemberDeadBoost skill, so 3 fallen allies and param1 4
			// give 12. Unless isDisplay is set, the timing stays None.
			float ret = 0f;

			if (deadCount <= 0)
			{
				return 0f;
			}

			ModelSummoner.MessageTiming timing = ModelSummoner.MessageTiming.None;

			if (isDisplay)
			{
				timing = ModelSummoner.MessageTiming.Quick;
			}

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士倒れてる仲間ダメージ増 : " + skill.name + " " + skill.param1, false);
				}


				ret += (deadCount) * skill.param1;

				// Tests the running total, so once an earlier skill added something, a later skill
				// with param1 0 still reports true.
				return ret > 0f;

			}, (int)SummonerSkillInfo.MemberDeadBoost, timing);


			return ret;
		}

		/// <summary>
		/// 撃破数:回数
		/// </summary>
		/// <param name="model"></param>
		/// <param name="deadCount"></param>
		/// <param name="isDisplay">trueの場合は回数無制限で闘志を表示させる</param>
		/// <returns></returns>
		public static float DamageUp_Kill(ModelSummoner model, int deadCount = 0, bool isDisplay = false)
		{
			// Sets, not sums: ret = min(deadCount, param2) × param1, from the first skill whose
			// two params are both positive. Example: 5 kills, a cap (param2) of 3 and param1 10
			// give 30. In display mode a zero count is let through so the skill can be shown, and
			// a skill whose cap is already passed is skipped.
			float ret = 0f;

			if (!isDisplay && deadCount <= 0)
			{
				return ret;
			}

			ModelSummoner.MessageTiming timing = ModelSummoner.MessageTiming.None;

			if (isDisplay)
			{
				timing = ModelSummoner.MessageTiming.Quick;
			}

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				if(isDisplay)
				{
					if(deadCount > skill.param2)
					{
						// Returning false makes CallFuncOne move on to the next KillBoost skill,
						// which may have a higher cap.
						return false;
					}
				}

				ret = (Mathf.Min(deadCount, skill.param2) * skill.param1);


				if (!isDisplay)
				{
					if (skill.param1 > 0 && skill.param2 > 0)
					{
						Manager.EventTriggerRateLog("召喚士倒した敵ダメージ増 : " + skill.name + " " + ret, false);
					}
				}

				return skill.param1 > 0 && skill.param2 > 0;

			}, (int)SummonerSkillInfo.KillBoost, timing);


			return ret;
		}

		/// <summary>
		/// 召喚士属性ダメージ増
		/// </summary>
		public static float DamageUp_Attr(ModelSummoner model, int attr)
		{
			// Maps a BusterId attribute to its attribute boost type and sums param1 over those
			// skills. Any unlisted attribute returns 0 without scanning skills.
			int type = 0;

			switch (attr)
			{
				case BusterId.Physical:
					type = (int)SummonerSkillInfo.AttrPhysicalBoost;
					break;

				case BusterId.Fire:
					type = (int)SummonerSkillInfo.AttrFireBoost;
					break;

				case BusterId.Ice:
					type = (int)SummonerSkillInfo.AttrIceBoost;
					break;

				case BusterId.Thunder:
					type = (int)SummonerSkillInfo.AttrElecBoost;
					break;

				case BusterId.Force:
					type = (int)SummonerSkillInfo.AttrForceBoost;
					break;

				case BusterId.Gunn:
					type = (int)SummonerSkillInfo.AttrGunBoost;
					break;

				case BusterId.Curse:
					type = (int)SummonerSkillInfo.AttrCurseBoost;
					break;

				case BusterId.Almighty:
					type = (int)SummonerSkillInfo.AttrAlmightyBoost;
					break;

				default:
					return 0;
			}

			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士属性ダメージ増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;

			}, type, ModelSummoner.MessageTiming.Hit);

			return ret;
		}


		public static float DamageUp_Poison(ModelSummoner model)
		{
			// Sums the PoisonRateUp bonus; its message waits for the BadDamage timing.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士毒ダメージ増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.PoisonRateUp, ModelSummoner.MessageTiming.BadDamage);

			return ret;
		}

		public static float HealBoost(ModelSummoner model, ModelDevil unit)
		{
			// Assist units first add the AssistBoost heal bonus, then every HealPlus skill adds
			// param1. During point simulation the message is raised at once (Quick) instead of
			// waiting for Hit.
			float ret = 0f;

			var manager = BattleCommon.Singleton<GameManager>.Instance;

			if (unit.IsAssist)
			{
				ret += HealBoost_Assist(model);
			}

			CallFunc(model, delegate (SCObsBD skill)
			{

				if(skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士回復増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.HealPlus, manager.IsPointSimuration ? ModelSummoner.MessageTiming.Quick : ModelSummoner.MessageTiming.Hit);

			return ret;
		}

		public static bool PassCostCut(ModelSummoner model)
		{
			// Pass-action press cost waiver: CallFuncOne rolls each PassPressCost skill through
			// Random.LE(param1) until one passes.
			bool isResult = false;

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				if(skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士パスプレス消費無し : " + skill.name + " 確率 " + skill.param1, false);
				}

				var rate = skill.param1;
				if (BattleCommon.Random.LE(rate))
				{
					isResult = true;
				}
				return isResult;
			},
			(int)SummonerSkillInfo.PassPressCost, ModelSummoner.MessageTiming.Quick);

			return isResult;
		}

		/// <summary>
		/// 状態異常継続ターン延長
		/// </summary>
		/// <returns></returns>
		public static float BadStatusTurnExt(ModelSummoner model, int type)
		{
			// Only type 4, marked as poison in the switch, maps to ConditionPoisonExt, and any
			// other type returns 0. Extensions from all matching skills are summed, and no message
			// is queued (None).
			float ret = 0f;

			Action<int> func = delegate (int badStatus)
			{
				CallFunc(model, delegate (SCObsBD skill)
				{
					if(skill.param1 > 0f)
					{
						Manager.EventTriggerRateLog("召喚士状態異常継続ターン延長 : " + skill.name + " " + skill.param1, false);
					}

					ret += skill.param1;

					return skill.param1 > 0f;

				}, badStatus, ModelSummoner.MessageTiming.None);

				return;
			};

			switch (type)
			{
				// 毒
				case 4:
					func.Invoke((int)SummonerSkillInfo.ConditionPoisonExt);
					break;
				default:
					break;
			}

			return ret;

		}

		public static float DamageUp_Physical(ModelSummoner model)
		{
			// Sums PhysicalRateUp skills; messages wait for Hit timing.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{
				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士物理チャージダメージ増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;
				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.PhysicalRateUp, ModelSummoner.MessageTiming.Hit);

			return ret;
		}

		public static float DamageUp_Magic(ModelSummoner model)
		{
			// Sums MagicRateUp skills; messages wait for Hit timing.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士魔法チャージダメージ増 : " + skill.name + " " + skill.param1, false);
				}


				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.MagicRateUp, ModelSummoner.MessageTiming.Hit);

			return ret;
		}

		public static float DamageUp_Counter(ModelSummoner model)
		{
			// Sums CounterRateUp skills for counterattack damage.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{
				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士反撃ダメージ増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;
				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.CounterRateUp, ModelSummoner.MessageTiming.Hit);

			return ret;
		}


		public static float DamageUp_Repel(ModelSummoner model)
		{
			// Sums RefrectRateUp skills for repel damage.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士反射ダメージ増 : " + skill.name + " " + skill.param1, false);
				}
				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.RefrectRateUp, ModelSummoner.MessageTiming.Hit);

			return ret;
		}


		public static float HealBoost_Drain(ModelSummoner model)
		{
			// Sums DrainRateUp skills, used to raise the amount drained.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士吸収量増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.DrainRateUp, ModelSummoner.MessageTiming.Hit);

			return ret;
		}


		public static float DamageCut(ModelSummoner model, ModelDevil target, ActionResultType actRes)
		{
			// The cut applies only to Weak hits, and only when the target's side does not match
			// IsPlayerAntecedent. A player target while it is true, or an enemy target while it is
			// false, gets 0.
			float ret = 0f;

			var manager = BattleCommon.Singleton<GameManager>.Instance;
			var condition = BattleCommon.Singleton<ConditionalManager>.Instance;

			if (BattleCommon.Flag.IsExist(actRes, ActionResultType.Weak))
			{
				// 自軍ターン
				if (target.IsPlayer)
				{
					if (manager.Wave.IsPlayerAntecedent)
					{
						return ret;
					}
				}
				// 敵軍ターン
				else
				{
					if (!manager.Wave.IsPlayerAntecedent)
					{
						return ret;
					}
				}

				CallFunc(model, delegate (SCObsBD skill)
				{

					if (skill.param1 > 0f)
					{
						Manager.EventTriggerRateLog("召喚士ダメージ軽減 : " + skill.name + " " + skill.param1, false);
					}

					ret += skill.param1;

					return skill.param1 > 0f;

				}, (int)SummonerSkillInfo.WeakPointDamageCut, ModelSummoner.MessageTiming.Hit);

			}

			return ret;
		}

		public static float CriticalRateUp(ModelSummoner model, ModelDevil unit)
		{
			// Mirror of the DamageCut side check: the bonus applies only when unit.IsPlayer equals
			// IsPlayerAntecedent.
			float ret = 0f;

			var manager = BattleCommon.Singleton<GameManager>.Instance;
			var condition = BattleCommon.Singleton<ConditionalManager>.Instance;

			// 自軍ターン
			if (unit.IsPlayer)
			{
				if (!manager.Wave.IsPlayerAntecedent)
				{
					return ret;
				}
			}
			// 敵軍ターン
			else
			{
				if (manager.Wave.IsPlayerAntecedent)
				{
					return ret;
				}
			}

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士会心率増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.CriticalRateUp, ModelSummoner.MessageTiming.None);

			return ret;
		}


		public static int AutoResurrection(string name, int maxHp, ModelSummoner model)
		{
			// Revival that works once per skill: skills that model.IsUsed reports are skipped. A
			// passing Random.LE(param1) roll marks the skill with IncUseCnt, and param2 is read as
			// a percentage of maxHp, so param2 30 and maxHp 250 give 75. If no roll passes, the
			// result is 0.
			int ret = 0;

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				// すでに発動済み
				if (model.IsUsed(skill))
				{
					return false;
				}

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士全滅不屈の闘志 : " + skill.name + " 確率 " + skill.param1, false);
				}

				var rate = skill.param1;
				if (BattleCommon.Random.LE(rate))
				{
					// The skill is marked as used before the amount is checked, so a passing roll
					// with param2 0 still uses it up, with no info message.
					model.IncUseCnt(skill);

					ret = (int)skill.param2;
					if (ret > 0)
					{
						var message = TALVORA.Text.Manager.GetText("battle_info_clench", name, skill.name);
						BattleCommon.Singleton<GameManager>.Instance.Ev.Info(message);
					}

					return true;
				}

				return false;

			},
			(int)SummonerSkillInfo.DevilMaxHpFixedResurrection, ModelSummoner.MessageTiming.Quick);

			return Number.truncate(Number.percentToRatio((float)ret) * maxHp);

		}

		public static int BadStatusResistUp(ModelSummoner model)
		{
			// The sum is truncated to int after adding, so 7.5 + 2.5 gives 10, but a single 7.9
			// gives 7.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("状態異常耐性 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;
			}, (int)SummonerSkillInfo.IncreaseBadConditionResistance, ModelSummoner.MessageTiming.None);

			return (int)ret;
		}

		/// <summary>
		/// 即死を確立で防ぐ
		/// </summary>
		/// <returns></returns>
		public static bool IsDeathAVoid(ModelSummoner model)
		{

			// Instant-death avoidance: the first DeathAvoid skill whose Random.LE(param1) roll
			// passes makes it true, and its message waits for Hit.
			bool isResult = false;

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				if(skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("即死を確立で防ぐ : " + skill.name + " 確率 " + skill.param1, false);
				}

				var rate = skill.param1;
				if (BattleCommon.Random.LE(rate))
				{
					isResult = true;
				}
				return isResult;
			},
			(int)SummonerSkillInfo.DeathAvoid, ModelSummoner.MessageTiming.Hit);
			
			return isResult;
		}

		public static byte MpCostDown(ModelSummoner model)
		{
			// MPCostDown values are summed and cast to byte, which drops any fraction.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.MPCostDown, ModelSummoner.MessageTiming.None);

			return (byte)ret;
		}

		public static int BuffAtkTurnPlus(ModelSummoner model, int buff, int turn)
		{
			// バフなし
			if (buff == 0 || model == null)
			{
				return turn;
			}

			int type = buff > 0 ? (int)SummonerSkillInfo.ExtBuff : (int)SummonerSkillInfo.ExtDebuff;

			int ret = turn;

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				ObscuredFloat plus = skill.param1;
				ret += (int)plus;

				return true;

			}, type, ModelSummoner.MessageTiming.Buff);

			return ret;
		}

		public static int BuffDefTurnPlus(ModelSummoner model, int buff, int turn)
		{
			// バフなし
			if (buff == 0)
			{
				return turn;
			}

			int type = buff > 0 ? (int)SummonerSkillInfo.ExtDefUp : (int)SummonerSkillInfo.ExtDefDown;

			int ret = turn;

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				ObscuredFloat plus = skill.param1;
				ret += (int)plus;

				return true;

			}, type, ModelSummoner.MessageTiming.Buff);

			return ret;
		}

		public static int BuffAgiTurnPlus(ModelSummoner model, int buff, int turn)
		{
			// バフなし
			if (buff == 0)
			{
				return turn;
			}

			int type = buff > 0 ? (int)SummonerSkillInfo.ExtPresUp : (int)SummonerSkillInfo.ExtPresDown;

			int ret = turn;

			CallFuncOne(model, delegate (SCObsBD skill)
			{

				ObscuredFloat plus = skill.param1;
				ret += (int)plus;

				return true;

			}, type, ModelSummoner.MessageTiming.Buff);

			return ret;
		}


		public static float SupportSkillRateUp(ModelSummoner model)
		{

			// Sums SupportSkillRateUp values, with no log and no message.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{

				ret += skill.param1;

				return skill.param1 > 0f;
			}, (int)SummonerSkillInfo.SupportSkillRateUp, ModelSummoner.MessageTiming.None);

			return ret;

		}

		public static bool IsTalkSafetyFail(ModelSummoner model)
		{
			// No roll: true if the summoner owns any KeepSafeWord skill.
			bool isResult = false;

			CallFuncOne(model, delegate (SCObsBD skill)
			{
				isResult = true;

				return isResult;
			}, (int)SummonerSkillInfo.KeepSafeWord, ModelSummoner.MessageTiming.None);

			return isResult;
		}

		public static int RandomMinUp(ModelSummoner model)
		{
			// Each param1 is truncated before it is added, so two skills of 1.5 give 2.
			int ret = 0;

			CallFunc(model, delegate (SCObsBD skill)
			{

				ret += (int)skill.param1;

				return true;

			}, (int)SummonerSkillInfo.RandomMinUp, ModelSummoner.MessageTiming.None);

			return ret;
		}

		public static int CurseUp(ModelDevil target)
		{
			// Only cursed targets get the bonus. It comes from the summoner on the side opposing
			// target (GetOppData), and each CurseDamageUp skill adds its truncated param1.
			var condition = target.Conditions;
			if (!condition.hasType((int)ModelDevil.Conditional.Curse))
			{
				return 0;
			}

			int ret = 0;

			var manager = BattleCommon.Singleton<GameManager>.Instance;
			GameData.Base data = BattleCommon.Singleton<GameManager>.Instance.GetOppData(target);

			CallFunc(data.ModelGroup.Summoner, delegate (SCObsBD skill)
			{
				ret += (int)skill.param1;
				return true;

			}, (int)SummonerSkillInfo.CurseDamageUp, manager.IsPointSimuration ? ModelSummoner.MessageTiming.Quick : ModelSummoner.MessageTiming.Hit);

			return ret;
		}

		public static int PressUpWithDead(ModelGroup group)
		{
			// The chance grows with fallen allies: param1 × group.DeadCount, so 10 × 3 = 30. A
			// passing roll returns param2 rounded up through Number.roundUp, and with no fallen
			// allies the chance is 0.
			int ret = 0;

			CallFuncOne(group.Summoner, delegate (SCObsBD skill)
			{
				ObscuredFloat rate = skill.param1;
				int deadCount = group.DeadCount;

				rate *= (float)deadCount;

				if((float)rate > 0f)
				{
					Manager.EventTriggerRateLog("プレス増加(戦闘不能味方数に応じて確率アップ) : " + skill.name + " 確率 " + rate, false);
				}

				// 確率
				if (BattleCommon.Random.LE(rate))
				{
					ret = Number.roundUp(skill.param2);
					return true;
				}

				return false;

			}, (int)SummonerSkillInfo.PressUpWithNA, ModelSummoner.MessageTiming.Quick);

			return ret;
		}

		/// <summary>
		/// タイミングが一致の場合、確率がプラスされる
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public static float CouterRateUp(ModelSummoner model, ModelSummoner.MessageTiming timing)
		{
			// Sums every CounterRateUpB skill's param1, and the caller picks the message timing.
			float ret = 0f;

			CallFunc(model, delegate (SCObsBD skill)
			{
				ret += skill.param1;
				return true;

			}, (int)SummonerSkillInfo.CounterRateUpB, timing);

			return ret;
		}

		/// <summary>
		/// 回復スキルを使用した時にMP消費を無くすかどうか
		/// </summary>
		/// <param name="model"></param>
		/// <param name="skill"></param>
		/// <returns></returns>
		public static bool IsHealMpCut(ModelSummoner model, Peltevex.Http.DevilSkill.SCObsBD skill)
		{
			// Only heal skills qualify, meaning those with positive power, ressurect or rate_val.
			// The HealMPCostCut skills then roll through CallFunc, and as in MPCostCut, the result
			// stays true once any roll passes.
			if (skill == null || skill.active == null || skill.active.heal == null)
			{
				return false;
			}

			SCObsAtvHeal heal = skill.active.heal;
			// 回復でないため帰る
			if ((float)heal.power <= 0 && (sbyte)heal.ressurect <= 0
				&& (sbyte)heal.rate_val <= 0)
			{
				return false;
			}

			bool isResult = false;

			CallFunc(model, delegate (SCObsBD _skill)
			{

                Manager.EventTriggerRateLog("召喚士確率MP消費無し(回復) : " + _skill.name + " 確率 " + _skill.param1, false);

                ObscuredFloat rate = _skill.param1;
				if (BattleCommon.Random.LE(rate))
				{
					isResult = true;
				}
				return isResult;
			},
			(int)SummonerSkillInfo.HealMPCostCut, ModelSummoner.MessageTiming.Quick);

			return isResult;
		}

		static void CallFunc(ModelSummoner model, Func<SCObsBD, bool> func, int type, ModelSummoner.MessageTiming message = ModelSummoner.MessageTiming.Quick)
		{

			// A missing model or skill array means no skill runs and the caller's local keeps its
			// starting value.
			if (model == null || model.Skills == null)
			{
				return;
			}

			CallFunc(model, model.Skills, func, type, message);
		}

		/// <summary>
		/// 召喚士スキルを確認して、メソッドを実行する召喚士スキルを抽出
		/// 
		/// 抽出したスキルのスキル名のメッセージを表示する
		/// </summary>
		/// <param name="func">召喚士スキルのparamをそのままキープ,値の加算処理はこの中でやらなくてはいけない</param>

		static void CallFunc(ModelSummoner model, SCObsBD[] skills, Func<SCObsBD, bool> func, int type, ModelSummoner.MessageTiming message = ModelSummoner.MessageTiming.Quick)
		{
			// Messages are gathered by skill id, so two entries with the same id raise one
			// message, and they are sent only after all matching skills have run.
			var hash = new Dictionary<int, SCObsBD>();

			foreach (SCObsBD skill in skills)
			{
				if (skill == null)
				{
					continue;
				}

				// An Invalid type skips every skill, so the closure never runs.
				if (type == Invalid)
				{
					continue;
				}

				// 特定のスキルではない
				if (skill.type != type)
				{
					continue;
				}

				if (func.Invoke(skill))
				{
					// 表示を抑制するタイプ
					if(skill.disp_type != (int)SummonerSkillDispType.OnlyDisplay)
					{
						continue;
					}

					if (!hash.ContainsKey(skill.id))
					{
						hash.Add(skill.id, skill);
					}
				}
			}

			if(hash.Count > 0)
			{
				foreach(var pair in hash)
				{
					Message(message, model, pair.Value);
				}
			}
		}

		static void CallFuncOne(ModelSummoner model, Func<SCObsBD, bool> func, int type, ModelSummoner.MessageTiming message = ModelSummoner.MessageTiming.Quick)
        {
			// Same null guard as CallFunc, and the caller's local keeps its starting value.
			if (model == null || model.Skills == null)
			{
				return;
			}

			CallFuncOne(model, model.Skills, func, type, message);
		}

		static void CallFuncOne(ModelSummoner model, SCObsBD[] skills, Func<SCObsBD, bool> func, int type, ModelSummoner.MessageTiming message = ModelSummoner.MessageTiming.Quick)
		{
			// The closure runs on each matching skill in array order until one returns true; false
			// moves on to the next skill.
			foreach (SCObsBD skill in skills)
			{
				if (skill == null)
				{
					continue;
				}

				if (type == Invalid)
				{
					continue;
				}

				// 特定のスキルではない
				if (skill.type != type)
				{
					continue;
				}

				if (func.Invoke(skill))
				{
					// 表示を抑制するタイプ
					if(skill.disp_type != (int)SummonerSkillDispType.OnlyDisplay)
					{
						// A non-OnlyDisplay skill also ends the scan, just without a message.
						return;
					}

					Message(message, model, skill);
					return;
				}

			}
			return;
		}

		static void Message(ModelSummoner.MessageTiming timing, ModelSummoner model, SCObsBD skill)
		{
			// Quick raises an EventSummonerMessage at once through EventManager.SafeTrigger. Any
			// other timing, None included, goes to model.AddUseSkill.
			if(timing == ModelSummoner.MessageTiming.Quick)
			{
				// 直接イベントに伝達させる
				var ev = new EventSummonerMessage() { skill = skill, timing = ModelSummoner.MessageTiming.Quick };
				EventManager.SafeTrigger(ev);
			}
			else
			{
				// タイミングが合うまで待機
				model.AddUseSkill(skill, timing);
			}
		}

		/// <summary>
		/// コープ相手が悪魔の場合
		/// </summary>
		static float DamageUpWithDevil_Coop(ModelSummoner model)
		{
			float ret = 0f;

			// The coop bonus returns true even when param1 is 0, so an OnlyDisplay skill of this
			// type is always messaged.
			CallFunc(model, delegate (SCObsBD skill)
			{

				Manager.EventTriggerRateLog("召喚士コープ悪魔ダメージアップ : " + skill.name + " " + skill.param1, false);

				ret += skill.param1;

				return true;

			}, (int)SummonerSkillInfo.HelperUniteAttackUp, ModelSummoner.MessageTiming.Hit);

			return ret;
		}

		/// <summary>
		/// 弱点プレス1オールカット
		/// </summary>
		static bool PressturnAllCut_Week(ModelSummoner model)
		{
			bool isResult = false;

			// Weakness-hit icon waiver: the first PressturnOneCut skill whose roll passes makes it
			// true, and its message waits for Pressturn timing.
			CallFuncOne(model, delegate (SCObsBD skill)
			{
				Manager.EventTriggerRateLog("召喚士弱点攻撃時、プレスアイコン消費無し : " + skill.name + " 確率 " + skill.param1, false);

				var rate = skill.param1;

				if (BattleCommon.Random.LE(rate))
				{
					isResult = true;
				}

				return isResult;
			}, (int)SummonerSkillInfo.PressturnOneCut, ModelSummoner.MessageTiming.Pressturn);

			return isResult;
		}

		/// <summary>
		/// プレスアイコン消費1
		/// </summary>
		static int PressturnCut_Bad(ModelSummoner model)
		{
			// Returns 1 on a passing roll and Invalid otherwise, so PressturnCut can tell "cost
			// one icon" from "no effect".
			int ret = Invalid;

			CallFuncOne(model, delegate (SCObsBD skill)
			{
				Manager.EventTriggerRateLog("召喚士プレスアイコン消費１ : " + skill.name + " 確率 " + skill.param1, false);

				var rate = skill.param1;

				if (BattleCommon.Random.LE(rate))
				{
					ret = 1;
				}

				return ret != Invalid;
			}, (int)SummonerSkillInfo.PressturnOneCost, ModelSummoner.MessageTiming.Pressturn);

			return ret;
		}

		static float DoDotDamage(ModelSummoner model, int type)
		{
			float ret = 0f;

			// Sums param1 over skills of the given type. DotDamage passes Invalid when the
			// condition is missing, which gives 0.
			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士Dotダメージ : " + skill.name + " " + skill.param1, false);
				}
				ret += skill.param1;

				return skill.param1 > 0f;

			}, type, ModelSummoner.MessageTiming.BadDamage);

			return ret;
		}
		/// <summary>
		/// 召喚士魅了敵ダメージ増
		/// </summary>
		static float DamageUp_Charm(ModelSummoner targetModel)
		{
			float ret = 0f;

			// Called with the opposing side's summoner; sums its MahjongBoost skills.
			CallFunc(targetModel, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士魅了敵ダメージ増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;


				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.MahjongBoost, ModelSummoner.MessageTiming.Hit);

			return ret;
		}

		/// <summary>
		/// 貫通確定の召喚士スキル効果
		/// </summary>
		static float DamageUp_Penatrate(ModelSummoner model)
		{
			float ret = 0f;

			// Sums CutSkillDefSubtract skills; DamageUp adds this only to hits that penetrate.
			CallFunc(model, delegate (SCObsBD skill)
			{

				if (skill.param1 > 0f)
				{
					Manager.EventTriggerRateLog("召喚士貫通ダメージ増 : " + skill.name + " " + skill.param1, false);
				}

				ret += skill.param1;

				return skill.param1 > 0f;

			}, (int)SummonerSkillInfo.CutSkillDefSubtract, ModelSummoner.MessageTiming.Hit);

			return ret;
		}
	}
}
