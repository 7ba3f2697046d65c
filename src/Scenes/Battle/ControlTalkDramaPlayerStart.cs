/*
 * Runs a group of battle states on the partial Control class, each as Init, Proc or Term handlers
 * that move between states through mode_.set or mode_.init. They cover shared gatekeeper damage,
 * talking to an enemy through a server request, loading and playing a server-fetched drama before
 * or after a wave, and a queue of special skills. A player turn starts with PlayerStart, passes
 * through AssistProcess, then runs the other, summoner-support, summoner and conditional devil
 * skill steps, and ends at PlayerSelect. The skill steps share spSkill_, which points at one of
 * several skill lists. SpecialSkill and SpecialSkillEnd work through that list one head at a time
 * until it is empty, then call NextStepFunc and enter NextState.
 */
using System;
using System.Collections;

using UnityEngine;

using TALVORA.uGUI;

using BattleMode = Peltevex.Scenes.Battle.BattleMode;

namespace Peltevex.Scenes.Battle {
/// <summary>
/// バトル.
/// </summary>
public partial class Control :
	MonoBehaviour,
	TALVORA.Scene.IBackKey {

    // 共同討伐
    private void CooperativeDamageAction_Init() {
        // The sub button stays disabled while the shared-damage animation plays;
        // CooperativeDamageAction_Proc turns it back on once the sequence has finished.
        this.gameManager_.IsEnableSubButton = false;
        var gd = this.gameManager_.Data.GD;
        var gk = model_.EnemyGroup.findBossOrGateKeeper();
        this.coop_.SetTarget(gk);
        // Support users and damage are applied only when gateKeeperSupportDamage_ is present;
        // otherwise coop_ only gets the target.
        if (gateKeeperSupportDamage_ != null) {
            this.coop_.SetUsers(gateKeeperSupportDamage_.users);
            this.coop_.SetDamage(gateKeeperSupportDamage_.damage);
            // The damage added to the game data is capped at the target's HP, so with HP 300 and
            // support damage 500 only 300 is recorded.
            gd.AddCoopDamage(BattleCommon.Math.Min(gk.HP, gateKeeperSupportDamage_.damage));
        }

        // Builds a two-step sequence, showing the users' damage and then hiding them, which
        // CooperativeDamageAction_Proc advances every frame through process_.
        var s = this.program_.sequence();
        s.Add(this.viewUi_.GKUserTurn.ShowUsersDamage(this.coop_, this.view3D_));
        s.Add(this.viewUi_.GKUserTurn.HideUsers());
        this.process_ = this.program_.build(s);

        this.viewUi_.HidePlayer(false);
        this.view3D_.setEnemyTarget(gk.Index);
    }

    // 共同討伐.
    private void CooperativeDamageAction_Proc() {
        // run() returning false means the sequence has finished, so cleanup and the state branch
        // happen once, on that frame.
        if (!this.process_.run()) {
            this.process_.clear();
            this.gameManager_.IsEnableSubButton = true;
            this.view3D_.viewCameara.stop();

            // A dead target refreshes the living list and sets IsCoopDead before WaveEnd;
            // otherwise the player turn is closed and flow continues to the end-of-turn skill
            // step.
            if (this.coop_.GetTarget().IsDead()) {
                this.UpdateLivingList();
                this.coop_.IsCoopDead = true;
                this.mode_.init(State.WaveEnd);
            } else {
                this.PlayerTurnEnd();
                this.mode_.init(State.PlayerEndOtherSkill);
            }
        }
    }

    // 共同討伐.
    private void CooperativeDamageAction_Term() {

        // Once the shared turn is over, restores targeting, both groups' 3D views and the player
        // UI.
        EndCoopTurn();

        this.UpdateTarget(true, true);
        this.view3D_.ShowPlayer(true, true);
        this.view3D_.ShowEnemy(true, true);
        this.view3D_.StopEnemyAttrBlink();

        this.viewUi_.SetDeactivePlayer();
        this.viewUi_.ClearPlayAction();

    }

    /// <summary>
    /// Only starts the talk UI and the request here; the talk controller is created in the response
    /// callback, so talk_ stays null and Talk_Proc does nothing until the response arrives.
    /// </summary>
    private void Talk_Init() {
        viewUi_.BeginTalk();
        gameManager_.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_TALK_START);

        var tgtDevil = GetTalkTargetDevil();
        var items = model_.UseItem;
            // Sends 0 as the target id when there is no talk target devil.
            talkConnect_.RequestTalk(tgtDevil != null ? tgtDevil.Uniq : 0, 0, talkType, 0, 0, items, (TALVORA.Http.Response response, int resCode, string str) =>
            {
                var res = response as Peltevex.Http.Battle.BattleTalkResponse;
                // Used items are reset only when the response is a BattleTalkResponse.
                if (res != null && items != null) {
                    foreach (var item in items) {
                        model_.ResetInitItem(item);
                    }
                }
                //! 当日の仲魔加入数制限
                if (14013 == resCode) {
                    // This result code is checked before the null-response check, so the
                    // daily-limit case returns to the command state with IsTalkOnceDenied set
                    // instead of going back to the title.
                    IsTalkOnceDenied = true;
                    this.mode_.set(State.PlayerCommand);
                    return;
                } else if (res == null) {
                    // Any other missing or wrongly typed response ends the battle by returning to
                    // the title.
                    Peltevex.Common.Static.ReturnTitle();
                    return;
                }
                if (res.is_card_max) {
                    model_.IsDevilFull = true;
                }
                // talkNum counts only talks that actually got a valid response.
                talkNum++;
                talk_ = new Peltevex.Scenes.Battle.Talk.Control();

                // 一度ミッションクリアしていたらチュートリアルモードを解除する
                bool isTalkTutorial = (model_.FindIngameTutorialData(403) != null);
                // The tutorial flag is derived from whether ingame tutorial data 403 is found.
                var talkView = viewUi_.CreateTalkView(isTalkTutorial);

                // The target devil is looked up again here rather than reusing tgtDevil captured
                // before the request.
                talk_.Init(new Talk.Control.InitParam
                {
                    talkView = talkView,
                    view3D = view3D_,
                    model = model_,
                    currentDevil = action_.unitEffect_.Unit,
                    isBossWave = gameManager_.Wave.IsBossWave,
                    isViewer = false,
                    tgtDevil = GetTalkTargetDevil(),
                    talkType = talkType,
                    response = res,
                });


                // Clearing waitTalkEnd lets Talk_Proc dispatch the talk result exactly once.
                waitTalkEnd = false;
                // The BGM is faded for the talk; Talk_Term fades it back with different arguments.
                Peltevex.Sys.Sound.BGM.Player.Fade(1.0f, 0.5f, 1.0f);
                // Remembers whether the situation view was open so that Talk_Proc can reopen it
                // when the talk ends, because the event below closes it.
                isTalkWasOpenSituation_ = false;
                if (viewUi_.SituationView.IsShow) {
                    isTalkWasOpenSituation_ = true;
                }
                EventManager.SafeTrigger<UI.EventSituation>(new UI.EventSituation() { isClose = true, isButtonHide = true });
            });
    }

