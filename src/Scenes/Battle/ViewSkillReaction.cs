/*
 * Stages how battle actions look on screen: multi-target skill hits, single- and multi-target
 * restore skills, pass and not-enough-cost turns, the press-break deduction and the wait that
 * closes every action. Each coroutine runs its sub-coroutines by calling MoveNext in a loop and
 * yielding null, so the caller keeps control of timing instead of handing it to StartCoroutine. A
 * running lastReactionLength carries the animation time still left between phases. A phase that
 * waits it out takes it as its lead-in and then sets it to zero. Most paths end in endActionProc,
 * which waits for that time, the UI animations and dying units, then stops the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Peltevex.Scenes.Battle;
using Peltevex.Game.Battle;
using Peltevex.Game;
using Peltevex.Utility;
using Peltevex.Scenes.Battle.UI;
using TALVORA.Common;
using Peltevex.Scenes;
using Peltevex.Common.Flow;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Present;
using System.Linq;
using Peltevex.Scenes.Shop;
using Peltevex.Common;
using Ionic.Zlib;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Http;
using Peltevex.Scenes.Shop;
namespace Peltevex.Scenes.Battle {
	public partial class View : MonoBehaviour {		

		/// <summary>
		/// Plays a skill that hits several targets. The order is: focus on the target group, play
		/// the world effect, run each target's hit or repel with a stagger, then drain, repel
		/// close-up, physical counters, self conditions, self damage, endActionProc, and the
		/// press-break graph last. The Action object is shared state across all of this:
		/// setResultTarget, setRepeling and setResultUnit choose which result the next popup and
		/// reaction will read.
		/// </summary>
		private IEnumerator doSkillReactionMulti( Action action, Peltevex.Scenes.Battle.UI.View viewUI ) {
			SCObsBD skill = action.command_.Skill;
			SCObsActive active = skill.active;
			ModelDevil unit = action.Unit;
			ModelGroup.GroupType targetType = action.TargetType;
			bool isDrain = active.IsDrain();
			bool isHit = false;
			int drainHP = 0;
			int drainMP = 0;

			// 圧倒ダメージボーナスがつくかどうか最初に調べておく
			bool isPressBreak = false;
            // The press-break check is done before any effect plays. Its out name and count are
            // kept until after endActionProc, where AddPressBreakProc consumes them.
            if( action.IsPressAddBreak( out string pressBreakPsvName, out int pressBreakNum ) ) {
				isPressBreak = true;
			}
			// ユニットの状態異常の数を調べて効果値を決める
			action.DeBuffValidCheck();

			showGroup(targetType, true, false, true);
			CalcTargetCenter(action);
			// Starts as the first target and is reassigned in the loop, so the later drain and
			// self-condition steps see the last target handled.
			ModelDevil target = action.targetEffects_[0].Unit;

			List<ModelDevil> targetList = new List<ModelDevil>();
			foreach (var i in action.targetEffects_) {
				if (i.Unit != null) {
					targetList.Add(i.Unit);
				}
			}
			// A negative sp_idx means this method sets the hit-all camera itself and waits one
			// frame for it. When sp_idx is zero or more, the repel phase instead waits on
			// playingSpSkill_.
			if ( (int)skill.active.sp_idx < 0 ) {
				viewCamera_.setSkillHitAll( skill.active.anim_type, unit, targetList.ToArray());
				yield return null;
			}

			// Drain skills skip the world effect. Otherwise the method waits the effect's
			// hitDelay, so the per-target hits start when the world effect lands.
			if ( !isDrain ) {
				// ワールドエフェクト
				EffectSet worldEffectSet = createWorldEffect( skill.active.world_effect, action );
				if (worldEffectSet.attributes_ != null) {
					float hitDelay = worldEffectSet.attributes_.hitDelay_;
					StartCoroutine( PlayAreaSkillSE( skill, skill.active.se_world ) );
					var wait = WaitFor.seconds( hitDelay );
					while ( wait.MoveNext() ) yield return null;
				}
			}

			// Drain amounts are read here, before beginRepeling, and clamped at zero. A negative
			// hp_ or mp_ therefore reaches DrainReaction as 0.
			bool isAnyRepeling = unit != null && action.isAnySetResult(ActionResultType.Repel);
			if(isAnyRepeling) {
				if(isDrain) {
					drainHP = Mathf.Max(0, action.unitEffect_.hp_);
					drainMP = Mathf.Max(0, action.unitEffect_.mp_);
				}
				action.beginRepeling();
			}

			// This is the index of the target whose damage popup fires the press-turn effect. When
			// it is -1, the effect is played once, right after the first target is scheduled.
			int pressTurnEffectTargetIndex = GetPressturnEffectMultiTargetIndex( action );
			bool isPressEffectEnd = false;

			// 開始前に毎回演出を再生しておく
			var popupStart = new Action<bool>( isPopupStart => {
				PressturnEffectPlay( viewUI, action, unit );
			} );

			float lastReactionLength = 0f;
			EffectSet effectSet = default(EffectSet);
			// For each target, the action is pointed at index i before its popup and reaction are
			// played, so both read that target's result.
			for( int i = 0; i < action.numTargets_; i++ ) {
				float hitDelay = 0f;
				Action.Effect targetEffect = action.targetEffects_[i];
                target = targetEffect.Unit;
                var targetGeom = getUnitGameObject( target );
				bool isPressturnEffectTarget = (i == pressTurnEffectTargetIndex);
				action.setLastTargetFlag(i);
				action.setResultTarget(i);
				// Targets that are not repelled get a hit effect. When hit_effect_type is 1, only
				// target 0 creates one, and later targets reuse that effectSet, so a single shared
				// effect plays instead of one per unit.
				if (targetEffect.isNotSetResult(ActionResultType.Repel)) {
					// 全体にヒットエフェクト複数回出るの防止
					if (skill.active.hit_effect_type != 1 || (1 == skill.active.hit_effect_type && 0 == i)) {
						effectSet = createEffect(skill.active.hit_effect, targetGeom, target.SizeType2);
					}
					playDamagePopup( targetGeom, targetEffect, skill, false, effectSet.getHitDelay(), isPressturnEffectTarget ? popupStart : null, isPopup => {}, string.Empty );
					// The reaction time includes the hit delay, and lastReactionLength keeps the
					// longest seen. Example: a reaction of 0.9 with delay 0.3 gives 1.2.
					float roadTime = playReaction(targetGeom, targetEffect, effectSet.attributes_);
					hitDelay = effectSet.getHitDelay();
					roadTime += hitDelay;
					lastReactionLength = Mathf.Max(roadTime, lastReactionLength);
					isHit = true;
				}
				else {
					// A repelled target reuses whatever effectSet holds (the default one if it
					// comes first) and reserves at least 1.5 s.
					playDamagePopup( targetGeom, targetEffect, skill, false, effectSet.getHitDelay(), isPressturnEffectTarget ? popupStart : null, isPopup => {}, string.Empty );
					lastReactionLength = Mathf.Max(1.5f, lastReactionLength);
					hitDelay = 0;
				}
				// Analyze, conditions, battle info and unit updates are deferred by hitDelay so
				// they appear when the hit lands. The index goes in as a parameter because a C#
				// for-loop variable is a single shared variable, and a lambda capturing it would
				// see its final value.
				StartCoroutine( BattleCommon.WaitActionWithParam( hitDelay, action.targetEffects_[i].Unit, i, ( lTarget, index ) => {
					updateAnalyze( lTarget, action, false );
					updateConditions( action.targetEffects_[index], 0.1f );

					viewUI.addBattleInfo ( Action.StatusChangeString.CreateTarget ( action, index ) );
					updateUnit( lTarget );
					action.unitEffect_.ShowDmgPopupInfo();
					action.targetEffects_[index].ShowDmgPopupInfo();
				}, true ) );
				// エネミーが発生元だったら、最初のリアクション開始前に演出を出させる
				if(pressTurnEffectTargetIndex == -1 && ( isPressEffectEnd == false ) ) {
					PressturnEffectPlay(viewUI, action, unit);
					isPressEffectEnd = true;
				}

				// Targets are staggered by 0.4 s for PARTY_A/ENEMY_A skills and 0.1 s otherwise.
				// The elapsed delay is subtracted from the remaining time. Example with 0.4 s:
				// reactions of 1.2, 1.0 and 1.2 leave 0.8, then max(1.0, 0.8) - 0.4 = 0.6, then
				// 1.2 - 0.4 = 0.8.
				float delay = 0.1f;
				if ( skill.active.target == (byte)SCActive.Target.PARTY_A ||
					 skill.active.target == (byte)SCActive.Target.ENEMY_A ) {
					delay = 0.4f;
				}
				var wait = WaitFor.seconds( delay );
				while ( wait.MoveNext() ) yield return null;
				lastReactionLength -= delay;
			}

			// After every target is handled, the target buff line, the summoner buff message and
			// the caster's own conditions and info are posted.
			viewUI.addBattleInfo ( Action.StatusChangeString.CreateTargetBuff( action ) );

			EventManager.SafeTrigger( new EventSummonerMessage(){
				timing = ModelSummoner.MessageTiming.Buff,
			} );
			updateConditions( action.UnitEffect, 0.1f );

			viewUI.addBattleInfo( Action.StatusChangeString.CreateUnit( action ) );

			// The stagger subtraction can push the remaining time below zero, so it is clamped
			// before it is used as a wait.
			lastReactionLength = Mathf.Max(lastReactionLength, 0);
			// Drain runs only if at least one target was hit rather than repelled and the caster
			// is still alive. DrainReaction takes the remaining time as its lead-in, so the time
			// is reset afterwards.
			if ( isDrain && isHit && !unit.IsDead() ) {
				var drainWait = DrainReaction( lastReactionLength, skill, action, viewUI, unit, target, drainHP, drainMP );
				while ( drainWait.MoveNext() ) yield return null;
				lastReactionLength = 0f;
			}
			// Repel phase: waits for the remaining reactions plus 0.4 s and for any special skill
			// still playing, then shows only the caster with a camera aimed from the first target
			// back at it.
			if (unit != null && isAnyRepeling) {
				// クロースアップ演出実行
				lastReactionLength += 0.4f;	// クロースアップ開始まで感知する
				var wait = WaitFor.seconds(lastReactionLength);
				while ( wait.MoveNext() ) yield return null;
				if ((int)skill.active.sp_idx >= 0)
				{
					while ( playingSpSkill_ )
					{
						yield return null;
					}
				}

				showOneUnit(unit);

				target = action.targetEffects_[0].Unit;
				viewCamera_.setSkillHitSingle(skill.active.anim_type, target, unit);
				lastReactionLength = 0f;

				// Repels are counted first, so the decrement in the next loop reaches zero exactly
				// on the last repelled target.
				int numRepels = 0;
				for (int i = 0; i < action.numTargets_; i++) {
					if(action.targetEffects_[i].isNotSetResult(ActionResultType.Repel)) {
						continue;
					}
					numRepels++;
				}

				var isRepelMsgShow = false;
				// For each repelled target, beginRepeling, setRepeling(i) and setResultUnit load
				// that bounce into unitEffect_. The popup, reaction, press-turn refresh and
				// updates then run, and clearEffects empties the effect before the next one. Each
				// repel is followed by 0.4 s, and the repel message is shown only once.
				for (int i = 0; i < action.numTargets_; i++) {
					if(action.targetEffects_[i].isNotSetResult(ActionResultType.Repel)) {
						continue;
					}
					var unitGeom = getUnitGameObject(unit);
					numRepels--;
					action.beginRepeling();
					action.setRepeling(i);
					action.setResultUnit();

					// 全体にヒットエフェクト複数回出るの防止
					if (skill.active.hit_effect_type != 1 || (1 == skill.active.hit_effect_type && 0 == i)) {
						// The repel hit effect is created on the caster's object. The same
						// once-only rule for hit_effect_type 1 applies as in the target loop.
						effectSet = createEffect(skill.active.hit_effect, unitGeom, target.SizeType2);
					}
					playDamagePopup( unitGeom, action.unitEffect_, skill, false, effectSet.getHitDelay(), null, isPopup => {} , string.Empty);
					// Only the final repel gets last_ set to true, because numRepels was
					// decremented to zero just before this line.
					action.unitEffect_.last_ = ( 0 == numRepels ); // 最後はyesRaz演出を出す
					var reactionLength = playReaction(unitGeom, action.unitEffect_, effectSet.attributes_);
					lastReactionLength = Mathf.Max(reactionLength, lastReactionLength);
					viewUI.RefreshPressturn( unit.Group.PressTurn, action.pressturnConsumeResult_, true );
					updateAnalyze(unit, action, false);
					updateUnit(unit);
					action.unitEffect_.ShowDmgPopupInfo();
					action.unitEffect_.clearEffects(false);
					wait = WaitFor.seconds(0.4f);
					while ( wait.MoveNext() ) yield return null;
					if(!isRepelMsgShow) {
						viewUI.PlayAction( TALVORA.Text.Manager.GetText("battle_repel_damage"), 0, 10f);
						isRepelMsgShow = true;
					}
					lastReactionLength -= 0.4f;
				}
				// The 0.4 s subtractions can go negative, so the remaining time is clamped again.
				lastReactionLength = Mathf.Max(lastReactionLength, 0);

				updateConditions( action.UnitEffect, 0.1f );
				viewUI.addBattleInfo( Action.StatusChangeString.CreateUnit( action ) );

				viewUI.addBattleInfo ( Action.StatusChangeString.CreateUnitBuff( action ) );
			}

			// A fixed 0.045 s tail is added before the counter, condition and end phases consume
			// the remaining time.
			lastReactionLength += 0.045f;
			// Counters are played only while the caster is alive, and only for physical skills
			// where the target's tryCounter(true) succeeds. The loop stops as soon as a counter
			// kills the caster.
			if ( unit != null && !unit.IsDead() ) {
				// 倒されてなかったら反撃
				var unitGeom = getUnitGameObject( unit );
				ObjectUtil.setIdentify( unitGeom.gob_.transform );

				GameObject prevTargetGob = null;
				for ( int i = 0; i < action.numTargets_; i++ ) {
					// 反撃で倒されたら終了
					if ( unit.IsDead() ) {
						break;
					}
					Action.Effect targetEffect = action.targetEffects_[i];
					if ( skill.active.IsPhy() && targetEffect.tryCounter( true ) ) {
						target = targetEffect.Unit;
						var targetGeom = getUnitGameObject( target );

						// playCounterAnimation takes the previous counter target's object. When it
						// finishes, its Current holds the time still to wait, which is waited out
						// here and then zeroed.
						var wait = playCounterAnimation( action, viewUI, unitGeom, targetGeom, prevTargetGob, i, lastReactionLength, true );
						prevTargetGob = targetGeom.gob_;
						while ( wait.MoveNext() ) yield return null;
						lastReactionLength = (float)wait.Current;

						wait = BattleCommon.WaitActionWithParam( lastReactionLength, () => {}, true );
						while ( wait.MoveNext() ) yield return null;
						lastReactionLength = 0;
					}
				}
			}

			// 自身に状態異常付与の演出
			if ( unit != null && ExistConditionEffect(action.UnitEffect, target.Group.Summoner, action )) {
				var unitGeom = getUnitGameObject(unit);
				ObjectUtil.setIdentify(unitGeom.gob_.transform);

				var wait = playConditionEffect(lastReactionLength, action.unitEffect_, unitGeom, viewUI );
				while ( wait.MoveNext() ) yield return null;

				lastReactionLength = 0;
			}

			// 自傷ダメージ
			if ( unit != null && GetSelfDamage( unit, skill ) != 0 ) {
				var selfDamageWait = SelfDamage( lastReactionLength, skill, action, viewUI, unit, null );
				while ( selfDamageWait.MoveNext() ) yield return null;

				lastReactionLength = 0;
			}

			// The end wait absorbs whatever reaction time is left. The press-break graph plays
			// only after it.
			var wait1 = endActionProc( action, viewUI, lastReactionLength );
			while ( wait1.MoveNext() ) yield return null;

			// 圧倒効果が付いていたら要求グラフの演出
			if ( isPressBreak ) {
				var wait = AddPressBreakProc( action, viewUI, pressBreakPsvName, pressBreakNum, 0 );
				while ( wait.MoveNext() ) yield return null;
			}

		}

		/// <summary>
		/// Plays the caster's own restore result before the main restore. It shows the caster alone
		/// with a cast camera and applies the unit result after one frame. When skill or active is
		/// null, the EffectSet stays default and hitDelay stays 0. The unit display refreshes when
		/// the popup fires, and the method waits out the reaction without calling endActionProc.
		/// </summary>
		private IEnumerator RestoreBeforeProc( Action action, Peltevex.Scenes.Battle.UI.View viewUI, ModelSummoner oppositeSummoner ) {
			Action.Effect unitEffect = action.UnitEffect;
			ModelDevil unit = action.Unit;
			var unitGeom = getUnitGameObject(unit);
			SCObsBD skill = action.command_.Skill;

			viewCamera_.setSkillCast( unit, unit );
			showOneUnit( unit );
			yield return null;

			action.setResultUnit();

			float hitDelay = 0f;
			EffectSet effectSet = default(EffectSet);
			if ( skill != null && skill.active != null ) {
				effectSet = createEffect( skill.active.hit_effect, unitGeom, unit.SizeType2 );
				hitDelay = effectSet.getHitDelay();
			}
			playDamagePopup( unitGeom, action.unitEffect_, skill, false, hitDelay, null, isPopup => {
				updateUnit( unit );
			}, string.Empty );

			var reactionLength = playReaction(unitGeom, action.unitEffect_, effectSet.attributes_);

			var reactionWait = WaitFor.seconds( reactionLength );
			while ( reactionWait.MoveNext() ) yield return null;
		}

		/// <summary>
		/// Plays a restore skill on a single target, the first effect entry. The target's dead
		/// state is captured before setResultTargets applies the results, so a dead-to-alive change
		/// marks a resurrection.
		/// </summary>
		private IEnumerator restoreProcSkill( Action action, Peltevex.Scenes.Battle.UI.View viewUI, ModelSummoner oppositeSummoner ) {
			SCObsBD skill = action.command_.Skill;
			Action.Effect unitEffect = action.UnitEffect;
			ModelDevil unit = action.Unit;
			Action.Effect targetEffect = action.targetEffects_[0];
			ModelDevil target = action.targetEffects_[0].Unit;
			var targetGeom = getUnitGameObject(target);

			showOneUnit(target, true, false, false);
			CalcTargetCenter(action);

			bool prevDead = target.IsDead();

			// 開始前に毎回演出を再生しておく
			var popupStart = new Action<bool>( isPopupStart => {
				PressturnEffectPlay( viewUI, action, unit );
			} );

			action.setResultUnit();
			action.setResultTargets();
			updateAnalyze( action, false );
			updateUnit( target );
			// The hit camera is skipped only when the caster is non-null, in the target's group
			// and at the same index, which means it targets itself.
			if (unit == null || unit.IsSameGroup(target) == false || unit.Index != target.Index) // サモナースキルは同一対象の場合演出をスキップ
			{
				viewCamera_.setSkillMagicHitSingle(unit, target);
				showOneUnit(target);
			}
			yield return null;

			var effectSet = createEffect(skill.active.hit_effect, targetGeom, target.SizeType2);
			playDamagePopup( targetGeom, action.targetEffects_[0], skill, false, effectSet.getHitDelay(), popupStart, isPopup => {}, string.Empty );

			float lastReactionLength;
			// A resurrected target plays only playResurrect, waited in full. Its remaining time is
			// 0 instead of the reaction length.
			if ( prevDead && !target.IsDead() ) {
				// 蘇生設定の時は蘇生演出だけ再生
				lastReactionLength = 0f;
				var wait = playResurrect( target, targetGeom );
				while ( wait.MoveNext() ) yield return null;
			}
			else {
				lastReactionLength = playReaction( targetGeom, action.targetEffects_[0], effectSet.attributes_ );
			}
			updateConditions( action.targetEffects_[0], 0.1f );
			viewUI.addBattleInfo( Action.StatusChangeString.CreateTarget( action ) );

			updateConditions( action.unitEffect_, 0.1f );
			viewUI.addBattleInfo( Action.StatusChangeString.CreateUnit( action ) );

			viewUI.addBattleInfo ( Action.StatusChangeString.CreateTargetBuff ( action ) );

			EventManager.SafeTrigger( new EventSummonerMessage(){
				timing = ModelSummoner.MessageTiming.Buff,
			} );

			unitEffect.ShowDmgPopupInfo();
			targetEffect.ShowDmgPopupInfo();

			// 自身に状態異常付与の演出
			if ( unit != null && ExistConditionEffect( action.UnitEffect, oppositeSummoner, action ) ) {
				var unitGeom = getUnitGameObject(unit);
				var wait = playConditionEffect(lastReactionLength, action.unitEffect_, unitGeom, viewUI );
				while ( wait.MoveNext() ) yield return null;

				lastReactionLength = 0;
			}

			// 自傷ダメージ
			if ( unit != null && GetSelfDamage( unit, skill ) != 0 ) {
				var selfDamageWait = SelfDamage( lastReactionLength, skill, action, viewUI, unit, target );
				while ( selfDamageWait.MoveNext() ) yield return null;

				lastReactionLength = 0;
			}

			var wait1 = endActionProc( action, viewUI, lastReactionLength );
			while ( wait1.MoveNext() ) yield return null;
		}

		/// <summary>
		/// Plays a restore skill over every target entry. It refreshes the living list when
		/// resurrection occurs, plays one reaction per target with staggers, and then runs the
		/// caster's press-turn, condition, self-damage and end phases.
		/// </summary>
		private IEnumerator restoreProcSkillMulti( Action action, Peltevex.Scenes.Battle.UI.View viewUI, ModelSummoner oppositeSummoner ) {
			ModelDevil target = null;
			SCObsBD skill = action.command_.Skill;
			SCObsActive active = skill.active;
			Action.Effect unitEffect = action.UnitEffect;
			ModelDevil unit = action.Unit;
			var gameManager = BattleCommon.Singleton<GameManager>.Instance;
			ModelGroup.GroupType targetType = action.TargetType;
			bool isDrain = active.IsDrain();

			showGroup(targetType, true, false, true);
			if(action.numTargets_ > 0) {
				target = action.targetEffects_[0].Unit;
			}

			action.setResultUnit();
			if(unit != null) {
				// If any target has a Resurrect result, the caster's side (player or enemy)
				// rebuilds its living list once; the break stops further scans.
				for (int i = 0; i < action.numTargets_; i++) {
					var targetEffect = action.targetEffects_[i];
					if(targetEffect.isSetResult(ActionResultType.Resurrect)) {
						if (unit.IsPlayer) {
							gameManager.PlayerData.UpdateLivingListWithAll();
						}
						else {
							gameManager.EnemyData.UpdateLivingListWithAll();
						}
						break;
					}
				}
				// The camera prefers the first target, then the caster. With no caster it uses the
				// first target's side, or the unit effect's side when there are no targets.
				viewCamera_.setSkillRestoreHitAll(target != null ? target : unit);
			}
			else if(action.numTargets_ > 0) {
				viewCamera_.setSkillRestoreHitAll(action.targetEffects_[0].IsPlayer);
			}
			else {
				viewCamera_.setSkillRestoreHitAll(unitEffect.IsPlayer);
			}

			CalcTargetCenter(action);
			playerFormationEnemyTurn_.copyTo(playerPositions_);
			yield return null;

			// With no targets, the world effect and its hitDelay wait are skipped.
			if ( !isDrain && action.numTargets_ > 0 ) {
				EffectSet worldEffectSet = createWorldEffect( skill.active.world_effect, action );
				if (worldEffectSet.attributes_ != null) {
					float hitDelay = worldEffectSet.attributes_.hitDelay_;
					StartCoroutine( PlayAreaSkillSE( skill, skill.active.se_world ) );
					var wait = WaitFor.seconds( hitDelay );
					while ( wait.MoveNext() ) yield return null;
				}
			}

			float lastReactionLength = 0f;
			EffectSet effectSet = default(EffectSet);
			for (int i = 0; i < action.numTargets_; ++i) {
				var targetEffect = action.targetEffects_[i];
				target = action.targetEffects_[i].Unit;
				var targetGeom = getUnitGameObject(target);
				// prevDead is read after setResultUnit but before setResultTarget(i) applies this
				// target's result, so a resurrection is seen as dead then alive.
				bool prevDead = target.IsDead();
				action.setLastTargetFlag(i);
				action.setResultTarget(i);
				int targetSize = target.SizeType;
				// 全体にヒットエフェクト複数回出るの防止
				if (skill.active.hit_effect_type != 1 || (1 == skill.active.hit_effect_type && 0 == i)) {
					effectSet = createEffect(skill.active.hit_effect, targetGeom, target.SizeType2);
				}
				playDamagePopup( targetGeom, action.targetEffects_[i], skill, false, effectSet.getHitDelay(), null, isPopup => {}, string.Empty );

				// The particle system's main duration sets a floor on the reaction time, so a long
				// particle is not cut off by a shorter animation.
				var duration = (null != effectSet.particleSystem_ ? effectSet.particleSystem_.main.duration : 0f);
            
                float reactionLength;
				if ( prevDead && !target.IsDead() ) {
					// 蘇生設定のときは蘇生演出だけ再生
					reactionLength = 0f;
					var wait = playResurrect( target, targetGeom );
					while ( wait.MoveNext() ) yield return null;
				}
				else {
					reactionLength = Mathf.Max(playReaction(targetGeom, action.targetEffects_[i], effectSet.attributes_),duration);
				}
				lastReactionLength = Mathf.Max(reactionLength, lastReactionLength);
				// Unlike the damage path, target updates here happen at once rather than after
				// hitDelay.
				updateAnalyze( target, action, false );
				updateUnit( target );
				updateConditions( action.targetEffects_[i], 0.1f );
				viewUI.addBattleInfo( Action.StatusChangeString.CreateTarget( action, i ) );
				unitEffect.ShowDmgPopupInfo();
				targetEffect.ShowDmgPopupInfo();

				float delay;
				// This uses the same stagger rule as the damage path: 0.4 s for PARTY_A/ENEMY_A,
				// 0.1 s otherwise, subtracted from the remaining time.
				switch ( skill.active.target ) {
					case (byte)SCActive.Target.PARTY_A:
					case (byte)SCActive.Target.ENEMY_A:
						delay = 0.4f;
						break;
					default:
						delay = 0.1f;
						break;
				}
				var delayWait = WaitFor.seconds( delay );
				while ( delayWait.MoveNext() ) yield return null;
				lastReactionLength -= delay;
			}

			viewUI.addBattleInfo ( Action.StatusChangeString.CreateTargetBuff( action ) );

			EventManager.SafeTrigger( new EventSummonerMessage(){
				timing = ModelSummoner.MessageTiming.Buff,
			} );
			updateUnit(unit);
			// The press-turn effect plays once, after all targets, rather than from a popup
			// callback.
			PressturnEffectPlay(viewUI, action, unit);

			updateConditions( unitEffect, 0.1f );
			viewUI.addBattleInfo( Action.StatusChangeString.CreateUnit( action ) );

			// The remaining time is clamped at zero and then gets the same 0.045 s tail as the
			// damage path.
			lastReactionLength = Mathf.Max(lastReactionLength, 0) + 0.045f;

			// 自身に状態異常付与の演出
			if ( unit != null && ExistConditionEffect( unitEffect, oppositeSummoner, action ) ) {
				var unitGeom = getUnitGameObject(unit);
				var wait = playConditionEffect(lastReactionLength, unitEffect, unitGeom, viewUI );
				while ( wait.MoveNext() ) yield return null;
				lastReactionLength = 0;
			}

			// 自傷ダメージ
			if ( unit != null && GetSelfDamage( unit, skill ) != 0 ) {
				var selfDamageWait = SelfDamage( lastReactionLength, skill, action, viewUI, unit, null );
				while ( selfDamageWait.MoveNext() ) yield return null;

				lastReactionLength = 0;
			}

			var wait2 = endActionProc( action, viewUI, lastReactionLength );
			while ( wait2.MoveNext() ) yield return null;
		}

		/// <summary>
		/// Ends a pass turn. It refreshes the caster's press turns. If a condition effect applies,
		/// it shows the caster alone with a 0.6 s lead and waits 0.5 s more, then ends with no
		/// leftover time.
		/// </summary>
		private IEnumerator actionPass( Action action, Peltevex.Scenes.Battle.UI.View viewUI, ModelSummoner oppositeSummoner ) {
			Action.Effect unitEffect = action.UnitEffect;
			ModelDevil unit = action.Unit;

			if(unit != null) {
				viewUI.RefreshPressturn( unit.Group.PressTurn, action.pressturnConsumeResult_, true );
				updateUnit( unit );
			}

			// 状態異常付与判定の演出
			if ( unit != null && ExistConditionEffect( unitEffect, oppositeSummoner, action ) ) {
				var unitGeom = getUnitGameObject(unit);

				// 該当デビルだけ表示して行動表示
				showOneUnit(unit, true, false, false );
				var wait = playConditionEffect(0.6f, unitEffect, unitGeom, viewUI, false );
				while ( wait.MoveNext() ) yield return null;

				wait = WaitFor.seconds( 0.5f );
				while ( wait.MoveNext() ) yield return null;
			}

			var wait2 = endActionProc( action, viewUI, 0f );
			while ( wait2.MoveNext() ) yield return null;
		}


		// コストが足りない場合
		private IEnumerator actionNotEnoughCost( Action action, Peltevex.Scenes.Battle.UI.View viewUI, ModelSummoner oppositeSummoner ) {
			Action.Effect unitEffect = action.UnitEffect;
			ModelDevil unit = action.Unit;

			hideGroup(ModelGroup.GroupType.Player);
			hideGroup(ModelGroup.GroupType.Enemy);
			showOneUnit(unit, true, true, false);
			viewCamera_.setSkillCast( unit, null );
			if(unit != null) {
				viewUI.RefreshPressturn( unit.Group.PressTurn, action.pressturnConsumeResult_, true );
				updateUnit( unit );

				if ( unit.IsEnemy ) {
					enemyUnitStatus_[ unit.Index ].ResetTargetPos();
				}
			}
			float lastReactionTime = 1.3f;

			// 状態異常付与判定の演出
			if ( unit != null && ExistConditionEffect( action.unitEffect_, oppositeSummoner, action ) ) {
				var unitGeom = getUnitGameObject(unit);
				var wait = playConditionEffect(lastReactionTime, action.unitEffect_, unitGeom, viewUI, false );
				while ( wait.MoveNext() ) yield return null;

				lastReactionTime = 0;
			}

			var wait2 = endActionProc( action, viewUI, lastReactionTime );
			while ( wait2.MoveNext() ) yield return null;
		}

		// 圧倒グラフ追加
		private IEnumerator AddPressBreakProc( Action action, Peltevex.Scenes.Battle.UI.View viewUI, string psvName, int num, float reactionWait ) {
			ModelDevil unit = action.Unit;
			ModelGroup group = unit.Group;
			ModelDevil target = action.targetEffects_[ 0 ].Unit;

			int preNum = group.PressTurn.Count;
			if( preNum <= 0 ) {
				yield break;
			}
			if(action.IsBossFollowDie()) {
				// 2体目のボスがHP0から復活して、2体目が死んで1体目登場時は演出をとばしておく
				yield break;
			}


			// 演出を見た後にアイコンを減らしたいので
			// ウェイトを取っておく
			var wait = WaitFor.seconds( reactionWait + 0.5f );
			while ( wait.MoveNext() ) yield return null;

			// Removal stops at the first failed decPressTurn. decNum is what was actually removed.
			// Example: preNum 4, num 2, and both calls succeed, so Count is 2 and decNum is 4 - 2
			// = 2.
			for( int i = 0; i < num; ++i ) {
				if( false == group.decPressTurn() ) {
					break;
				}
			}

			BattleCommon.Singleton<GameManager>.Instance.Ev.Info( psvName );

			// The refresh is reported as damage consumption, not as a skill action.
			PressturnConsumeResult pressConsume = default(PressturnConsumeResult);
			pressConsume.reset();
			int dec_num = preNum - group.PressTurn.Count;
			pressConsume.isDamage = true;
			pressConsume.decNum = dec_num;
			pressConsume.isSkillAction = false;
			viewUI.RefreshPressturn( unit.Group.PressTurn, pressConsume, true );

			// 演出終了まで待つ
			while( viewUI.IsPlayingPressturnAnimation() ) {
				yield return null;
			}
		}

		/// <summary>
		/// Plays the area sound at once and ends in the same step. A non-empty skillSE is played by
		/// name; otherwise the skill-based overload is used.
		/// </summary>
		private IEnumerator PlayAreaSkillSE(SCObsBD skill, string skillSE="")
		{
			// ペルソナが到達する前になってしまうので変に待たなくていいので無いままに
			if (skillSE.Length  > 0)
			{
				PlayHitSE(skillSE);
			}
			else
			{
				PlayHitSE(skill);
			}
			yield break;
		}

		/// <summary>
		/// Common end of every action. It waits reactionWait and any analyze animation, then hides
		/// the analyze panel if the unit it shows has died. Unless IsBossFollowDie is true, it
		/// waits 0.045 s and the press-turn effect and animation. Finally it waits until no unit is
		/// dying and stops the camera.
		/// </summary>
		private IEnumerator endActionProc( Action action, Peltevex.Scenes.Battle.UI.View viewUI, float reactionWait ) {
			ModelDevil unit = action.Unit;
			ModelDevil target = action.targetEffects_[ 0 ].Unit;
			var wait = WaitFor.seconds( reactionWait );
			while ( wait.MoveNext() ) yield return null;

			while ( viewUI.IsPlayingDevilAnalyzeAnimation() ) {
				yield return null;
			}

			var devilAnalyzeCloseFunc = new Action<ModelGroup>( group => {
				// The event is sent with -1, and a listener writes the currently analyzed index
				// into it. If it is still -1, no check is made.
				var eventAnalyzeTarget = new EventAnalyzeTarget(targetIndex: -1);
				EventManager.SafeTrigger( eventAnalyzeTarget );
				if ( eventAnalyzeTarget.targetIndex != -1 ) {
					var unitDevil = group.getUnitByIndex(eventAnalyzeTarget.targetIndex);
					if ( unitDevil != null && unitDevil.IsDead() ) {
						EventManager.SafeTrigger( new EventAnalyzeShow( false ) );
					}
				}
			} );

			// The caster's group is checked when the caster is an enemy. Otherwise the first
			// target's group is checked, and only if it is the enemy group.
			if ( unit != null && unit.Group.Type == ModelGroup.GroupType.Enemy ) {
				devilAnalyzeCloseFunc.Invoke( unit.Group );
			}
			else if ( target != null && target.Group.Type == ModelGroup.GroupType.Enemy ) {
				devilAnalyzeCloseFunc.Invoke( target.Group );
			}

			if ( !action.IsBossFollowDie() ) {
				wait = WaitFor.seconds( 0.045f );
				while ( wait.MoveNext() ) yield return null;

				while ( viewUI.IsPlayingPressturnEffect() ) {
					yield return null;
				}

				while ( viewUI.IsPlayingPressturnAnimation() ) {
					yield return null;
				}
			}
			while ( procDyingFlags_.exists() ) {
				yield return null;
			}

			viewCamera_.stop();
		}

		/// <summary>
		/// Forwards the devil to the camera's cooperative view.
		/// </summary>
		public void SetGKCoopCamra(ModelDevil devil)
		{
			viewCamera_.setCoop(devil);
		}

		// 行動者がHPを減らすスキル実行時
		public IEnumerator OtherAction( Action action, Peltevex.Scenes.Battle.UI.View viewUI,  ModelDevil unit,  ModelDevil target, SCObsBD skill, float reactionLength )
		{
			// 自傷ダメージ
			if ( GetSelfDamage( unit, skill ) != 0 ) {
				var selfDamageWait = SelfDamage( reactionLength, skill, action, viewUI, unit, target );
				while ( selfDamageWait.MoveNext() ) yield return null;
			}
		}

		/// <summary>
		/// ユニットがヒットした時のサモナーメッセージ
		/// </summary>
		/// <param name="unit">発動元</param>
		/// <param name="target">攻撃対象</param>
		private void DisplaySummonerSkillWithHit(
			ModelDevil unit,
			ModelDevil target )
		{
			// Posts a separate Hit-timing message for the caster's group and the target's group,
			// skipping null units. Both are posted even when the two units share a group.
			if ( unit != null )
			{
				EventManager.SafeTrigger( new EventSummonerMessage()
				{
					group = unit.Group,
					timing = ModelSummoner.MessageTiming.Hit,
				} );
			}
			if ( target != null )
			{
				EventManager.SafeTrigger( new EventSummonerMessage()
				{
					group = target.Group,
					timing = ModelSummoner.MessageTiming.Hit,
				} );
			}
		}

		/// <summary>
		/// ユニットがヒットした時のサモナーメッセージ
		/// </summary>
		private void DisplaySummonerSkillWithHit()
		{

		}

		/// <summary>
		/// Hides both groups and re-activates only the caster's position object, chosen by
		/// unit.Index in the player or enemy array. unit must be non-null.
		/// </summary>
		public void beginSkillCast( ModelDevil unit )
		{
			// 全員消去
			hideGroup( ModelGroup.GroupType.Enemy );
			hideGroup( ModelGroup.GroupType.Player );

			// 行動者のみ表示
			if ( unit.Group.Type == ModelGroup.GroupType.Player ) {
				playerPositions_[ unit.Index ].gameObject.SetActive( true );
			}
			else {
				enemyPositions_[ unit.Index ].gameObject.SetActive( true );
			}
		}
	}
} // namespace
