/*
 * Runs the part of the battle state machine that decides turn order, applies first-turn barriers,
 * and drives charmed actions, assists, wave ends and the win, lose, continue and result-upload
 * states. Each state pairs an `_Init` that builds a flow program into `process_` with a `_Proc`
 * that `Update` calls every unpaused frame. The `_Proc` runs that program and, when it finishes,
 * picks the next state through `mode_.set` or `mode_.init`. Server calls go through `connect_` or
 * `resConnect_` with callbacks, and the states poll a flag or field that the callback sets. The
 * shared fields `sendAssist_`, `battleAssistResponse_`, `isBossDeadSkip_` and `IsLoseNext` carry
 * choices from one state to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TALVORA.Common;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Flow;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game;
using Peltevex.Game.Battle;
using Peltevex.Http;
using Peltevex.Http.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Magatama;
using Peltevex.Scenes.Battle.Cheat;
using Peltevex.Scenes.Battle.Conditional;
using Peltevex.Scenes.Battle.Devil;
using Peltevex.Scenes.Battle.GameOver;
using Peltevex.Scenes.Battle.Result;
using Peltevex.Scenes.Battle.Tutorial;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Scenes.Battle.UI.Assist;
using Peltevex.Game.Drama;
using Peltevex.Scenes.Dungeon;
using Peltevex.Sound;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle {
  /// <summary>
  /// バトルシーンの制御
  /// </summary>
  public partial class Control : MonoBehaviour, TALVORA.Scene.IBackKey {

    /// <summary>
    /// プレイヤーが先攻かどうかを判定する.
    /// </summary>
    public bool IsPlayerAntecedent()
    {
      // A tutorial that forces the player to go first skips the speed comparison, but the wave
      // flag is still recorded.
      if (IsTutorialPlayerAntecedent())
      {
        gameManager_.Wave.IsPlayerAntecedent = true;
        return true;
      }

      // 平均素早さ(100倍)と最大素早さを求める
      Func<ModelGroup, Peltevex.Utility.Tuple<int, int>> calcSpeed = (group) =>
      {
        int total = 0;
        int max = 0;
        int count = 0;
        for (int i = 0; i < group.Length; ++i)
        {
          var devil = group[i];
          if (devil.IsHelper)
          {
            continue;
          }
          int speed = devil.AGI;
          int bonus = devil.getSummationPTSpeed();
          if (bonus != 0)
          {
            // The party speed bonus is a percentage applied with integer math. Example: AGI 50
            // with bonus 20 gives 50 + 50*20/100 = 60, while AGI 33 with bonus 15 gives 33 +
            // 495/100 = 37.
            speed += speed * bonus / 100;
          }
          total += speed;
          max = Mathf.Max(max, speed);
          ++count;
        }
        // Max(1, count) keeps a group made only of helpers from dividing by zero; such a group
        // scores 0 for both items.
        total = Peltevex.Utility.Number.truncate(total * 100f / Mathf.Max(1, count));
        return new Peltevex.Utility.Tuple<int, int>(total, max);
      };

      var playerSpeed = calcSpeed(model_.PlayerGroup);
      var enemySpeed = calcSpeed(model_.EnemyGroup);

      if (model_.IsPark)
      {
        var gimmick = model_.ResponseData.Gimmick;
        if (gimmick != null && gimmick.btl_spd > 0)
        {
          // In a park battle a positive gimmick speed replaces the enemy average as it stands. It
          // is compared directly with the player's 100x average, and the enemy maximum is kept for
          // tie-breaks.
          enemySpeed = new Peltevex.Utility.Tuple<int, int>(gimmick.btl_spd, enemySpeed.Item2);
        }
      }

      bool isPlayerFirst;
      // Average speed decides first. Only an exact tie falls through to the maximum speed, and
      // only a tie on both goes to the coin flip.
      if (playerSpeed.Item1 != enemySpeed.Item1)
      {
        isPlayerFirst = enemySpeed.Item1 < playerSpeed.Item1;
      }
      else if (playerSpeed.Item2 != enemySpeed.Item2)
      {
        isPlayerFirst = enemySpeed.Item2 < playerSpeed.Item2;
      }
      else
      {
        // 同速ならランダム
        isPlayerFirst = (RandomWELL.rand() & 1) == 0;
      }

      // 先制奪取スキル
      if (isPlayerFirst)
      {
        // First-steal is checked only for the side that lost the comparison, so the result flips
        // at most once. If both summoners could steal, the side that was slower takes the first
        // move.
        if (SkillSummoner.FirstSteal(model_.EnemyGroup.Summoner))
        {
          isPlayerFirst = false;
        }
      }
      else if (SkillSummoner.FirstSteal(model_.PlayerGroup.Summoner))
      {
        isPlayerFirst = true;
      }

      // The result is stored on the wave as well as returned, so later code can read it without
      // calling this again.
      gameManager_.Wave.IsPlayerAntecedent = isPlayerFirst;
      return isPlayerFirst;
    }

    /// <summary>
    /// 初回ターンにバリア状態を付与する.
    /// </summary>
    public void AutoGoodStatus(ModelGroup group, int numTurn)
    {
      // Barriers are granted only on turn 1; on any other turn this call does nothing.
      if (numTurn != 1)
      {
        return;
      }

      for (int i = 0; i < group.Length; ++i)
      {
        var devil = group[i];
        if (devil == null || devil.IsDead())
        {
          continue;
        }

        var seriesList = new List<SCObsBDMagatamaSeries>();
        int barrier = 0;
        devil.getSummationBarrier(seriesList);
        foreach (var series in seriesList)
        {
          if (series == null || series.set_eff == null)
          {
            continue;
          }
          // The strongest barrier among the unit's series wins rather than a sum, and its value is
          // truncated to int. Series or effects that are null are ignored.
          barrier = Mathf.Max(barrier, (int)series.set_eff.val);
        }

        if (barrier <= 0)
        {
          continue;
        }

        // addUnique is passed the barrier value as a short, so values above 32767 do not fit.
        devil.Conditions.addUnique(14, (short)barrier, true, TALVORA.Text.Manager.GetText("battle_barrier", new object[0]));
        // Player units are refreshed by their slot index i in the status bar, while enemies update
        // their 3D status icons. Both kinds then update the situation view.
        if (devil.IsPlayer)
        {
          viewUi_.ViewStatus.Refresh(i, devil, false, false, true);
        }
        else
        {
          view3D_.EnemyUpdateStatusIcon(devil);
        }
        viewUi_.SituationView.UpdateUnit(devil);
      }
    }

    /// <summary>
    /// 魅了状態のデビルの行動.
    /// </summary>
    public System.Collections.IEnumerator CharmAction(ModelDevil unit)
    {
      // This method has no yield, so all of its setup runs at once when it is called. The caller
      // only iterates the returned 1.3-second wait.
      ModelGroup ownGroup;
      ModelGroup otherGroup;
      var camera = view3D_.viewCameara;
      if (unit.IsPlayer)
      {
        ownGroup = model_.PlayerGroup;
        otherGroup = model_.EnemyGroup;
      }
      else
      {
        ownGroup = model_.EnemyGroup;
        otherGroup = model_.PlayerGroup;
      }

      // The command is chosen automatically. The opposing group is passed before the unit's own
      // group, matching the order the call expects for this unit's side.
      AutoMode.SelectCommand(model_, action_, otherGroup, ownGroup, AutoMode.ExclusionType.None, AutoMode.PriorityType.None, false);
      HideTalkIcon();

      if (camera != null)
      {
        view3D_.resetUnitPositions(ModelGroup.GroupType.Enemy, model_.EnemyGroup.findBossOrGateKeeper() != null);
        view3D_.showOneUnit(unit, true, true, false);
        camera.setSkillCast(unit, null);
      }

      action_.IsCharmAction = true;
      var message = TALVORA.Text.Manager.GetText("battle_condition_charmed", new object[] { unit.Name });
      gameManager_.Sound.PlaySE(SE_BTL_SKL_CMN.PARTS_CHARM);
      EventManager.SafeTrigger<EventPlayAction>(new EventPlayAction { message = message });
      return WaitFor.seconds(1.3f);
    }

    /// <summary>
    /// 行動ログを記録する.
    /// </summary>
    public void AddActionLog(Action action, ModelDevil devil)
    {
      var log = devil.Log;
      var command = action.command_;
      // Only Pass, Attack and Skill are logged; any other command type, such as Change, leaves the
      // log untouched.
      switch (command.Type)
      {
        case CommandType.Pass:
          log.DoPass();
          break;
        case CommandType.Attack:
          log.DoAttack();
          break;
        case CommandType.Skill:
          log.DoSkill(command.Skill.id);
          break;
      }
    }

    private void RemoveAllDialog()
    {
      if (gimmickDialog_ != null)
      {
        // Each open dialog is closed with result -1; dialogs already released as null are skipped.
        gimmickDialog_.Close(-1);
      }
      if (drawDiaog_ != null)
      {
        drawDiaog_.Close(-1);
      }
      if (autoResultDialog_ != null)
      {
        autoResultDialog_.Close(-1);
      }
    }

    private void Awake()
    {
      // The mode machine is created in Awake so it exists before Start and the first Update call
      // it.
      mode_ = Mode.create<State>(this);
      mode_.set(State.None);
    }

    private void Start()
    {
      flags_[FlagTargetTouched] = false;
      flags_[FlagEnemyPressed] = false;
    }

    private void Update()
    {
      // The game manager and battle mode keep updating while paused; only the state machine step
      // below is skipped.
      if (gameManager_ != null)
      {
        gameManager_.Update();
      }
      battleMode_.Update();

      if (IsPaused)
      {
        return;
      }

      mode_.proc();
      // FlagTargetTouched is cleared after every unpaused step, so it holds for at most one frame. While
      // paused it keeps its value.
      flags_[FlagTargetTouched] = false;
    }

    private void OnDestroy()
    {
      // Shared singletons for tutorial, events, missions and AI debug are destroyed together with
      // this scene object.
      terminateDebugUI();
      AutoMode.onDestroy();
      BattleCommon.Singleton<Tutorial.Manager>.Destroy();
      BattleCommon.Singleton<EventManager>.Destroy();
      AIPointDebug.Destroy();
      BattleCommon.Singleton<MissionManager>.Destroy();
    }

    private void BattleAssistAdd_Init()
    {
      // The handler still routes to the next state when the response is null or of another type;
      // it just adds no assists in that case.
      connect_.RequestBattleAssistAdd((response, responseCode, errorMessage) =>
      {
        var res = response as BattleAssistAddResponse;
        if (res != null)
        {
          model_.addRecievedAssist(res.assist_queue);
        }
        // The forced-assist flag is cleared before routing, so it does not apply again after this
        // request.
        isForceAssist_ = false;

        if (model_.existsNextReceivedAssist())
        {
          mode_.set(State.AssistRecieve);
        }
        else
        {
          mode_.set(State.PlayerSelect);
        }
      });
    }

    /// <summary>
    /// 送るアシストの選択.
    /// </summary>
    private System.Collections.IEnumerator AssistSendSelectAction()
    {
      // Runs as a coroutine. It first waits for the server's select response and only then builds
      // the selection view program.
      bool isNext = false;
      BattleAssistSelectResponse selectRes = null;

      sendAssists_ = UI.Assist.SendView.FillAssist(model_);
      if (sendAssists_ == null)
      {
        // When no assist can be sent, the selection screen is skipped and play returns to player
        // selection.
        mode_.set(State.PlayerSelect);
        yield break;
      }

      // The select request is made with the first candidate only.
      var assistSkill = sendAssists_[0];
      connect_.RequestBattleSelectAction(assistSkill.devil_.Uniq, assistSkill.skill_.id, (response, responseCode, errorMessage) =>
      {
        // A null response sends the game back to title. isNext then stays false, so this coroutine
        // keeps waiting.
        if (response == null)
        {
          Common.Static.ReturnTitle();
          return;
        }
        selectRes = response as BattleAssistSelectResponse;
        isNext = true;
      });

      while (!isNext)
      {
        // process_ is cleared on every waiting frame, so AssistSend_Proc, which only runs a
        // process whose Func is set, stays idle until the view program is built below.
        process_.clear();
        yield return null;
      }

      IsSkipWipe = true;
      Peltevex.Common.Flow.Concurrent concurrent = program_.concurrent();
      Peltevex.Common.Flow.Sequence sequence = program_.sequence();
      sequence.Add(viewUi_.WipeProcWithDelay(mLastMovedDevil, 0.8f));
      var view = viewUi_.CreateAssistSend();
      // The view reports the player's pick through this callback. AssistSend_Proc requires
      // sendAssist_ to be set by the time the program ends.
      concurrent.Add(view.Init(sendAssists_, model_.AssistTarget, selectRes, (sendAssist) =>
      {
        sendAssist_ = sendAssist;
      }));
      sequence.Add(concurrent);
      process_ = program_.build(sequence);

      var tutorial = BattleCommon.Singleton<Tutorial.Manager>.Instance.GetPlayingTutorial(Tutorial.Assist.TutorialId());
      if (tutorial != null)
      {
        ((Tutorial.Assist)tutorial).StartA();
      }
    }

    /// <summary>
    /// The state's setup is asynchronous: AssistSend_Proc idles until the coroutine assigns
    /// process_.
    /// </summary>
    private void AssistSend_Init()
    {
      StartCoroutine(AssistSendSelectAction());
    }

    private void AssistSend_Proc()
    {
      // The Func check covers frames where the coroutine has not yet built a program. Once the
      // program stops running, a missing selection is treated as an error.
      if (process_.Func != null && !process_.run())
      {
        process_.clear();
        if (sendAssist_ == null)
        {
          throw new Exception("アシストが選ばれていない");
        }
        mode_.set(State.AssistSendAction);
      }
    }

    /// <summary>
    /// アシスト送信リクエスト.
    /// </summary>
    private System.Collections.IEnumerator SendAssistRequestEnumerator()
    {
      // The previous response is cleared first, so the wait loop below only ends on this request's
      // reply.
      battleAssistResponse_ = null;
      connect_.RequestAssistSend(
        sendAssist_.type_,
        sendAssist_.devil_ != null ? sendAssist_.devil_.Uniq : 0L,
        sendAssist_.skill_ != null ? sendAssist_.skill_.id : 0,
        (res, resCode, errorMsg) =>
        {
          battleAssistResponse_ = res as BattleAssistSendResponse;
          if (battleAssistResponse_ == null)
          {
            Common.Static.ReturnTitle();
          }
        });

      while (battleAssistResponse_ == null)
      {
        yield return null;
      }
      // The sendable assist is used up in the model only after the server has answered.
      model_.consumeSendAssist();
    }

    private System.Collections.IEnumerator WaitAssistResult()
    {
      // The result view's enumerator is driven one step per frame, so it ends when that enumerator
      // ends.
      var proc = viewUi_.CreateAssistSendResult(battleAssistResponse_);
      while (proc.MoveNext())
      {
        yield return null;
      }
    }

    /// <summary>
    /// Clears every piece of shared assist state and removes the view. It runs after sending, and
    /// after receiving, so the next assist starts empty.
    /// </summary>
    private void TerminateAssistView()
    {
      battleAssistResponse_ = null;
      sendAssists_ = null;
      sendAssist_ = null;
      viewUi_.RemoveAssistSend();
    }

    private void AssistSendAction_Init()
    {
      ModelSummoner smn = model_.PlayerGroup.Summoner;
      gameManager_.Sound.Smn.Play(smn, ModelSummoner.Voice.Assister);
      battleAssistResponse_ = null;

      Peltevex.Common.Flow.Sequence sequence = program_.sequence();
      // Type 1 needs a devil from the player party and a known skill; it then shows the result
      // after a 0.3 s delay inside a concurrent block. Type 2 shows the result right after the
      // request. Type 0 throws, and any other value builds an empty sequence.
      switch (sendAssist_.type_)
      {
        case 1:
          {
            var devil = model_.PlayerGroup.getUnitByUniqueId(sendAssist_.devil_.Uniq);
            var skill = Common.Context.FindDevilSkill(sendAssist_.skill_.id);
            if (devil == null || skill == null)
            {
              throw new Exception("選択した情報に不具合がある");
            }
            sequence.Add(SendAssistRequestEnumerator());
            Peltevex.Common.Flow.Concurrent concurrent = program_.concurrent();
            Peltevex.Common.Flow.Sequence resultSequence = program_.sequence();
            resultSequence.Add(WaitFor.seconds(0.3f));
            resultSequence.Add(WaitAssistResult());
            concurrent.Add(resultSequence);
            sequence.Add(concurrent);
          }
          break;
        case 0:
          throw new Exception("アシストの結果がおかしい");
        case 2:
          sequence.Add(SendAssistRequestEnumerator());
          sequence.Add(WaitAssistResult());
          break;
      }
      process_ = program_.build(sequence);
    }

    private void AssistSendAction_Proc()
    {
      // When the send program ends, the assist view is torn down and the battle moves to loading
      // the next wave.
      if (!process_.run())
      {
        process_.clear();
        TerminateAssistView();
        mode_.set(State.ConnectNextWave);
      }
    }

    private void AssistRecieve_Init()
    {
      // A chained skill reuses the current action rather than loading a new assist. This is the
      // path AssistRecieveAction_Proc takes back into this state when NextSkill reports another
      // skill.
      bool isChain = action_.IsChainSkill();
      var unit = action_.Unit;
      var opposite = action_.oppositeGroup_;
      if (isChain)
      {
        // The unit and opposite group are saved before NextChainSkillReset and put back after it,
        // so the chained skill keeps the same actor and target side.
        action_.NextChainSkillReset();
        action_.Unit = unit;
        action_.oppositeGroup_ = opposite;
        var chainSkill = action_.command_.Skill;
        // If no single target can be set for the chained skill, a full target selection is made
        // instead.
        if (!action_.SetChainSkillSingleTarget(chainSkill))
        {
          action_.selectSkillTarget(chainSkill, null, model_.PlayerGroup, model_.EnemyGroup, false);
        }
        return;
      }

      UpdateLivingList();
      var assist = model_.getCurrentReceivedAssist();
      var skillData = Common.Context.FindDevilSkill((int)assist.skill);
      if (skillData == null)
      {
        // An assist whose skill id is unknown is dropped here, and play continues at player
        // selection.
        mode_.set(State.PlayerSelect);
        return;
      }

      // A separate skill object is built so the light-mode edits below go to this object rather
      // than to skillData.
      var skill = new SCObsBD();
      skill.CopyFrom(skillData);
      if (GameManager.IsLightMode && skill.active != null)
      {
        // 軽量モードではエフェクトを省略する
        var active = skill.active;
        active.invoke_effect = string.Empty;
        active.world_effect = string.Empty;
        // In light mode, damage skills still get the first standard hit effect; other skills play
        // no hit effect.
        if (active.IsDamage())
        {
          active.hit_effect = Peltevex.Game.Battle.Effect.HitPath[0];
        }
        else
        {
          active.hit_effect = string.Empty;
        }
      }

      model_.LoadCurrentRecievedAssist();
      action_.reset(false);
      // The opposite group is set to the player's own group for this assist action.
      action_.oppositeGroup_ = model_.PlayerGroup;
      view3D_.OnCameraChange = () =>
      {
        view3D_.resetUnitPositions(ModelGroup.GroupType.Player, model_.EnemyGroup.findBossOrGateKeeper() != null);
      };

      // The camera frames the player unit that would act next. ResetNextActive then clears that
      // choice so the assist does not use up the unit's turn.
      var waitUnit = model_.PlayerGroup.nextActiveUnit(false);
      if (waitUnit != null)
      {
        view3D_.cameraSetWaitCamera(waitUnit, gameManager_.Wave.IsBossWave);
        view3D_.showOneUnit(waitUnit, true, true, false);
      }
      model_.PlayerGroup.ResetNextActive();

      // The assisting devil is built from the assist's card for this action only; it is marked
      // IsAssist and is not placed in a party slot.
      var assistDevil = new ModelDevil(new SCDevil(assist.card), model_.PlayerGroup, 0, null, false);
      assistDevil.IsAssist = true;
      action_.Unit = assistDevil;
      action_.command_.Type = CommandType.Skill;
      action_.command_.SetSkill(skill, null);
      action_.command_.Name = skillData.name;
      action_.selectSkillTarget(skill, null, model_.PlayerGroup, model_.EnemyGroup, false);
      time_ = 0f;
    }

    private void AssistRecieve_Proc()
    {
      // Receiving needs no input, so this state moves on to the action state on its first frame.
      mode_.set(State.AssistRecieveAction);
    }

    private void AssistRecieveAction_Init()
    {
      // The action's effects are calculated before the playback program is built from them.
      ActionEffect.calcAction(action_);
      process_ = view3D_.createAssistAction(action_, model_.getCurrentReceivedAssist(), viewUi_, program_);
      viewUi_.HidePlayer(false);

      // Chained skills skip the summoner voice, so it plays once per assist and not once per
      // chained skill.
      if (action_.IsChainSkill())
      {
        return;
      }

      ModelSummoner smn = model_.PlayerGroup.Summoner;
      gameManager_.Sound.Smn.Play(smn, ModelSummoner.Voice.Assistee);
    }

    private void AssistRecieveAction_Proc()
    {
      if (process_.run())
      {
        return;
      }

      process_.clear();
      IsSummonedEnemies = false;
      // The current assist is unloaded before the checks below; a chained skill then re-enters
      // AssistRecieve, which takes its chain path.
      model_.UnloadCurrentRecievedAssist();

      var tutorial = BattleCommon.Singleton<Tutorial.Manager>.Instance.GetPlayingTutorial(Tutorial.Assist.TutorialId());
      if (tutorial != null)
      {
        (tutorial as Tutorial.Assist).IsAssistReceive = true;
      }

      // Boss follow-up death and a wiped side both end the wave before any chained skill or the
      // summoner phase runs.
      if (action_.IsBossFollowDie())
      {
        mode_.init(State.WaveEnd);
        return;
      }

      if (model_.EnemyGroup.isAllDead() || model_.PlayerGroup.isAllDead())
      {
        mode_.init(State.WaveEnd);
        return;
      }

      conditionalManager_.AllRemoveSpCond();
      // Special conditions are cleared before deciding on the next skill, so each chained skill
      // starts without them.
      if (action_.NextSkill())
      {
        mode_.init(State.AssistRecieve);
        return;
      }

      adjustTarget();
      mode_.init(State.PlayerSummonerSkill);
    }

    private void AssistRecieveAction_Term()
    {
      UpdateLivingList();
      TerminateAssistView();

      // During a chain the assist is not consumed and the view is not restored; that happens only
      // after the last skill of the chain.
      if (action_.IsChainSkill())
      {
        return;
      }

      model_.consumeReceivedAssist();
      UpdateTarget(true, false);
      view3D_.ShowPlayer(true, true);
      view3D_.ShowEnemy(true, false, true);
      view3D_.StopEnemyAttrBlink();
      viewUi_.SetDeactivePlayer();
      viewUi_.ClearPlayAction();
    }

    /// <summary>
    /// 勝つと戦闘後ドラマへ移行.
    /// </summary>
    private void toDramaAfter()
    {
      dramaPlayer_ = null;
      var dramaSkip = Common.Static.getPrefBool(Common.Static.PrefKey.DramaSkip, true);
      // The after-battle drama plays when one is set and it is either unread or the skip
      // preference, which defaults to true, is off. Otherwise the battle goes straight to the
      // result upload.
      if (!string.IsNullOrEmpty(model_.DramaAfter) &&
          (!model_.IsDramaReadAfter || !dramaSkip))
      {
        // Flag.DramaBefore is cleared before the drama connect state runs.
        flags_[Flag.DramaBefore] = false;
        mode_.set(State.DramaConnect);
      }
      else
      {
        mode_.set(State.ResultConnect);
      }
    }

    private void Result_Init()
    {
      ClearTimeScale();
      viewUi_.UpdateTargetView(-1);
      TargetEnemyIndex = 0; // idxもリセット

      // The enemy check comes first, so if both sides are wiped on the last wave the result is
      // WIN. Example: WaveMax 3 and Wave 3 with both groups dead gives WIN.
      bool isWaveMax = model_.WaveMax <= model_.Wave;
      if (isWaveMax && model_.EnemyGroup.isAllDead())
      {
        //ドラマ処理
        model_.Result = Model.BattleResult.WIN;
        toDramaAfter();
      }
      else if (model_.PlayerGroup.isAllDead())
      {
        model_.Result = Model.BattleResult.LOSE;
        view3D_.ShowPlayer(true, true);
        mode_.set(State.ResultLose);
      }
      else
      {
        //ドラマ処理
        model_.Result = Model.BattleResult.WIN;
        toDramaAfter();
      }
    }

    private void WaveEnd_Init()
    {
      //void等ボスキャラを倒した際にNoAct状態を解除するのを初期化する
      gameManager_.PlayerData.IsNextNoActChange = 0L;

      conditionalManager_.AllRemoveSpCond();
      spDevilSkill_.Clear();
      spSummonerSkill_.Clear();
      spOtherSkill_.Clear();
      spSummonerSupportSkll_.Clear();

      bool isWaveMax = model_.WaveMax <= model_.Wave;

      bool isNextMode = false;

      // プレイヤーが全滅していたら、最後のウェーブであれば終わりへ飛ぶ
      if (model_.PlayerGroup.isAllDead())
      {
        // 最期のパーティが、隠しダンジョン時または、能力ブースト隠しダンジョン時はスキップ。

        if (!model_.IsLastPlayerGroup && !gameManager_.IsGateKeeper && !model_.IsSecretDungeon &&
          !(isWaveMax && model_.EnemyGroup.isAllDead()))
        {
          // 次のパーティがいる場合は、選択状態を「交代」にして、バトルコマンドへ。
          action_.command_.Type = CommandType.Change;
          action_.command_.Name = string.Empty;

          // あるとよくない演出
          viewUi_.CloseSummonerMenu(false);
          mode_.set(State.PlayerCommand);
          isNextMode = true;
        }
      }

      if (isNextMode)
      {
        return;
      }

      view3D_.clearTemporary();

      // クエスト終了
      if (isWaveMax || model_.IsSecretDungeon)
      {
        mode_.set(State.Result);
      }
      else
      {
        // プレイヤーが全滅していたら終わる
        viewUi_.UpdateTargetView(-1);

        if (model_.PlayerGroup.isAllDead())
        {
          mode_.set(State.Result);
        }
        else
        {
          // The enemy view group is reset and the camera stopped before the next wave's status
          // recovery runs.
          view3D_.resetGroup(ModelGroup.GroupType.Enemy);
          view3D_.viewCameara.stop();

          // プレイヤー味方デビル、召喚師のスキルによる減少分回復(持続系の効果があるなら)
          // 召喚師の魔力回復
          // ここを変えると全体に影響を及ぼすので、変更注意。
          model_.EnemyGroup.ClearWaveMoveStatus();
          model_.PlayerGroup.ClearWaveMoveStatus();
          SkillSummoner.WaveMoveHealMP(model_.PlayerGroup.Summoner, model_.PlayerGroup);
          for (int i = 0; i < model_.PlayerGroup.Length; ++i)
          {
            var devil = model_.PlayerGroup[i];
            // Each player devil's auto-restore runs between waves, and its status slot is
            // refreshed right after.
            devil.procAutoRestore();
            viewUi_.ViewStatus.Refresh(i, model_.PlayerGroup[i], false, false, true);
          }
          viewUi_.UpdateBuffDebuff(model_.PlayerGroup);

          var hasUnusedTutorial = true;
          // hasUnusedTutorial is always true here, so the assist send state is entered exactly
          // when the model allows sending an assist.
          if (model_.enableSendAssist() && hasUnusedTutorial)
          {
            mode_.set(State.AssistSend);
          }
          else
          {
            mode_.set(State.ConnectNextWave);
          }
        }
      }
    }


    /// <summary>
    /// Plays everything on its first step and then ends, so adding it to a concurrent block adds no
    /// delay.
    /// </summary>
    public System.Collections.IEnumerator PlayBattleLoseSE(bool isVoice)
    {
      if (isVoice)
      {
        // 召喚師再生
        ModelSummoner smn = model_.PlayerGroup.Summoner;
        gameManager_.Sound.Smn.Play(smn, ModelSummoner.Voice.GameOver);
      }

      // 敗北ジングルＳＥ
      gameManager_.Sound.PlaySE(SE_SYS_CMN.BTL_LOSE_IN);

      yield break;
    }

    public System.Collections.IEnumerator LoseFrontTouchTrigger()
    {
      EventManager.SafeTrigger<EventFrontTouchHandler>(new EventFrontTouchHandler { isActive = true });
      // A one-shot touch handler: it clears itself first, hides the touch layer and then sets
      // IsLoseNext, which ResultLose_Proc waits for.
      FrontTouchAction = () =>
      {
        FrontTouchAction = null;
        EventManager.SafeTrigger<EventFrontTouchHandler>(new EventFrontTouchHandler { isActive = false, isClear = true });

        IsLoseNext = true;
      };
      yield break;
    }

    private void ResultLose_Init()
    {
      ClearTimeScale();
      // 負けた時の演出処理：開始
      conditionalManager_.AllRemoveSpCond();
      spDevilSkill_.Clear();
      spSummonerSkill_.Clear();
      spOtherSkill_.Clear();
      spSummonerSupportSkll_.Clear();

      // The two tutorial cases replace the lose sequence with a drama and then restart the battle
      // from PlayerStart with the party reset.
      if (model_.IsTutorial)
      {
        viewUi_.TutorialSet();
        DramaCreateWithBlur(
          Common.Static.TutorialPrefix + "010",
          (is_skip) =>
          {
            ResetParty();
            viewUi_.ViewStatus.EnableAlives(model_.PlayerGroup);
            viewUi_.RefreshPlayerInfo(model_.PlayerGroup, false, false, true);
            mode_.set(State.PlayerStart);
          });
      }
      else if (model_.DungeonIsTutorial && model_.IsResultLose)
      {
        DramaCreateWithBlur(
          "tutorial/gd_p1_14/001",
          (is_skip) =>
          {
            ResetParty();
            viewUi_.ViewStatus.EnableAlives(model_.PlayerGroup);
            viewUi_.RefreshPlayerInfo(model_.PlayerGroup, false, false, true);
            mode_.set(State.PlayerStart);
          });
      }
      else
      {
        Peltevex.Game.AutoPlay.Control.Result(Peltevex.Game.AutoPlay.Model.ResultType.Lose);

        view3D_.HideEnemyGauge();

        viewUi_.Fail();

        // 新レイアウト対応
        BattleCommon.RemoveOtherScene(scene_);
        RemoveAllDialog();
        BattleCommon.SetSleepTimeout(false);

        // バトル敗北(ファイナル)が終了したら音を下げる
        Peltevex.Sys.Sound.BGM.Player.Fade(1f, 0f, 1f);

        Peltevex.Common.Flow.Concurrent c = program_.concurrent();

        // Hides the command menu and queues either the lose or the escape animation, depending on
        // IsResultLose, into the same concurrent block.
        System.Action setWaitCamera = () =>
        {
          viewUi_.Command.Hide();
          if (model_.IsResultLose)
          {
            c.Add(viewUi_.PlayBattleLose());
          }
          else
          {
            c.Add(viewUi_.PlayBattleEscape());
          }
        };

        if (!gameManager_.IsGateKeeper)
        {
          c.Add(view3D_.getCameraActionEnumerator(CameraType.CAM_ENCOUNT_NEXTWAVE));
          c.Add(PlayBattleLoseSE(model_.IsResultLose));
          setWaitCamera();
        }
        else
        {
          ModelDevil gk = model_.EnemyGroup.findBossOrGateKeeper();
          view3D_.ShowEnemy(true, false, false);
          view3D_.HideEnemyGauge();
          // Against a gatekeeper the enemy is shown again and a gatekeeper-specific lose animation
          // plays instead of the encounter camera.
          c.Add(view3D_.LoseGatekeeper(gk));
          c.Add(PlayBattleLoseSE(model_.IsResultLose));
          setWaitCamera();
        }
        c.Add(LoseFrontTouchTrigger());

        process_ = program_.build(c);

        // 時間切れ、かつバトルオートプレイ時は負け演出スキップ処理を入れる
        if (model_.IsResultTimeUp && gameManager_.IsDungeonAutoMove && AutoMode.Enable)
        {
          // With time-up during auto dungeon movement, the same steps as the touch handler run
          // after BattleCommon.WaitActionWithParam's wait of 4. The null check keeps them from
          // running twice if the player has already touched.
          StartCoroutine(BattleCommon.WaitActionWithParam(4, () =>
          {
            if (FrontTouchAction == null)
            {
              return;
            }
            FrontTouchAction = null;
            EventManager.SafeTrigger<EventFrontTouchHandler>(new EventFrontTouchHandler
            {
              isActive = false,
              isClear = true
            });

            IsLoseNext = true;
          }, true));
        }
      }
    }


    private void ResultLose_Proc()
    {
      // ドラマ中の場合はスキップさせない
      if (model_.IsTutorial || model_.DungeonIsTutorial && model_.IsResultLose)
      {
        return;
      }

      // 演出が終わるまで足止めする.
      if (process_.run())
      {
        return;
      }

      // Both the lose program and the player's touch (or the auto timeout) must finish before
      // moving on. IsLoseNext is then reset for the next loss.
      if (!IsLoseNext)
      {
        return;
      }
      IsLoseNext = false;

      process_.clear();

      // When isContinue is true the continue screen is not offered; units are hidden and the
      // result upload follows with isBossDeadSkip_ set, so the boss-death sequence is skipped.
      var isContinue = gameManager_.IsGateKeeper || model_.IsSocial || isWithdraw_ || model_.IsSecretDungeon || !model_.EnableContinue;
      if (isContinue)
      {
        view3D_.hideAllUnits();
        isBossDeadSkip_ = true;
        mode_.set(State.ResultConnect);
        isWithdraw_ = false;
      }
      else
      {
        // バトル終了　コンティニュー有
        mode_.set(State.FadeOutLose);
      }
    }

    private void FadeOutLose_Init()
    {
      Peltevex.Common.Flow.Concurrent c = program_.concurrent();
      c.Add(viewUi_.FadeOut());
      process_ = program_.build(c);
    }

    private void FadeOutLose_Proc()
    {
      if (process_.run()) return;
      viewUi_.DestroyFail();
      process_.clear();

      mode_.set(State.Continue);
    }

    /// <summary>
    /// コンティニュー.
    /// </summary>
    private void Continue_Init()
    {
      // The game over screen runs at normal speed. The previous speed is restored only if the
      // player continues.
      Const.GameSpeed prevSpeed = gameManager_.Speed;
      gameManager_.SetGameSpeed(Const.GameSpeed.Normal);


      GameOver.Scene.Create(new GameOver.Argument
      {
        onRetryBegin = () => // コンティニューボタン.
        {
          viewUi_.FadeOff();
          ResetParty();
          viewUi_.Continue();
          viewUi_.ViewStatus.EnableAlives(model_.PlayerGroup);
          viewUi_.RefreshPlayerInfo(model_.PlayerGroup, false, false, true);
        },
        onResult = (isContinue) =>
        {
          if (isContinue)
          {
            gameManager_.Sound.ResumeBGM();
            gameManager_.SetGameSpeed(prevSpeed);

            // If the enemies were already wiped, continuing ends the wave instead of starting a
            // new player turn.
            if (model_.EnemyGroup.isAllDead())
            {
              mode_.init(State.WaveEnd);
            }
            else
            {
              mode_.set(State.PlayerStart);
            }
          }
          else
          {
            view3D_.hideAllUnits();
            isBossDeadSkip_ = true;
            mode_.set(State.ResultConnect);
          }
        },
        advice_ = model_.Advice,
        control_ = this,
        battleType_ = model_.BattleType,
      });
    }
    /// <summary>
    /// The game over screen's onResult callback chooses the next state, so this Proc has nothing to
    /// do.
    /// </summary>
    private void Continue_Proc()
    {
    }

    private void ResultConnect_Init()
    {
      var playerData = gameManager_.PlayerData;

      var r = model_.ResData;
      if (model_.IsGateDungeon)
      {
        // GKダメージを足す 
        var gateDungeon = gameManager_.Data.GD;
        var enemyGK = model_.EnemyGroup.findBossOrGateKeeper();
        if (enemyGK != null)
        {
          // In a gate dungeon the gatekeeper's co-op damage, computed from its remaining HP, is
          // added to the result data before upload.
          r.GateKeeperDamage = gateDungeon.GetGKCoopDamage(enemyGK.HP);
        }
      }

      var cheat = BattleCommon.Singleton<DataManager>.Instance;
      var resConnectArg = new Result.Connect.Argument(model_,
                             model_.ID,
                             (int)(gameManager_.Data.Enemy.DeadTotal));

      resConnectArg.dungeonId = (int)model_.DungeonId;
      resConnectArg.dungeonPos = (int)model_.DungeonPos;
      resConnectArg.dungeonDir = (int)model_.DungeonDir;
      resConnectArg.dungeonFloor = (int)model_.DungeonFloor;
      resConnectArg.smnChange = playerData.SmnChange;
      resConnectArg.maxDamage = (long)gameManager_.EnemyData.MaxDamage;

      // The per-wave and whole-battle counters from the DataManager singleton are copied into the
      // upload arguments.
      var waveCheat = cheat.CreateInfoWave();
      var overallCheat = cheat.CreateInfo();
      resConnectArg.turn = waveCheat.turn;
      resConnectArg.p_act = waveCheat.p_act;
      resConnectArg.e_act = waveCheat.e_act;
      resConnectArg.mem_cnt = overallCheat.mem_cnt;
      resConnectArg.dtcr_err = overallCheat.dtcr_err;
      resArg_ = new Peltevex.Scenes.Result.Argument(model_, model_.ID,
                              (int)(gameManager_.Data.Enemy.DeadTotal));
      // The flag is cleared before the request starts, so ResultConnect_Proc waits until the
      // completion callback sets it.
      isConnectEnd_ = false;
      resConnect_.ResConnect(scene_, model_, resConnectArg,
                                resArg_,
                                () =>
                                   {
                                     isConnectEnd_ = true;
                                   });
    }

    private void ResultConnect_Proc()
    {
      if (isConnectEnd_ == false)
      {
        return;
      }

      // isBossDeadSkip_ is set by the lose and give-up paths; a normal win goes on to the
      // boss-death sequence.
      if (isBossDeadSkip_)
      {
        // 敗北
        mode_.init(State.Term);
      }
      else
      {
        // ボス演出
        mode_.init(State.EnemyBossDead);
      }
    }

    private void ResultConnect_Term()
    {
    }
  }
}
