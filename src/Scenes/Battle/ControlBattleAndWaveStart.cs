/*
 * Runs the battle-start, wave-start and next-wave phases of the battle scene's state machine, each
 * as an Init, Proc and Term trio that mode_ calls. Each Init builds a concurrent or sequential
 * performance tree through program_ and stores it in process_. The matching Proc advances process_
 * every frame and, once it ends or is skipped, picks the next state through mode_. The methods
 * share several fields: process_, summonSequence_ (created per summon and destroyed when the phase
 * ends), IsSummonedEnemies, IsSkippedStart, isPossibleSkip_ and flags_. BattleStart_Init also
 * registers the scene's event listeners on the battle EventManager, with this Control as owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

using UnityEngine;

using TALVORA.Scene;
using Peltevex.Scenes.Battle.BattleMode;
using Peltevex.Common;
using Peltevex.Common.Flow;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Scenes.Battle.UI.GK;
using Peltevex.Game.AutoPlay;

using Peltevex.Http.Devil;
using Peltevex.Game.Battle;
using Peltevex.Scenes.Battle.Skill;
using Peltevex.Utility;
using Peltevex.Http.SummonerSkill;
using Peltevex.Http.Battle;
using Peltevex.Game.Chat;
using Peltevex.Scenes.Battle.Conditional;

namespace Peltevex.Scenes.Battle
{
    public partial class Control : MonoBehaviour, TALVORA.Scene.IBackKey
    {

        /// <summary>
        /// Sets up the start of the battle: view scaling, pooled hit effects, stage location,
        /// tutorial and dead flags, the default summon performance in process_ unless the battle
        /// mode supplies its own, and the event handlers used for the rest of the battle.
        /// </summary>
        private void BattleStart_Init()
        {
            // When auto play is not enabled for this battle, auto mode is switched off and the
            // stored auto-mode preference is set to Invalid.
            if (gameManager_.IsEnableAuto == false)
            {
                AutoMode.Enable = false;
                Common.Static.setPrefInt(Common.Static.PrefKey.QuestAutoModeType, (int)AutoMode.AutoType.Invalid);
            }

            conditionalManager_.BattleStart();

            //ビューの初期化
            gameManager_.SetSafeArea(viewUi_.CvsBounds);
            gameManager_.SetUIScale(viewUi_.CvsScaler);
            viewUi_.SetupSafeArea();

            //エフェクトの事前生成
            Effect.Manager.WildCard.Create(Game.Battle.Effect.HitPath[0], 5);
            // The first hit path gets five pooled instances and paths 1 to 5 get one each, so
            // HitPath must hold at least six entries or indexing throws.
            Effect.Manager.WildCard.Create(Game.Battle.Effect.HitPath[1], 1);
            Effect.Manager.WildCard.Create(Game.Battle.Effect.HitPath[2], 1);
            Effect.Manager.WildCard.Create(Game.Battle.Effect.HitPath[3], 1);
            Effect.Manager.WildCard.Create(Game.Battle.Effect.HitPath[4], 1);
            Effect.Manager.WildCard.Create(Game.Battle.Effect.HitPath[5], 1);

            //背景演出の設定
            var view = ViewStage.GetInstance();
            var locationSet = view.gameObject.GetComponent<LocationSet>();
            // All location setup is skipped when the stage has no LocationSet or an empty
            // locations array, and the 3D battle location is then not set here.
            if (locationSet != null && locationSet.locations != null && locationSet.locations.Length > 0)
            {
                // The stage position id wraps around the locations array; for example StagePosId 7
                // with 3 locations selects index 1.
                var index = model_.StagePosId % locationSet.locations.Length;
                locationSet.ActiveIndex = index;

                var location = locationSet.locations[index];
                // Range is taken over the width of the allowed yaw span and then shifted by
                // minRotY; with minRotY 10 and maxRotY 30 this is Range(0, 20) + 10.
                var ofsRotY = RandomWELL.Range(0.0f, location.maxRotY - location.minRotY) + location.minRotY;
                view3D_.SetBattleLocation((locationSet.locations[index].reference), ofsRotY);

                locationSet.ChangeFloorTransfrom(index);
                locationSet.ChangeSkyBoxTransform(index);
                locationSet.BackEffectActive(index);
                locationSet.SetFog();
                locationSet.SetShadowColor(view3D_.shadowPlane);
            }

            //チュートリアルにおけるデビルのフラグを設定
            if (model_.IsTutorial == true)
            {
                // Both groups are flagged as tutorial at battle start; ConnectNextWave_Proc flags
                // the enemies of later tutorial waves again.
                foreach (ModelDevil devil in model_.PlayerGroup)
                {
                    devil.IsTutorial = true;
                }
                foreach (ModelDevil devil in model_.EnemyGroup)
                {
                    devil.IsTutorial = true;
                }
            }

            // 死亡しているデビルのモデルを死亡演出にする
            foreach (ModelDevil unit in model_.PlayerGroup)
            {
                // Player devils that are already dead get their dead presentation before every
                // unit is hidden below.
                if (unit.IsDead())
                {
                    view3D_.setDead(view3D_.getUnitGameObject(unit).gob_);
                }
            }

            view3D_.hideAllUnits();

            // The concurrent block gathers everything that plays together at battle start: the
            // mode's start fade and, in the default path, the start camera and the summoner cut
            // sequence.
            var concurrent = program_.concurrent();
            battleMode_.OnStartFade(concurrent);
            //モードのバトル開始初期化処理(スタートカットより前に行う処理)
            if (battleMode_.OnStartInit(concurrent) == false)
            {
                // The default summon performance is built only when the mode's OnStartInit returns
                // false; when it returns true, the mode uses the concurrent it was given and
                // process_ is not rebuilt in this method.
                var isSpecialCut = false;
                // A special start cut gives a short summon sequence and the special summoner cut
                // variant. It also makes beginLastCut return at once and leaves system UI entry
                // out of this sequence.
                if (IsStartSpecialCut())
                {
                    isSpecialCut = true;
                }

                var sequence = program_.sequence();

                // activeUnit is captured by the beginLastCut closure, so the player unit that is
                // first at this moment is the one shown and framed when the last cut begins.
                var activeUnit = model_.PlayerGroup.getFirstUnit();
                concurrent.Add(view3D_.getCameraActionEnumerator(CameraType.CAM_START_BATTLE));

                summonSequence_ = SummonSequence.Create(view3D_.modelRoot);
                summonSequence_.IsShort = isSpecialCut;
                // The summon sequence calls this with a player group index; dead units return
                // early and are never summoned into the scene.
                summonSequence_.summonDevil = (index, transform) =>
                {
                    var unit = model_.PlayerGroup[index];
                    if (unit.IsDead()) 
                    {
                        return;
                    }
                    view3D_.summonDevil(transform, model_.PlayerGroup, unit.Index, true);
                };
                // In the normal cut, the last cut shows only the active player devil and all
                // enemies and hides the enemy gauges. It clears isPossibleSkip_, which ends the
                // skip button's effect in BattleStart_Proc, and stores the camera's end pose.
                summonSequence_.beginLastCut = () =>
                {
                    if (isSpecialCut)
                        return;
                    view3D_.showActiveOnlySummon(activeUnit.Index);
                    view3D_.ShowEnemy(true, true, true);
                    view3D_.HideEnemyGauge();
                    isPossibleSkip_ = false;

                    SummonCameraInitSet(activeUnit);
                };
                // devilCount is the full player group length, dead units included; summonDevil
                // skips those by index.
                summonSequence_.devilCount = model_.PlayerGroup.Length;
                if (isSpecialCut)
                {
                    sequence.Add(viewUi_.StartSummonerCut(summonSequence_, view3D_.viewCameara, true));
                }
                else
                {
                    sequence.Add(viewUi_.StartSummonerCut(summonSequence_, view3D_.viewCameara));
                }

				// ※ドラム缶演出中に前のバトルの召喚士ダメージが表示された時に次バトルの召喚士ダメージを
				//   同時に表示してしまわないように、ドラム缶演出中は召喚士ダメージ表示OFFにしています
				battleMode_.OnStartInit_AfterSummonerCut(sequence);

                // The system UI enters through this sequence only in the normal cut; for a special
                // cut, WaveStart_Init adds battleMode_.ShowUI instead when its mode Init1 returns
                // false.
                if (isSpecialCut == false)
                {
                    sequence.Add(viewUi_.EnterSystemUI());
                }

                concurrent.Add(sequence);

                // Setting IsSummonedEnemies tells WaveStart_Init that the enemies were already
                // revealed, so a normal first wave runs its enemy summon again only for a
                // gate-keeper cut.
                IsSummonedEnemies = true;

                // process_ now holds the whole start tree; BattleStart_Proc advances it each
                // frame.
                process_ = program_.build(concurrent);

                ModelSummoner summoner = model_.PlayerGroup.Summoner;
                gameManager_.Sound.Smn.Play(summoner, ModelSummoner.Voice.Start);
            }

            var eventManager = BattleCommon.Singleton<EventManager>.Instance;

            // EventGetBattleInfo works as a query: the handler writes the running action's
            // bonus-turn flag, chain-skill state and command type into the event, and leaves it
            // untouched while no action is set.
            eventManager.AddListener<EventGetBattleInfo>(this, instance =>
            {
                if (action_ != null)
                {
                    instance.isBonusTurn = action_.isBonusTurn_;
                    instance.isChainSkill = action_.IsChainSkill();
                    instance.commandType = action_.command_.Type;
                }
            });

            eventManager.AddListener<EventShowSkillSimple>(this, instance =>
            {
                onPressedButtonSkill(instance.skill, instance.isAwake);
            });

            eventManager.AddListener<EventPlayerStatusRefresh>(this, instance =>
            {
                // Only a devilId of -1 refreshes the whole player info panel; events for a single
                // devil are ignored by this handler.
                if (instance.devilId == -1)
                {
                    viewUi_.RefreshPlayerInfo(model_.PlayerGroup, false, instance.isAnimation, true);
                }
            });

            eventManager.AddListener<Peltevex.Scenes.Battle.UI.EventSummonerMessage>(this, instance => 
            {
                var group = instance.group;
                var timing = instance.timing;

                // With both a group and a timing, only that group's used summoner skills for that
                // timing are shown. Otherwise the single skill and the skill list are queued if
                // present, and when a timing is given without a group, the player and enemy groups
                // both show theirs.
                if (group != null && timing != ModelSummoner.MessageTiming.None)
                {
                    group.DisplayUsedSummonerSkill(viewUi_.SummonerSkillCast, timing);
                }
                else
                {
                    if (instance.skill != null)
                    {
                        viewUi_.SummonerSkillCast.addItem(instance.skill);
                    }
                    if (instance.skills != null)
                    {
                        foreach (SCObsBD skill in instance.skills)
                        {
                            viewUi_.SummonerSkillCast.addItem(skill);
                        }
                    }

                    //グループ/タイミングの指定なしは、全部出す
                    if (group == null && timing != ModelSummoner.MessageTiming.None)
                    {
                        var pg = gameManager_.Model.PlayerGroup;
                        var eg = gameManager_.Model.EnemyGroup;

                        if (pg != null)
                        {
                            pg.DisplayUsedSummonerSkill(viewUi_.SummonerSkillCast, timing);
                        }
                        if (eg != null)
                        {
                            eg.DisplayUsedSummonerSkill(viewUi_.SummonerSkillCast, timing);
                        }
                    }
                }
            });

            eventManager.AddListener<EventDevilDead>(this, instance =>
            {
                var devil = instance.devil;
                if (devil == null)
                {
                    return;
                }
                // Devils that died through talk also produce no damage bonus message.
                if (BattleCommon.IsBattleEnd(devil))
                {//リザルトシーンにて再生する演出なので、回復倍率の計算を行わない
                    return;
                }
                if (devil.IsTalkDead == true)
                {
                    return;
                }

                var group = devil.Group;
                var group2 = model_.GetOppGroup(devil);

                //召喚士スキル[デビル死亡】
                var value = 0f;
                // The dead devil's own side gains a Dead bonus from its group's dead count. Only
                // when that is positive is the same summoner's Kill bonus added, using the
                // opponent's talk-filtered dead count, before one combined message is posted. For
                // example a Dead bonus of 5 plus a Kill bonus of 3 posts 8.
                value += SkillSummoner.DamageUp_Dead(group.Summoner, group.DeadCount, true);
                if (value > 0f)
                {
                    value += SkillSummoner.DamageUp_Kill(group.Summoner, gameManager_.GetOppData(devil).GetDeadCntFilterTalk(), false);
                    viewUi_.AddBattleInfo(TALVORA.Text.Manager.GetText("battle_per_up", Const.Text.Name(devil.IsPlayer), TALVORA.Text.Manager.GetText("battle_atk_pow"), value));
                }

                if (instance.isOnce == true)
                {//一度だけ計算するフラグがONならそもそも片側のみにする
                    return;
                }

                //召喚士スキル【キル】
                value = 0f;
                // This mirrors the step above for the opposing side: the opposing summoner's Kill
                // bonus comes from the dead devil's side's talk-filtered dead count, and its own
                // Dead bonus is added only when Kill is positive. The message names the opposite
                // side through !devil.IsPlayer.
                value = SkillSummoner.DamageUp_Kill(group2.Summoner, gameManager_.GetData(devil).GetDeadCntFilterTalk(), true);
                if (value > 0f)
                {
                    value += SkillSummoner.DamageUp_Dead(group2.Summoner, group2.DeadCount, false);
                    viewUi_.AddBattleInfo(TALVORA.Text.Manager.GetText("battle_per_up", Const.Text.Name(!devil.IsPlayer), TALVORA.Text.Manager.GetText("battle_atk_pow"), value));
                }
            });

            eventManager.AddListener<EventShowSummonerSimple>(this, instance =>
            {
                if (instance.group == null)
                {
                    return;
                }
                if (gameManager_.Data.IsStopControl) //会話中は実行しない
                {
                    return;
                }

                // The summoner detail opens as a scene added over the battle rather than as a
                // replacement.
                scene_.OnAddScene("SummonerSimple", new Scenes.SummonerSimple.Argument(instance.group.Summoner.SCSummoner));
            });

            eventManager.AddListener<EventShowDevilSimple>(this, instance =>
            {
                if (instance.devil == null)
                {
                    return;
                }
                if (gameManager_.Data.IsStopControl) //会話中は実行しない
                {
                    return;
                }

                // A devil's detail opens the same way, and the same two guards apply.
                scene_.OnAddScene("DevilSimple",
                    new Scenes.DevilSimple.Argument(instance.devil));
            });

            // Both parts of EventBattleInfo are optional; when an event carries both, the
            // enumerator is queued before the text.
            eventManager.AddListener<EventBattleInfo>(this, instance =>
            {
                if (instance.enumerator != null)
                {
                    viewUi_.addBattleInfo(instance.enumerator);
                }
                if (!string.IsNullOrEmpty(instance.text))
                {
                    viewUi_.AddBattleInfo(instance.text);
                }
            });

            eventManager.AddListener<Peltevex.Scenes.Battle.UI.EventPlayAction>(this, instance =>
            {
                //アクションをセットしていない場合はスルー
                if (instance.message.Length > 0)
                {
                    viewUi_.PlayAction(instance.message);
                }
            });

            // Pausing freezes or resumes camera shake and each enemy's Shaker. Null devils, units
            // without a game object and units without a Shaker are skipped, and player units are
            // not touched.
            eventManager.AddListener<EventPause>(this, instance =>
            {
                var viewCamera = view3D_.viewCameara;
                if (viewCamera != null)
                {
                    viewCamera.IsShakePause = instance.isPause;
                }

                var group = model_.EnemyGroup;
                foreach (ModelDevil devil in group)
                {
                    if (devil == null)
                    {
                        continue;
                    }

                    var geo = view3D_.getUnitGameObject(devil);
                    if (geo.gob_ == null)
                    {
                        continue;
                    }

                    var shaker = geo.gob_.GetComponent<Shaker>();
                    if (shaker == null)
                    {
                        continue;
                    }

                    shaker.IsPause = instance.isPause;
                }
            });

            eventManager.AddListener<EventUnitUpdate>(this, instance =>
            {
                // A unit update refreshes both the unit's UI and the status view with the update
                // info it carries; a null devil does nothing.
                if (instance.devil != null)
                {
                    viewUi_.UpdateUnit(instance.devil);

                    viewUi_.ViewStatus.Refresh(instance.devil, instance.statusUpdateInfo);
                }
            });

            eventManager.AddListener<EventTargetUpdate>(this, instance =>
            {
                viewUi_.UpdateTargetView(instance.targetIndex);
            });

            eventManager.AddListener<EventSPTutorialStart>(this, instance =>
            {
                DramPlayProcess();
                return;
            });

            eventManager.AddListener<EventGKHpDamage>(this, instance =>
            {
                TotalDamageView.SafeChangeValue(viewUi_.GkTotalDmg);
            });

            //自動プレイのフラグがあるとき
            if (Peltevex.Game.AutoPlay.Model.isAutoPlay == true)
            {
                // Auto play marks the start as skipped, so BattleStart_Proc ends the start
                // performance on its first call without running process_.
                IsSkippedStart = true;
            }
        }

        //デビルのリムライト値をステージの場所によって変える
        private void SetDevilRim()
        {
            // The same guard as in BattleStart_Init applies: rim scales change only when the stage
            // has a non-empty LocationSet, and both the enemy and the player units are updated.
            var view = ViewStage.GetInstance();
            var locationSet = view.gameObject.GetComponent<Peltevex.Scenes.Battle.LocationSet>();
            if(locationSet != null && locationSet.locations != null && locationSet.locations.Length > 0)
            {                
                locationSet.SetRimScale(view3D_.enemyUnits_);
                locationSet.SetRimScale(view3D_.playerUnits_);
            }
        }

        /// <summary>
        /// Runs every frame in the battle start state. It finishes the start when the mode forces a
        /// skip, when the start was marked skipped, or when process_ has ended. A skip button press
        /// only marks the start skipped, so the next call finishes it.
        /// </summary>
        private void BattleStart_Proc()
        {
            var specialCut = IsStartSpecialCut();

            // Because of short-circuit order, process_.run is called only when neither skip
            // condition holds, so a skipped start does not advance the performance again.
            if (battleMode_.IsForciblyStartSkip() ||
                IsSkippedStart || process_.run() == false)
            {
                process_.clear();
                // beginLastCut clears isPossibleSkip_ right after it shows the enemies, so they
                // are shown here only when the last cut had not done so.
                if (isPossibleSkip_)
                {
                    view3D_.ShowEnemy(true, true, true);
                    view3D_.HideEnemyGauge();
                }
                viewUi_.TermFade(false);

                battleMode_.OnStartProc_End1();

                // The active player devil is activated only for an ordinary start; a forced skip
                // or a special cut leaves it out.
                if (battleMode_.IsForciblyStartSkip() == false &&
                    specialCut == false)
                {
                    view3D_.activatePlayerUnits(model_.PlayerGroup.getFirstUnit().Index);
                }
                // The start summon sequence is destroyed and cleared before WaveStart_Init runs,
                // because a normal wave may create its own in the same field.
                if (summonSequence_ != null)
                {
                    Destroy(summonSequence_.gameObject);
                    summonSequence_ = null;
                }
                viewUi_.SkipStartView();
                mode_.init(State.WaveStart);
            }
            else if (isPossibleSkip_ == true && flags_[(int)BitFlag.BtnSkipPress] == true
                && viewUi_.IsEnableStartSkip() == true && model_.IsTutorial == false) //ショートカットボタンが押された時
            {
                // The skip button counts only while skipping is still possible, the UI allows a
                // start skip and the battle is not a tutorial. Clearing process_ and setting
                // IsSkippedStart makes the next call take the finishing branch.
                process_.clear();
                IsSkippedStart = true;
            }
        }

        private void BattleStart_Term()
        {
        }

        /// <summary>
        /// Prepares each wave. It resets the wave and group state, decides between a boss and a
        /// normal wave, clears the special-condition skill lists and builds process_ from a
        /// concurrent block. What goes into that block depends on the wave type, whether this is
        /// the first wave, and whether the start was skipped.
        /// </summary>
        private void WaveStart_Init()
        {
            isOtherAnalyzeExists_ = Peltevex.Scenes.Battle.Tutorial.OtherAnalyze.IsExists();
            isFirstTurnTelop = true;

            talkNum = 0;

            // These resets run before findBossOrGateKeeper and the enemy summon list below read
            // the enemy group.
            gameManager_.Wave.Reset();
            model_.EnemyGroup.Init();
            model_.PlayerGroup.ClearWaveMoveStatus();
            model_.PlayerGroup.Reset(false);

            model_.EnemyGroup.AIAutoRefresh();
            model_.PlayerGroup.AIAutoRefresh();

            //敵群を後ウェーブからBOSSが見えるように移動する
            view3D_.SetupEnemyTouchArea(model_.EnemyGroup);

            // The talk icon's top limit is recomputed from the press-turn UI's top height, passing
            // the current limit in.
            view3D_.TalkIcon.SetLimitTop(viewUi_.Pressturn.GetUITopHeight(viewUi_.gameObject, view3D_.TalkIcon.LimitTop));

            viewUi_.WaveInfo.SetQuest(model_);
            viewUi_.WaveInfo.SetWave(model_.Wave, model_.WaveMax);

            //デビルのリムライト値をステージの場所によって変える
            SetDevilRim();

            // IsPlayerAntecedent is called only for its effect, and its return value is discarded;
            // the first-acting side is read later from gameManager_.Wave.IsPlayerAntecedent.
            if (battleMode_.OnWaveStart_DecidePlaysFirst())
            {
                // BUG881対応：先攻固定デビルがいるなら味方の先行にする
                IsPlayerAntecedent();
            }

            var isGateKeeper = false;
            // Either a boss or a gate keeper makes this a Boss wave; the gate-keeper case only
            // differs in the banner and the special cut below.
            var boss = model_.EnemyGroup.findBossOrGateKeeper();
            gameManager_.Wave.WaveType =
                (boss != null) ? GameData.WaveData.Type.Boss : GameData.WaveData.Type.Normal;

            //レアデビルが敵に居るか
            var existRareDevil = IsExistRareDevil();

            // isGateKeeper can only be true on the first wave, when the start special cut applies;
            // later waves keep it false.
            if (model_.IsFirstWave)
            {
                //最初のウェーブかつスペシャルカットの条件を満たしている場合
                isGateKeeper = IsStartSpecialCut();
            }

            //条件特効
            conditionalManager_.AllRemoveSpCond();
            // The four special skill lists are emptied every wave, right after the special
            // conditions are removed.
            spDevilSkill_.Clear();
            spSummonerSkill_.Clear();
            spOtherSkill_.Clear();
            spSummonerSupportSkll_.Clear();

            if (battleMode_.OnWaveStart_InitShowStatus(boss != null) == false)
            {
                viewUi_.SituationView.EnterEnemy(false);
            }

            // IsSummonedEnemies is false after a boss wave or an enemy-first wave start, and then
            // every unit is shown here with the enemy gauges hidden.
            if (IsSummonedEnemies == false)
            {
                view3D_.ShowAllUnits();
                view3D_.HideEnemyGauge();
            }

            if (model_.IsFirstWave == false)
            {
                //2ウェーブ目以降から敵UIの表示設定処理をここに移動
                viewUi_.SetupEnemy();
            }

            //ボスフォーメーション処理
            var type = gameManager_.Wave.WaveType;
            // In a boss wave the enemy formation changes. When the returned index is 1 or more,
            // TargetEffectSwap is called with 0 and that index; an index of 0 needs no call.
            if (type == GameData.WaveData.Type.Boss)
            {
                int currentIdx = view3D_.changeEnemyFormation(false);
                if (currentIdx >= 1)
                {
                    viewUi_.TargetEffectSwap(0, currentIdx);
                }
            }

            viewUi_.RefreshTargetEffectRoots(view3D_.EnemyUnitsInitTarget, view3D_.enemyPositions_);


            // ベース配置に戻すのでターゲットも戻す
            TargetEnemyIndex = 0;

            model_.PlayerGroup.ShowStartSummonerSkill();
            model_.EnemyGroup.ShowStartSummonerSkill();

            var concurrent = program_.concurrent();

            // The gate-keeper UI is added only when the mode's Init1 returns false, meaning the
            // mode does not handle the wave start itself.
            if (battleMode_.OnWaveStart_Init1(concurrent, boss) == false)
            {
                if (isGateKeeper)
                {
                    concurrent.Add(battleMode_.ShowUI());
                }
            }

            battleMode_.OnWaveStart_Init2();

            // The wave-move banner runs on its own coroutine half a second later, outside
            // process_, so WaveStart_Proc does not wait for it. Priority is a boss that is not a
            // gate keeper, then a rare devil, then a social battle; a gate-keeper wave shows no
            // banner even when a rare devil is present.
            StartCoroutine(BattleCommon.WaitActionWithParam(0.5f,
                () =>
                {
                    // ウェーブ移動演出再生
                    if (boss != null)
                    {
                        // ボス演出。ゲートキーパーの場合は再生しない。
                        if (boss.IsGateKeeper == false)
                        {
                            viewUi_.WaveMovePlay(WaveMoveView.Type.Boss);
                        }
                    }
                    else if (existRareDevil)
                    {
                        viewUi_.WaveMovePlay(WaveMoveView.Type.Rare);
                    }
                    else if (model_.IsSocial)
                    {
                        viewUi_.WaveMovePlay(WaveMoveView.Type.Social);
                    }
                }));

            switch (gameManager_.Wave.WaveType)
            {
                case GameData.WaveData.Type.Boss:
                    {
                        // A boss wave hides both groups and clears IsSummonedEnemies, so the next
                        // normal wave runs its enemy summon again.
                        view3D_.hideGroup(ModelGroup.GroupType.Player);
                        view3D_.hideGroup(ModelGroup.GroupType.Enemy);

                        IsSummonedEnemies = false;

                        if (battleMode_.OnWaveStart_InitBoss1(concurrent, boss) == false)
                        {
                            var seq = program_.sequence();

                            view3D_.setEnemyTarget(boss.Index);
                            // SizeType is clamped to 0 to 2 and used as an offset from
                            // CAM_WAIT_SMALL_BOSS; for example a size of 5 uses the camera two
                            // after it, and a negative size uses the small-boss camera.
                            var size = Mathf.Clamp(boss.SizeType, 0, 2);

                            // When wipes are enabled and a last moved devil exists, the boss is
                            // shown and the camera step is added to seq only inside the wipe's
                            // callback. Otherwise both happen at once.
                            if (flags_[(int)BitFlag.DisableWipe] == false && mLastMovedDevil != null)
                            {
                                seq.Add(viewUi_.WipeProcWaitForEnd(mLastMovedDevil, () =>
                                {
                                    view3D_.showOneUnit(boss, true, true, true);
                                    seq.Add(view3D_.getCameraActionEnumerator((CameraType)(CameraType.CAM_WAIT_SMALL_BOSS + size), model_.EnemyGroup));
                                }));
                            }
                            else
                            {
                                view3D_.showOneUnit(boss, true, true, true);
                                seq.Add(view3D_.getCameraActionEnumerator((CameraType)(CameraType.CAM_WAIT_SMALL_BOSS + size), model_.EnemyGroup));
                            }

                            concurrent.Add(seq);
                        }

                        //ボスバトルかつUI非表示の場合値のアプデを行う
                        if (model_.IsFirstWave == true && IsSkippedStart == true && viewUi_.IsShowUI == false)
                        {
                            concurrent.Add(viewUi_.StaySystemUI(false));
                        }
                    }
                    break;
                case GameData.WaveData.Type.Normal:
                    // The enemy summon plays when the enemies have not yet been summoned, or when
                    // a gate-keeper special cut started the battle.
                    if (IsSummonedEnemies == false || isGateKeeper)
                    {
                        var activeUnit = model_.PlayerGroup.getFirstUnit();

                        view3D_.hideGroup(ModelGroup.GroupType.Enemy);
                        summonSequence_ = SummonSequence.Create(view3D_.modelRoot);
                        summonSequence_.gameObject.SetActive(false);
                        summonSequence_.gameObject.SetActive(true);

                        // Each enemy's transform is paired with its group index and then sorted by
                        // descending local x, so summon index 0 goes to the enemy with the largest
                        // x. For example, x values 2, -1 and 0 are ordered 2, 0, -1.
                        List<Peltevex.Utility.Tuple<Transform, int>> posTrsList = new List<Peltevex.Utility.Tuple<Transform, int>>();
                        foreach (ModelDevil md in model_.EnemyGroup)
                        {
                            Transform trs = view3D_.getUnitTransform(md);
                            posTrsList.Add(new Peltevex.Utility.Tuple<Transform, int>(trs, md.Index));
                        }
                        // 敵の座標で左のものから順にリストを並び変える(配列は表示座標を参照しないので座標を直接参照している)
                        posTrsList = posTrsList.OrderByDescending(s => s.Item1.localPosition.x).ToList();

                        // The summon index is a position in the sorted list, and getUnitByIndex
                        // maps it back to a unit. Null transforms and missing units are skipped,
                        // the player group is hidden on every call, and each summoned object is
                        // parented to its transform while keeping its local pose.
                        summonSequence_.summonDevil = (index, transform) =>
                        {
                            if (transform == null)
                            {
                                return;
                            }
                            view3D_.hideGroup(ModelGroup.GroupType.Player);

                            var unit = model_.EnemyGroup.getUnitByIndex(posTrsList[index].Item2);
                            if (unit == null)
                            {
                                return;
                            }

                            var obj = view3D_.summonDevil(transform, model_.EnemyGroup, unit.Index);
                            if (obj != null)
                            {
                                obj.transform.SetParent(transform, false);
                            }
                        };

                        // When players act first, player positions are reset, passing whether a
                        // boss or gate keeper exists, and only the active devil stays visible.
                        // Otherwise enemy positions are linked. In both cases the camera end pose
                        // is stored for the active unit.
                        summonSequence_.beginLastCut = () =>
                        {
                            if (gameManager_.Wave.IsPlayerAntecedent)
                            {
                                view3D_.resetUnitPositions(ModelGroup.GroupType.Player, model_.EnemyGroup.findBossOrGateKeeper() != null);
                                view3D_.showActiveOnlySummon(activeUnit.Index);
                            }
                            else
                            {
                                view3D_.linkUnitPositions(ModelGroup.GroupType.Enemy);
                            }

                            SummonCameraInitSet(activeUnit);
                        };
                        summonSequence_.devilCount = model_.EnemyGroup.Length;
                        // The third argument tells the wipe-and-wave performance that enemies act
                        // first; IsSkipWipe is passed through and is reset in WaveStart_Proc.
                        concurrent.Add(viewUi_.StartWipeAndWave(mLastMovedDevil, summonSequence_, view3D_.viewCameara,
                                (gameManager_.Wave.IsPlayerAntecedent == false), IsSkipWipe));
                        IsSummonedEnemies = true;
                    }
                    else if (model_.IsFirstWave && IsSkippedStart && viewUi_.IsShowUI == false)
                    {
                        // This branch is for a first wave whose enemies are already summoned,
                        // after a skipped start with the UI hidden. The camera is moved straight
                        // to the active devil's waiting pose instead of playing a summon.
                        var activeUnit = model_.PlayerGroup.getFirstUnit();

                        // The camera-change callback is installed before the wait camera is set
                        // and the camera manager is skipped; the callback resets player positions
                        // and shows the active devil.
                        System.Action concurrentFunc = () =>
                        {
                            view3D_.OnCameraChange = () =>
                            {
                                view3D_.resetUnitPositions(ModelGroup.GroupType.Player, model_.EnemyGroup.findBossOrGateKeeper() != null);
                                view3D_.showOneUnit(activeUnit, true, true, false);
                            };
                            view3D_.SetUseCalcCameraParam(true);
                            view3D_.cameraSetWaitCamera(activeUnit, gameManager_.Wave.IsBossWave);
                            view3D_.viewCameara.Manager.skip();
                        };

                        // In a secret dungeon this happens only while the secret title is not
                        // showing. The title, named after the first enemy, and then the system UI
                        // entry play in order; if the title is already showing, nothing is added.
                        if ((bool)model_.IsSecretDungeon)
                        {
                            if (viewUi_.IsShowSecretTitle == false)
                            {
                                concurrentFunc();
                                var sequence = program_.sequence();
                                sequence.Add(viewUi_.SecretTitleProc(0, model_.EnemyGroup[0].Name));
                                sequence.Add(viewUi_.EnterSystemUI());
                                concurrent.Add(sequence);
                            }
                        }
                        else
                        {
                            concurrentFunc();
                            concurrent.Add(viewUi_.StaySystemUI(false));
                        }
                    }
                    break;
            }

            // DisableWipe is false on every path after this statement, so a set flag affects only
            // the boss wipe check made earlier in this call.
            if (model_.IsFirstWave == false || flags_[(int)BitFlag.DisableWipe])
            {
                flags_[(int)BitFlag.DisableWipe] = false;
            }

            process_ = program_.build(concurrent);
        }

        /// <summary>
        /// Waits for process_ to end and the camera manager to stop playing. It then runs the
        /// first-wave menu setup and chooses whether the player or the enemy takes the first turn.
        /// </summary>
        private void WaveStart_Proc()
        {
            if (process_.run() == false)
            {
                // While the camera is still playing, the state stays WaveStart and process_ is not
                // cleared, so the whole check repeats on the next call.
                if (view3D_.viewCameara.Manager.getState() == CameraManager.State.Play)
                {
                    // シナリオクエストが終わらないように修正
                    return;
                }

                view3D_.SetUseCalcCameraParam(false);

                // On the first wave, chat is created except in tutorials and player-first
                // tutorials. Item, change and park menu entries follow the model, and long press
                // on the summoner is enabled.
                if (model_.IsFirstWave)
                {
                    // トレーナー交代チュートリアル中は会話させない（会話中はフレームが飛ぶため交代ができない）
                    // ※普通にバトルを進めて選手交代へ行った際に会話が入ってしまう
                    if (model_.IsTutorial == false && IsTutorialPlayerAntecedent() == false)
                    {
                        gameManager_.CreateChat();
                    }

                    viewUi_.Menu.SetItemEnable(battleMode_.IsUseItem, (bool)model_.IsUseItem);
                    if (!model_.EnableChangeGroup)
                    {
                        viewUi_.Menu.HideChange();
                    }
                    if (!model_.IsPark)
                    {
                        viewUi_.Menu.HidePark();
                    }

                    // [パンくず] チュートリアル中は非表示であることでパンくずが表示されてしまうため修正
                    viewUi_.Menu.SetDrawEnable(model_.IsTutorial == false && (bool)model_.DungeonIsTutorial == false);
                    viewUi_.Summoner.LongPressEnable();
                }

                process_.clear();
                IsSkipWipe = false;
                view3D_.ClearPlayerPositions();
                State state;

                // Player-first clears the enemy positions and goes to PlayerStart. Enemy-first
                // calls decAll on the player press turns, resets the enemy group and clears
                // IsSummonedEnemies before going to EnemyStart.
                if (gameManager_.Wave.IsPlayerAntecedent)
                {
                    view3D_.ClearEnemyPositions();
                    state = State.PlayerStart;
                }
                else
                {
                    model_.PlayerGroup.PressTurn.decAll();
                    model_.EnemyGroup.Reset(true);
                    IsSummonedEnemies = false;
                    state = State.EnemyStart;
                }

                // Any wave summon sequence is destroyed here, so the next wave or a later start
                // can create a fresh one.
                if (summonSequence_ != null)
                {
                    Destroy(summonSequence_.gameObject);
                    summonSequence_ = null;
                }

                if (viewUi_.WaveWipe != null)
                {
                    viewUi_.WaveWipe.Inactive();
                }

                mode_.init(state);
            }
        }

        /// <summary>
        /// The wave-move enhancement on the player group is cleared whenever the wave start state
        /// is left.
        /// </summary>
        private void WaveStart_Term()
        {
            model_.PlayerGroup.ClearWaveMoveEnhance();
        }

        /// <summary>
        /// Sends the next-wave request along with the cheat wave info, then builds a process for
        /// the wait; ConnectNextWave_Proc moves on only after ExcactionConnect is set again.
        /// </summary>
        private void ConnectNextWave_Init()
        {
            // The flag is cleared before the request, so ConnectNextWave_Proc waits for it to be
            // set again rather than using a value left from an earlier request.
            flags_[(int)BitFlag.ExcactionConnect] = false;

            // チートデータを取得しチートを作成するために必要な情報の取得/リセットを行う
            var mgrCheat = BattleCommon.Singleton<Scenes.Battle.Cheat.DataManager>.Instance;
            // 通信パラメータの作成
            var cheat = mgrCheat.CreateInfoWave();

            // Tutorial battles send wave, analyze info and cheat counters. Other battles also send
            // the battle id, thanks, assists, used items and the enemy defeat types as JSON. Each
            // request passes its own response callback.
            if (model_.BattleType == BATTLE_TYPE.TUTORIAL)
            {
                connect_.TutorialRequestNext(
                    model_.Wave, model_.EnemyGroup.AnalizeInfo,
                    cheat.turn, cheat.p_act, cheat.e_act, onTutorialBattleNextResponse);
            }
            else
            {
                connect_.RequestNext(
                    model_.ID, model_.Wave, model_.getThanks(), model_.getReceiveAssists(),
                    model_.EnemyGroup.AnalizeInfo, model_.UseItem, model_.EnemyGroup.getDefeatTypesAsJson(),
                    cheat.turn, cheat.p_act, cheat.e_act, onBattleNextResponse);
            }

            // Cheat wave data is cleared only after the request call has been given the turn and
            // action counters.
            mgrCheat.ClearWave();

            var sequence = program_.sequence();
            // An empty concurrent is added only when sendAssist_ exists and reports nothing; in
            // every case process_ is built from the sequence.
            if (sendAssist_ != null && sendAssist_.exists() == false)
            {
                var concurrent = program_.concurrent();
                //メッセージが無いときは待機余地を削る
                sequence.Add(concurrent);
            }

            process_ = program_.build(sequence);
        }

        /// <summary>
        /// Moves to LoadNext once the connection flag is set and process_ has ended. It keeps
        /// waiting while a next tutorial is pending and the chat is open.
        /// </summary>
        private void ConnectNextWave_Proc()
        {
            if (flags_[(int)BitFlag.ExcactionConnect] == true && process_.run() == false)
            {
                if (isExistNextTutorial_ == true && Peltevex.Game.Chat.Control.IsChatOpen() == true)
                {
                    return;
                }
                isExistNextTutorial_ = false;
                adjustTarget();
                process_.clear();
                // Enemies of a new tutorial wave are flagged as tutorial, just as both groups were
                // in BattleStart_Init.
                if (model_.BattleType == BATTLE_TYPE.TUTORIAL)
                {
                    foreach (ModelDevil devil in model_.EnemyGroup)
                    {
                        devil.IsTutorial = true;
                    }
                }

                mode_.set(State.LoadNext);
            }
        }

        /// <summary>
        /// 召喚演出でのカメラ開始位置の設定処理
        /// </summary>
        private void SummonCameraInitSet(ModelDevil activeUnit)
        {
            // Stores the active unit's computed camera pose as the summon sequence's end fov,
            // position and rotation. summonSequence_ must be non-null here, which holds in both
            // beginLastCut closures that call this method.
            float fov;
            Vector3 v3;
            Quaternion quat;
            CameraInitSet(activeUnit, out fov, out v3, out quat);
            summonSequence_.cameraEndFov = fov;
            summonSequence_.cameraEndPosition = v3;
            summonSequence_.cameraEndRotation = quat;
        }

        /// <summary>
        /// カメラマネージャーへ現在のカメラ情報を渡す処理
        /// </summary>
        public void CameraInitSet(ModelDevil activeUnit, out float fov, out Vector3 endPos, out Quaternion endRot)
        {
            // The camera's local pose is saved first and restored at the end, so computing the
            // summon pose leaves the live camera where it was even if getSummonedCameraParam moves
            // it.
            var basePos = view3D_.viewCameara.camera.transform.localPosition;
            var baseRot = view3D_.viewCameara.camera.transform.localRotation;
            fov = 0f;
            endPos = Vector3.zero;
            endRot = Quaternion.identity;

            // Calculated camera parameters are turned on only around the getSummonedCameraParam
            // call; aimQuat and aimPoint are discarded.
            view3D_.SetUseCalcCameraParam(true);

            Vector3 v3;
            Quaternion quat;
            Quaternion aimQuat;
            Vector3 aimPoint;
            float setFov;
            view3D_.viewCameara.getSummonedCameraParam(activeUnit, false, out v3, out quat, out aimQuat, out setFov, out aimPoint);
            view3D_.SetUseCalcCameraParam(false);
            endPos = v3;
            endRot = quat;
            fov = setFov;
            view3D_.viewCameara.camera.transform.localPosition = basePos;
            view3D_.viewCameara.camera.transform.localRotation = baseRot;
        }

        /// <summary>
        /// チュートリアルでプレイヤーの先行になるチュートリアルかどうかを返す
        /// </summary>
        /// <returns></returns>
        private bool IsTutorialPlayerAntecedent()
        {
            // Only the branch for the battle kind is checked, in this order: PVP, secret dungeon,
            // gate dungeon, then all others. Each branch returns true as soon as a matching
            // tutorial is present, and otherwise the method returns false.
            var inst = BattleCommon.Singleton<Tutorial.Manager>.Instance;
            if (model_.IsPVP)
            {
                if (inst.IsExist<Tutorial.Arena>())
                {
                    return true;
                }
            }
            else if ((bool)model_.IsSecretDungeon)
            {
                if (inst.IsExist<Tutorial.Secret>())
                {
                    return true;
                }
                if (inst.IsExist<Tutorial.SecretLimited>())
                {
                    return true;
                }
                if (inst.IsExist<Tutorial.Hero>())
                {
                    return true;
                }
            }
            // ゲートダンジョン時の対応
            else if (model_.IsGateDungeon)
            {
                if (gameManager_.IsGateKeeper)
                {
                    if (inst.IsExist<Tutorial.GateKeeper>())
                    {
                        return true;
                    }
                }

                // AutoMove and Diary dungeon tutorials use the same first-turn test: wave 0, no
                // actions yet and a wave turn of 1 or less. For example wave 0, ActionNum 0 and
                // Turn 1 returns true, while Turn 2 does not.
                if (model_.DungeonTutorialType == (int)DungeonTutorialType.AutoMove)
                {
                    bool isFirstTurn = false;

                    if (model_.Wave == 0 && model_.ActionNum == 0)
                    {
                        if (gameManager_.Wave.Turn <= 1)
                        {
                            isFirstTurn = true;
                        }
                    }

                    if (isFirstTurn == true)
                    {
                        return true;
                    }
                }

                if (model_.DungeonTutorialType == (int)DungeonTutorialType.Diary)
                {
                    bool isFirstTurn = false;

                    if (model_.Wave == 0 && model_.ActionNum == 0)
                    {
                        if (gameManager_.Wave.Turn <= 1)
                        {
                            isFirstTurn = true;
                        }
                    }

                    if (isFirstTurn == true)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (inst.IsExist<Tutorial.LongPress>())
                {
                    return true;
                }
                // The DevilAnalyze tutorial counts only on wave index 2, while the other tutorials
                // in this branch apply on any wave.
                if (model_.Wave == 2 && inst.IsExist<Tutorial.DevilAnalyze>())
                {
                    return true;
                }
                if (inst.IsExist<Tutorial.TargetChange>())
                {
                    return true;
                }
                if (inst.IsExist<Tutorial.Item>())
                {
                    return true;
                }
                if (inst.IsExist<Tutorial.MP>())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