    // 会話中.
    private void Talk_Proc() {
        if (talk_ == null) {
            return;
        }
        talk_.Proc();

        // waitTalkEnd is set after dispatch because the state change happens inside a started
        // coroutine, so later Proc calls must not start a second transition.
        if (!waitTalkEnd && talk_.result_.end) {
            if (isTalkWasOpenSituation_) {
                // 会話終了時にひとまず戦況を表示に戻す
                isTalkWasOpenSituation_ = false;
                viewUi_.ShowSituation();
            }
            // Every result except Fail returns to the player's turn.
            switch (talk_.result_.talkResult) {
            case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.Cancel:
                StartCoroutine(ToPlayerTurn());
                break;
            case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.Success:
            case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.GreatSuccess:
            case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.ContractSuccess:
                if (talk_.result_.tgtDevil != null) {
                    // The talked-to devil gets DefeatType 2 on any success and also on Escape.
                    talk_.result_.tgtDevil.DefeatType = 2;
                }
                StartCoroutine(ToPlayerTurn());
                break;
            case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.Escape:
                if (talk_.result_.tgtDevil != null) {
                    talk_.result_.tgtDevil.DefeatType = 2;
                }
                StartCoroutine(ToPlayerTurn());
                break;

            case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.End:
                StartCoroutine(ToPlayerTurn());
                break;

            case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.Fail:
                // On Fail, a fully dead party ends the wave. A summoner with the talk safety skill
                // keeps the player turn; otherwise the turn passes to the enemy and the remaining
                // press turns are consumed.
                if (model_.PlayerGroup.isAllDead()) {
                    mode_.set(State.WaveEnd);
                } else if (SkillSummoner.IsTalkSafetyFail(model_.PlayerGroup.Summoner)) {
                    StartCoroutine(ToPlayerTurn());
                } else {
                    StartCoroutine(ToEnemyTurn());
                }
                break;

            default:
                StartCoroutine(ToPlayerTurn());
                break;
            }

            waitTalkEnd = true;
        }
    }

    // 会話終了.
    private void Talk_Term() {
        // Clears the tutorial flag and restores the auto-mode UI even when no talk was created.
        IsTutorialTalk = false;
        if (AutoMode.Enable) {
            viewUi_.ShowAutoSituationButton();
            viewUi_.ShowSimpleInfo();
        }
        // talk_ is null if the talk never started, for example when the daily limit was hit, so
        // only the UI is closed.
        if (talk_ == null) {
            viewUi_.EndTalk(true);
            return;
        }

        // The living list is refreshed before EnemyGroup.LiveCount is read below.
        this.UpdateLivingList();

        switch (talk_.result_.talkResult) {
        case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.Success:
        case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.GreatSuccess:
        case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.ContractSuccess:
        case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.Escape:
        case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.End:
        case Peltevex.Scenes.Battle.Talk.Control.Result.TalkResult.Cancel:
            // 全滅でなければ、UIを戻す
            if (model_.EnemyGroup.LiveCount != 0) {
                viewUi_.EndTalk(true);
            } else {
                viewUi_.EndTalk(false);
            }
            break;
        default:
            viewUi_.EndTalk(false);
            break;
        }
        // Terminates and drops the controller so that a later Talk_Proc does nothing.
        talk_.Term();
        talk_ = null;
        Peltevex.Sys.Sound.BGM.Player.Fade(0.5f, 1.0f, 1.0f);
    }

