/*
 * Runs the on-screen side of a physical attack or skill hit in battle: it places units, picks the
 * popup, hit effect, sound and voice for each result, and applies damage over time from status
 * conditions. attackProcPhysical drives a physical attack. It moves through popups and reactions,
 * then repel handling, a counter, condition damage, endActionProc and a press-break step, in that
 * order. Sub-steps are coroutines run by pulling MoveNext once per frame. Results are also passed
 * through callbacks and the tmpPrefab_ field. lastReactionLength carries the time still left in
 * one reaction into the next step's wait.
 */
using Peltevex.Http;
using Peltevex.Http.DevilSkill;
using Peltevex.Sys.Sound;
using TALVORA.Ab;
using TALVORA.Common;
using TALVORA.Text;
using UnityEngine;
using Peltevex.Sound;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Common.Flow;
using Peltevex.Utility;
using Peltevex.Game.Battle;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// view
    /// </summary>
    public partial class View
    {
        // ダメージポップアップ処理
        private System.Collections.IEnumerator procDamagePopup(UnitGeometry unitGeom, Action.Effect effect, SCObsBD skill, bool isPhysical, float delay, System.Action<bool> onPopupStart, System.Action<bool> onPopuped, string hitSE = "")
        {
            // Shows the popup, hit effect, sound and voice for one effect's result. The result is
            // picked by the flag order below: Drain wins over Death, Death over Repel, and so on.
            // So an effect flagged both Weak and Critical gets the Weak popup.
            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;

            int unitType = effect.Unit.EnemyType;

            Transform unitTrans = unitGeom.posTrans_;
            Bounds unitBounds = unitGeom.renderers_[0].bounds;

            ModelDevil unit = effect.Unit;
            // Plays the skill's hit sound only for non-physical attacks. A non-empty hitSE
            // overrides the skill's own sound. It runs right away, before the delay wait below, so
            // the sound is not delayed.
            System.Action skillSEPlay = () =>
            {
                if (!isPhysical)
                {
                    if (hitSE.Length > 0)
                    {
                        this.PlayHitSE(hitSE);
                    }
                    else
                    {
                        this.PlayHitSE(skill);
                    }
                }
            };
            int valueHp = effect.hp_;
            int valueMp = effect.mp_;
            ActionResultType resultType;
            if (effect.isSetResult(ActionResultType.Drain))
            {
                resultType = ActionResultType.Drain;
            }
            else if (effect.isSetResult(ActionResultType.Death))
            {
                resultType = ActionResultType.Death;
                skillSEPlay();
            }
            else if (effect.isSetResult(ActionResultType.Repel))
            {
                resultType = ActionResultType.Repel;
            }
            else if (effect.isSetResult(ActionResultType.Void))
            {
                resultType = ActionResultType.Void;
            }
            else if (effect.isSetResult(ActionResultType.Weak))
            {
                // 弱点
                resultType = ActionResultType.Weak;
                skillSEPlay();
            }
            else if (effect.isSetResult(ActionResultType.Critical))
            {
                // クリティカル
                resultType = ActionResultType.Critical;
                skillSEPlay();
            }
            else if (effect.isSetResult(ActionResultType.Strong))
            {
                // 耐性
                resultType = ActionResultType.Strong;
                skillSEPlay();
            }
            else if (effect.isSetResult(ActionResultType.Damage))
            {
                // ダメージ
                resultType = ActionResultType.Damage;
                skillSEPlay();
            }
            else if (effect.isSetResult(ActionResultType.Duck))
            {
                // 回避    Ducking 回避した場合に、スキルの命中音が聞こえると変
                resultType = ActionResultType.Duck;
            }
            else if (effect.isSetResult(ActionResultType.Restore) || effect.isSetResult(ActionResultType.DrainHP) || effect.isSetResult(ActionResultType.DrainMP))
            {
                // 回復
                resultType = ActionResultType.Restore;
                skillSEPlay();
            }
            else if (effect.isSetResult(ActionResultType.EscapeDeath))
            {
                // 生存
                resultType = ActionResultType.EscapeDeath;
            }
            else if (effect.result_ != ActionResultType.None)
            {
                resultType = effect.result_;
                skillSEPlay();

            }
            else
            {
                // With no result at all, both callbacks still fire with false, so callers waiting
                // on them do not stall. This exits before the delay wait.
                skillSEPlay();

                if (onPopupStart != null)
                {
                    onPopupStart(false);
                }

                if (onPopuped != null)
                {
                    onPopuped(false);
                }

                yield break;
            }
            // Waits frame by frame until the accumulated deltaTime reaches delay. A delay of 0
            // waits no frames.
            float time = 0.0f;
            while (time < delay)
            {
                time += Time.deltaTime;
                yield return null;
            }

            switch (resultType)
            {
                // Death shows no popup, only the damage voice. The callbacks get false to say
                // nothing was popped.
                case ActionResultType.Death:
                    gameManager.Sound.Dvl.Play(unit, ModelDevil.Voice.Damage);

                    if (onPopupStart != null)
                    {
                        onPopupStart(false);
                    }

                    if (onPopuped != null)
                    {
                        onPopuped(false);
                    }
                    break;
                case ActionResultType.Damage:
                                    // Normal, Critical and Weak pass the effect's IsPntDamage
                                    // flag; every other popup type passes false. The Normal hit
                                    // effect and common hit sound play here only for physical
                                    // attacks.
                                    setDamagePopup(unitGeom, unit, HitPopup.Type.Normal, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, effect.IsPntDamage);
                    if (isPhysical)
                    {
                        playHitEffect(Game.Battle.Effect.Hit.Normal, unitGeom, getOffset(Game.Battle.Effect.Hit.Normal, unitTrans, unitBounds), unit.SizeType2);

                        // 物理スキルダメージ音
                        Sys.Sound.SE.Player.Play(SE_BTL_SKL_CMN.CMN_HIT_NORMAL);
                    }
                    gameManager.Sound.Dvl.Play(unit, ModelDevil.Voice.Damage);

                    break;
                case ActionResultType.Critical:
                    // Critical plays its hit effect whether the attack is physical or not.
                    setDamagePopup(unitGeom, unit, HitPopup.Type.Critical, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, effect.IsPntDamage);

                    playHitEffect(Game.Battle.Effect.Hit.Critical, unitGeom, getOffset(Game.Battle.Effect.Hit.Critical, unitTrans, unitBounds), unit.SizeType2);
                    gameManager.Sound.Skl.PlaySmall(SE_BTL_SKL_CMN.CMN_HIT_CRITICAL, 0.799f);

                    gameManager.Sound.Dvl.Play(unit, ModelDevil.Voice.Damage);
                    break;
                case ActionResultType.Weak:
                    setDamagePopup(unitGeom, unit, HitPopup.Type.Weak, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, effect.IsPntDamage);

                    if (isPhysical)
                    {
                        playHitEffect(Game.Battle.Effect.Hit.Normal, unitGeom, getOffset(Game.Battle.Effect.Hit.Normal, unitTrans, unitBounds), unit.SizeType2);
                    }
                    gameManager.Sound.Skl.PlaySmall(SE_BTL_SKL_CMN.CMN_HIT_WEAKPOINT, 0.46f);

                    gameManager.Sound.Dvl.Play(unit, ModelDevil.Voice.Damage);
                    break;
                case ActionResultType.Strong:
                    // Resist gets the physical hit effect and sound only when isPhysical is true,
                    // but the damage voice in every case.
                    setDamagePopup(unitGeom, unit, HitPopup.Type.Resist, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, false);
                    if (isPhysical)
                    {
                        playHitEffect(Game.Battle.Effect.Hit.Normal, unitGeom, getOffset(Game.Battle.Effect.Hit.Normal, unitTrans, unitBounds), unit.SizeType2);
                        Sys.Sound.SE.Player.Play(SE_BTL_SKL_CMN.CMN_HIT_NORMAL);
                    }
                    gameManager.Sound.Dvl.Play(unit, ModelDevil.Voice.Damage);
                    break;
                case ActionResultType.Void:
                    // Void, Repel and Drain always play their own hit effect and sound, and play
                    // no damage voice.
                    setDamagePopup(unitGeom, unit, HitPopup.Type.Invalid, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, false);

                    playHitEffect(Game.Battle.Effect.Hit.Invalid, unitGeom, getOffset(Game.Battle.Effect.Hit.Invalid, unitTrans, unitBounds), unit.SizeType2);
                    Sys.Sound.SE.Player.Play(SE_BTL_SKL_CMN.CMN_HIT_INVALID);
                    break;
                case ActionResultType.Repel:
                    setDamagePopup(unitGeom, unit, HitPopup.Type.Mirror, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, false);

                    playHitEffect(Game.Battle.Effect.Hit.Mirror, unitGeom, getOffset(Game.Battle.Effect.Hit.Mirror, unitTrans, unitBounds), unit.SizeType2);
                    Sys.Sound.SE.Player.Play(SE_BTL_SKL_CMN.CMN_HIT_MIRROR);
                    break;
                case ActionResultType.Drain:
                    setDamagePopup(unitGeom, unit, HitPopup.Type.Absorb, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, false);
                    playHitEffect(Game.Battle.Effect.Hit.Absorb, unitGeom, getOffset(Game.Battle.Effect.Hit.Absorb, unitTrans, unitBounds), unit.SizeType2);
                    Sys.Sound.SE.Player.Play(SE_BTL_SKL_CMN.CMN_HIT_ABSORB);
                    break;
                // Duck and Restore show only the popup, with no effect or sound here. For Duck
                // this matches the rule above that a dodged hit must not sound like a skill
                // landing.
                case ActionResultType.Duck:
                    setDamagePopup(unitGeom, unit, HitPopup.Type.Miss, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, false);
                    break;
                case ActionResultType.Restore:
                    setDamagePopup(unitGeom, unit, HitPopup.Type.Heal, valueHp, valueMp, unitType, onPopupStart, onPopuped, isPhysical, false);
                    break;
                // EscapeDeath shows nothing and just reports false through both callbacks.
                case ActionResultType.EscapeDeath:
                    if (onPopupStart != null)
                    {
                        onPopupStart(false);
                    }

                    if (onPopuped != null)
                    {
                        onPopuped(false);
                    }
                    break;
                default: // 想定外
                    if (onPopupStart != null)
                    {
                        onPopupStart(false);
                    }

                    if (onPopuped != null)
                    {
                        onPopuped(false);
                    }
                    break;
            }
            yield break;
        }

        /// <summary>
        /// Returns true only if the effect ends up with at least one condition whose action is
        /// Action_Damage. The check is skipped for every kind of special skill, item use, a missing
        /// effect or unit, a dead unit and a dry-run next skill.
        /// </summary>
        private bool ExistConditionEffect(Action.Effect effect, ModelSummoner oppositeSummoner, Action action)
        {
            if (action.IsSPSkillSummoner)
            {
                return false;
            }
            if (action.IsSPSkillDevil)
            {
                return false;
            }            
            if (action.command_.IsItemUse)
            {
                return false;
            }
            if (action.IsSPSkillOther)
            {
                return false;
            }
            if (effect == null || effect.Unit == null)
            {
                return false;
            }
            ModelDevil unit = effect.Unit;
            if (unit.IsDead())
            {
                return false;
            }
            bool dryRun = (action != null) ? action.NextSkillDryRun() : false;
            if (dryRun == true)
            {
                return false;
            }
            // Runs before the scan, which reads effect.numConditions_ and conditions_ after this
            // call.
            ActionEffect.calcConditionEffect(effect, oppositeSummoner);
            for (short index = 0; index < effect.numConditions_; ++index)
            {
                if (effect.conditions_[index].action_ == Action.Condition.Action_Damage)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Plays damage from status conditions on one unit. It waits (waitTime - 0.3s, floored at
        /// 0), so a waitTime of 1.0 waits 0.7s. Then, for each Action_Damage condition, it applies
        /// the damage, shakes the model and waits out what is left of the longest reaction.
        /// </summary>
        private System.Collections.IEnumerator playConditionEffect(float waitTime, Action.Effect effect, UnitGeometry unitGeom, Peltevex.Scenes.Battle.UI.View viewUI, bool cameraChange = true)
        {
            ModelDevil unit = effect.Unit;
            waitTime = Mathf.Max(waitTime - 0.3f, 0.0f);
            float time = 0.0f;
            float restTime;
            while (time < waitTime)
            {
                time += Time.deltaTime;
                yield return null;
            }
            // Shows only this unit. The camera switch can be turned off when the caller keeps its
            // own framing.
            showOneUnit(unit, true, false, false);

            if (cameraChange == true)
            {
                viewCamera_.setSkillHitSingle(2, null, unit);
            }

            restTime = 0.0f;
            time = 0.0f;
            // 状態効果実効処理
            for (int index = 0; index < effect.numConditions_; ++index)
            {
                Action.Condition cond = effect.conditions_[index];
                if (cond.action_ != Action.Condition.Action_Damage)
                {
                    continue;
                }

                // Each damaging condition sends a BadDamage summoner message and shows a Normal
                // popup of its value as HP with no MP. The onPopuped callback is empty.
                EventManager.SafeTrigger<EventSummonerMessage>(new EventSummonerMessage()
                {
                    timing = ModelSummoner.MessageTiming.BadDamage
                });
                setDamagePopup(unitGeom, unit, HitPopup.Type.Normal, (int)cond.value_, 0,
                    effect.Unit.EnemyType,
                    null,
                    (isPopup) =>
                    {
                    }, false, false);

                // 状態効果ダメージ音
                Sys.Sound.SE.Player.Play(SE_BTL_SKL_CMN.CMN_HIT_NORMAL);

                // Records the damage peak before incHP changes the unit's HP by the same value.
                BattleCommon.Singleton<GameManager>.Instance.SetDamageMax(effect.Unit, (int)cond.value_);
                effect.Unit.incHP((int)cond.value_, false);

                Animator animator = unitGeom.animator_;

                float reactionTime;
                // A dead unit plays its death through playDie unless it is a boss with companions;
                // that case uses 1.1s. A non-boss or a lone boss starts playDie and uses 1.2s. A
                // live unit freezes its animator and uses 0.3s.
                if (effect.isDead() == true)
                {
                    if (effect.isBoss() == false || effect.IsBossAlone() == true)
                    {
                        // 撃破
                        this.StartCoroutine(this.playDie(unit, unitGeom, animator, null, true));
                        reactionTime = 1.2f;
                    }
                    else
                    {
                        reactionTime = 1.1f;
                    }
                }
                else
                {
                    animator.speed = 0.0f;
                    reactionTime = 0.3f;
                }
                // restTime keeps the longest reaction seen so far across conditions.
                restTime = Mathf.Max(restTime, reactionTime);
                this.updateUnit(effect.Unit, null, true);

                // Shakes the model sideways for 0.3s using Perlin-based offsets scaled by
                // ActionConditionDerivative, then snaps it back to its starting local position.
                Vector3 origin = unitGeom.gob_.transform.localPosition;
                Vector3 localPos = origin;
                const float durtation = 0.3f;
                time = 0.0f;
                float prev = 0.0f;
                while (time < durtation)
                {
                    time += Time.deltaTime;
                    prev = ConditionEffect.perlin1DFlipSign(time, 7.1f, prev) * ActionConditionDerivative;

                    localPos.x = origin.x + prev;
                    unitGeom.gob_.transform.localPosition = localPos;
                    yield return null;
                }
                unitGeom.gob_.transform.localPosition = origin;
                // The shake already used 0.3s, so that is taken off. A dead non-boss goes 1.2 to
                // 0.9; a live unit goes 0.3 to 0.
                restTime = Mathf.Max(restTime - 0.3f, 0.0f);

                // A death stops any further conditions. The animator is set back to normal speed
                // only while the unit lives.
                if (effect.isDead() == true)
                {
                    break;
                }
                animator.speed = 1.0f;
            }

            // A surviving unit gets 0.8s more. For one hit on a live unit the final wait is 0 +
            // 0.8 = 0.8s.
            if (effect.isDead() == false)
            {
                restTime += 0.8f;
            }
            time = 0.0f;
            while (time < restTime)
            {
                time += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// A null target means the unit targets itself, with formation change allowed.
        /// </summary>
        private void beginAttack(ModelDevil unit, ModelDevil target)
        {
            if (target == null)
            {
                target = unit;
            }
            beginAttack(unit, target, true);
        }

        /// <summary>
        /// Hides both groups and shows only the attacker's position object. The caller must show
        /// the target, for example with showOneUnit. When attacker and target share a side and
        /// change is allowed, a player-side attacker gets the enemy-turn player formation copied
        /// onto playerPositions_.
        /// </summary>
        private void beginAttack(ModelDevil unit, ModelDevil target, bool allowChangeFormation)
        {
            hideGroup(ModelGroup.GroupType.Enemy);
            hideGroup(ModelGroup.GroupType.Player);

            if (unit.Group.IsPlayer == true)
            {
                playerPositions_[unit.Index].gameObject.SetActive(true);
            }
            else
            {
                enemyPositions_[unit.Index].gameObject.SetActive(true);
            }

            if (unit.Group.Type == target.Group.Type && allowChangeFormation == true)
            {
                if (unit.Group.Type == ModelGroup.GroupType.Player)
                {
                    playerFormationEnemyTurn_.copyTo(playerPositions_);
                }
            }
        }

        /// <summary>
        /// Does nothing if target is null. The formation copy happens before hiding, so the copied
        /// positions are what the attacker's slot uses. Only the attacker's own group is hidden. A
        /// player target also hides the enemy gauge.
        /// </summary>
        private void beginAttackSkillMulti(ModelDevil unit, ModelDevil target)
        {
            if (target == null)
            {
                return;
            }

            if (unit.Group.Type == target.Group.Type)
            {
                if (unit.Group.Type == ModelGroup.GroupType.Player)
                {
                    playerFormationEnemyTurn_.copyTo(playerPositions_);
                }
            }

            if (unit.Group.Type == ModelGroup.GroupType.Player)
            {
                hideGroup(ModelGroup.GroupType.Player);
                playerPositions_[unit.Index].gameObject.SetActive(true);
            }
            else
            {
                hideGroup(ModelGroup.GroupType.Enemy);
                enemyPositions_[unit.Index].gameObject.SetActive(true);
            }

            if (target.IsPlayer)
            {
                HideEnemyGauge();
            }
        }

        /// <summary>
        /// Puts the attacker AttackPhysicalOffsetStart units along the target's local Z axis. It
        /// then turns the attacker to face the target with world up. An offset of d puts the
        /// attacker d units from the target along that axis.
        /// </summary>
        private void setAttackReadyPosition(ModelDevil unit, GameObject unitGob,
            ModelDevil target, GameObject targetGob)
        {
            unitGob.transform.position = targetGob.transform.position
                + (targetGob.transform.rotation * new Vector3(0.0f, 0.0f, AttackPhysicalOffsetStart));
            unitGob.transform.rotation = Quaternion.LookRotation(
                    targetGob.transform.position - unitGob.transform.position, Vector3.up
            );
        }

        /// <summary>
        /// Same as setAttackReadyPosition but uses AttackPhysicalOffsetEnd, the position where the
        /// hit lands.
        /// </summary>
        private void setAttackPosition(ModelDevil unit, GameObject unitGob,
            ModelDevil target, GameObject targetGob)
        {
            unitGob.transform.position = targetGob.transform.position
                + (targetGob.transform.rotation * new Vector3( 0.0f, 0.0f, AttackPhysicalOffsetEnd ));
            unitGob.transform.rotation = Quaternion.LookRotation(
                targetGob.transform.position - unitGob.transform.position, Vector3.up
            );
        }

        /// <summary>
        /// Works out the ready and hit positions without moving anything, using the same offsets as
        /// the two setters above.
        /// </summary>
        private void calcAttackPosition(
            out Vector3 readyPos,
            out Vector3 attackPos,
            ModelDevil unit,
            GameObject unitGob,
            ModelDevil target,
            GameObject targetGob)
        {
            // 自身に攻撃する場合、移動しない
            if (unit == target)
            {
                // For a self-attack both positions are the unit's current position, so the move in
                // attackMovePhysical leaves it in place.
                readyPos = unitGob.transform.position;
                attackPos = unitGob.transform.position;
                return;
            }

            readyPos = targetGob.transform.position
                + (targetGob.transform.rotation * new Vector3(0.0f, 0.0f, AttackPhysicalOffsetStart));
            attackPos = targetGob.transform.position
                + (targetGob.transform.rotation
                    * new Vector3(0.0f, 0.0f, AttackPhysicalOffsetEnd));
        }

        /// <summary>
        /// Plays the press-turn effect for a non-special action and refreshes the press-turn UI for
        /// the side whose turn it is. If the effect's callback runs before Play returns, its isPlay
        /// value is returned. Otherwise true is returned and the refresh happens once the callback
        /// says it played.
        /// </summary>
        private bool PressturnEffectPlay(Peltevex.Scenes.Battle.UI.View viewUI, Action action, ModelDevil unit)
        {
            if (unit == null)
            {
                return false;
            }

            Action.Effect unitEffect = action.UnitEffect;

            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;

            Model model = gameManager.Model;

            ModelPressTurn currPressModel = null;
            if (gameManager.IsPlayerTurn)
            {
                currPressModel = model.PlayerGroup.PressTurn;
            }
            else
            {
                currPressModel = model.EnemyGroup.PressTurn;
            }

            Vector3 endPressturnPos = viewUI.Pressturn.GetEffectEndPos();

            bool isPressturnEffectPlay = true;
            if (action.IsSpSkill)
            {
                isPressturnEffectPlay = false;
            }
            else
            {
                System.Action<bool> endCb = (bool isPlay) =>
                {
                    if (isPlay)
                    {
                        viewUI.RefreshPressturn(currPressModel, action.pressturnConsumeResult_, true);
                    }
                    isPressturnEffectPlay = isPlay;
                };

                viewUI.PressturnEffect.Play(endPressturnPos, endCb);
            }
            {
                if (isPressturnEffectPlay == false)
                {
                    viewUI.RefreshPressturn(currPressModel, action.pressturnConsumeResult_, true);
                }
            }
            return isPressturnEffectPlay;
        }

        /// <summary>
        /// Sets up a physical attack on the first target. Permission to change formation is the
        /// opposite of "same side". beginAttack only copies the formation when both are true, so
        /// that copy cannot happen from here.
        /// </summary>
        private void attackBeginPhysical( Action action )
        {
            ModelDevil unit = action.unitEffect_.Unit;
            UnitGeometry unitGeom = getUnitGameObject( unit );
            ModelDevil target = action.targetEffects_[0].Unit;
            UnitGeometry targetGeom = getUnitGameObject( target );
            beginAttack(unit , target , !(unit.Group.Type == target.Group.Type));
            showOneUnit(target, true, false, false);
            viewCamera_.setAttack( unit, target );

            // A self-attack keeps its place; otherwise the attacker starts at the ready position
            // facing the target.
            if ( unit != target ) {
                setAttackReadyPosition( unit, unitGeom.gob_ , target , targetGeom.gob_ );
            }

            // An enemy attacked from the other side gets its status panel shown with its target
            // position reset, and the analyze event is raised for it.
            if (unit.Group.Type != target.Group.Type)
            {
                if (target.Group.Type == ModelGroup.GroupType.Enemy)
                {
                    enemyUnitStatus_[target.Index].Show(true);
                    enemyUnitStatus_[target.Index].ResetTargetPos();

                    this.CallEventAnalyzeActive(true, enemyUnitStatus_[target.Index].TargetDevil);
                }
            }
        }

        private System.Collections.IEnumerator attackMovePhysical(Action action)
        {
            return attackMovePhysical(action.Unit, action.targetEffects_[0].Unit);
        }

        /// <summary>
        /// Snaps the attacker to the ready position, starts the attack animation and voice, and
        /// then slides it to the hit position over 0.2s.
        /// </summary>
        private System.Collections.IEnumerator attackMovePhysical(ModelDevil unit, ModelDevil target)
        {
            UnitGeometry unitGeom = getUnitGameObject(unit);

            UnitGeometry targetGeom = getUnitGameObject(target);

            Vector3 readyPos;
            Vector3 attackPos;
            calcAttackPosition(out readyPos, out attackPos,
                unit, unitGeom.gob_, target, targetGeom.gob_);
            unitGeom.gob_.transform.position = readyPos;
            playAnimation(unitGeom.animator_, AnimationID.Attack, 0.0f);

            playVoice(unit, ModelDevil.Voice.Attack);

            // invTime is 1 / durationTime, so t goes from 0 up to nearly 1 over the 0.2s (0.2 * 5
            // = 1).
            float invTime = 5.0f;

            const float durationTime = 0.2f;
            float time = 0.0f;
            while (time < durationTime)
            {
                float t = time * invTime;
                unitGeom.gob_.transform.position = Vector3.Lerp(readyPos, attackPos, readyAnimationCurve_.Evaluate(t));
                // Yielding before adding deltaTime makes the first frame use t = 0, the ready
                // position.
                yield return null;
                time += Time.deltaTime;
            }
            // The loop stops with t just under 1, so the final position is set exactly.
            unitGeom.gob_.transform.position = attackPos;

            // WaitFor.seconds is pulled one step per frame to hold for
            // AttackPhysicalDamageDelayTime before the damage step.
            var wait = WaitFor.seconds(AttackPhysicalDamageDelayTime);
            while (wait.MoveNext())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Runs the hit for a physical attack on the first target. It handles a normal hit or a
        /// repel, then a counter, condition damage on the attacker, endActionProc and a press-break
        /// step, each finishing before the next.
        /// </summary>
        private System.Collections.IEnumerator attackProcPhysical( Action action, Peltevex.Scenes.Battle.UI.View viewUI)
        {
            Action.Effect unitEffect = action.UnitEffect;
            ModelDevil unit = action.Unit;
            UnitGeometry unitGeom = getUnitGameObject(unit);

            Action.Effect targetEffect = action.targetEffects_[0];
            ModelDevil target = targetEffect.Unit;
            UnitGeometry targetGeom = getUnitGameObject(target);

            SCObsBD skill = action.command_.Skill;

            float lastReactionLength = 0.0f;

            bool isPressBreak = false;
            string pressBreakPsvName;
            int pressBreakNum;
            // The press-break check is read before any results are applied.
            if (action.IsPressAddBreak(out pressBreakPsvName, out pressBreakNum))
            {
                isPressBreak = true;
            }

            // The first popup to start plays the press-turn effect; the bool passed in is not
            // used.
            System.Action<bool> popupStart = (bool isPopupStart) =>
            {
                this.PressturnEffectPlay(viewUI, action, unit);
            };

            // 物理攻撃
            if (targetEffect.isNotSetResult(ActionResultType.Repel) == true)
            {
                // Target results are set before the popup. Unit results are set only after the
                // reaction.
                action.setResultTargets();
                playDamagePopup(targetGeom, targetEffect, skill, true, 0.0f, popupStart, (bool isPopup) =>
                    {
                        
                    });

                lastReactionLength = playReaction(targetGeom, action.targetEffects_[0], null);

                // A zero-length wait, still pulled through the frame loop before the results are
                // applied.
                var wait = WaitFor.seconds(0.0f);
                while (wait.MoveNext())
                {
                    yield return null;
                }

                action.setResultUnit();
                this.updateAnalyze(action);
                this.updateUnit(target, null, true);
                this.updateConditions(action.targetEffects_[0], 0.1f);

                // Battle info is added for the target first and then for the attacker.
                viewUI.addBattleInfo(Action.StatusChangeString.CreateTarget(action));

                this.updateConditions(action.unitEffect_, 0.1f);
                viewUI.addBattleInfo(Action.StatusChangeString.CreateUnit(action));

                unitEffect.ShowDmgPopupInfo();
                targetEffect.ShowDmgPopupInfo();
            }
            else
            {
                // On a repel the target shows the Mirror popup. Then, after 0.5s, the reflected
                // effect is applied to the attacker.
                playDamagePopup(targetGeom, targetEffect, skill, true, 0.0f, popupStart, (bool isPopup) =>
                    {
                        
                    });
                // 攻撃者にダメージを与える
                this.updateConditions(action.targetEffects_[0], 0.1f);

                viewUI.addBattleInfo(Action.StatusChangeString.CreateUnit(action));
                viewUI.addBattleInfo(Action.StatusChangeString.CreateTarget(action));

                var wait0 = WaitFor.seconds(0.5f);
                while (wait0.MoveNext())
                {
                    yield return null;
                }

                this.updateAnalyze(action);
                this.updateUnit(target, null, true);

                // 攻撃者に反射（回避）エフェクトを適用。
                action.beginRepeling();
                action.setRepeling(0);

                action.setResultUnit();
                action.setResultTargets();


                // The attacker's effect is marked last, and its reaction is lengthened by 1s to
                // cover the repel text.
                action.unitEffect_.last_ = true;
                lastReactionLength = playReaction(unitGeom, unitEffect, null) + 1.0f;

                // No start callback here, so the press-turn effect is not replayed for the
                // reflected hit.
                playDamagePopup(unitGeom, action.unitEffect_, skill, true, 0.0f, null, (bool isPopup) =>
                    {
                        
                    });

                var wait1 = WaitFor.seconds(0.0f);
                while (wait1.MoveNext())
                {
                    yield return null;
                }

                this.updateAnalyze(unit, action);
                this.updateUnit(unit, null, true);

                viewUI.PlayAction(TALVORA.Text.Manager.GetText("battle_repel_damage"), 0, 10.0f);

                this.updateConditions(action.unitEffect_, 0.1f);
                viewUI.addBattleInfo(Action.StatusChangeString.CreateUnit(action));
            }

            // 攻撃側対象にカウンターエフェクトを適用。
            if (action.targetEffects_[0].tryCounter(true))
            {
                // The counter coroutine's last yielded value is read as a float. It must end on a
                // boxed float, or the cast throws.
                var wait = playCounterAnimation(action, viewUI,
                    unitGeom, targetGeom, null, 0, lastReactionLength, false);

                while (wait.MoveNext())
                {
                    yield return null;
                }
                // Resets the target's transform after the counter animation.
                ObjectUtil.setIdentify(targetGeom.gob_.transform);
                lastReactionLength = ( float ) wait.Current;
            }

            // Condition damage is checked on the attacker's effect, with the target's summoner on
            // the other side. Its lead-in uses up lastReactionLength, which is then zeroed.
            if (ExistConditionEffect(action.unitEffect_, target.Group.Summoner, action) == true)
            {
                var wait = playConditionEffect(lastReactionLength, action.unitEffect_, unitGeom, viewUI, false);
                while (wait.MoveNext())
                {
                    yield return null;
                }
                lastReactionLength = 0.0f;
            }

            {
                // endActionProc waits out whatever reaction time is left.
                var wait = endActionProc(action, viewUI, lastReactionLength);
                while (wait.MoveNext())
                {
                    yield return null;
                }
            }

            // The press break comes last, after the action has fully ended.
            if (isPressBreak)
            {
                {
                    var wait = AddPressBreakProc(action, viewUI, pressBreakPsvName, pressBreakNum, 0.0f);
                    while (wait.MoveNext())
                    {
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the first target; a null target makes beginAttack treat the unit as its own target.
        /// </summary>
        private void beginSkillProc( Action action )
        {
            ModelDevil unit = action.Unit;
            ModelDevil target = action.targetEffects_[0].Unit;
            beginAttack(unit, target);
        }

        /// <summary>
        /// Loads a prefab into tmpPrefab_. The field is cleared first, so it stays null when no
        /// data is found for the name. The coroutine waits until Load's callback sets isLoad and
        /// then reads the asset.
        /// </summary>
        private System.Collections.IEnumerator getPrefab(string prefabName)
        {
            tmpPrefab_ = null;
            bool isLoad = false;
            TALVORA.Ab.Data data = TALVORA.Ab.Manager.GetData( prefabName );
            if ( data == null ) {
                yield break;
            }
            TALVORA.Ab.Manager.Load( data, ( TALVORA.Ab.Data d ) => {
                isLoad = true;
            }, false );

            while ( isLoad == false ) {
                yield return null;
            }

            tmpPrefab_ = TALVORA.Ab.Manager.LoadAsset(prefabName) as GameObject;
        }

        /// <summary>
        /// Averages the enemyPositions_ local positions picked by each target unit's Index,
        /// skipping null units. Targets at x=0 and x=2 give x=1, in those transforms' parent space.
        /// </summary>
        private Vector3 GetTargetCenter(Action action)
        {
            int cnt = 0;
            Vector3 ave = new Vector3(0, 0, 0);
            foreach (var eff in action.targetEffects_)
            {
                if (eff.Unit != null)
                {    
                    ModelDevil unit = eff.Unit;
                    Transform trans = enemyPositions_[unit.Index];
                    ave += trans.localPosition;
                    cnt++;
                }
            }
            ave = ave / cnt;
            return ave;
        }

		/// <summary>
		/// Points the cast camera at the unit, calls beginPorc right away, and then pulls
		/// reactionPorc one step per frame until it ends.
		/// </summary>
		private System.Collections.IEnumerator DoBeforeActionProc(Action action, Peltevex.Scenes.Battle.UI.View viewUI,
			System.Action<Action> beginPorc,
			System.Collections.IEnumerator reactionPorc )
		{
			GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
			Action.Effect unitEffect = action.UnitEffect;
			ModelDevil unit = action.Unit;

			viewCamera_.setSkillCast( unit, unit );
			beginPorc( action );

			while ( reactionPorc.MoveNext() == true ) {
				yield return null;
			}
		}
	}
}
