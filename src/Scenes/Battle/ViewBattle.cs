/*
 * Coroutines that stage a skill in the battle view, from the chant or special camera through hit,
 * repel, counter and follow-up effects. doSkillProc picks either a per-model special skill camera
 * prefab or the regular camera and effect, calls the begin callback it is given, then runs the
 * reaction coroutine it was handed. doSkillReaction plays the hit or repel, then counter,
 * condition, other, end-of-action and press-break steps in that order, passing along a
 * reactionLength that each step waits on or sets to zero. Nested coroutines run by calling
 * MoveNext and yielding null each frame, so they advance inside the caller's frame. State shared
 * between the methods includes tmpPrefab_ (filled by getPrefab), playingSpSkill_ (set during the
 * special camera loop and polled by the repel path) and mTargetsCenter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Peltevex;
using Peltevex.Common.Flow;
using Peltevex.Game;
using Peltevex.Game.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Utility;
using TALVORA.Common;

using static Peltevex.Scenes.Battle.BattleCommon;
using Camera = UnityEngine.Camera;

namespace Peltevex.Scenes.Battle
{
	public partial class View : MonoBehaviour
	{
		#region 【指定のデモンに対する、アクション(スキル)時の演出】
		/// <summary>
		/// beginPorc gets the action and is called before the reaction coroutine is advanced;
		/// reactionPorc is run to the end on every path.
		/// </summary>
		IEnumerator doSkillProc (Action action, UI.View viewUI, Action<Action> beginPorc, IEnumerator reactionPorc)
		{
			bool isChainSkill = action.IsChainSkill();

			SCObsBD skill = action.command_.Skill;
			Action.Effect unitEffect 	= action.UnitEffect;
			ModelDevil unit 			= action.Unit;
			ModelDevil target 			= action.targetEffects_[0].Unit;
			GameManager gameManager = GameManager.Instance;

			float skillWaitTime = -1.0f;	// 召喚魔の待機時間。スキルカメラのスキル演出が終わるまで待機する。
			SkillCamera skillCamera = null;
			Animator effectAnimator = null;

			float additionalDuration = 0.0f;	// カメラ演出によるハメを防止するため、待機時間を追加
			// Stays true for item use, SP summoner skills, a null unit, or an SP other skill whose
			// IsChant() is false; only then is the chant staging skipped.
			bool isSkillChantNone = true;

			// アイテムは演出の詠唱処理を飛ばす
			if (action.command_.IsItemUse) {
				
			} else {
				//	召喚魔スキルなので詠唱カットインしない
				if (action.IsSPSkillSummoner) {
				} else {
					if (unit == null) {
					} else {
						if (action.IsSPSkillOther) {
							Scenes.Battle.Conditional.Other spSkill = action.SpOtherSkill;

							if (spSkill.IsChant() == false) {
							} else {
								isSkillChantNone = false;
							}
						} else {
							isSkillChantNone = false;
						}
					}
				}
			}

			//	通常スキルであれば詠唱演出
			if (false == isSkillChantNone) {
				UnitGeometry unitGeom 		= getUnitGameObject(unit);
					
				// A non-negative sp_idx selects a per-model special skill. Each getPrefab result
				// is read from tmpPrefab_ right after its own loop, because the next load
				// overwrites it.
				if (0 <= skill.active.sp_idx)
				{
					IEnumerator load = getPrefab(ModelDevil.createSpSkillCameraPath(unit.ModelName, (int)skill.active.sp_idx));
					while (load.MoveNext())
						yield return null;
					GameObject cameraPrefab = tmpPrefab_;

					load = getPrefab(ModelDevil.createSpSkillEffectPath(unit.ModelName, (int)skill.active.sp_idx));
					while (load.MoveNext())
						yield return null;
					GameObject effectPrefab = tmpPrefab_;

					load = getPrefab(ModelDevil.createSpSkillHitEffectPath(unit.ModelName, (int)skill.active.sp_idx));
					while (load.MoveNext())
						yield return null;

					if (null != cameraPrefab)
					{
						beginPorc(action);
						// The animation ID is offset by the index: sp_idx 2 plays SpSkill_00 + 2.
						playAnimation(unitGeom.animator_, (AnimationID)((int)AnimationID.SpSkill_00 + skill.active.sp_idx), 0);
						// The caster's anchor moves to the targets' center, so the camera and
						// effect parented to it play around the targets; bkPos at 160 keeps the
						// old position to put back at 186.
						playerPositions_[unit.Index].position = GetTargetCenter(action);
						skillCamera = GameObject.Instantiate(cameraPrefab).GetComponent<SkillCamera>();
						{
							Transform xform = skillCamera.gameObject.transform;
							xform.SetParent(playerPositions_[unit.Index], false);
						}

						// For example, sp_idx 3 gives the trigger "SpSkill_03".
						string dummyName = string.Format("SpSkill_{0:D2}", skill.active.sp_idx);
						skillCamera.animator.SetTrigger(dummyName);
						if (effectPrefab != null) {
							effectAnimator = GameObject.Instantiate(effectPrefab).GetComponent<Animator>();
							{
								Transform xform = effectAnimator.gameObject.transform;
								xform.SetParent(playerPositions_[unit.Index], false);
							}
						}
					}

				}
				// No special camera, so the regular staging runs. anim_type 1 uses the multi
				// physical cast camera and 2 uses the single cast camera; other values leave the
				// camera as it is.
				if (null == skillCamera) {
					if (!isChainSkill) {
						switch (skill.active.anim_type) {
							case 1:
								viewCamera_.setSkillPhysicsCastMulti(unit);
								break;
							case 2:
								viewCamera_.setSkillCast(unit, target);
								break;
						}

						beginPorc(action);
						playAnimation(unitGeom.animator_, AnimationID.Skill);
						// addCameraTime_ from the effect lengthens the fixed wait at 143.
						EffectSet effect = createEffect(skill.active.invoke_effect, unitGeom, unit.SizeType2);
						if (null != effect.attributes_)
							additionalDuration = effect.attributes_.addCameraTime_;
					} else {
						// Chain skills skip the cast camera, animation, effect, chant SE and
						// voice, and only begin the action.
						beginPorc(action);
					}
				}
				if (!isChainSkill) {
					playChantSE(skill);
					playVoice(unit, ModelDevil.Voice.Skill);
				}
			} else {
				// Without a chant the cast camera is still aimed at the caster and target before
				// the action begins.
				viewCamera_.setSkillCast(unit, target);
				beginPorc(action);
			}

			IEnumerator wait = null;
			if (null == skillCamera)
			{
				//	スキルが発動した状態にする
				if (false == isSkillChantNone) {
					if (!isChainSkill) {
						// For example, addCameraTime_ 0.6 gives a 2.0 second wait before the
						// reaction.
						wait = WaitFor.seconds(1.4f + additionalDuration);
						while (wait.MoveNext())
							yield return null;
					}
				}

				if (!isChainSkill) {
					// The caster is hidden unless it targets itself; doSkillReaction shows the
					// target again with showOneUnit.
					if (unit != null && target != unit) {
						HideOneUnit(unit);	// 対象は作用後に出現する。
					}
				}

				while (reactionPorc.MoveNext())
					yield return null;
			}
			else
			{//通常スキルを上書き
				Vector3 bkPos = playerPositions_[unit.Index].position;

				// hitDelay is zero when there is no effect instance or no EffectAttributes on it,
				// so the reaction then starts on the first frame.
				var attr = (effectAnimator != null) ? effectAnimator.gameObject.GetComponent<Peltevex.Game.EffectAttributes>() : null;
				float hitDelay = 0f;

				if (attr != null) {
					hitDelay = attr.hitDelay_;
				}

				// The regular camera is stopped while the skill camera runs, and
				// skillCamera.CopyParam(viewCamera_) is called every frame.
				viewCamera_.stop();
				float time = 0;
				// The repel path in doSkillReaction waits on this flag before it turns to the
				// caster.
				playingSpSkill_ = true;
				// Each frame the reaction moves one step once elapsed time reaches hitDelay.
				// skillWaitTime is read once, after the first yield, from the length of layer 0's
				// current state. With hitDelay 0.5 and a length of 3.0, the reaction starts about
				// 0.5 s in and the loop ends near 3.0 s.
				do {
					if (time >= hitDelay) {
						reactionPorc.MoveNext();
					}
					skillCamera.CopyParam(viewCamera_);
					yield return null;
					time += Time.deltaTime;

					if (0 > skillWaitTime)
						skillWaitTime = skillCamera.animator.GetCurrentAnimatorStateInfo(0).length;

				} while (time < skillWaitTime);
				playingSpSkill_ = false;

				playerPositions_[unit.Index].position = bkPos;

				// Any reaction steps left over run after the anchor is put back, with the special
				// camera still present.
				while (reactionPorc.MoveNext())
					yield return null;

				// The special objects are destroyed only after the reaction has finished, and then
				// the regular camera resumes.
				Destroy(skillCamera.gameObject);
				if (effectAnimator != null)
					Destroy(effectAnimator.gameObject);
				viewCamera_.play();
			}
		}
		#endregion

		#region ディレイを設けて何かを実行する。(uGUI演出とのタイミング調整)
		/// <summary>
		/// Waits the given seconds with WaitForSeconds (scaled time) and then calls the callback.
		/// </summary>
		IEnumerator delayProcCore (float delay, System.Action action)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
		void delayProc (float delay, System.Action action)
		{
			// Runs as a coroutine on this MonoBehaviour, so it stops with it and the callback is
			// not awaited by the caller.
			StartCoroutine(delayProcCore(delay, action));
		}
		#endregion

		#region ターゲットたちの中心座標を取得する
		/// <summary>
		/// Averages the local positions of non-null target units into mTargetsCenter; targets at
		/// x=1 and x=3 give x=2.
		/// </summary>
		void CalcTargetCenter(Action action)
		{
			Vector3 total = Vector3.zero;
			int targetCount = 0;
			for (int i = 0, iend = action.targetEffects_.Length; i < iend; ++i) {
				ModelDevil target = action.targetEffects_[i].Unit;
				if (target == null) {
					continue;
				}
				UnitGeometry geom = getUnitGameObject(target);
				total += geom.posTrans_.localPosition;
				++targetCount;
			}
			mTargetsCenter = total / (float)targetCount;
		}
		#endregion

		#region スキルの反作用を処理する
		/// <summary>
		/// Shows the hit on the first target, or a repel back onto the caster, then runs the
		/// counter, condition, other, end-of-action and press-break stages in order. reactionLength
		/// is the time still owed to the last reaction, and each stage waits on it or hands it on.
		/// </summary>
		IEnumerator doSkillReaction (Action action, UI.View viewUI)
		{
			SCObsBD skill = action.command_.Skill;
			SCObsActive active = skill.active;
			Action.Effect unitEffect	= action.unitEffect_;
			ModelDevil unit 			= action.Unit;
			Action.Effect targetEffect 	= action.targetEffects_[0];
			ModelDevil target 			= action.targetEffects_[0].Unit;
			UnitGeometry targetGeom = getUnitGameObject(target);
			bool isDrain = active.IsDrain();
			bool isPressBreak = false;
			string pressBreakPsvName = null;
			int    pressBreakNum = 0;
			// The out values are used by the press-break stage at the end.
			if (true == action.IsPressAddBreak(out pressBreakPsvName, out pressBreakNum))
				isPressBreak = true;

			showOneUnit(target, true);

			CalcTargetCenter(action);

			// The bool is ignored; the callback plays the press-turn effect and is passed only to
			// the first-target popups.
			System.Action<bool> popupStart = isPopupStart =>
			{
				PressturnEffectPlay(viewUI, action, unit);
			};

			float reactionLength = 0.0f;
			// Normal hit when the first target has no Repel result; otherwise the repel branch
			// below.
			if (targetEffect.isNotSetResult(ActionResultType.Repel))	// 反射の処理が走っていない
			{
				action.setResultTargets();

				// Special skills skip this camera because their own skill camera frames the hit.
				if (active.sp_idx < 0) {
					viewCamera_.setSkillHitSingle((int)active.anim_type, unit, target);
					yield return null;
				}

				EffectSet skillEffect = createEffect(active.hit_effect, targetGeom, target.SizeType2);	//	命中エフェクト
				playDamagePopup(targetGeom, action.targetEffects_[0], skill, false, skillEffect.getHitDelay(), popupStart, isPopup => {});	// ダメージを返す処理
				// The length is counted from the hit: a reaction of 1.2 with a hit delay of 0.3
				// leaves 0.9 after the wait below.
				reactionLength = playReaction(targetGeom, action.targetEffects_[0], skillEffect.attributes_) - skillEffect.getHitDelay();	// リアクション開始から一番大きい
				IEnumerator wait = WaitFor.seconds(skillEffect.getHitDelay());
				while (wait.MoveNext())
					yield return null;

				updateAnalyze(action, false);	// スキルが直撃した側の威力計
				updateUnit(target);	// ターゲットの表示だけ、内部データはまだ低いまま
				updateConditions(action.targetEffects_[0], 0.1f);
				viewUI.addBattleInfo(Action.StatusChangeString.CreateTarget(action));	
				updateConditions(action.UnitEffect, 0.1f);

				viewUI.addBattleInfo(Action.StatusChangeString.CreateUnit(action));	
				viewUI.addBattleInfo(Action.StatusChangeString.CreateTargetBuff(action));
				EventManager.SafeTrigger(new EventSummonerMessage(){ timing = ModelSummoner.MessageTiming.Buff});

				unitEffect.ShowDmgPopupInfo();
				targetEffect.ShowDmgPopupInfo();

				// ドレイン演出用設定
				if( isDrain && !unit.IsDead() ) {
					// No drain amounts are passed, so DrainReaction keeps unitEffect_'s hp_, mp_
					// and flags as they are. The drain waits out the reaction, so nothing is left
					// owed afterward.
					IEnumerator drainWait = DrainReaction(reactionLength, skill, action, viewUI, unit, target);
					while( drainWait.MoveNext() ) {
						yield return null;
					}
					reactionLength = 0;
				}
				// 吸収表示の停止 ここまで

			}
			else if (unit != null)	// 攻撃に対する反射
			{
				// Repel: the first target's popup plays first, then the camera turns from the
				// target to the caster, and the caster takes the skill's hit effect.
				UnitGeometry unitGeom = getUnitGameObject(unit);

				if (active.sp_idx < 0){
					viewCamera_.setSkillHitSingle(skill.active.anim_type, unit, target);
					yield return null;
				}

				playDamagePopup(targetGeom, targetEffect, skill, false, 0.0f, popupStart, isPopup => {});	// ダメージを返す処理
				updateConditions(targetEffect, 0.1f);
				viewUI.addBattleInfo(Action.StatusChangeString.CreateTarget(action));
				viewUI.addBattleInfo(Action.StatusChangeString.CreateUnit(action));

				IEnumerator wait = WaitFor.seconds(0.4f);
				while (wait.MoveNext())
					yield return null;

				updateAnalyze(action, false);	// 反撃を受けた側の威力計
				updateUnit(target);

				// For special skills, waits until doSkillProc's camera loop clears playingSpSkill_
				// before showing the repel.
				if (active.sp_idx >= 0) {
					while (playingSpSkill_){
						yield return null;
					}
				}
				// Puts the action into its repel state and recomputes unit and target results
				// before the caster's popup.
				action.beginRepeling();
				action.setRepeling( 0 );
				action.setResultUnit();
				action.setResultTargets();
				showOneUnit(unit, true, true);

				{
					viewCamera_.setSkillHitSingle(skill.active.anim_type, target, unit);
					wait = WaitFor.seconds(0.4f);
					while (wait.MoveNext())
						yield return null;
				}

				EffectSet skillEffect = createEffect(skill.active.hit_effect, unitGeom, target.SizeType2);
				playDamagePopup(unitGeom, action.unitEffect_, skill, false, skillEffect.getHitDelay(), null, isPopup => {});	// ダメージを返す処理
				action.unitEffect_.last_ = true;
				reactionLength = playReaction(unitGeom, action.unitEffect_, skillEffect.attributes_);	// リアクション開始から一番大きい
				wait = WaitFor.seconds(skillEffect.getHitDelay());
				while (wait.MoveNext())
					yield return null;

				// The reaction counts for at least one second: reaction 0.6 with hit delay 0.2
				// gives max(0.6, 1.0) - 0.2 = 0.8.
				reactionLength = Mathf.Max(reactionLength, 1.0f) - skillEffect.getHitDelay();

				updateAnalyze(unit, action, false);	// 反撃を食らわせた側の威力計
				updateUnit(unit);	// 本体側の表示だけ、内部データはまだ低いまま
				viewUI.PlayAction(TALVORA.Text.Manager.GetText("battle_repel_damage"));

				updateConditions(action.UnitEffect, 0.1f);

				unitEffect.ShowDmgPopupInfo();
				viewUI.addBattleInfo(Action.StatusChangeString.CreateUnit(action));
				viewUI.addBattleInfo(Action.StatusChangeString.CreateUnitBuff(action));
			}


			//反射ダメージで殺されていなかったら、ここから追加演出が必要
			if (null != unit && !unit.IsDead()) {
				UnitGeometry unitGeom = getUnitGameObject(unit);

				//物理スキルだったら反撃処理
				if (skill.active.IsPhy())
				{
					// Counters are tried only for physical skills and a caster still alive after
					// the repel.
					if (action.targetEffects_[0].tryCounter(true))
					{
						IEnumerator wait = playCounterAnimation(action, viewUI, unitGeom, targetGeom, null, 0, reactionLength, true);
						while (wait.MoveNext())
							yield return null;
						// After the loop, Current holds the last value playCounterAnimation
						// yielded, which becomes the new remaining reaction time.
						reactionLength = System.Convert.ToSingle(wait.Current);
					}
				}
			}

			//相手に特殊効果が入っていたら特殊効果演出
			if (null != unit && (ExistConditionEffect(action.unitEffect_, target.Group.Summoner, action)))
			{
				UnitGeometry unitGeom = getUnitGameObject(unit);
				// The condition effect uses up the remaining time, so reactionLength is cleared
				// after it.
				IEnumerator wait = playConditionEffect(reactionLength, action.unitEffect_, unitGeom, viewUI, true);
				while (wait.MoveNext())
					yield return null;
				reactionLength = 0.0f;
			}

			//その他入っていたら、その他演出（反撃の後に演出する）
			{
				// reactionLength is zeroed only once OtherAction yields; if it ends without
				// yielding, endActionProc gets the value unchanged.
				IEnumerator wait = OtherAction(action, viewUI, unit, target, skill, reactionLength);
				while (wait.MoveNext())
				{
					yield return null;
					reactionLength = 0.0f;
				}
			}


			{
				IEnumerator wait = endActionProc(action, viewUI, reactionLength);
				while (wait.MoveNext()) {
					yield return null;
				}
			}

			//吸収追加効果演出
			if (isPressBreak)
			{
				// Press-break staging runs last, after the end-of-action step.
				IEnumerator wait = AddPressBreakProc(action, viewUI, pressBreakPsvName, pressBreakNum, 0.0f);
				while (wait.MoveNext())
					yield return null;
			}
		}
		#endregion

		#region 物理マルチ攻撃演出

		/// <summary>
		/// Fits the Action&lt;Action&gt; begin callback: forwards the caster and the first target
		/// to the multi-attack start.
		/// </summary>
		void attackBeginSkillMulti(Action action)
		{
			SCObsBD skill = action.command_.Skill;
			ModelDevil unit = action.Unit;
			ModelDevil target = action.targetEffects_[0].Unit;

			beginAttackSkillMulti(unit, target);
		}

		#endregion

		#region 自傷ダメージ演出
		/// <summary>
		/// Returns 0 for a null target, skill or active, a zero percentage or a dead target;
		/// otherwise the HP share given by getHPByPercent.
		/// </summary>
		int GetSelfDamage(ModelDevil target, SCObsBD skill)
		{
			if (target == null || skill == null || skill.active == null)
				return 0;

			int selfDamagePer = skill.active.SelfDamagePer();
			if (selfDamagePer == 0 || target.IsDead())
				return 0;

			return target.getHPByPercent(selfDamagePer);
		}

		/// <summary>
		/// Waits out the reaction, turns the camera to the caster unless it is the target, writes
		/// the damage into unitEffect_ and plays its popup and reaction. Unlike DrainReaction it
		/// does not restore unitEffect_ afterward.
		/// </summary>
		IEnumerator SelfDamage(float reactionLength, SCObsBD skill, Action action, UI.View viewUI, ModelDevil unit, ModelDevil target)
		{
			int damage = GetSelfDamage(unit, skill);
			if (damage == 0)
				yield break;

			IEnumerator wait = WaitFor.seconds(reactionLength);
			while (wait.MoveNext())
				yield return null;

			UnitGeometry unitGeom = getUnitGameObject(unit);
			if (unit != target) {
				viewCameara.setSkillHitSingle(1, null, unit);
				showOneUnit(unit, true, true);
			}
			yield return null;

			action.unitEffect_.result_ = ActionResultType.Damage;
			// Damage is stored as a negative HP change: 150 damage becomes -150.
			action.unitEffect_.hp_ = -damage;
			action.unitEffect_.mp_ = 0;
			action.setResultUnit();

			playDamagePopup(unitGeom, action.unitEffect_, null, true, 0f, null, isPopup =>
			{
				updateUnit(unit);
			}, string.Empty);
			reactionLength = playReaction(unitGeom, action.unitEffect_, null);
			IEnumerator reactionWait = WaitFor.seconds(reactionLength);
			while (reactionWait.MoveNext())
				yield return null;
		}
		#endregion

		#region ドレイン演出
		/// <summary>
		/// Does nothing unless the skill drains. Otherwise it waits out the reaction, then shows
		/// the drain on the caster with the skill's world effect and sound.
		/// </summary>
		IEnumerator DrainReaction(float reactionLength, SCObsBD skill, Action action, UI.View viewUI, ModelDevil unit, ModelDevil target, int drainHP = 0, int drainMP = 0)
		{
			SCObsActive active = skill.active;
			if (!active.IsDrain())
				yield break;

			IEnumerator wait = WaitFor.seconds(reactionLength);
			while (wait.MoveNext())
				yield return null;

			UnitGeometry unitGeom = getUnitGameObject(unit);
			if (unit != target) {
				viewCameara.setSkillHitSingle(1, null, unit);
				showOneUnit(unit, true, true);
			}
			yield return null;

			// 表示用に一時的に書き換えるので元の値を退避
			int prevHp = action.unitEffect_.hp_;
			int prevMp = action.unitEffect_.mp_;
			ActionResultType prevResult = action.unitEffect_.result_;

			if (drainHP != 0) {
				action.unitEffect_.hp_ = drainHP;
				// OR keeps the existing result flags and adds the drain flag.
				action.unitEffect_.result_ |= ActionResultType.DrainHP;
			}
			if (drainMP != 0) {
				action.unitEffect_.mp_ = drainMP;
				action.unitEffect_.result_ |= ActionResultType.DrainMP;
			}
			action.setResultUnit();

			EffectSet drainEffect = createEffect(active.world_effect, unitGeom, target.SizeType2);
			playDamagePopup(unitGeom, action.unitEffect_, null, false, drainEffect.getHitDelay(), null, isPopup =>
			{
				updateUnit(unit);
			}, active.se_world);
			wait = WaitFor.seconds(drainEffect.getHitDelay());
			while (wait.MoveNext())
				yield return null;

			// The reaction length is taken fresh from the caster's reaction; the incoming value
			// has already been waited out.
			reactionLength = playReaction(unitGeom, action.unitEffect_, null);
			IEnumerator reactionWait = WaitFor.seconds(reactionLength);
			while (reactionWait.MoveNext())
				yield return null;

			action.unitEffect_.hp_ = prevHp;
			action.unitEffect_.mp_ = prevMp;
			action.unitEffect_.result_ = prevResult;
		}
		#endregion

		#region プレスターン演出を表示するターゲットを決める
		/// <summary>
		/// Picks the target lowest on screen to carry the press-turn effect, or -1 if none has a
		/// press-turn result. The first minus target restarts the search, and plus targets after it
		/// are ignored. For plus at y=100, minus at y=300, then plus at y=50, the result is 1.
		/// </summary>
		int GetPressturnEffectMultiTargetIndex(Action action)
		{
			int pressTurnEffectTargetIndex = -1;
			bool isMinusFound = false;
			float minPosY = float.MaxValue;

			for (int i = 0; i < action.numTargets_; ++i) {
				Action.Effect tmpTarget = action.targetEffects_[i];
				// The closure captures this iteration's own copy of the index.
				int index = i;
				System.Action checkLowestTarget = () =>
				{
					UnitGeometry geom = getUnitGameObject(tmpTarget.Unit);
					// Uses point 2 from DevilAttributes when one is found, and otherwise falls
					// back to posTrans_.
					Transform point = DevilAttributes.find(geom.gob_, 2);
					if (point == null) {
						point = geom.posTrans_;
					}
					Vector3 screenPos = ObjectUtil.worldToScreenPoint(Camera.main, point.position);
					if (minPosY > screenPos.y) {
						minPosY = screenPos.y;
						pressTurnEffectTargetIndex = index;
					}
				};

				if (tmpTarget.isSetResultPressturnPlus()) {
					if (!isMinusFound) {
						checkLowestTarget();
					}
				} else if (tmpTarget.isSetResultPressturnMinus()) {
					if (!isMinusFound) {
						pressTurnEffectTargetIndex = -1;
						minPosY = float.MaxValue;
					}
					checkLowestTarget();
					isMinusFound = true;
				}
			}
			return pressTurnEffectTargetIndex;
		}
		#endregion
	}
}