    /// <summary>
    /// If the acting unit died during the talk while the party survives, the next active unit takes
    /// over and the camera moves to it. The state then goes to WaveEnd when no enemy is alive, and
    /// to PlayerCommand otherwise.
    /// </summary>
    private IEnumerator ToPlayerTurn() {
        ModelDevil unit = action_.unitEffect_.Unit;

        view3D_.resetUnitPositions(ModelGroup.GroupType.Player
                                   , (model_.EnemyGroup.findBossOrGateKeeper() != null)
                                   );
        if (!model_.PlayerGroup.isAllDead() &&
            ModelDevil.checkStatus(unit.getStatus(), ModelDevil.Status.Dead)
            ) {
            ModelDevil next = model_.PlayerGroup.nextActiveUnit(false);
            action_.unitEffect_.Unit = next;
            // The unit reset and display run as a callback when the camera switch happens, not
            // right away.
            view3D_.OnCameraChange = () =>
            {
                view3D_.resetUnitPositions(ModelGroup.GroupType.Player
                                           , (model_.EnemyGroup.findBossOrGateKeeper() != null)
                                           );
                view3D_.showOneUnit(next, true, true, false);
            };
            view3D_.cameraSetWaitCamera(next, gameManager_.Wave.IsBossWave);
        }
        if (model_.EnemyGroup.LiveCount == 0) {
            mode_.set(State.WaveEnd);
        } else {
            mode_.set(State.PlayerCommand);
        }

        // The state has already been set, so the coroutine just yields one frame and ends.
        yield return null;
    }

    /// <summary>
    /// Ends the player turn after a failed talk: all press turns are spent, the press turn
    /// animation is awaited, the turn-end upkeep runs, the enemy group is reset, and the
    /// end-of-turn skill step follows.
    /// </summary>
    private IEnumerator ToEnemyTurn() {
        viewUi_.RefreshPlayerInfo(model_.PlayerGroup, false, false, true);
        action_.unitEffect_.Group.decAllPressTurn();
        viewUi_.RefreshPressturn(model_.PlayerGroup.PressTurn, action_.pressturnConsumeResult_, false);
        // Waits frame by frame so that PlayerTurnEnd and the turn change do not start while the
        // press turn animation is still playing.
        while (this.viewUi_.IsPlayingPressturnAnimation()) {
            yield return null;
        }
        PlayerTurnEnd();
        model_.EnemyGroup.Reset(true);
        viewUi_.ChangeTurn(model_.EnemyGroup);
        mode_.set(State.PlayerEndOtherSkill);
    }

    /// <summary>
    /// Drama request callback: a null response goes to the title; otherwise the response is stored
    /// for DramaLoad_Init and loading begins.
    /// </summary>
    private void onResponseDrama(TALVORA.Http.Response response, int response_code, string error_message) {
        if (null == response) {
            Peltevex.Common.Static.ReturnTitle();
            return;
        }

        if (null != response) {
            this.dramaResponse_ = response as Peltevex.Http.Drama.DramaResponse;
            this.mode_.set(State.DramaLoad);
        }
    }

    private void DramaConnect_Init() {
        // flags_[Flag.DramaBefore] picks the scene shown before the wave; otherwise the scene after it is used.
        var text = flags_[Flag.DramaBefore] ? model_.DramaBefore : model_.DramaAfter;

        // onResponseDrama drives the next state, so this Init only sends the request.
        this.connect_.RequestDrama(text, this.onResponseDrama);
    }

    /// <summary>
    /// After a pre-wave drama the wave starts. After a post-wave drama the result request follows,
    /// with isBossDeadSkip_ set when there is no boss or gatekeeper so the boss-death step is
    /// skipped.
    /// </summary>
    private void toDramaNext() {
        dramaPlayer_ = null;
        if (flags_[Flag.DramaBefore]) {
            //何もしないと戦況に戻る
            mode_.set(State.WaveStart);
        } else {
            if (null != model_.EnemyGroup.findBossOrGateKeeper()) {
                //何もしないとボス死亡にすすむ
            } else {
                isBossDeadSkip_ = true;
            }
            mode_.set(State.ResultConnect);
        }
    }

    /// <summary>
    /// Asset-manager listener used by loadDrama: it raises DramaLoadPeriod so the loading loop can
    /// request the next batch.
    /// </summary>
    private void onFinishDramaLoad()
    {
        flags_[Flag.DramaLoadPeriod] = true;
    }

