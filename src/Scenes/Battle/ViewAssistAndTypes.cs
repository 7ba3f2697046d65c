/*
 * Plays back assist skills in the battle view and holds small data types the view uses.
 * createAssistAction sets the camera hit mode from the targets. For skill commands it builds a
 * sequence: a 0.1 s wait, then one of four coroutines chosen by the skill's target kind (single
 * damage, multi damage, single restore, multi restore). Each coroutine calls a begin helper to
 * show or hide units. It then plays effects, popups and reactions, updates the status UI, waits
 * out the reactions, and finishes with an end helper that shows the player group again and clears
 * temporaries. GKCoopDamage plays one cooperative hit on a gatekeeper target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Flow;
using Peltevex.Game.Battle;
using Peltevex.Http.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Scenes.Battle.UI.Assist;

namespace Peltevex.Scenes.Battle {
	public partial class View : MonoBehaviour {
		/// <summary>
		/// Indexed by AnimationID, so the order must match the enum. For example, AnimationID.Skill
		/// (3) maps to "Skill".
		/// </summary>
		public static readonly string[] AnimationNames = {
			"idle",
			"Attack",
			"Damage",
			"Skill",
			"SpSkill_00",
			"Dead"
		};

		public enum AnimationID {
			Idle,
			Attack,
			Damage,
			Skill,
			SpSkill_00,
			Dead
		}

		public Process createAssistAction(
			Action action,
			SCAssist assist,
			Peltevex.Scenes.Battle.UI.View viewUI,
			Program program
		) {
			// The default mode is NormalM, and zero targets keep it. With more than two targets,
			// every unit in the first target's whole group is checked for a boss. With one or two
			// targets, only the first target is checked.
			viewCamera_.ModeHit = ViewCamera.CameraMode.NormalM;

			if (0 < action.numTargets_)
				if (2 < action.numTargets_) {
					// 全体
					ModelGroup group = action.targetEffects_[0].Group;
					for (int i = 0; i < group.Length; i++)
						if (group[i].IsBoss) {
							viewCamera_.ModeHit = ViewCamera.CameraMode.BossM;
							break;
						}
				} else if (action.targetEffects_[0].Unit.IsBoss)
					viewCamera_.ModeHit = ViewCamera.CameraMode.BossM;

			CommandType commandType = action.command_.Type;
			// Only Skill commands get a sequence. Any other command type returns a process built
			// from ToFunctor0.Do(null).
			switch (commandType) {
			case CommandType.Skill: {
				Sequence seq = program.sequence();

				SCObsBD skill = action.command_.Skill;
				// A target value that matches no case adds no playback coroutine. Drain skills use
				// the single-restore path.
				switch (skill.active.target) {
				case (byte)SCObsActive.TargetValue.Enemy:
					seq.Add(WaitFor.seconds(0.1f));
					seq.Add(procAssistSkill(action, viewUI));
					break;

				case (byte)SCObsActive.TargetValue.Enemys:
				case (byte)SCObsActive.TargetValue.EnemysOnly:
					seq.Add(WaitFor.seconds(0.1f));
					seq.Add(procAssistSkillMulti(action, viewUI));
					break;
				case (byte)SCObsActive.TargetValue.Player:
				case (byte)SCObsActive.TargetValue.Drain:
					seq.Add(WaitFor.seconds(0.1f));
					seq.Add(procAssistRestore(action, viewUI));
					break;

				case (byte)SCObsActive.TargetValue.Players:
				case (byte)SCObsActive.TargetValue.PlayersOnly:
					seq.Add(WaitFor.seconds(0.1f));
					seq.Add(assistRestoreSkillMulti(action, viewUI));
					break;
				}

				// For non-chain skills, the receive view's Terminate is appended after the
				// playback coroutine, so it runs after that coroutine ends.
				if (!action.IsChainSkill()) {
					SkillView view = viewUI.CreateAssistReceive(assist);
					seq.Add(view.Terminate());
				}

				return program.build(seq);
			}
			}

			return program.build(ToFunctor0.Do(null));
		}

		/// <summary>
		/// In single mode, both groups are hidden and then only the target is shown. In multi mode,
		/// the target's group is shown, and the enemy gauge is hidden when the targets are players.
		/// </summary>
		private void beginAssist(ModelDevil target, bool isSingle) {
			if (isSingle) {
				hideGroup(ModelGroup.GroupType.Player);
				hideGroup(ModelGroup.GroupType.Enemy);

				showOneUnit(target, true);
			} else {
				showGroup(target.Group.Type, true, false, true);
				if (target.Group.IsPlayer)
					HideEnemyGauge();
			}
		}

		private void beginAssistSkill(Action action) {
			ModelDevil target = action.targetEffects_[0].Unit;
			beginAssist(target, true);
		}

		private void beginAssistSkillMulti(Action action) {
			ModelDevil target = action.targetEffects_[0].Unit;
			beginAssist(target, false);
		}

		private void beginAssistRestore(Action action) {
			ModelDevil target = action.targetEffects_[0].Unit;
			// When the target is on the player side, the enemy-turn formation is copied into
			// playerPositions_ before the unit is shown. The camera is then set for this target,
			// and the unit is shown in single mode.
			if (target.Group.Type == ModelGroup.GroupType.Player)
				playerFormationEnemyTurn_.copyTo(playerPositions_);

			viewCamera_.setAssistHitAll(target);

			beginAssist(target, true);
		}

		private void beginAssistRestoreMulti(Action action) {
			GameManager gm = GameManager.Instance;
			ModelDevil target = action.targetEffects_[0].Unit;
			if (target.Group.Type == ModelGroup.GroupType.Player)
				playerFormationEnemyTurn_.copyTo(playerPositions_);

			// Only the first Resurrect result matters. It refreshes the living list of the acting
			// unit's side, not the target's, and the loop then stops. If there is no acting unit,
			// the loop stops without a refresh.
			for (int i = 0, count = action.numTargets_; i < count; ++i) {
				Action.Effect effect = action.targetEffects_[i];
				if (effect.isSetResult(ActionResultType.Resurrect)) {
					// Unit が存在しないなら取得実施しない
					if (action.Unit == null) break;

					if (action.Unit.IsPlayer)
						gm.PlayerData.UpdateLivingListWithAll();
					else
						gm.EnemyData.UpdateLivingListWithAll();
					break;
				}
			}

			viewCamera_.setSkillRestoreHitAll(target);

			beginAssist(target, false);
		}

		/// <summary>
		/// Single and multi assists end the same way: the player group is shown again and
		/// temporaries are cleared.
		/// </summary>
		void endAssist(ModelDevil target) {
			endAssistMulti(target);
		}

		void endAssistMulti(ModelDevil target) {
			showGroup(ModelGroup.GroupType.Player, true, false, true);

			clearTemporary();
		}

		void endAssistRestoreMulti(ModelDevil target) {
			// Only enemy targets hide the enemy position objects and status views and switch
			// analysis display off. Both sides clear temporaries.
			if (target.Group.Type == ModelGroup.GroupType.Enemy) {
				foreach (Transform loc in enemyPositions_)
					loc.gameObject.SetActive(false);

				foreach (var view in enemyUnitStatus_)
					view.Show(false);

				CallEventAnalyzeActive(false);
			}

			clearTemporary();
		}

		/// <summary>
		/// Returns true only on the last attack. Only that hit applies the negated coop damage to
		/// HP and shows the long popup. Every hit plays the effect, the sound and the reaction.
		/// </summary>
		public bool GKCoopDamage(Coop coop, bool isLastAttack, bool isFirstAttack) {
			const int maxVar = 20;

			bool isPopupLong = false;

			ModelDevil target = coop.GetTarget();
			UnitGeometry unit = getUnitGameObject(target);
			Transform hitNode = unit.posTrans_;
			SCGateKeeperSupport[] users = coop.GetUsers();

			int userNum = 0;

			if (users != null)
				userNum = users.Length;

			if (userNum == 0) {
				userNum = 1;
			}

			GameManager gm = GameManager.Instance;

			long damage = -coop.GetDamage();
			if (isLastAttack) {
				target.incHP((int)damage, false);
				updateUnit(target, null, true);
				isPopupLong = true;
			}

			//	バラけさせる
			float value = RandomWELL.Range(0, maxVar) / 100.0f;

			float radian = RandomWELL.Range(0, 360) / 360.0f * Mathf.PI * 2.0f;

			Vector3 randamVec = new Vector3(value * Mathf.Cos(radian), value * Mathf.Sin(radian), 0);

			//	最後の攻撃ならポップアップを表示する
			if (isLastAttack) {
				setDamagePopupLong(
					unit, target, HitPopup.Type.Gk, damage, 0, target.EnemyType, null,
					null, false, false);
			}
			playHitEffect(
				Peltevex.Game.Battle.Effect.Hit.Coop, unit,
				randamVec + getOffset(
					Peltevex.Game.Battle.Effect.Hit.Normal, hitNode,
					unit.renderers_[0].bounds
				), target.SizeType2
			);

			gm.Sound.PlaySE(Sound.SE_BTL_SKL_CMN.CMN_HIT_KYOUTOU);

			// The reaction uses the target's dead state, which reflects the HP change only on the
			// last attack.
			playGKCoopDamageReaction(unit, target.IsDead());

			if (isFirstAttack) {
				// 初回ボイスを再生する
				gm.Sound.Dvl.Play(target, ModelDevil.Voice.Damage);
			}
			return isPopupLong;
		}

		/// <summary>
		/// アシストスキル実行プロセスを作成
		/// </summary>
		private IEnumerator procAssistSkill(
			Action action,
			Peltevex.Scenes.Battle.UI.View viewUI
		) {
			// Shows only the target before any camera or effect work.
			beginAssistSkill(action);

			SCObsBD skill = action.command_.Skill;
			Action.Effect unitEffect = action.unitEffect_;
			Action.Effect targetEffect = action.targetEffects_[0];
			ModelDevil target = action.targetEffects_[0].Unit;
			UnitGeometry targetGeom = getUnitGameObject(target);

			CalcTargetCenter(action);

			// A repelled hit only adds a message here. The reaction still plays as usual.
			if (action.targetEffects_[0].isSetResult(ActionResultType.Repel)) {
				viewUI.PlayAction(TALVORA.Text.Manager.GetText("battle_repel_damage"), 0, 10);
			}

			float reactionLength = 0f;

			action.setResultTargets();

			viewCamera_.setSkillHitSingle((int)skill.active.anim_type, null, target);

			// Waits one frame after the camera is set, before the hit effect is created.
			yield return null;

			// The effect's hit delay is passed to the popup so the numbers appear when the hit
			// lands.
			EffectSet effectSet = createEffect(skill.active.hit_effect, targetGeom, target.SizeType2);

			playDamagePopup(
				targetGeom, action.targetEffects_[0], skill, false,
				effectSet.getHitDelay(), null, isPopup => { },
				string.Empty
			);

			// 解析
			updateAnalyze(action, false);

			updateUnit(target, null, true);

			unitEffect.ShowDmgPopupInfo();
			targetEffect.ShowDmgPopupInfo();

			reactionLength = playReaction(
				targetGeom, action.targetEffects_[0], effectSet.attributes_
			);
			updateConditions(action.targetEffects_[0], 0.1f);

			viewUI.addBattleInfo(Action.StatusChangeString.CreateTarget(action, -1));
			viewUI.addBattleInfo(Action.StatusChangeString.CreateTargetBuff(action));
			EventManager.SafeTrigger(new EventSummonerMessage() {
				timing = ModelSummoner.MessageTiming.Buff
			});

			// Adds 0.045 s of padding unless IsBossFollowDie is true. For example, a 0.5 s
			// reaction waits 0.545 s.
			if (!action.IsBossFollowDie()) {
				reactionLength += 0.045f;
			}

			// The wait enumerator is pumped inside this coroutine, one step per yielded frame,
			// instead of being yielded as a whole.
			var wait = WaitFor.seconds(reactionLength);
			while (wait.MoveNext())
				yield return null;

			endAssist(target);
		}

		/// <summary>
		/// アシストマルチスキル実行プロセスを作成
		/// </summary>
		IEnumerator procAssistSkillMulti(
			Action action,
			Peltevex.Scenes.Battle.UI.View viewUI
		) {
			beginAssistSkillMulti(action);

			SCObsBD skill = action.command_.Skill;
			SCObsActive active = skill.active;
			Action.Effect unitEffect = action.unitEffect_;
			ModelDevil target = action.targetEffects_[0].Unit;
			IEnumerator wait;
			// Drain skills skip the world effect and its lead-in wait.
			bool isDrain = active.IsDrain();

			ModelGroup.GroupType targetType = action.TargetType;
			action.DeBuffValidCheck();

			showGroup(targetType, true, false, true);

			CalcTargetCenter(action);

			List<ModelDevil> targetList = new List<ModelDevil>();
			// Null units are left out of the camera's target list, but the loop below still walks
			// every effect up to numTargets_.
			foreach (Action.Effect effect in action.targetEffects_) {
				if (effect.Unit != null)
					targetList.Add(effect.Unit);
			}

			viewCamera_.setSkillHitAll((int)skill.active.anim_type, null, targetList.ToArray());

			//WorldEffectがあればワールドエフェクトを出す
			if (!isDrain) {
				// When a world effect exists, its sound starts as a separate coroutine, and
				// per-target hits wait for its hitDelay.
				EffectSet worldEffectSet = createWorldEffect(skill.active.world_effect, action);
				if (worldEffectSet.attributes_ != null) {
					float hitDelay = worldEffectSet.attributes_.hitDelay_;
					StartCoroutine(PlayAreaSkillSE(skill, skill.active.se_world));
					wait = WaitFor.seconds(hitDelay);
					while (wait.MoveNext())
						yield return null;
				}
			}

			float lastReactionLength = 0f;

			// Kept across iterations. For field-type hit effects, only the first target creates an
			// effect, and later targets reuse its delay and attributes.
			EffectSet effectSet = default(EffectSet);

			for (int i = 0; i < action.numTargets_; ++i) {
				Action.Effect targetEffect = action.targetEffects_[i];
				target = action.targetEffects_[i].Unit;
				UnitGeometry targetGeom = getUnitGameObject(target);

				action.setLastTargetFlag(i);

				if (skill.active.hit_effect_type != Server.Define.Game.HIT_EFFECT_TYPE_FIELD || i <= 0) {
					effectSet = createEffect(skill.active.hit_effect, targetGeom, target.SizeType2);
				}

				playDamagePopup(
					targetGeom, action.targetEffects_[i], skill, false,
					effectSet.getHitDelay(), null, isPopup => { },
					string.Empty
				);

				// A normal hit adds its reaction length. A repelled hit shows the message and
				// counts as at least 1.5 s.
				if (action.targetEffects_[i].isNotSetResult(ActionResultType.Repel)) {
					action.setResultTarget(i);

					float length = playReaction(
						targetGeom, action.targetEffects_[i], effectSet.attributes_
					);
					lastReactionLength = Mathf.Max(length, lastReactionLength);
				}
				else {
					viewUI.PlayAction(TALVORA.Text.Manager.GetText("battle_repel_damage"), 0, 10);

					action.setResultTarget(i);

					lastReactionLength = Mathf.Max(1.5f, lastReactionLength);
				}

				updateAnalyze(target, action, false);

				updateConditions(action.targetEffects_[i], 0.1f);

				updateUnit(target, null, true);

				viewUI.addBattleInfo(Action.StatusChangeString.CreateTarget(action, i));

				unitEffect.ShowDmgPopupInfo();
				targetEffect.ShowDmgPopupInfo();

				// 遅延させる秒数
				float delay;
				// Targets are staggered by 0.4 s for Enemys and Players, and by 0.1 s for other
				// kinds.
				switch (skill.active.target) {
				case (byte)SCObsActive.TargetValue.Enemys:
				case (byte)SCObsActive.TargetValue.Players:
					delay = 0.4f;
					break;
				default:
					delay = 0.1f;
					break;
				}

				wait = WaitFor.seconds(delay);
				while (wait.MoveNext())
					yield return null;

				// The longest reaction so far is reduced by each stagger already waited. For
				// example, reactions of 1.2, 1.0 and 0.8 s with a 0.4 s delay leave 0.8, then 0.6,
				// then 0.4 s, so the final wait is 0.445 s.
				lastReactionLength -= delay;
			}

			viewUI.addBattleInfo(Action.StatusChangeString.CreateTargetBuff(action));
			EventManager.SafeTrigger(new EventSummonerMessage() {
				timing = ModelSummoner.MessageTiming.Buff
			});

			// Clamped so a long stagger cannot make the final wait negative.
			lastReactionLength = Mathf.Max(lastReactionLength, 0);

			lastReactionLength += 0.045f;
			wait = WaitFor.seconds(lastReactionLength);
			while (wait.MoveNext())
				yield return null;

			endAssistMulti(action.targetEffects_[0].Unit);
		}

		private IEnumerator procAssistRestore(
			Action action,
			Peltevex.Scenes.Battle.UI.View viewUI
		) {
			beginAssistRestore(action);

			Action.Effect unitEffect = action.unitEffect_;
			Action.Effect targetEffect = action.targetEffects_[0];
			ModelDevil target = action.targetEffects_[0].Unit;
			UnitGeometry targetGeom = getUnitGameObject(target);
			SCObsBD skill = action.command_.Skill;

			CalcTargetCenter(action);

			// Shows the target alone again after beginAssistRestore.
			showOneUnit(target, true);

			viewCamera_.setSkillMagicHitSingle(null, target);

			yield return null;

			// Here results are applied and the unit UI is updated before the effect and popup are
			// created. This differs from the order in the damage path.
			action.setResultTargets();

			updateAnalyze(action, false);

			updateUnit(target, null, true);

			unitEffect.ShowDmgPopupInfo();
			targetEffect.ShowDmgPopupInfo();

			EffectSet effectSet = createEffect(skill.active.hit_effect, targetGeom, target.SizeType2);
			playDamagePopup(
				targetGeom, action.targetEffects_[0], skill, false,
				effectSet.getHitDelay(), null, isPopup => { },
				string.Empty
			);
			float reactionLength = playReaction(
				targetGeom, action.targetEffects_[0], effectSet.attributes_
			);
			updateConditions(action.targetEffects_[0], 0.1f);

			viewUI.addBattleInfo(Action.StatusChangeString.CreateTarget(action, -1));
			viewUI.addBattleInfo(Action.StatusChangeString.CreateTargetBuff(action));
			EventManager.SafeTrigger(new EventSummonerMessage() {
				timing = ModelSummoner.MessageTiming.Buff
			});

			// Waits the reaction length, then the 0.045 s padding as a separate wait.
			var wait = WaitFor.seconds(reactionLength);

			while (wait.MoveNext()) yield return null;

			if (!action.IsBossFollowDie()) {
				wait = WaitFor.seconds(0.045f);

				while (wait.MoveNext())
					yield return null;
			}

			endAssist(target);
		}

		private IEnumerator assistRestoreSkillMulti(
			Action action,
			Peltevex.Scenes.Battle.UI.View viewUI
		) {
			beginAssistRestoreMulti(action);

			Action.Effect unitEffect = action.unitEffect_;
			ModelDevil target = action.targetEffects_[0].Unit;
			SCObsBD skill = action.command_.Skill;
			SCObsActive active = skill.active;
			bool isDrain = active.IsDrain();
			IEnumerator wait;

			CalcTargetCenter(action);

			// One frame passes before the world effect is created.
			yield return null;

			//WorldEffectがあればワールドエフェクトを出す
			if (!isDrain && 0 < action.numTargets_) {
				EffectSet worldEffectSet = createWorldEffect(skill.active.world_effect, action);
				if (worldEffectSet.attributes_ != null) {
					float hitDelay = worldEffectSet.attributes_.hitDelay_;
					StartCoroutine(PlayAreaSkillSE(skill, skill.active.se_world));
					wait = WaitFor.seconds(hitDelay);
					while (wait.MoveNext())
						yield return null;
				}
			}

			float lastReactionLength = 0f;

			EffectSet effectSet = default(EffectSet);

			for (int i = 0; i < action.numTargets_; ++i) {
				Action.Effect targetEffect = action.targetEffects_[i];
				target = action.targetEffects_[i].Unit;
				UnitGeometry targetGeom = getUnitGameObject(target);

				action.setLastTargetFlag(i);

				// Every target's result is applied, because this path has no repel branch.
				action.setResultTarget(i);

				if (skill.active.hit_effect_type != Server.Define.Game.HIT_EFFECT_TYPE_FIELD || i <= 0) {
					effectSet = createEffect(
						skill.active.hit_effect,
						targetGeom,
						target.SizeType2
					);
				}

				playDamagePopup(
					targetGeom, action.targetEffects_[i], skill, false,
					effectSet.getHitDelay(), null, isPopup => { },
					string.Empty
				);

				// The reaction counts for at least the particle system's duration, and counts as 0
				// when there is no particle system.
				float duration = effectSet.particleSystem_ == null ? 0 : effectSet.particleSystem_.main.duration;

				float reactionLength = Mathf.Max(
					playReaction(
						targetGeom, action.targetEffects_[i], effectSet.attributes_
					), duration
				);
				lastReactionLength = Mathf.Max(reactionLength, lastReactionLength);

				updateAnalyze(target, action, false);

				updateUnit(target, null, true);

				updateConditions(action.targetEffects_[i], 0.1f);

				viewUI.addBattleInfo(Action.StatusChangeString.CreateTarget(action, i));

				unitEffect.ShowDmgPopupInfo();
				targetEffect.ShowDmgPopupInfo();

				float delay;
				switch (skill.active.target) {
				case (byte)SCObsActive.TargetValue.Enemys:
				case (byte)SCObsActive.TargetValue.Players:
					delay = 0.4f;
					break;
				default:
					delay = 0.1f;
					break;
				}

				wait = WaitFor.seconds(delay);
				while (wait.MoveNext())
					yield return null;

				lastReactionLength -= delay;
			}

			viewUI.addBattleInfo(Action.StatusChangeString.CreateTargetBuff(action));
			EventManager.SafeTrigger(new EventSummonerMessage() {
				timing = ModelSummoner.MessageTiming.Buff
			});

			lastReactionLength = Mathf.Max(lastReactionLength, 0) + 0.045f;
			wait = WaitFor.seconds(lastReactionLength);
			while (wait.MoveNext())
				yield return null;

			// The loop reassigned target, so the first target is fetched again for the end step.
			target = action.targetEffects_[0].Unit;
			endAssistMulti(target);
		}

		/// <summary>
		/// The readonly flags are never assigned by the empty constructor, so they keep their
		/// default of false. Only debugMotionAreas can be set.
		/// </summary>
		public class DebugValue {
			private readonly bool isShowDebugMotionAreas_;

			public readonly bool forcePartDamageZero;
			public readonly bool forceEnemyDamageZero;

			public readonly bool isShowDebugTouchAreas;
			public GameObject[] debugMotionAreas;

			public DebugValue() {
			}

			public bool IsShowDebugMotionAreas
			{
				get { return isShowDebugMotionAreas_; }
			}
		}

		/// <summary>
		/// Scene handles for one unit. GKCoopDamage uses posTrans_ as the hit node and the bounds
		/// of the first renderer to offset the effect.
		/// </summary>
		public struct UnitGeometry {
			public GameObject gob_;
			public Transform posTrans_;
			public Transform vpTrans_;
			public Renderer[] renderers_;
			public Animator animator_;
			public Peltevex.Game.DevilAttributes attributes_;
		}

		public struct EffectSet {
			public ParticleSystem particleSystem_;
			public Peltevex.Game.EffectAttributes attributes_;

			public EffectSet(
				ParticleSystem particleSystem, Peltevex.Game.EffectAttributes attributes
			) {
				particleSystem_ = particleSystem;
				attributes_ = attributes;
			}

			/// <summary>
			/// Null attributes give a 0 s delay, so default(EffectSet) works as "no effect".
			/// </summary>
			public float getHitDelay() {
				return attributes_ == null ? 0 : attributes_.hitDelay_;
			}
		}

		/// <summary>
		/// Camera and layout values tuned in the inspector. The initializers apply when nothing is
		/// serialized. CameraLookEnemyRat returns the stored array itself, so changes a caller
		/// makes to it show up here.
		/// </summary>
		[System.Serializable]
		public class AdjValue {
			[SerializeField] float enemyWaitHPHeight_;
			[SerializeField] float[] cameraLookEnemyRat_;

			[SerializeField] float enemyDevilPosDiff_ = 0.65f;
			[SerializeField] float cameraWFovMinRadius_ = 0.17f;
			[SerializeField] float cameraFovL_ = 0.8f;
			[SerializeField] float cameraFovR_ = 1.0f;
			[SerializeField] float cameraLookEnemyY_ = 0.31f;
			[SerializeField] float cameraLookEnemyYSp_ = 0.34f;
			[SerializeField] float cameraFovTopTl_ = 0.25f;

			public float EnemyWaitHPHeight
			{
				get { return enemyWaitHPHeight_; }
			}

			public float EnemyDevilPosDiff
			{
				get { return enemyDevilPosDiff_; }
			}

			public float CameraWFovMinRadius
			{
				get { return cameraWFovMinRadius_; }
			}

			public float CameraFovL
			{
				get { return cameraFovL_; }
			}

			public float CameraFovR
			{
				get { return cameraFovR_; }
			}

			public float CameraLookEnemyY
			{
				get { return cameraLookEnemyY_; }
			}

			public float CameraLookEnemyYSp
			{
				get { return cameraLookEnemyYSp_; }
			}

			public float[] CameraLookEnemyRat
			{
				get { return cameraLookEnemyRat_; }
			}

			public float CameraFovTopTl
			{
				get { return cameraFovTopTl_; }
			}
		}

		struct Flag {
			int count_;
			int flags_;

			/// <summary>
			/// count_ is incremented before it wraps, so a fresh Flag returns 1 and sets bit 1. Bit
			/// 0 is used only after 31 adds wrap to 0. After 32 adds, ids repeat, and a later
			/// remove clears the bit for both holders.
			/// </summary>
			public int add() {
				if (32 <= ++count_)
					count_ = 0;
				flags_ |= 1 << count_;
				return count_;
			}

			public void remove(int flag) {
				flags_ &= ~(1 << flag);
			}

			/// <summary>
			/// True while any bit is still set.
			/// </summary>
			public bool exists() {
				return 0 != flags_;
			}
		}

		/// <summary>
		/// A GameObject paired with a lifetime. Because this is a struct, calling SetDuration or
		/// Clear on a copy leaves the stored value unchanged.
		/// </summary>
		struct Temporary {
			public GameObject obj_;
			public float duration_;

			public Temporary(GameObject obj, float duration) {
				obj_ = obj;
				duration_ = duration;
			}

			public void SetDuration(float duration) {
				duration_ = duration;
			}

			public void Clear() {
				obj_ = null;
				duration_ = 0;
			}
		}

		/// <summary>
		/// Plain holder for a local target position and top and bottom values.
		/// </summary>
		public class InitTransform {
			public InitTransform() {
			}

			public Vector3 TargetLocal { get; set; }

			public float Top { get; set; }

			public float Buttom { get; set; }
		}

	    /// <summary>
	    /// Plain holder for wait-camera rotation and field of view, with a use flag.
	    /// </summary>
	    public class WaitCameraParam {
			public WaitCameraParam()
			{
			}
	        public float RotX { get; set; }
	        public float Fov { get; set; }
	        public float OrgFov { get; set; }
	        public bool IsUse { get; set; }
	    }
	}
}
