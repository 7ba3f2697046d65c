/*
 * Plays a battle unit's reaction to being hit: damage, duck, death and resurrection animations,
 * plus hit number popups and hit sounds, all as helpers and coroutines on the partial View.
 * playReaction picks a reaction from the effect's result type, starts the damage motion, a duck
 * slide or the playDie coroutine, and returns how many seconds the caller should wait. Death and
 * resurrection fade the unit's renderers over 0.8 seconds, either through an EffectDeathResurrect
 * instance or by switching materials to Fade and driving alpha, and afterwards restore the
 * original materials. setDamagePopup picks a popup prefab and vertical offset by hit type, starts
 * it at the target's camera target position, and reports its start and end through callbacks and
 * events. procDyingFlags_ gets a flag when playDie begins and loses it when playDie finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Game;
using Peltevex.Game.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Scenes.Battle.UI.GK;
using Peltevex.Sys.Sound.SE;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle {
	/**
		戦闘シーン View
	*/
	public partial class View : MonoBehaviour {

		//==========================================================
		// private 関数
		//==========================================================

		private float playAnimation(Animator animator, AnimationID id, float offset = 0.0f)
		{
			// A missing animator, or one on an object inactive in the hierarchy, gives 0 so the
			// caller adds no wait for a hidden unit.
			if (null == animator || !animator.gameObject.activeInHierarchy) {
				return 0.0f;
			}
			// Idle is played directly by state name; every other id is set as a trigger. A nonzero
			// offset advances the animator that many seconds at once. The returned length is that
			// of the state layer 0 is in after the optional update.
			if (AnimationID.Idle == id) {
				animator.Play(AnimationNames[(int)id]);
				if (0 != offset) {
					animator.Update(offset);
				}
				return animator.GetCurrentAnimatorStateInfo(0).length;
			}
			animator.SetTrigger(AnimationNames[(int)id]);
			if (0 != offset) {
				animator.Update(offset);
			}
			return animator.GetCurrentAnimatorStateInfo(0).length;
		}

		/// <summary>
		/// Returns the seconds to wait. With damage motion control the trigger is fired later by
		/// procPlayDamage, so the wait is the fixed 2.0 plus the attributes' damage time and extra
		/// camera time; without it the trigger fires now and the wait is 2.0.
		/// </summary>
		private float playDamageAnimation(Animator animator, EffectAttributes attributes)
		{
			if (null == animator) {
				return 0.0f;
			}
			if (null != attributes && attributes.hasDamageMotionControl()) {
				StartCoroutine(procPlayDamage(animator, attributes));
				return GetTotalDamageMotionDuration() + attributes.getDamageTime() + attributes.addCameraTime_;
			}
			ChangeToDamage(animator);
			return GetTotalDamageMotionDuration();
		}

		private void ChangeToDamage(Animator animator)
		{
			if (!animator.gameObject.activeInHierarchy) {
				return;
			}
			animator.SetTrigger(AnimationNames[(int)AnimationID.Damage]);
		}

		/// <summary>
		/// A fixed 2 seconds, not read from any clip.
		/// </summary>
		private float GetTotalDamageMotionDuration()
		{
			return 2.0f; // ちょっと長めに設定しておく
		}

		/// <summary>
		/// Every deadline is measured on time, counted from the coroutine's start. Example:
		/// damageDelay_ 0.2, damagePause_ 0.3, damageResume_ 1.0 triggers at about 0.2s, freezes at
		/// about 0.5s and resumes at about 1.0s. If damageResume_ has already passed when the pause
		/// ends, speed goes back to 1 in the same frame.
		/// </summary>
		private IEnumerator procPlayDamage(Animator animator, EffectAttributes attributes)
		{
			float time = 0.0f;
			while (time < attributes.damageDelay_) {
				time += Time.deltaTime;
				yield return null;
			}
			ChangeToDamage(animator);
			if (attributes.hasDamageMotionPause()) {
				float pausetime = 0.0f;
				while (pausetime < attributes.damagePause_) {
					time += Time.deltaTime;
					pausetime += Time.deltaTime;
					yield return null;
				}
				animator.speed = 0.0f;
				while (time < attributes.damageResume_) {
					time += Time.deltaTime;
					yield return null;
				}
				animator.speed = 1.0f;
			}
		}

		private IEnumerator playDuck(GameObject unitGO, int unitSize)
		{
			Vector3 origin = unitGO.transform.localPosition;
			// The slide distance grows with size. Example: unitSize 0 moves one DuckOffset, and
			// unitSize 2 moves three.
			Vector3 target = origin - unitGO.transform.right * DuckOffset * (unitSize + 1);
			float invTime = 1.0f / 0.2f;
			float time = 0.0f;
			while (time < 0.2f) {
				unitGO.transform.localPosition = Vector3.Lerp(origin, target, time * invTime);
				yield return null;
				time += Time.deltaTime;
			}
			// Snapping to the target and later to the origin removes whatever the last frame's
			// lerp or damp left over, because both loops stop on elapsed time and not on position.
			unitGO.transform.localPosition = target;

			invTime = 1.0f / 0.4f;
			time = 0.0f;
			Vector3 velocity = Vector3.zero;
			while (time < 0.4f) {
				unitGO.transform.localPosition = Vector3.SmoothDamp(unitGO.transform.localPosition, origin,
					ref velocity, DuckDampTime);
				yield return null;
				time += Time.deltaTime;
			}
			unitGO.transform.localPosition = origin;
		}

		/// <summary>
		/// Estimates playDie's length for callers: damageDelay_ + hitDelay_ + 0.8 fade, or 0.4 +
		/// 0.8 = 1.2 without attributes. Example: delays 0.3 and 0.6 give 1.7. playDie can run
		/// longer while it waits for the effect's duration_.
		/// </summary>
		private float getDieTime(EffectAttributes attributes)
		{
			float time = 0.0f;
			if (null != attributes) {
				time += attributes.damageDelay_;
				time += attributes.hitDelay_;
			} else {
				time += 0.4f;	// 適当に決めた時間
			}
			time += 0.8f;	// 0.8秒で完全に消える
			return time;
		}

		private EffectDeathResurrect playDeathEffect(GameObject gob, int targetSize, float targetRadius)
		{
			// A null return makes playDie fall back to the plain alpha fade.
			if (GameManager.IsLightMode) return null;

			GameObject effectDeath = Instantiate(effectDeathPrefab_);
			Transform attackParser = DevilAttributes.find(gob, Game.Battle.Effect.GROUND);
			ObjectUtil.setParentIdentifyTR(effectDeath.transform, attackParser);
			SetEffectScale(effectDeath, targetSize, targetRadius);
			return effectDeath.GetComponent<EffectDeathResurrect>();
		}

		// 死亡演出
		private IEnumerator playDie(ModelDevil unit, UnitGeometry unitGeom, Animator animator, EffectAttributes attributes, bool playAnim)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			// 死亡時にstate付与状態が残っていたらクリアする.
			clearConditionEffect(unitGeom.gob_);

			// This flag is removed only as the last step of this coroutine.
			int flag = procDyingFlags_.add();

			float animWholeTime = 0.0f;
			EffectDeathResurrect effectDeath = null;
			float time;
			// animWholeTime is the total time since the coroutine started and runs through every
			// phase, so hitDelay_ and the effect's duration_ are deadlines from the start, not
			// extra waits. Each branch ends with the pose frozen at speed 0 and the death effect
			// spawned. Without an animator, the coroutine goes straight to the sounds and the fade
			// with no effect.
			if (null != animator) {
				if (null != attributes) {
					// だめ〜じだめ〜じでアニメーションが始まるまでのDelay
					while (animWholeTime < attributes.damageDelay_) {
						yield return null;
						animWholeTime += Time.deltaTime;
					}
					if (playAnim) {
						animator.SetTrigger(AnimationNames[(int)AnimationID.Damage]);
					}
					// Waits 0.1 s for each clip in layer 0's current clip info: 0.1 s for one
					// clip, 0.2 s while two clips blend.
					float waitTime = 0.1f * animator.GetCurrentAnimatorClipInfo(0).Length;
					time = 0.0f;
					while (time < waitTime) {
						yield return null;
						time += Time.deltaTime;
						animWholeTime += Time.deltaTime;
					}
					// モデルが焦げ落ちる　感じのエフェクトを発生させ、焦げ落ちながら減衰する
					animator.speed = 0.0f;
					while (animWholeTime < attributes.hitDelay_) {
						yield return null;
						animWholeTime += Time.deltaTime;
					}
					effectDeath = playDeathEffect(unitGeom.gob_, unit.SizeType2,
						unitGeom.attributes_.radius_);
				} else if (playAnim) {
					animator.SetTrigger(AnimationNames[(int)AnimationID.Damage]);
					float waitTime = 0.1f * animator.GetCurrentAnimatorClipInfo(0).Length;
					while (animWholeTime < waitTime) {
						yield return null;
						animWholeTime += Time.deltaTime;
					}
					// モデルが焦げ落ちる　感じのエフェクトを発生させ、焦げ落ちながら減衰する
					animator.speed = 0.0f;
					effectDeath = playDeathEffect(unitGeom.gob_, unit.SizeType2,
						unitGeom.attributes_.radius_);
				} else {
					while (animWholeTime < 0.4f) {
						yield return null;
						animWholeTime += Time.deltaTime;
					}
					// モデルが焦げ落ちる　感じのエフェクトを発生させ、焦げ落ちながら減衰する
					animator.speed = 0.0f;
					effectDeath = playDeathEffect(unitGeom.gob_, unit.SizeType2,
						unitGeom.attributes_.radius_);
				}
			}
			gm.Sound.Dvl.Play(unit, ModelDevil.Voice.Dead);
			gm.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_DVL_DISAPR_VFX);

			// Fade progress is time * invTime, going from 0 to about 1 over 0.8 s. The effect gets
			// the progress directly; otherwise alpha runs from 1 down to 0 on materials switched
			// to Fade, whose previous modes are kept in prevModes.
			time = 0.0f;
			float invTime = 1.0f / 0.8f;
			ObjectUtil.BlendMode[] prevModes = null;
			if (null == effectDeath) {
				prevModes = ObjectUtil.setMaterials(unitGeom.renderers_,
					ObjectUtil.BlendMode.Fade);
			} else {
				effectDeath.SetMaterials(unitGeom.renderers_);
			}
			while (time <= 0.8f) {
				if (null != effectDeath) {
					effectDeath.UpdateMaterial(unitGeom.renderers_, time * invTime);
				} else {
					Color col = Color.white;
					col.a = 1.0f - time * invTime;
					ObjectUtil.setColor(unitGeom.renderers_, col);
				}
				yield return null;
				time += Time.deltaTime;
				animWholeTime += Time.deltaTime;
			}
			// Holds the effect until the total elapsed time reaches its duration_.
			if (null != effectDeath) {
				while (animWholeTime < effectDeath.duration_) {
					animWholeTime += Time.deltaTime;
					yield return null;
				}
			}

			// The animator is reset to speed 1 but disabled, so it stays off until playResurrect
			// enables it again.
			if (null != animator) {
				animator.speed = 1.0f;
				animator.enabled = false;
			}

			// Restores white color and the saved materials, or lets the effect restore them,
			// before destroying the effect and marking the unit dead.
			if (null == effectDeath) {
				ObjectUtil.setColor(unitGeom.renderers_, Color.white);
				ObjectUtil.restoreMaterials(unitGeom.renderers_, prevModes);
			} else {
				effectDeath.RestoreMaterials(unitGeom.renderers_);
				Destroy(effectDeath.gameObject);
			}
			setDead(unitGeom.gob_);

			procDyingFlags_.remove(flag);
		}

		// 蘇生演出
		private IEnumerator playResurrect(ModelDevil unit, UnitGeometry unitGeom)
		{
			// Reverses the death fade. The effect is instantiated without the light mode check,
			// and the unit is set alive before the fade. The animator stays frozen while the
			// effect's progress runs from 1 to 0, or the alpha runs from 0 to 1.
			GameObject effectResurrectObj = Instantiate(effectResurrectPrefab_);
			Transform attr = DevilAttributes.find(unitGeom.gob_, Game.Battle.Effect.GROUND);
			ObjectUtil.setParentIdentify(effectResurrectObj.transform, attr);

			EffectDeathResurrect effectResurrect = effectResurrectObj.GetComponent<EffectDeathResurrect>();
			setAlive(unit);
			Animator animator = unitGeom.animator_;
			if (null != animator) {
				animator.enabled = true;
				animator.speed = 0.0f;
			}
			float time = 0.0f;
			float invTime = 1.0f / 0.8f;
			ObjectUtil.BlendMode[] prevModes = null;
			if (null != effectResurrect) {
				effectResurrect.SetMaterials(unitGeom.renderers_);
			} else {
				prevModes = ObjectUtil.setMaterials(unitGeom.renderers_,
				ObjectUtil.BlendMode.Fade);
			}
			while (time <= 0.8f) {
				if (null != effectResurrect) {
					effectResurrect.UpdateMaterial(unitGeom.renderers_, 1.0f - time * invTime);
				} else {
					Color col = Color.white;
					col.a = time * invTime;
					ObjectUtil.setColor(unitGeom.renderers_, col);
				}
				yield return null;
				time += Time.deltaTime;
			}
			if (null != animator) {
				animator.speed = 1.0f;
			}
			if (null != effectResurrect) {
				// time keeps counting from the fade's start, so this waits only for whatever part
				// of duration_ is left after the 0.8 s fade.
				while (time < effectResurrect.duration_) {
					time += Time.deltaTime;
					yield return null;
				}
				effectResurrect.RestoreMaterials(unitGeom.renderers_);
				Destroy(effectResurrectObj);
			} else {
				ObjectUtil.setColor(unitGeom.renderers_, Color.white);
				ObjectUtil.restoreMaterials(unitGeom.renderers_, prevModes);
			}
		}

		/**
			対カウンター攻撃アニメ
		*/
		private IEnumerator playCounterAnimation(Action action, UI.View viewUI, UnitGeometry unitGeom, UnitGeometry targetGeom,
			GameObject prevTargetGob, int targetIndex, float lastReactionLength,
			bool cameraChange)
		{
			ModelDevil unit = action.Unit;
			Action.Effect targetEffect = action.targetEffects_[targetIndex];
			ModelDevil target = targetEffect.Unit;

			// Waits for the previous target's reaction to finish before the action switches to
			// counter mode. The counter calls then run in a fixed order: beginCounter, setCounter,
			// setResultUnit and setResultTarget for this target index.
			float time = 0.0f;
			while (time < lastReactionLength) {
				time += Time.deltaTime;
				yield return null;
			}
			action.beginCounter();
			action.setCounter(targetIndex);
			action.setResultUnit();
			action.setResultTarget(targetIndex);
			action.unitEffect_.last_ = true;

			// ユニットだけ表示状態に移行する
			showOneUnit(action.unitEffect_.Unit, true, false, false);

			// With a camera change, positions are reset, the target is shown and the camera is
			// re-aimed. attackMovePhysical is then stepped once per frame here rather than started
			// as its own coroutine. Without a camera change, only the attack animation plays, 0.8
			// s in, followed by the voice and a 0.5 s wait.
			if (cameraChange) {
				if (null != prevTargetGob) {
					prevTargetGob.transform.localPosition = Vector3.zero;
				}
				// ターゲットユニットを表示する.
				showOneUnit(target, true, false, false);
				if (target.IsEnemy) {
					HideEnemyGauge();
				}

				// カメラを差し替え攻撃主に寄る
				unitGeom.gob_.transform.localPosition = Vector3.zero;
				viewCamera_.setAttack(target, unit);	// カメラターゲットが変わったので、setAttackしなおす.
				IEnumerator move = attackMovePhysical(target, unit);
				while (move.MoveNext()) {
					yield return null;
				}
			} else {
				// カメラを変えない場合でも、アニメーションだけは行う.
				playAnimation(targetGeom.animator_, AnimationID.Attack, 0.8f);
				playVoice(target, ModelDevil.Voice.Attack);
				time = 0.0f;
				while (time < 0.5f) {
					time += Time.deltaTime;
					yield return null;
				}
			}

			viewUI.PlayAction(targetEffect.getCounterSkillName(), 0, 10.0f);
			// The original attacker now plays the reaction, with 0.5 s added, and gets a physical
			// popup with no skill, no delay and a callback that does nothing.
			lastReactionLength = playReaction(unitGeom, action.unitEffect_, null) + 0.5f;
			playDamagePopup(unitGeom, action.unitEffect_, null, true, 0.0f, null, isPopup => {}, string.Empty);

			updateAnalyze(unit, action, true);
			updateUnit(unit, null, true);

			viewUI.addBattleInfo(Action.StatusChangeString.CreateUnit(action));
			// A caller that steps this enumerator itself can read the reaction length from
			// Current; under StartCoroutine a float yield only waits one frame.
			yield return lastReactionLength;
		}

		private HitPopup setDamagePopupLong(
			UnitGeometry unitGeom,
			ModelDevil target,
			HitPopup.Type type,
			long value,
			int valueMp,
			int unitType,
			Action<bool> onPopupStart,
			Action<bool> onPopuped,
			bool isPhys,
			bool isPnt)
		{
			// The long value is narrowed with a plain (int) cast, so outside the int range it
			// wraps unless the build uses checked arithmetic.
			return setDamagePopup(
				unitGeom,
				target,
				type,
				(int)value,
				valueMp,
				unitType,
				onPopupStart,
				onPopuped,
				isPhys,
				isPnt
				);
		}

		private HitPopup setDamagePopup(
			UnitGeometry unitGeom,
			ModelDevil target,
			HitPopup.Type type,
			int value,
			int valueMp,
			int unitType,
			Action<bool> onPopupStart,
			Action<bool> onPopuped,
			bool isPhys,
			bool isPnt)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			HitPopup damagePopup = null;
			HitPopup healPopup = null;
			EventHitPopupPosition.EffectType effectType = EventHitPopupPosition.EffectType.None;
			float offsetY = 0.0f;
			// Resist reuses the Normal type and prefab. Miss keeps offsetY at 0. Any type not
			// listed reports onPopuped(false) and returns null without creating a popup.
			switch (type) {
				case HitPopup.Type.Normal: {
					offsetY = 0.04f;
					damagePopup = HitPopup.create(HitPopup.Type.Normal, hitPopupNormal_);
				} break;
				case HitPopup.Type.Gk: {
					offsetY = 0.04f;
					damagePopup = HitPopup.create(HitPopup.Type.Gk, hitPopupGk_);
			} break;
				case HitPopup.Type.Critical: {
					offsetY = 0.03f;
					damagePopup = HitPopup.create(HitPopup.Type.Critical, hitPopupCritical_);
					effectType = EventHitPopupPosition.EffectType.Up;
				} break;
				case HitPopup.Type.Resist: {
					offsetY = 0.03f;
					damagePopup = HitPopup.create(HitPopup.Type.Normal, hitPopupNormal_);
				} break;
				case HitPopup.Type.Weak: {
					offsetY = 0.03f;
					damagePopup = HitPopup.create(HitPopup.Type.Weak, hitPopupWeakPoint_);
					effectType = EventHitPopupPosition.EffectType.Up;
				} break;
				case HitPopup.Type.Absorb: {
					offsetY = 0.03f;
					damagePopup = HitPopup.create(HitPopup.Type.Absorb, hitPopupNegative_);
					effectType = EventHitPopupPosition.EffectType.Down;
				} break;
				// Heal example: value 0 with valueMp 30 shows a single MP popup reading 30. Value
				// 50 with valueMp 20 shows an HP popup reading 50 and an MP popup reading 20, each
				// moved by its own HealInfo offset. An HP-only heal sits at zero offset.
				case HitPopup.Type.Heal: {
					offsetY = 0.03f;
					if (0 != valueMp) {
						if (0 == value) {
							damagePopup = HitPopup.create(HitPopup.Type.HealMP, hitPopupHealMp_);
							damagePopup.LocalOffset = Vector2.zero;
							value = valueMp;
						} else {
							healPopup = HitPopup.create(HitPopup.Type.HealMP, hitPopupHealMp_);
							UI.Damage.HealInfo info = healPopup.GetComponent<UI.Damage.HealInfo>();
							healPopup.LocalOffset = info != null ? info.Offset : Vector2.zero;
						}
					}
					if (damagePopup == null) {
						damagePopup = HitPopup.create(HitPopup.Type.Heal, hitPopupHeal_);
						damagePopup.LocalOffset = Vector2.zero;
						if (healPopup != null) {
							UI.Damage.HealInfo info = damagePopup.GetComponent<UI.Damage.HealInfo>();
							damagePopup.LocalOffset = info != null ? info.Offset : Vector2.zero;
						}
					}
				} break;
				case HitPopup.Type.Miss: {
					damagePopup = HitPopup.create(HitPopup.Type.Miss, hitPopupMiss_);
					effectType = EventHitPopupPosition.EffectType.Down;
				} break;
				case HitPopup.Type.Invalid: {
					offsetY = 0.03f;
					damagePopup = HitPopup.create(HitPopup.Type.Invalid, hitPopupNegative_);
					effectType = EventHitPopupPosition.EffectType.Down;
				} break;
				case HitPopup.Type.Mirror: {
					offsetY = 0.03f;
					damagePopup = HitPopup.create(HitPopup.Type.Mirror, hitPopupNegative_);
					effectType = EventHitPopupPosition.EffectType.Down;
				} break;

				default: {
					if (onPopuped != null) {
						onPopuped(false);
					}
					return null;
				}
			}
			Vector3 offset = Vector3.zero;
			offset.y = offsetY;
			// キャラがHPバーよりも背が高い場合に、値の表示位置が下がるのを防ぐため、補正値を追加する
			float tbTopPosition = Mathf.Clamp01((unitGeom.renderers_[0].bounds.max.y-0.3f)*5f);
			switch (unitType) {
				case 0:	offset.y += Mathf.Lerp(0.03f, 0.01f, tbTopPosition); break; // プレイヤーサイド
				case 1:	offset.y += Mathf.Lerp(0.03f, 0.01f, tbTopPosition); break; // 敵サイド
				default: break;
			}

			DevilAttributes attributes = unitGeom.attributes_;
			// For an MP-only heal this reports the MP amount, because value was replaced above.
			gm.Ev.SituationDamage(target.Uniq, value);
			// ビルボード表示だからカメラから見たターゲットのとこに出す
			Vector3 spawnPos = attributes.GetCameraTargetPosition();
			Vector3 popupPos = damagePopup.start(value, spawnPos, offset, isPnt);
			if (healPopup != null) {
				healPopup.start(valueMp, spawnPos, offset, false);
			}

			// ポップアップ開始の連絡
			if (onPopupStart != null) {
				EventManager.SafeTrigger(new EventHitPopupPosition(
					popupPos,
					effectType
				));
				onPopupStart(true);
			}			
			EventManager.SafeTrigger(new EventSummonerMessage{
				timing = ModelSummoner.MessageTiming.Hit});

			#region ダメージポップアップにイベントがあるならば、
			// With an EventReceiverSet, the old handlers are cleared, the creation hook runs, and
			// onPopuped(true) is deferred to the popup animation's event. Without one,
			// onPopuped(false) is called at once and the creation hook runs only for Miss.
			var eventReceiverSet = damagePopup.gameObject.GetComponent<Peltevex.Common.Animation.EventReceiverSet>();
			if (null != eventReceiverSet) {
				// 初回の数字が出現したときのイベントを、アニメから飛ばしてもらう
				eventReceiverSet.OnEvent = null;
				if (mOnDamagePopupCreate != null)
				{
					mOnDamagePopupCreate(damagePopup.gameObject, target, type, isPhys);
				}
				eventReceiverSet.OnEvent += (s) => {
					// ポップアップ終了の連絡
					if (onPopuped != null) onPopuped(true);
				};
			} else {
				if (type == HitPopup.Type.Miss)
				{
					if (mOnDamagePopupCreate != null)
					{
						mOnDamagePopupCreate(damagePopup.gameObject, target, type, isPhys);
					}
				}
				if (onPopuped != null) onPopuped(false);
			}
			#endregion

			return damagePopup;
		}

		public bool IsPopUped()
		{
			return mIsPopUped;
		}

		//----------------------------------------------------------------
		#region リアクションモーション取得(Private)

		// GK成功時のリアクションモーションを指示して、モーション終了までの時間を返す
		private float playGKCoopDamageReaction(UnitGeometry unitGeom, bool isDead)
		{
			// Passing no attributes always gives the immediate damage trigger, and the wait is
			// capped at AttackReactionMaxTime.
			float reactionTime = playDamageAnimation(unitGeom.animator_, null);
			return Mathf.Min(reactionTime, AttackReactionMaxTime);
		}
		// リアクションモーションを指示して、モーション終了までの時間を返す
		private float playReaction(UnitGeometry unitGeom, Action.Effect effect, EffectAttributes attributes)
		{
			ModelDevil unit = effect.Unit;

			Func<float> deadAnimation = () => {
				// A death plays only when the effect is dead and last and the unit is normal or a
				// lone boss. A return of 0 tells the caller to play the ordinary reaction instead.
				bool isDie = effect.isDead() && effect.isLast() && (unit.IsNormal || unit.IsBossAlone);
				if (isDie) {
					Animator animator = unitGeom.animator_;
					float dieTime = getDieTime(attributes);
					StartCoroutine(playDie(unit, unitGeom, animator, attributes, true));
					unit.ClearAllCondition();
					return dieTime;
				}
				return 0.0f;
			};

			// Result types are checked in this order: Damage, Duck, Drain, Void, then the rest.
			// Drain and Void play no animation here and only report 2.0 s. Duck passes the unit's
			// EnemyType as the size for the slide distance and reports 1.2 s, although the slide
			// itself lasts 0.6 s.
			if (effect.isSetResult(ActionResultType.Damage)) {
				float dieTime = deadAnimation();
				if (dieTime <= 0.0f) {
					float totalMotionTime = playDamageAnimation(unitGeom.animator_, attributes);
					return totalMotionTime; 
				}
				return dieTime;

			} else if (effect.isSetResult(ActionResultType.Duck)) {
				float dieTime = deadAnimation();
				if (dieTime <= 0.0f) {
					StartCoroutine(playDuck(unitGeom.gob_, effect.Unit.EnemyType));
					return 1.2f;
				}
				return dieTime;

			} else if (effect.isSetResult(ActionResultType.Drain)) {
				return 2.0f;

			} else if (effect.isSetResult(ActionResultType.Void)) {
				return 2.0f;

			} else {
				return 1.3f;	// アタッカーが攻撃を当て終わって戻ってくるのが1.3秒くらいなので。
			}
		}
		#endregion

		/// <summary>
		/// 当たったときのSEを再生する
		/// </summary>
		/// <param name="skill"></param>
		private void PlayHitSE(SCObsBD skill)
		{
			// Nothing plays when the skill or its active settings are null.
			if (skill == null || skill.active == null)
			{
				// スキルが未設定ならなんもしない
				return;
			}

			// アクティブ効果設定の命中SEを再生
			PlayHitSE(skill.active.se_hit);
		}

		/// <summary>
		/// 当たったときのSEを再生する
		/// </summary>
		/// <param name="hitSE"></param>
		private void PlayHitSE(string hitSE)
		{
			Player.Play("se_btl_skl_cmn", hitSE);
		}

		/// <summary>
		/// スキル詠唱SEを再生する
		/// </summary>
		/// <param name="skill"></param>
		private void playChantSE(SCObsBD skill)
		{
			if (skill == null)
			{
				// 何も処理がないので、ここではreturn
				return;
			}

			Player.Play("se_btl_skl_cmn", skill.active.se_invoke);
		}

		/// <summary>
		/// ボイス再生
		/// </summary>
		/// <param name="voice">ボイスタイプ</param>
		private void playVoice(ModelDevil unit, string voice)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			gm.Sound.Dvl.Play(unit, voice);
		}
		//==========================================================
		// private 関数
		//==========================================================
		private Vector3 getOffset(Peltevex.Game.Battle.Effect.Hit type, Transform unitTrans, Bounds unitBounds)
		{
			Vector3 offset = Vector3.zero;
			// Example: a bounds height of 2 with a HitOffset factor of 0.5 for this hit type gives
			// y = 1; x and z stay 0.
			offset.y = unitBounds.size.y * Peltevex.Game.Battle.Effect.HitOffset[(int)type];
			return offset;
		}

		private void playDamagePopup(UnitGeometry unitGeom, Action.Effect effect,
			SCObsBD skill, bool isPhysical, float delay,
			Action<bool> onPopupStart,
			Action<bool> onPopuped,
			string hitSE = "")
		{
			// Returns at once; the caller learns about the popup's progress only through the two
			// callbacks.
			StartCoroutine(procDamagePopup(
						unitGeom,
						effect,
						skill,
						isPhysical,
						delay,
						onPopupStart,
						onPopuped,
						hitSE
					));

		}

	}
}