    ///// 演出開始.
    private void DramaLoad_Init() {
        // server側からオートプレイ停止のリクエストがあるため、ここで停止
        Peltevex.Game.AutoPlay.Control.Remove();
        // 演出再生.
        dramaPlayer_ = Peltevex.Game.Drama.View.Create(TALVORA.uGUI.Layer.Overlay);

        // Uses the same before/after choice as DramaConnect_Init, so the played script matches the
        // requested one.
        var text = flags_[Flag.DramaBefore] ? model_.DramaBefore : model_.DramaAfter;
        var linkage = 4;
        // If initialization fails, the player object is destroyed and the drama is skipped
        // straight to the next state.
        if (!dramaPlayer_.Initialize(text, dramaResponse_, linkage)) {
            UnityEngine.Object.Destroy(dramaPlayer_.gameObject);
            toDramaNext();
            return;
        }

        // flags_[Flag.DramaLoadFinished] marks that every resource is loaded; DramaLoad_Proc waits for it and for the
        // wipe sequence.
        flags_[Flag.DramaLoadFinished] = false;
        // Sequence: wait for the wipe, then hide the battle UI through viewUi_.Show(false) wrapped
        // as an IEnumerator.
        var s = program_.sequence();
        s.Add(viewUi_.WipeProcWaitForEnd(mLastMovedDevil));
        s.Add((IEnumerator)Peltevex.Common.Flow.ToFunctor1<bool>.Do(new Peltevex.Common.Flow.ToFunctor1<bool>.Func(viewUi_.Show), new object[] { false }));
        this.process_ = program_.build(s);
        view3D_.hideAllUnits();
        IsSkipWipe = true;
        var EnemyTarget = model_.EnemyGroup.findBossOrGateKeeper();
        // The enemy formation change gets true only when there is no boss or gatekeeper.
        view3D_.changeEnemyFormation(null == EnemyTarget);

        // Resource loading runs as a coroutine beside the wipe sequence; DramaLoad_Proc waits for
        // both.
        this.StartCoroutine(loadDrama());
    }

    /// <summary>
    /// RequestResources returns the index to continue from, and a value of 0 or less means nothing
    /// is left. For example, a return of 5 waits for one load-finished callback, requests again
    /// from 5, and stops when that call returns 0.
    /// </summary>
    private System.Collections.IEnumerator loadDrama() {
        int next_index = 0;
        next_index = this.dramaPlayer_.RequestResources(next_index);
        // When nothing needs loading, the finish flag is raised without registering the listener.
        if (next_index <= 0) {
            flags_[Flag.DramaLoadFinished] = true;
            yield break;
        }
        TALVORA.Ab.Manager.AddLoadFinishedListener(this.onFinishDramaLoad);
        while (0 < next_index) {
            // The period flag is cleared before each wait so that only a callback after this point
            // releases the loop.
            flags_[Flag.DramaLoadPeriod] = false;
            while (!flags_[Flag.DramaLoadPeriod]) {
                yield return null;
            }

            next_index = this.dramaPlayer_.RequestResources(next_index);
        }
        // The listener is removed before the finish is signalled, so onFinishDramaLoad stays
        // registered only while batches load.
        TALVORA.Ab.Manager.RemoveLoadFinishedListener(this.onFinishDramaLoad);
        flags_[Flag.DramaLoadFinished] = true;
    }

    ///// 演出.
    private void DramaLoad_Proc() {
        // Because of the short-circuit, process_.run() is not called until loading has finished,
        // so the wipe and UI-hide sequence only advances after every resource is loaded.
        if (flags_[Flag.DramaLoadFinished]
            && !this.process_.run()
            ) {
            this.process_.clear();
            mode_.set(State.DramaProc);
        }
    }

    ///// 演出開始.
    private void DramaProc_Init() {
        // 演出再生.
        dramaPlayer_.Play(true, false);
    }

    ///// 演出.
    private void DramaProc_Proc() {
        // 再生中ならすぐ抜ける.
        switch (dramaPlayer_.Status) {
        // Init and Proc keep waiting; End and Error both go to DramaTerm, so a playback error
        // still continues the battle.
        case Peltevex.Game.Drama.DramaPlayer.Status_Init:
        case Peltevex.Game.Drama.DramaPlayer.Status_Proc:
            break;
        case Peltevex.Game.Drama.DramaPlayer.Status_End:
            mode_.set(State.DramaTerm);
            break;
        case Peltevex.Game.Drama.DramaPlayer.Status_Error:
            mode_.set(State.DramaTerm);
            break;
        }
    }

    ///// 演出終了.
    private void DramaTerm_Init() {

        // Clears temporary 3D objects and shows the UI again before the player is terminated and
        // flow moves on.
        view3D_.clearTemporary();

        viewUi_.Show(true);

        dramaPlayer_.Terminate();
        dramaPlayer_ = null;

        toDramaNext();
    }

