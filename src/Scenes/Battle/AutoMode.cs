/*
 * Picks battle commands automatically for a unit and keeps the auto-battle settings. The settings
 * live in static state, and setting Enable or Type calls OnAutoChange, which writes both values to
 * PlayerPrefs. SelectWithType routes to a low, medium or external AI. SelectCommand asks
 * DoSelectCommand for a pick, then checks a chosen skill against the current field and fills
 * action.command_ with type, display name and targets. DoSelectCommand makes a weighted random
 * draw. The weights come from the unit's enemy data through GetAttackPriority, GetSkillPriority,
 * CheckExceptionalCondition and GetPriority. Candidates are filtered by the two IsCheckUsed
 * overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Game.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Battle;

namespace Peltevex.Scenes.Battle
{
	public class AutoMode {
		/// <summary>
		/// NextType cycles through the values below Max and uses Max as the modulus, so Invalid is
		/// never reached by cycling.
		/// </summary>
		public enum AutoType : int
		{
			Normal = 0,
			Repeat = 1,
			AI = 2,
			Max = 3,

			Invalid = 99
		}

		public enum SkipType : int
		{
			Quick	= 0,
			Cut		= 1,	
		}

		public enum TalkAutoType : int
		{
			Manual = 0, // 手動
			Auto = 1, // 自動
			Ignore = 2 // 無視
		}


		/// <summary>
		/// Each bit switches on one group of checks in the per-target IsCheckUsed overload. None
		/// turns all of them off, and SelectMediumAI passes All.
		/// </summary>
		[Flags]
		public enum ExclusionType
		{
			None = 0x00,		//未指定
			BuffDebuff = 0x02,		//バフ・デバフかぶり
			Chage = 0x04,		//チャージ
			Mirror = 0x08,		//反射
			Avoid = 0x10,		//回避
			Other = 0x20,	//その他

			All = BuffDebuff | Chage | Mirror | Avoid | Other
		}

		/// <summary>
		/// 優先度指定
		/// </summary>
		public enum PriorityType
		{
			None = 0x00,
			/// <summary>
			/// When set, DoSelectCommand first runs a pass that keeps only damage options matching
			/// a charge the unit already holds. If that pass picks nothing, it falls back to a None
			/// pass.
			/// </summary>
			Chage = 0x01,

			All = Chage
		}

		/// <summary>
		/// コマンドType
		/// </summary>
		private struct Command
		{
			/// <summary>
			/// status_ is read only for NotEnough, where DoSelectCommand uses 2 for a charmed unit.
			/// skill_ is null unless type_ is Skill.
			/// </summary>
			public CommandType type_;
			public int status_;
			public SCObsBD skill_;

			public Command(CommandType type, int status, SCObsBD skill)
			{
				type_ = type;
				status_ = status;
				skill_ = skill;
			}
		}

		/// <summary>
		/// 優先度情報
		/// </summary>
		private class Priority
		{
			/// <summary>
			/// Value is a weight taken from the enemy_ai_prio table. IsException records that the
			/// exception priority was used. IsMust marks a forced pick, which bypasses the weighted
			/// draw.
			/// </summary>
			public int Value { get; set; }

			public bool IsException { get; set; }
			public bool IsMust { get; set; }
		}

		public struct AutoCommand
		{
			public CommandType commandType;
			public int skillIndex;
		}

		/// <summary>
		/// The backing properties can be written directly, as LoadFromSaveData does, which skips
		/// the save that the public setters trigger.
		/// </summary>
		private static bool enable_
		{
			get;
			set;
		}

		private static AutoType type_
		{
			get;
			set;
		}

		private static SkipType skipType_ = SkipType.Quick;

		/// <summary>
		/// Every set, even to the same value, runs OnAutoChange and so writes PlayerPrefs.
		/// </summary>
		public static bool Enable
		{
			get
			{
				return enable_;
			}
			set
			{
				enable_ = value;
				OnAutoChange();
			}
		}

		/// <summary>
		/// Both properties default to Manual, and GetTalkAutoType reads them.
		/// </summary>
		public static TalkAutoType TalkNormal { get; set; }

		public static TalkAutoType TalkRare { get; set; }

		public static AutoType Type
		{
			get
			{
				return type_;
			}
			set
			{
				type_ = value;
				OnAutoChange();
			}
		}

		/// <summary>
		/// Unlike Enable and Type, this setter does not persist the value.
		/// </summary>
		public static SkipType SkipType_
		{
			get
			{
				return skipType_;
			}
			set
			{
				skipType_ = value;
			}
		}

		/// <summary>
		/// The checks run in order. A null devil gives Ignore, global auto-play forces Auto over
		/// the player's choices, and otherwise the rare or normal setting applies.
		/// </summary>
		public static TalkAutoType GetTalkAutoType(ModelDevil devil)
		{
			if (devil == null)
			{
				return TalkAutoType.Ignore;
			}
			if (Game.AutoPlay.Model.isAutoPlay)
			{
				return TalkAutoType.Auto;
			}
			if (devil.IsRare)
			{
				return TalkRare;
			}else
			{
				return TalkNormal;
			}
		}

		/// <summary>
		/// For example, AI (2) becomes 3, and 3 % 3 gives 0, which is Normal. From Invalid (99) the
		/// result is 100 % 3 = 1, which is Repeat. Assigning Type saves the new value.
		/// </summary>
		public static AutoType NextType()
		{
			int next = (int)Type;
			++next;
			next %= (int)AutoType.Max;
			Type = (AutoType)next;
			return Type;
		}

		/// <summary>
		/// タイプ通りの選択(低)
		/// </summary>
		public static void SelectLowAI(Model model, Action action)
		{	
			// No exclusion checks and no charge pass are used, and isTargetLow is true for skill
			// targeting.
			SelectCommand(model, action, action.unitEffect_.Group, action.oppositeGroup_, ExclusionType.None, PriorityType.None, true);
		}
		
		/// <summary>
		/// タイプ通りの選択(中)
		/// </summary>
		public static void SelectMediumAI(Model model, Action action)
		{			
			// Every exclusion check and the charge-first pass are enabled, and isTargetLow is
			// false.
			SelectCommand(model, action, action.unitEffect_.Group, action.oppositeGroup_, ExclusionType.All, PriorityType.Chage, false);
		}

		/// <summary>
		/// 自動バトルで選択AI
		/// </summary>
		public static void SelectAIAuto(Model model, Action action)
		{		
		    // Selection is left entirely to the Action's own selectAI.
		    action.selectAI(model);
		}

		/// <summary>
		/// 攻撃か必殺技かで、AI切る
		/// </summary>
		public static void SelectWithType(Model model, Action action, bool isPlayer, bool isSpecialSkill = false, ModelGroup ownGruop = null, ModelGroup oppGroup = null)
		{
			// Special skills only get targets here, with a null user. The groups come from the
			// player or enemy side unless they are given. Other commands run the type-0 (low) AI,
			// and the passed groups are dropped.
			if (isSpecialSkill)
			{
				//ターゲットを合わせる
				action.selectSkillTarget(action.command_.Skill, null, ownGruop != null ? ownGruop : isPlayer ? model.PlayerGroup : model.EnemyGroup, oppGroup != null ? oppGroup : isPlayer ? model.EnemyGroup : model.PlayerGroup, false);
			}
			else
			{ 
				SelectWithType(0, model, action, isSpecialSkill, null, null);
			}
		}

		/// <summary>
		/// 攻撃か必殺技かで、AI切る
		/// </summary>
		public static void SelectWithType(short type, Model model, Action action, bool isSpecialSkill = false, ModelGroup ownGruop = null, ModelGroup oppGroup = null)
		{
			// Here targeting uses the acting unit and the action's own groups in place of a side
			// flag.
			if (isSpecialSkill)
			{
				//ターゲットを合わせる
				action.selectSkillTarget(action.command_.Skill, action.unitEffect_.Unit, ownGruop != null ? ownGruop : action.unitEffect_.Group, oppGroup != null ? oppGroup : action.oppositeGroup_, false);
			}
			else
			{
				// 0 selects the low AI, 1 the external AI and 2 the medium AI. Any other value
				// falls back to the low AI.
				switch(type)
				{
					case 0:
						SelectLowAI(model, action);
						break;
					case 1:
						SelectAIAuto(model, action);
						break;
					case 2:
						SelectMediumAI(model, action);
						break;
					default:
						SelectLowAI(model, action);
						break;
				}
			}
		}

		/// <summary>
		/// コマンドを自動で選択する
		/// </summary>
		public static void SelectCommand(Model model, Action action, ModelGroup own, ModelGroup opposite, ExclusionType flag = ExclusionType.None, PriorityType pFlag = PriorityType.None, bool isTargetLow = false)
		{
			// DoSelectCommand picks from the unit's data alone. This method then checks whether a
			// chosen skill is worth using now, and may turn it into a normal Attack before the
			// name and targets are set.
			Action.Effect effect_ = action.unitEffect_;
			ModelDevil modelDevil = effect_.Unit;
			Command command_ = DoSelectCommand(model, action, flag, pFlag);
			modelDevil.Auto.AIAutoRefresh();

			// The type is copied first. The Skill branch below may still overwrite it with
			// NotEnough.
			action.command_.Type = command_.type_;
			SCObsBD skill = null;
			if (command_.type_ == CommandType.Skill)
			{
			    skill = command_.skill_;
				// A skill with no active part keeps the Skill type without any of the worth-using
				// checks.
				if (skill.active != null)
				{
					// isUse starts true, so a skill with neither a heal part nor a good_cancel
					// part is kept. isJudged stops the good_cancel check once the heal check has
					// decided.
					bool isUse = true;
					bool isJudged = false;

					/*
					 * 必殺技使いそうな条件を見定める
					 * ・スキルに使う条件と効果があっているか
					 */
					SCObsActive active = skill.active;
					if (active.heal != null)
					{
						// 回復スキル
						SCObsAtvHeal heal = skill.active.heal;
						// Resurrection is worth using only if an ally is dead and not IsTalkDead.
						// Allies dead through talk are skipped.
						if (0 < (sbyte)heal.ressurect)
						{
							// 蘇生のみ 味方に死亡してるやついたら条件クリア
							isUse = false;
							for (int i = 0; i < own.Length; ++i)
							{	
								if (own[i].IsDead())
								{
									if (own[i].IsTalkDead)
									{
										continue;
									}
									isUse = true;
									break;
								}
							}
							// The outcome is final even when no ally qualifies, so the good_cancel
							// check is skipped.
							isJudged = true;
						}
						else if (0 < (float)heal.power)
						{		
							// 回復 味方にHPが減っているやついたら条件クリア
							isUse = false;
							for (int i = 0; i < own.Length; ++i)
							{	
								// HP > 0 leaves out dead allies, and HP < HPMax leaves out healthy
								// ones. Only a wounded, living ally makes a heal worth using.
								if ((0 < own[i].HP) && (own[i].HP < own[i].HPMax))
								{
									isUse = true;
									break;
								}	
							}
							isJudged = true;
						}
						else
						{
							// A cure is worth using when it removes any bad status some ally has,
							// and the first matching status ends the search. If none matches,
							// isJudged stays false and the good_cancel check gets a turn.
							isUse = false;
							if ((bool)heal.poison && (0 <= own.findIndex(ModelDevil.hasBadStatus_Poision)))
							{
								isUse = true;
							}
							else if ((bool)heal.bind && (0 <= own.findIndex(ModelDevil.hasBadStatus_Bind)))
							{
								isUse = true;
							}
							else if ((bool)heal.charm && (0 <= own.findIndex(ModelDevil.hasBadStatus_Charm)))
							{
								isUse = true;
							}
							else if ((bool)heal.close && (0 <= own.findIndex(ModelDevil.hasBadStatus_Close)))
							{
								isUse = true;
							}
							else if ((bool)heal.curse && (0 <= own.findIndex(ModelDevil.hasBadStatus_Curse)))
							{
								isUse = true;
							}
							else if ((bool)heal.infirmity && (0 <= own.findIndex(ModelDevil.hasBadStatus_Infirmity)))
							{
								isUse = true;
							}
							isJudged = isUse;
						}
					}

					// アクティブスキル内容解析
					// やるタイミング図る
					if (!isJudged && active.good_cancel != null && opposite != null)
					{
						SCObsAtvGoodCancel goodCancel = active.good_cancel;
						isUse = false;
						if ((bool)goodCancel.redia && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodRedia; }))
						{
							isUse = true;
						}
						else if ((bool)goodCancel.barrier && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodBarrier; }))
						{
							isUse = true;
						}
						else if ((bool)goodCancel.charge_mag && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodChargeMag; }))
						{
							isUse = true;
						}
						else if ((bool)goodCancel.charge_phy && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodChargePhy; }))
						{
							isUse = true;
						}
						else if ((bool)goodCancel.force_cri && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodForceCri; }))
						{
							isUse = true;
						}
						else if ((bool)goodCancel.repel_mag && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodRepelMag; }))
						{
							isUse = true;
						}
						else if ((bool)goodCancel.repel_phy && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodRepelPhy; }))
						{
							isUse = true;
						}
						else if ((bool)goodCancel.repel_mag && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodRepelAlmightyMag; }))
						{
							isUse = true;
						}
						else if ((bool)goodCancel.avoid_death && opposite.IsExistWithAlive((_devil) => { return _devil.HasGoodAvoidDeath; }))
						{
							isUse = true;
						}
					}

					// A skill judged not worth using becomes a normal attack. The skill variable
					// stays set but is not read in the Attack branch.
					if (!isUse)
					{
						command_.type_ = CommandType.Attack;
					}
				}
			}


			switch (command_.type_)
			{
				case CommandType.None:
					break;

				case CommandType.NotEnough:
					// Only status 2 gets the bound text and the bind sound effect. Any other
					// status leaves the name as it was.
					switch (command_.status_)
					{
						case 2:
							action.command_.Name = TALVORA.Text.Manager.GetText("battle_condition_binded", modelDevil.Name);
							BattleCommon.Singleton<GameManager>.Instance.Sound.PlaySE(Sound.SE_BTL_SKL_CMN.PARTS_BIND);
							break;
					}
					break;

				case CommandType.Pass:
					action.command_.Name = TALVORA.Text.Manager.GetText("battle_action_pass");
					break;

				case CommandType.Attack:
					action.command_.SetAttack(modelDevil);
					action.command_.Name = TALVORA.Text.Manager.GetText("battle_action_attack");

					// TargetType 1 aims at a weak point using the unit's attack enchant, and 2
					// picks the lowest-HP opponent. 0 or any other value picks at random.
					switch(modelDevil.TargetType)
					{
						case 1:
						{
							opposite.selectOneWeakPoint(action, SkillPassive.AttackEnchant(modelDevil));
							break;
						}
						case 2:
						{
							opposite.selectOneLowestHP(action);
							break;
						}
						case 0:
						default:
						{
							opposite.selectOneRandom(action);
							break;
						}
					}

					break;

				case CommandType.Skill:
					// The skill is set on the command before the checks, so a NotEnough command
					// still carries it.
					action.command_.SetSkill(skill, modelDevil);


					// 使用回数を超えているならスキル不成立
					if (modelDevil.IsOverUseLimit(skill))
					{
						action.command_.Type = CommandType.NotEnough;
						action.command_.Name = TALVORA.Text.Manager.GetText("battle_fly_skill_limit_over");
						break;
					}

					// HP/MPが足りない場合も不成立
					if (!modelDevil.HasEnoughCost(skill, false))
					{
						string name_ = string.Empty;
						// The message follows the cost type. HP costs show the short-HP text, MP
						// costs the short-MP text, and anything else shows the skill name.
						switch ((byte)skill.active.cost_type)
						{
							case (byte)(LimitCostType.NoUse):
							case (byte)(LimitCostType.EnableStatus):
							default:
								name_ = skill.name;
								break;
							case (byte)(LimitCostType.DecreaseHP):
							case (byte)(LimitCostType.DecreaseHPPerMille):
								name_ = TALVORA.Text.Manager.GetText("battle_action_short_hp");
								break;
							case (byte)(LimitCostType.ConsumeMP):
							case (byte)(LimitCostType.ConsumeMPPerMille):
								name_ = TALVORA.Text.Manager.GetText("battle_action_short_mp");
								break;
						}

						action.command_.Type = CommandType.NotEnough;
						action.command_.Name = name_;
						break;
					}
					else
					{
						action.command_.Type = CommandType.Skill;
						action.command_.Name = skill.name;
						action.selectSkillTarget(skill, modelDevil, own, opposite, isTargetLow);
						break;
					}
			}
		}

		public static void SaveSkill(long devilUniq, CommandType comType, int skillID)
		{
			// The unit's id, the command type as an int and the skill id are packed into a record,
			// which is handed to the shared Context.
			Common.Context.RepeatAutoSkill repeatAutoSkill = new Common.Context.RepeatAutoSkill();
			repeatAutoSkill.uniq = devilUniq;
			repeatAutoSkill.type = (int)comType;
			repeatAutoSkill.skill = skillID;
			TALVORA.Common.Singleton<Common.Context>.Instance.UpdateRepeatAutoSkill(repeatAutoSkill);
		}

		public static void LoadFromSaveData()
		{			
			// Missing keys give 0, which means off and Normal. The stored int is cast straight to
			// AutoType.
			int isOn = PlayerPrefs.GetInt("AutoOn:", 0);
			int type = PlayerPrefs.GetInt("AutoType:", 0);

			// The backing properties are written so that loading does not trigger OnAutoChange and
			// save again.
			enable_ = (isOn == 1);
			type_ = (AutoType)type;

			SetSpeed();
		}

		public static void SaveStatus()
		{			
			// The bool is stored as 1 or 0, matching the == 1 test in LoadFromSaveData.
			int isOn = Enable ? 1 : 0;
			PlayerPrefs.SetInt("AutoOn:", isOn);

			int type = (int)Type;
			PlayerPrefs.SetInt("AutoType:", type);

			// PlayerPrefs.Save writes pending changes to disk at once, instead of waiting for the
			// application to quit.
			PlayerPrefs.Save();

			SetSpeed();
		}

		public static void SetSpeed()
		{
		}

		/// <summary>
		/// The current state is saved first, then enable_ is passed to SetSleepTimeout.
		/// </summary>
		public static void OnAutoChange()
		{
			SaveStatus();
			BattleCommon.SetSleepTimeout(enable_);

			SetSpeed();
		}

		public static void onDestroy()
		{
			// Passes false, so the state set while auto was on is not left in place after the
			// battle scene.
			BattleCommon.SetSleepTimeout(false);
		}

		/// <summary>
		/// 強制使用フラグをチェック
		/// </summary>
		private static bool ForceUse(Priority priority)
		{
			// A null priority marks a slot that was filtered out, and it counts as not forced.
			if (priority == null)
			{
				return false;
			}
			return priority.IsMust;
		}

		/// <summary>
		/// 例外条件のチェック
		/// </summary>
		private static bool CheckExceptionalCondition(ModelDevil modelDevil, int exception)
		{
			// The return is true when the enemy data's exception condition holds, and the caller
			// then uses the exception priority. hpPer is on a 0 to 10000 scale. For example, 75%
			// HP is 7500, which meets Per80 (<= 8000) but not Per60 (<= 6000).
			GameManager gameMgr = BattleCommon.Singleton<GameManager>.Instance;
			GameData.WaveData wave = gameMgr.Wave;
			ObscuredSByte enemyTurnCount = wave.EnemyTurnCount;
			int hpPer = modelDevil.HPPerdecemmille;

			switch(exception)
			{
				// 無視
				case (int)(LimitCondition.None):
				case (int)(LimitCondition.Flash):
				default:
					return false;


				// True only at full HP, 10000 or more.
				case (int)(LimitCondition.TurnLess_Per100):
					return (10000 <= hpPer);


				case (int)(LimitCondition.TurnGreater_Per100):
					return (10000 > hpPer);	


				case (int)(LimitCondition.TurnGreater_Per80):
					return (hpPer <= 8000);


				case (int)(LimitCondition.TurnGreater_Per60):
					return (hpPer <= 6000);


				case (int)(LimitCondition.TurnGreater_Per40):
					return (hpPer <= 4000);


				// True only when the wave's enemy turn count is exactly 1 and the unit has not yet
				// acted this turn. Cases 2 to 4 follow the same pattern.
				case (int)(LimitCondition.CommandTurnGreater1):
					return (enemyTurnCount == 1) && ((modelDevil.ActionCountInTurn > 0) == false);	


				case (int)(LimitCondition.CommandTurnGreater2):
					return (enemyTurnCount == 2) && ((modelDevil.ActionCountInTurn > 0) == false);	


				case (int)(LimitCondition.CommandTurnGreater3):
					return (enemyTurnCount == 3) && ((modelDevil.ActionCountInTurn > 0) == false);	


				case (int)(LimitCondition.CommandTurnGreater4):
					return (enemyTurnCount == 4) && ((modelDevil.ActionCountInTurn > 0) == false);	


				case (int)(LimitCondition.CommandTurnFirst):
					return (modelDevil.ActionCountInTurn <= 0);	


				// These cases search the unit's own Group for any member with the status.
				case (int)(LimitCondition.EnemyPoison):
					return (0 <= modelDevil.Group.findIndex(ModelDevil.hasBadStatus_Poision));	


				case (int)(LimitCondition.EnemyCharm):
					return (0 <= modelDevil.Group.findIndex(ModelDevil.hasBadStatus_Charm));	


				case (int)(LimitCondition.EnemyBind):
					return (0 <= modelDevil.Group.findIndex(ModelDevil.hasBadStatus_Bind));	


				case (int)(LimitCondition.EnemyClose):
					return (0 <= modelDevil.Group.findIndex(ModelDevil.hasBadStatus_Close));	


				case (int)(LimitCondition.SameNaka):
					return modelDevil.Group.DeadAnyWithTalk;	
			}
		}

		/// <summary>
		/// 攻撃の優先度を取得
		/// </summary> 
		private static Priority GetAttackPriority(ModelDevil modelDevil, SCDevilEnemy unit)
		{
			// The exception condition is tested first. If it holds, atk_exp_pr replaces atk_pr.
			// Without enemy data, priorityType stays 0.
			Priority priority = new Priority();

			int priorityType = 0;
			if (unit != null)
			{
				if (!CheckExceptionalCondition(modelDevil, unit.atk_exp))
				{
					priorityType = unit.atk_pr;
					priority.IsException = false;
				}
				else
				{
					priorityType = unit.atk_exp_pr;
					priority.IsException = true;
				}
			}

			GetPriority(modelDevil, priority, priorityType);

			return priority;
		}

		/// <summary>
		/// スキルの優先度を取得
		/// </summary>
		private static Priority GetSkillPriority(ModelDevil modelDevil, SCDevilEnemy unit, int skill, int skillId)
		{
			Priority priority = new Priority();

			int priorityType = 0;
			if (unit != null)
			{
				// The arrays are indexed by the skill's position in RawSkillBD. A null skl_exp
				// always takes the normal priority.
				if ((unit.skl_exp != null) && CheckExceptionalCondition(modelDevil, unit.skl_exp[skill]))
				{
					priorityType = unit.skl_exp_pr[skill];
					priority.IsException = true;
				}
				else
				{
					priorityType = unit.skl_pr[skill];
					priority.IsException = false;
				}
			}

			GetPriority(modelDevil, priority, priorityType, skillId);

			return priority;
		}

		/// <summary>
		/// The priority is filled in place. Both callers ignore the return value.
		/// </summary>
		private static Priority GetPriority(ModelDevil modelDevil, Priority priority, int priorityType, int skillId = -1)
		{
			GameManager gameMgr = BattleCommon.Singleton<GameManager>.Instance;
			ObscuredInt[] aiProc = gameMgr.BattleBD.consts.enemy_ai_prio;
			if (aiProc == null)
			{
				// The fallback table has seven weights. Index 6 (100) is the top weight, which
				// forced picks use.
				aiProc = new ObscuredInt[] {
					0,
					10,
					30,
					50,
					70,
					90,
					100,
				};
			}

			// Forced use applies until the unit's log reports the given limit as reached. After
			// that the weight drops to 0 and the pick is no longer forced. A skillId above 0
			// checks the skill log, and otherwise the attack log is checked.
			Action<int> limitFunc = (int limit) => {
				Devil.LogInfo log = modelDevil.Log;
				if (skillId > 0)
				{
					if (log.IsLimitSkill(skillId, limit))
					{
						priority.Value = 0;
						priority.IsMust = false;
						return;
					}
				}
				else
				{
					if (log.IsLimitAttack(limit))
					{
						priority.Value = 0;
						priority.IsMust = false;
						return;
					}
				}
				priority.Value = aiProc[6];
				priority.IsMust = true;
				return;
			};


			switch(priorityType)
			{
				case (int)(LimitCondition.ExcUseNum1):
					limitFunc(2);
					break;


				case (int)(LimitCondition.ExcUseNum3):
					limitFunc(3);
					break;


				case (int)(LimitCondition.ExcUseNum5):
					limitFunc(5);
					break;


				case (int)(LimitCondition.ExcMustUse):
					priority.Value = aiProc[6];
					priority.IsMust = true;
					break;


				// 普通
				case (int)(LimitCondition.None):
				case (int)(LimitCondition.Flash):
				default:
					// Out-of-range types are clamped to the last entry. For example, type 9 with
					// the seven-entry table reads index 6, which is 100.
					if (aiProc.Length <= priorityType)
					{
						priorityType = aiProc.Length - 1;
					}
					priority.Value = aiProc[priorityType];
					priority.IsMust = false;
					break;
			}

			return priority;
		}

		/// <summary>
		/// コマンドの判定
		/// </summary>
		private static Command DoSelectCommand(Model model, Action action, ExclusionType exclusionFlag, PriorityType priorityType)
		{
			// The checks run in order. Charm returns NotEnough with status 2, and infirmity or
			// having no equipped skills returns Attack. Poison picks among attack and usable
			// skills by one random index. Everything else goes through the weighted draw in
			// allFunc.
			Action.Effect effect = action.unitEffect_;
			ModelDevil modelDevil = effect.Unit;
		    ModelGroup own = action.unitEffect_.Group;
			ModelDevil.ConditionArray conditions;

			conditions = modelDevil.Conditions;

			SCObsBD[] rawSkillBD = modelDevil.RawSkillBD;
			SCObsBD[] skillBD = modelDevil.SkillBD;

			SCDevilEnemy unit = modelDevil.Data as SCDevilEnemy;
			// 行動不能
			if (conditions.hasType(ModelDevil.ConditionArray.ConditionType.Charm))
			{
				return new Command(CommandType.NotEnough, 2, null);
			}

			if (conditions.hasType(ModelDevil.ConditionArray.ConditionType.Infirmity) || (skillBD.Length <= 0))
			{
				return new Command(CommandType.Attack, 0, null);
			}
		
			// スキルが外されている
			var list = rawSkillBD.Where(elm => !Array.Exists(skillBD, elm2 => (elm != null) && (elm2 != null) && (elm.id == elm2.id)));
			SCObsBD[] invalidSkills = null;
			if (list != null)
			{
				invalidSkills = list.ToArray();
			}

			// 毒状態
			if (conditions.hasType(ModelDevil.ConditionArray.ConditionType.Poison))
			{
				// The poison path skips the IsCheckUsed exclusion checks. It filters only on
				// missing active part, unequipped skills, use limit and cost.
				var skills = new List<SCObsBD>();
				for(int i = 0; i < rawSkillBD.Length; ++i)
				{
					SCObsBD data_ = rawSkillBD[i];
					if (data_ == null)
					{
						continue;
					}

					SCObsActive active_ = data_.active;
					if (active_ == null)
					{
						continue;
					}

					// スキルが外されている
					if ((invalidSkills != null) && Array.Exists(invalidSkills, elm => (elm != null) && (data_.id == elm.id)))
					{
						continue;
					}

					if (modelDevil.IsOverUseLimit(data_))
					{
						continue;
					}

					if (!modelDevil.HasEnoughCost(data_, false))
					{
						continue;
					}
					skills.Add(data_);
				}

				//残っていない場合は無効スキル
				var ram = Common.RandomWELL.value(skills.Count + 1);
				int index = ram.toInt();
				if ((index == 0) || (skills.Count + 1 <= index))
				{
					return new Command(CommandType.Attack, 0, null);
				}
				else
				{
					return new Command(CommandType.Skill, 0, skills[index - 1]);
				}
			}

			Command resultCommand = new Command(CommandType.Attack, 0, null);

			// 攻撃が必中なので一体も優先度が登録されない時は攻撃を返す
			Func<PriorityType, bool> allFunc = (pFlag) => {
				Common.RandomWELL.Value randomValue;
				Priority[] priority = new Priority[rawSkillBD.Length];

				Priority atkPriority = GetAttackPriority(modelDevil, unit);
				{
					int countMust = 0;
					int countMustExp = 0;
					Action<Priority> mustCountFunc = (elm) => {
						if (ForceUse(elm))
						{
							if (elm.IsException)
							{
								++countMustExp;
							}
							else
							{
								++countMust;
							}
						}
					};
					// Attack is checked with a null active. In a Chage pass it survives only if
					// the unit holds a physical charge or force critical. Setting it to null
					// removes it from every later count.
					if (!IsCheckUsed(exclusionFlag, null, model, modelDevil, pFlag))
					{
						atkPriority = null;
					}
					mustCountFunc(atkPriority);
					for(int i = 0; i < rawSkillBD.Length; ++i)
					{
						priority[i] = null;
						SCObsBD data_ = rawSkillBD[i];
						if (data_ == null)
						{
							continue;
						}

						SCObsActive active_ = data_.active;
						if (active_ == null)
						{
							continue;
						}

						// スキルが外されている
						if ((invalidSkills != null) && Array.Exists(invalidSkills, elm => (elm != null) && (data_.id == elm.id)))
						{
							continue;
						}

						if (modelDevil.IsOverUseLimit(data_))
						{
							continue;
						}

						if (!IsCheckUsed(exclusionFlag, active_, model, modelDevil, pFlag))
						{
							continue;
						}

						if (!modelDevil.HasEnoughCost(data_, false))
						{
							continue;
						}

						priority[i] = GetSkillPriority(modelDevil, unit, i, data_.id);
					
						mustCountFunc(priority[i]);
					}

					// 強制使用があった場合は、
					if ((0 < countMust) || (0 < countMustExp))
					{
						Command tmpCommand = new Command(CommandType.Attack, 0, null);
						Func<bool, bool> mFunc = (isExpcept) => {
							int mCount = (isExpcept) ? countMustExp : countMust;
							if (mCount <= 0)
							{
								return false;
							}
							randomValue = Common.RandomWELL.value(mCount * 1000);
							int mValue = ForceUse(atkPriority) ? 1000 : 0;
							if (randomValue < mValue)
							{
								tmpCommand = new Command(CommandType.Attack, 0, null);
								return true;
							}
							for(int i = 0; i < rawSkillBD.Length; ++i)
							{
								if (!ForceUse(priority[i]))
								{
									continue;
								}
								mValue += 1000;
								if (randomValue.toInt() < mValue)
								{
									tmpCommand = new Command(CommandType.Skill, 0, rawSkillBD[i]);
									return true;
								}
							}

							return false;
						};	

						if (mFunc(true))
						{
							resultCommand = tmpCommand;
							return true;
						}
						else if (mFunc(false))
						{
							resultCommand = tmpCommand;
							return true;
						}
						else
						{
							// If neither group lands a slot, the default Attack is returned and
							// the draw still counts as settled.
							resultCommand = tmpCommand;
							return true;
						}
					}
				}

				// The non-forced weights are summed here. Mathf.Max keeps the draw range at least
				// 1 when every weight is 0.
				int allCount = 0;
				if (!ForceUse(atkPriority))
				{
					allCount = (atkPriority != null) ? atkPriority.Value : 0;
				}
				for (int i = 0; i < rawSkillBD.Length; ++i)
				{
					if (ForceUse(priority[i]))
						continue;

					if (priority[i] == null)
						continue;

					allCount += priority[i].Value;
				}

				allCount = Mathf.Max(1, allCount);

				// For example, with attack at 30, skill A at 50 and skill B at 0, the total is 80.
				// A draw in [0, 80000) below 30000 picks attack, below 80000 picks A, and B is
				// skipped because its weight is 0.
				randomValue = Common.RandomWELL.value(allCount * 1000);

				// 攻撃
				if (!ForceUse(atkPriority))
				{
					allCount = (atkPriority != null) ? atkPriority.Value * 1000 : 0;
				}
				if (randomValue < allCount)
				{
					resultCommand = new Command(CommandType.Attack, 0, null);
					return true;
				}

				for (int i = 0; i < rawSkillBD.Length; ++i)
				{
					Priority pr = priority[i];
					if ((pr == null) || ForceUse(pr) || (pr.Value == 0))
					{
						continue;
					}

					allCount += pr.Value * 1000;
					if (randomValue < allCount)
					{
						resultCommand = new Command(CommandType.Skill, 0, rawSkillBD[i]);
						return true;
					}
				}

				// Reached when the draw falls past every slot, for example when all weights are 0.
				// resultCommand then keeps its earlier value.
				return false;
			};


			// If the charge pass picks nothing, the None pass runs. Its result is returned even
			// when it reports false, which then gives the default Attack.
			if (BattleCommon.Flag.IsExist(priorityType, PriorityType.Chage))
			{
				if (allFunc(PriorityType.Chage))
				{
					return resultCommand;
				}
			}

			allFunc(PriorityType.None);
			return resultCommand;
		}

		/// <summary>
		/// BuffDebuff/ChargeInfo/Repelの条件を満たしているか
		/// </summary>
		public static bool IsCheckUsed(ExclusionType exclusionFlag, SCObsActive active, Model model, ModelDevil unit, PriorityType priorityFlag = PriorityType.None)
		{
			// Target codes 0 to 2 mean the side opposing the unit, and 3 to 5 mean the unit's own
			// side. A null active, used for a normal attack, also means the opposing side. Any
			// other code gives null, and then the unit alone is checked.
			Func<ModelGroup> jugge = () =>	{
				if (active == null)
				{
					return unit.IsEnemy ? model.PlayerGroup : model.EnemyGroup;
				}

				switch (active.target)
				{
					case 0:
					case 1:
					case 2:
						return unit.IsEnemy ? model.PlayerGroup : model.EnemyGroup;

					case 3:
					case 4:
					case 5:
						return unit.IsEnemy ? model.EnemyGroup : model.PlayerGroup;

					default:
						return null;
				}
			};

			ModelGroup group = jugge();

			if (group != null)
			{
				// One group member that passes the per-target check is enough. An empty group
				// gives false.
				foreach (ModelDevil target in group)
				{
					if (IsCheckUsed(exclusionFlag, active, unit, target, priorityFlag))
					{
						return true;
					}
				}
				return false;
			}
			else
			{
				if (!IsCheckUsed(exclusionFlag, active, unit, unit, priorityFlag))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// True means the skill is still worth using on target. Each enabled exclusion group can
		/// reject it, and the Chage flag adds the charge-match rule.
		/// </summary>
		public static bool IsCheckUsed(ExclusionType exclusionFlag, SCObsActive active, ModelDevil unit, ModelDevil target, PriorityType priorityFlag = PriorityType.None)
		{
			bool isActive = (active != null);
			// A null check passes. For target codes 0 to 6, a dead target also passes, and only a
			// living target is tested. Any other code passes.
			Func<Func<ModelDevil, bool>, bool> elmFunc = (func) => {
				if (func == null)
				{
					return true;
				}
				switch (active.target)
				{
					case 0:
					case 2:
					case 3:
					case 5:
					case 6:
					{
						if (!target.IsDead())
						{
							if (!func(target))
							{
								return false;
							}
						}
						break;
					}
					case 1:
					{
						if (!target.IsDead())
						{
							if (!func(target))
							{
								return false;
							}
						}
						break;
					}
					case 4:
					{
						if (!target.IsDead())
						{
							if (!func(target))
							{
								return false;
							}
						}
						break;
					}
				}
				return true;
			};

			// バフ・デバフ
			if (isActive && ((exclusionFlag & ExclusionType.BuffDebuff) == ExclusionType.BuffDebuff))
			{
				// Per the inline comments, a positive skill value is a debuff and a positive
				// target value means already debuffed. A change is not worth making when it has no
				// strength or the target already leans the same way.
				Func<int, int, bool> innerFunc = (skillBuf, targetBuff) => {
					if (skillBuf == 0)			//スキルに作用力がなかったら変える価値がないのですぐに戻す
					{
						return false;
					}
					if (skillBuf >0)			//デバフをかけるスキルのとき
					{
						if (targetBuff > 0)		//敵がデバフ状態
						{
							return false;		//状態変化やめる
						}
					}
					else if (skillBuf < 0)		//バフをかけるスキルのとき
					{
						if (targetBuff < 0)		//味方がバフ状態
						{
							return false;		//状態変化やめる
						}
					}
					return true;
				};

				SCObsAtvBuff buff = active.buff;
				if (buff != null)
				{
					if ((buff.atk != 0) || (buff.def != 0) || (buff.agi != 0))
					{
						// The skill is rejected only when none of the three stats is worth
						// changing. For example, atk 1 on a target with BuffAttack 2, and def and
						// agi at 0, is rejected.
						if (!innerFunc(buff.atk, target.BuffAttack) && !innerFunc(buff.def, target.BuffVitality) && !innerFunc(buff.agi, target.BuffAgility))
						{
							return false;
						}
					}
					// A dekunda skill is rejected when none of the target's three values is
					// negative. A dekaja skill is rejected below when none is positive.
					if ((0 < buff.dekunda)
					&& (0 <= target.BuffAttack)
					&& (0 <= target.BuffVitality)
					&& (0 <= target.BuffAgility))
					{
						return false;
					}
					if ((0 < buff.dekaja)
					&& (target.BuffAttack <= 0)
					&& (target.BuffVitality <= 0)
					&& (target.BuffAgility <= 0))
					{
						return false;
					}
				}
			}

			// チャージ(行動アップ）
			if (isActive && ((exclusionFlag & ExclusionType.Chage) == ExclusionType.Chage))
			{
				SCObsAtvGood good = active.good;
				if (good != null)
				{
					if ((good.charge_mag != 0) || (good.charge_phy != 0) || (good.force_critical != 0))
					{
						// A charge skill is rejected when a living target already holds any
						// physical or magic charge, or force critical.
						if(!elmFunc((elm) =>
						{
							ModelDevil.ConditionArray condition = elm.Conditions;
							if (condition.hasType(ModelDevil.ConditionArray.ConditionType.ChargePhy)
								|| condition.hasType(ModelDevil.ConditionArray.ConditionType.ChargeMag)
								|| condition.hasType(ModelDevil.ConditionArray.ConditionType.ForceCri)
							)
							{
								return false;
							}
							return true;
						}
						))
						{
							return false;
						}
					}
				}
			}

			// 反射系
			if (isActive && ((exclusionFlag & ExclusionType.Mirror) == ExclusionType.Mirror))
			{
				SCObsAtvGood good = active.good;
				if (good != null)
				{
					if ((good.repel_phy != 0) || (good.repel_mag != 0) || (good.repel_almighty != 0))
					{
						if(!elmFunc((elm) =>
						{
							ModelDevil.ConditionArray condition = elm.Conditions;
							if (condition.hasType(ModelDevil.ConditionArray.ConditionType.RepelPhy)
								|| condition.hasType(ModelDevil.ConditionArray.ConditionType.RepelMag)
								|| condition.hasType(ModelDevil.ConditionArray.ConditionType.RepelAll)
							)
							{
								return false;
							}
							return true;
						}
						))
						{
							return false;
						}
					}
				}
			}

			// その他
			if (isActive && ((exclusionFlag & ExclusionType.Other) == ExclusionType.Other))
			{
				SCObsAtvGood good = active.good;
				if (good != null)
				{
					// These good effects are each rejected when a living target already has the
					// matching condition. good_redia is matched against the Ocean condition.
					if ((bool)(good.good_barrier))
					{
						if(!elmFunc((elm) =>
						{
							ModelDevil.ConditionArray condition = elm.Conditions;
							if (condition.hasType(ModelDevil.ConditionArray.ConditionType.Barrier))
							{
								return false;
							}
							return true;
						}
						))
						{
							return false;
						}
					}

					if ((bool)good.good_redia)
					{
						if(!elmFunc((elm) =>
						{
							ModelDevil.ConditionArray condition = elm.Conditions;
							if (condition.hasType(ModelDevil.ConditionArray.ConditionType.Ocean))
							{
								return false;
							}
							return true;
						}
						))
						{
							return false;
						}
					}

					if (0 < good.avoid_death)
					{
						if(!elmFunc((elm) =>
						{
							ModelDevil.ConditionArray condition = elm.Conditions;
							if (condition.hasType(ModelDevil.ConditionArray.ConditionType.AvoidDeath))
							{
								return false;
							}
							return true;
						}
						))
						{
							return false;
						}
					}
				}
			}

			if (isActive && unit.IsEnemy && active.GetOtherBool(4))
			{
				//会話チェックフラグが立っているならfalse;
				return false;
			}


			// In the charge pass, only damage skills qualify. A physical skill, or a normal attack
			// with a null active, needs a physical charge or force critical on the unit. A magic
			// skill needs a magic charge, and a skill that is neither physical nor magic is
			// rejected.
			if(BattleCommon.Flag.IsExist(PriorityType.Chage, priorityFlag))
			{
				if (isActive && !active.IsDamage())
				{
					return false;
				}

				bool usePhy;
				if (isActive)
				{
					if (active.IsPhy())
					{
						usePhy = true;
					}
					else if (active.IsMag())
					{
						usePhy = false;
					}
					else
					{
						return false;
					}
				}
				else
				{
					usePhy = true;
				}

				if(usePhy)
				{
					if ((unit.HasGoodChargePhy == false) && (unit.HasGoodForceCri == false))
						return false;
				}
				else
				{
					if (unit.HasGoodChargeMag == false)
						return false;
				}
			}


			return true;
		}
	}
}