    /// <summary>
    /// Runs the head entry of spSkill_. An empty list runs NextStepFunc and goes straight to
    /// NextState. A devil entry is skipped to SpecialSkillEnd if its caster is dead, its set target
    /// is dead, or the caster has condition type 2.
    /// </summary>
    private void SpecialSkill_Init() {

        if (!spSkill_.IsExist) {
            spSkill_.NextStepFunc?.Invoke();
            mode_.init(spSkill_.NextState);
            return;
        }

        if (spSkill_.IsDevil) {
            var tmp = spSkill_.HeadCast<Conditional.Devil>();
            if (tmp.Model.IsDead()) {
                mode_.init(State.SpecialSkillEnd);
                return;
            }
            if (tmp.Target != null && tmp.Target.IsDead()) {
                mode_.init(State.SpecialSkillEnd);
                return;
            }
            if (tmp.Model.Conditions.hasType(2)) {
                mode_.init(State.SpecialSkillEnd);
                return;
            }
        }

        var s = spSkill_.Head;

        // The action is rebuilt as a skill command from the entry's skill data; the name is set
        // only when that data exists.
        action_.reset();
        action_.command_.reset();
        action_.command_.Type = Game.Battle.CommandType.Skill;
        var skill = s.SkillBD;
        if (skill != null) {
            action_.command_.Name = skill.name;
            action_.command_.SetSkill(skill, null);
        }
        action_.IsSpSkill = false;

        // The actor depends on the entry kind: the devil's own model, or the previous active
        // living unit of the entry's side for summoner and other entries.
        if (spSkill_.IsDevil) {
            var tmp = spSkill_.HeadCast<Conditional.Devil>();
            action_.Unit = tmp.Model;
            action_.IsSPSkillDevil = true;
            // A devil entry with an Origin shows the Origin's name instead of the skill name.
            if (tmp.Origin != null) {
                action_.command_.Name = tmp.Origin.name;
            }
            if (tmp.Target != null) {
                action_.SetForceTarget(tmp.Target);
            }
            action_.IsMagicCounter = tmp.IsMagicCounter;
        } else if (spSkill_.IsSummoner) {
            var group = s.IsPlayer ? model_.PlayerGroup : model_.EnemyGroup;
            action_.Unit = group.PrevActiveAlive;
            action_.IsSPSkillSummoner = true;
        } else if (s is Conditional.Other) {
            var group = s.IsPlayer ? model_.PlayerGroup : model_.EnemyGroup;
            action_.Unit = group.PrevActiveAlive;
            action_.IsSPSkillOther = true;
            action_.SpOtherSkill = s as Conditional.Other;
        }


        // After WaitTime seconds, shows any summoner message, sets the opposite group and hands
        // off to PlayerCommand or EnemyCommand according to IsPlayer. The coroutine is stored so
        // SpecialSkill_Term can stop it if the state is left first.
        var co = StartCoroutine(BattleCommon.WaitActionWithParam(spSkill_.WaitTime, () =>
        {
            // Cleared once the wait has fired, so SpecialSkill_Term no longer stops this
            // coroutine.
            spSkillWaitCoroutine_ = null;
            ModelGroup targetGoup = null;
            if (spSkill_.IsSummoner) {
                var inst = spSkill_.HeadCast<Conditional.Summoner>();
                var smbd = inst.SmSkillBD;
                if (smbd != null) {
                    EventManager.SafeTrigger<UI.EventSummonerMessage>(new UI.EventSummonerMessage() { skill = smbd, });
                }
            } else if (spSkill_.IsDevil) {
                var inst = spSkill_.HeadCast<Conditional.Devil>();
                if (inst.TargetGroup != null) {
                    targetGoup = inst.TargetGroup;
                }
            }

            // A devil entry's TargetGroup overrides the default opposite group; by default the
            // player side targets the enemy group and the enemy side targets the player group.
            if (s.IsPlayer) {
                if (targetGoup != null) {
                    action_.SetForceOppGroup(targetGoup);
                } else {
                    action_.oppositeGroup_ = model_.EnemyGroup;
                }
                missionManager_.PlayerTurn();
                mode_.set(State.PlayerCommand);
            } else {
                if (targetGoup != null) {
                    action_.SetForceOppGroup(targetGoup);
                } else {
                    action_.oppositeGroup_ = model_.PlayerGroup;
                }
                missionManager_.EnemyTurn();
                mode_.set(State.EnemyCommand);
            }
        }, true));
        this.spSkillWaitCoroutine_ = co;
    }

    private void SpecialSkill_Proc() {
    }

    /// <summary>
    /// Stops the pending wait so that its callback cannot change state after this state has ended.
    /// </summary>
    private void SpecialSkill_Term() {
        if (this.spSkillWaitCoroutine_ != null) {
            this.StopCoroutine(this.spSkillWaitCoroutine_);
        }
    }

    /// <summary>
    /// Runs the finished entry's OnFinish and pops it. Remaining entries go back to SpecialSkill;
    /// an empty list clears the special conditions and moves on. With two entries the flow is
    /// SpecialSkill, End, SpecialSkill, End, then NextState.
    /// </summary>
    private void SpecialSkillEnd_Init() {
        var cond = spSkill_.Head;
        if (cond != null && cond.OnFinish != null) {
            cond.OnFinish(cond);
        }

        spSkill_.Pop();
        if (!spSkill_.IsExist) {
            conditionalManager_.AllRemoveSpCond();

            spSkill_.NextStepFunc?.Invoke();
            mode_.init(spSkill_.NextState);
            return;
        }

        mode_.init(State.SpecialSkill);
    }

    private void SpecialSkillEnd_Proc() {
    }

    private void SpecialSkillEnd_Term() {
    }

    /// <summary>
    /// Turn-end upkeep shared by the shared-damage, talk-fail and empty-press-turn paths: buff and
    /// debuff updates for both sides, good-condition updates, UI refresh, and clearing the player
    /// data tied to the opponent's turn.
    /// </summary>
    public void PlayerTurnEnd() {
        PlayerBuffDebuffUpdate();
        EnemyBuffDebuffUpdate();
        model_.EnemyGroup.updateGoodConditions();
        model_.PlayerGroup.updateGoodConditions();
        viewUi_.RefreshGroup(model_.PlayerGroup, false, false, true);
        viewUi_.RefreshGroup(model_.EnemyGroup, false, false, true);
        view3D_.EnemyGroupUpdateStatusIcon();
        gameManager_.PlayerData.ClearWithOppTurn();
    }

    // プレイヤーターン開始.
    private void PlayerStart_Init() {

        // When the battle mode handles this hook and returns true, the turn telop and start
        // message are skipped.
        if (!battleMode_.OnPlayerStart_Init1()) {
            viewUi_.PlayTurnTelop(ModelGroup.GroupType.Player, isFirstTurnTelop);
            EventManager.SafeTrigger<UI.EventSummonerMessage>(new UI.EventSummonerMessage() {
                group = model_.PlayerGroup,
                timing = ModelSummoner.MessageTiming.BattleStart,
            });
        }
        // Only the first player turn gets the first-turn telop.
        isFirstTurnTelop = false;
        view3D_.changeTurn(ModelGroup.GroupType.Player);

        gameManager_.NextTurn();
        gameManager_.PlayerTurn();
        gameManager_.Wave.IncPlayerTurn();
        // On the wave's first turn, good statuses are applied to both sides and wave-start
        // conditions fill the devil and summoner skill lists before the per-turn conditions below.
        if (gameManager_.Wave.AllTurnFirst) {
            AutoGoodStatus(model_.PlayerGroup, 1);
            AutoGoodStatus(model_.EnemyGroup, 1);
            conditionalManager_.WaveStart(model_.Wave, true);
            conditionalManager_.GetSkill(model_, spDevilSkill_.List);
            conditionalManager_.GetSkill(model_, spSummonerSkill_.List);
        }
        // Per-turn conditions run on every player turn and add to the same skill lists.
        conditionalManager_.Turn(gameManager_.Wave.IsBossWave);
        conditionalManager_.GetSkill(model_, spDevilSkill_.List);
        conditionalManager_.GetSkill(model_, spSummonerSkill_.List);
        conditionalManager_.AllRemoveSp();

        model_.ActionNum = 0;

        viewUi_.ShowPlayer();

        model_.PlayerGroup.Reset(true);
        viewUi_.ChangeTurn(model_.PlayerGroup);

        // The bonus-turn flag is cleared at turn start so that PlayerSelect only shows the bonus
        // telop after an action earns one within this turn.
        action_.pressturnConsumeResult_.bonusTurn = false;
        action_.reset();
    }

    // プレイヤーターン開始.
    private void PlayerStart_Proc() {
        AssistProcess();
    }

    /// <summary>
    /// Decides whether assist happens: never on the first wave's first turn; forced assist with no
    /// received assist goes to BattleAssistAdd; a received assist is rolled against
    /// assist_receive_rate unless it is forced; every other case goes on to the other-skill step.
    /// </summary>
    private void AssistProcess() {
        bool is_force = isForceAssist_;
        if (model_.IsFirstWave && 1 == gameManager_.Wave.PlayerTurnCount) {
            // 1WAVE1ターン目には絶対に入らない
            this.mode_.init(State.PlayerOtherSkill);
        } else if (is_force && !model_.existsNextReceivedAssist()) {
            // 強制演出
            this.mode_.set(State.BattleAssistAdd);
        } else if (model_.existsNextReceivedAssist()) {
            //// ここから

            bool tutorial = false;
            // While tutorial 411 is playing, assist is forced from wave 2 on, and in wave 1 it
            // goes to the other-skill step instead of AssistRecieve.
            if (BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.GetPlayingTutorial(411) != null) {
                if (2 <= model_.Wave) {
                    is_force = true;
                } else {
                    tutorial = true;
                }
            }

            var consts = Peltevex.Common.Context.consts;
            if (is_force
                || BattleCommon.Random.LE(consts.assist_receive_rate)
                ) {
                if (!tutorial) {
                    // isForceAssist_ is cleared only on the path that really enters AssistRecieve.
                    this.isForceAssist_ = false;
                    this.mode_.set(State.AssistRecieve);
                } else {
                    this.mode_.init(State.PlayerOtherSkill);
                }
            } else {
                this.mode_.init(State.PlayerOtherSkill);
            }
            //// ここまで
        } else {
            this.mode_.init(State.PlayerOtherSkill);
        }
    }

    /// <summary>
    /// The do/while(false) block is a breakable sequence of checks; any failed check leaves
    /// isExistSummonerHelpSkill false and falls through to PlayerSummonerSkill. A random summoner
    /// other than the current one must have support data, a random support skill must resolve, the
    /// rate roll must pass, and the devil skill must be usable.
    /// </summary>
    private void PlayerSummonerHelpSkill_Init() {

        battleMode_.OnPlayerSmnHelperSkill_Init1();

        bool isExistSummonerHelpSkill = false;
        var sb = model_.SummonerSupportSkill;
        do {
            if (null == sb) {
                break;
            }
            Peltevex.Http.Battle.SCSummonerSupport supportBD;
            Peltevex.Http.SummonerSkill.SCObsBD summonerSkillBD;
            Peltevex.Http.Summoner.SCBD _svrDefSmn;

            summonerSkillBD = null;
            var skillBD = null as Peltevex.Http.DevilSkill.SCObsBD;

            var summoners = Peltevex.Common.Context.summoner;
            var _a = Peltevex.Common.RandomWELL.Range(0, summoners.Length);

            _svrDefSmn = summoners[_a];
            var nowsmn = this.model_.PlayerGroup.Summoner;
            if (_svrDefSmn.id == nowsmn.SCSummoner.id) {
                break;
            }

            supportBD = System.Array.Find(sb, instance => instance.id == _svrDefSmn.id);
            if (null == supportBD) {
                break;
            }
            if (null == supportBD.skl_support || supportBD.skl_support.Length <= 0) {
                break;
            }
            var skfi = Peltevex.Common.RandomWELL.Range(0, supportBD.skl_support.Length);
            summonerSkillBD = this.gameManager_.BattleBD.FindSummonerSkill(supportBD.skl_support[skfi]);
            if (null == summonerSkillBD) {
                break;
            }
            var psr = Peltevex.Common.Context.consts.smn_support_rate;
            // The roll uses the base support rate plus the summoner's bonus, so a base of 10 and a
            // bonus of 5 roll against 15.
            psr += SkillSummoner.SupportSkillRateUp(nowsmn);
            if (!BattleCommon.Random.LE(psr)) {
                break;
            }
            skillBD = this.gameManager_.BattleBD.FindDevilSkill((int)summonerSkillBD.skill_id);
            if (!Peltevex.Scenes.Battle.Skill.Common.IsSmnInvocableSkill(skillBD, this.model_.PlayerGroup, this.model_.EnemyGroup)) {
                break;
            }
            // The support voice is loaded for the chosen summoner before the delayed playback
            // below uses it.
            this.gameManager_.Sound.Smn.SupportVoiceUnLoad();
            this.gameManager_.Sound.Smn.SupportVoiceLoad(_svrDefSmn);

            this.spSummonerSupportSkll_.List.Add(new Conditional.Summoner() {
                SmSkillBD = summonerSkillBD,
                SkillBD = skillBD,

                IsPlayer = true,
                OnFinish = instance => { },
            });

            // The state change happens in the UI completion callback, after a 0.5 second delay.
            // That callback swaps spSkill_ to the support list and enters SpecialSkill, which
            // returns to PlayerSummonerSkill.
            StartCoroutine(BattleCommon.WaitActionWithParam(0.5f, () =>
            {
                this.gameManager_.Sound.Smn.Play(_svrDefSmn, ModelSummoner.Voice.Backup);
                viewUi_.SummonerSupportSkillPlay(_svrDefSmn, summonerSkillBD, (instance) =>
                {
                    this.spSkill_ = this.spSummonerSupportSkll_;
                    viewUi_.RefreshPlayerInfo(model_.PlayerGroup, false, false, true);
                    viewUi_.RefreshPressturnActive(model_.PlayerGroup.PressTurn);
                    this.spSkill_.WaitTime = 0.0f;
                    this.spSkill_.NextState = State.PlayerSummonerSkill;
                    this.spSkill_.NextStepFunc = () => {
                        this.view3D_.ShowEnemy(true, true);
                        IsSummonedEnemies = false;
                    };
                    this.mode_.set(State.SpecialSkill);
                });
            }, true));



            // Setting this stops the fallback below, so only the delayed callback moves the state.
            isExistSummonerHelpSkill = true;


        } while (false);

        if (!isExistSummonerHelpSkill) {
            mode_.init(State.PlayerSummonerSkill);
        }

    }

	/// <summary>
	/// Runs any queued other skills with a 0.5 second wait and then continues to the
	/// summoner-support step; with none queued, it goes there directly.
	/// </summary>
	private void PlayerOtherSkill_Init () {
        battleMode_.OnPlayerOtherSkill_Init1();
		if (spOtherSkill_.IsExist) {
			spSkill_ = spOtherSkill_;
			viewUi_.RefreshPlayerInfo(model_.PlayerGroup, false, false, true);
			viewUi_.RefreshPressturnActive(model_.PlayerGroup.PressTurn);
			spSkill_.WaitTime = 0.5f;
            spSkill_.NextState = State.PlayerSummonerHelpSkill;
			spSkill_.NextStepFunc = () => {
			};

			mode_.init (State.SpecialSkill);
		} else {
            mode_.init(State.PlayerSummonerHelpSkill);
		}
	}

    /// <summary>
    /// Runs queued summoner skills, then conditional devil skills; when the last entry ends, the
    /// enemies are shown and IsSummonedEnemies is cleared.
    /// </summary>
    private void PlayerSummonerSkill_Init () {
		spSkill_ = spSummonerSkill_;
		if (spSkill_.IsExist) {

			viewUi_.RefreshPlayerInfo (model_.PlayerGroup, false, false, true);
			viewUi_.RefreshPressturnActive(model_.PlayerGroup.PressTurn);
			spSkill_.WaitTime = 0.5f;
			spSkill_.NextState = State.PlayerCondDevilSkill;
			spSkill_.NextStepFunc = () => {
				view3D_.ShowEnemy (true, true);
				IsSummonedEnemies = false;
			};

			mode_.init (State.SpecialSkill);
		} else {
			mode_.init (State.PlayerCondDevilSkill);
		}
	}

	/// <summary>
	/// Runs queued conditional devil skills and then moves to PlayerSelect, with the same
	/// enemy-display step at the end.
	/// </summary>
	private void PlayerCondDevilSkill_Init () {
		spSkill_ = spDevilSkill_;
		if (spSkill_.IsExist) {
			
			viewUi_.RefreshPlayerInfo (model_.PlayerGroup, false, false, true);
			viewUi_.RefreshPressturnActive(model_.PlayerGroup.PressTurn);
			spSkill_.WaitTime = 0.5f;
			spSkill_.NextState = State.PlayerSelect;
			spSkill_.NextStepFunc = () => {
				view3D_.ShowEnemy (true, true);
				IsSummonedEnemies = false;
			};

			mode_.init (State.SpecialSkill);
		} else {
			mode_.init (State.PlayerSelect);
		}
	}

    /// <summary>
    /// Runs other skills at the end of the player turn before EnemyStart; unlike the turn-start
    /// version, no wait time is set here.
    /// </summary>
    private void PlayerEndOtherSkill_Init() {
        battleMode_.OnPlayerEndOtherSkill_Init1();
        if (spOtherSkill_.IsExist) {
            spSkill_ = spOtherSkill_;
            this.viewUi_.RefreshPressturnActive(model_.PlayerGroup.PressTurn);
            spSkill_.NextState = State.EnemyStart;
            spSkill_.NextStepFunc = () => {
            };

            mode_.init(State.SpecialSkill);
        } else {
            mode_.init(State.EnemyStart);
        }
    }

    private void PlayerSelect_Init() {
        missionManager_.PlayerTurn();
        // The previous unit, opposite group and bonus flag are captured before action_.reset() so
        // they remain available below.
        bool beforeChainSkill = action_.IsChainSkill();
        var beforeUnit = action_.Unit;
        var beforeOppGrp = action_.oppositeGroup_;
        var beforeBonusTurn = action_.pressturnConsumeResult_.bonusTurn;
        ////
        if (beforeChainSkill) {
            action_.NextChainSkillReset();
            action_.Unit = beforeUnit;
            action_.oppositeGroup_ = beforeOppGrp;
            mode_.init(State.PlayerCommand);
            return;
        }
        ////

        action_.reset();
        action_.oppositeGroup_ = model_.EnemyGroup;
        // With no press turns left, a gatekeeper battle goes to the shared-attack connection;
        // otherwise the player turn ends.
        if (model_.PlayerGroup.PressTurn.isEmpty()) {
            if (gameManager_.IsGateKeeper) {
                mode_.init(State.CooperativeConnect);
            } else {
                PlayerTurnEnd();
                mode_.init(State.PlayerEndOtherSkill);
            }
        } else {
            ModelDevil activeUnit = null;
            bool isStartBefore = false;
            // A positive IsNextNoActChange keeps the previous unit acting while it is alive.
            // Otherwise the flag is reset, the next active unit is chosen, and TurnRestore decides
            // whether PlayerBeforeAction runs first.
            if (0 < gameManager_.PlayerData.IsNextNoActChange && null != beforeUnit && !beforeUnit.IsDead()) {
                activeUnit = beforeUnit;
            } else {
                gameManager_.PlayerData.IsNextNoActChange = 0;
                activeUnit = model_.PlayerGroup.nextActiveUnit(false);
                isStartBefore = TurnRestore(activeUnit);
                // The bonus telop uses the flag captured before reset, so it reflects the action
                // that just finished.
                if (beforeBonusTurn) {
                    viewUi_.playBonusTelop();
                }
            }
            if (!AutoMode.Enable) {
                view3D_.ShowEnemy(true, true);
                view3D_.ClearEnemyPositions();
            }
            action_.unitEffect_.Unit = activeUnit;
            view3D_.OnCameraChange = () =>
            {
                view3D_.resetUnitPositions(ModelGroup.GroupType.Player
                                           , (model_.EnemyGroup.findBossOrGateKeeper() != null)
                                           );
                view3D_.showOneUnit(activeUnit, true, true, false);
            };
            view3D_.SetUseCalcCameraParam(true);
            // The wait camera is not set in auto mode or right after enemies were summoned; the
            // summon flag is cleared either way.
            if (!AutoMode.Enable && !IsSummonedEnemies) {
                view3D_.cameraSetWaitCamera(activeUnit, gameManager_.Wave.IsBossWave);
            }
            IsSummonedEnemies = false;

            // A helper unit gets a player-turn telop unless one is already playing.
            if (activeUnit.IsHelper && !viewUi_.IsPlayTurnTelop()) {
                viewUi_.PlayTurnTelop(ModelGroup.GroupType.Player, false, true);
            }

            if (isStartBefore) {
                mode_.init(State.PlayerBeforeAction);
            } else {
                mode_.init(State.PlayerCommand);
            }
        }
    }

    private void PlayerBeforeAction_Init() {
        // Turns off calculated camera parameters that PlayerSelect_Init turned on, then rotates
        // the status display to the acting unit's order.
        view3D_.SetUseCalcCameraParam(false);
        ModelDevil unit = action_.Unit;
        viewUi_.rotateStatus(unit.Order, false);

    }
}

} // namespace Battle.
