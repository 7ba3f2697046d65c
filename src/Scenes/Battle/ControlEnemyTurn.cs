/*
 * Runs the enemy side of the battle as a state machine: each State has _Init, _Proc and sometimes
 * _Term handlers, and each handler moves on by calling mode_.set or mode_.init. A normal enemy
 * turn goes EnemyStart, EnemyFill, EnemyOtherSkill, EnemySummonerHelpSkill, EnemySummonerSkill,
 * EnemyCondDevilSkill, then loops EnemySelect, EnemyCommand, EnemyAction until no enemy unit is
 * left, and ends through EnemyEndOtherSkill into PlayerStart. The same partial class handles the
 * victory sequence into the Result scene, switching to the next player group with its summon
 * cut-in, and the gate keeper co-op request. Handlers share action_, process_, spSkill_ and time_;
 * a _Proc usually polls process_.run() until it returns false, then calls process_.clear() before
 * changing state.
 */
namespace Peltevex.Scenes.Battle
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Int = System.Int32;
    using Str = System.String;
    using UObject = UnityEngine.Object;

    public partial class Control
        : UnityEngine.MonoBehaviour
        , TALVORA.Scene.IBackKey
    {
        /// <summary>
        /// Leaves the battle for the Result scene: releases the battle asset bundles, records the
        /// gate keeper damage, stops the BGM, copies dungeon position and cheat counters into
        /// resArg_, and hands resArg_ to the scene change with unload set.
        /// </summary>
        private void Term_Init()
        {
            // テストチャット終了
            if (false == model_.IsTutorial)
            {
                // The chat log and chat window are closed only outside the tutorial;
                // EnemyBossDead_Init runs the same check.
                Peltevex.Game.Chat.Control.CloseChatLog();
                Peltevex.Game.Chat.Control.Close();
            }

            //----------------------------
            // アセットバンドル解放
            Model.EntryResponseData entryResponseData =
                model_.ResponseData;

            // The bundle list is rebuilt from the same entry response fields used to load the
            // battle, so the same set can be unloaded; only Item1 of the returned tuple is used.
            IEnumerable<TALVORA.Ab.Data> adList =
                Peltevex.Game.Load.Model.GetBattleAssetBundle(
                    entryResponseData.BattleBD,
                    model_.StageName,
                    entryResponseData.Parties,
                    entryResponseData.Enemies,
                    entryResponseData.EnemiesSrc,
                    entryResponseData.Item,
                    entryResponseData.Helper,
                    // 救援
                    entryResponseData.SmSupport,
                    entryResponseData.Gimmick,
                    entryResponseData.PvpGimmick,
                    entryResponseData.SocSummoner,
                    true).Item1;
                    
            // The second argument is false here.
            TALVORA.Ab.Manager.Unload(adList,false);
            model_.UnloadAllRecievedAssist();
            //----------------------------

            
            GameData.PlayerData playerData =
                gameManager_.PlayerData;
            
            // resData is changed below only in gate dungeons, where GateKeeperDamage is filled in
            // for the result screen.
            Model.ResultData resData = model_.ResData;
            //----------------------------
            
            // 結果画面に表示するGK討伐時のダメージが入ったので取得
            if (model_.IsGateDungeon)
            {
                GameData.GateDungeon gd = gameManager_.Data.GD;
                // findBossOrGateKeeper can give null, and then GateKeeperDamage is not set.
                ModelDevil gateKeeper = model_.EnemyGroup.findBossOrGateKeeper();
                if (gateKeeper != null)
                {
                    // The damage figure comes from the gate dungeon data and the gate keeper's HP
                    // as it stands at battle end.
                    resData.GateKeeperDamage = gd.GetGKCoopDamage(gateKeeper.HP);
                }
            }

            //----------------------------

            //-----------------------------
            // BGM停止に変更＜結果はBGMが鳴らず＞
            Peltevex.Sys.Sound.BGM.Player.Stop(true,1.0f);

            // The cheat data manager singleton is the source of the turn, action and memory
            // counters copied into resArg_ below.
            Peltevex.Scenes.Battle.Cheat.DataManager cheat
                = BattleCommon.Singleton<Peltevex.Scenes.Battle.Cheat.DataManager>.Instance;
            //----------------------------
            // "Result".switch
            Peltevex.Sys.Scene.Attribute attr =
                Peltevex.Sys.Scene.Attribute.NoReturn;
            // The result wipe is supplied as the transition, and the scene's own wipe is set to
            // None.
            attr.transition =
                Peltevex.Game.Result.Wipe.Create();
            attr.transition.IsStable = false;
            attr.wipe = Peltevex.Sys.Scene.Wipe.None;
            // 引数
            resArg_.dungeonId = (Int)model_.DungeonId;
            resArg_.dungeonFloor = (Int)model_.DungeonFloor;
            resArg_.dungeonPos = (Int)model_.DungeonPos;
            resArg_.dungeonDir = (Int)model_.DungeonDir;

            // 討伐時のチートパラメータを取得
            Peltevex.Http.Battle.SCCheat cheatWave = cheat.CreateInfoWave();
            Peltevex.Http.Battle.SCCheat cheatInfo = cheat.CreateInfo();

            resArg_.turn = cheatWave.turn;
            resArg_.p_act = cheatWave.p_act;
            resArg_.e_act = cheatWave.e_act;
            resArg_.mem_cnt = cheatInfo.mem_cnt;
            resArg_.dtcr_err = cheatInfo.dtcr_err;

            // チュートリアル情報を引き継ぐようにする
            Tutorial.Assist tutorialAssist
                = BattleCommon.Singleton<Tutorial.Manager>.Instance.GetTutorial<Tutorial.Assist>();
            // Tutorial data is passed on only when an Assist tutorial is registered; otherwise
            // ingameTutorial keeps whatever resArg_ already held.
            if (tutorialAssist != null)
            {
                resArg_.ingameTutorial = tutorialAssist.Data;
            }

            attr.arg = resArg_;
            //----------------------------
            attr.unload = true;
            // The Result scene receives attr, with resArg_ as its argument and unload set to true.
            scene_.OnNextScene("Result", attr);
            //----------------------------
        }


        //---------------
        // SKIP
        private void Skip_Init()
        {
        }
        private void Skip_Proc()
        {
            // スキップフラグ
            if (flags_[16])
            {
                Skip_Init();
            }
        }


        //----------------------------
        // 敵ターン結果
        private void EnemyTurnEnd()
        {
            // Buff Debuffのターン経過数のupdate
            EnemyBuffDebuffUpdate();
            // Player buffs are advanced after enemy buffs; EnemyBuffDebuffUpdate also reports the
            // enemy buffs that are about to run out before it decrements them.
            PlayerBuffDebuffUpdate();

            // 自動回復
            model_.PlayerGroup.updateGoodConditions();
            // Automatic recovery is applied to both groups before the UI refresh, so the refreshed
            // group panels show the updated values.
            model_.EnemyGroup.updateGoodConditions();
            
            viewUi_.RefreshGroup(model_.PlayerGroup, false, false, true);
            viewUi_.RefreshGroup(model_.EnemyGroup, false, false, true);
            
            view3D_.EnemyGroupUpdateStatusIcon();

            // Enemy data is cleared once the turn is over, so the next turn starts without values
            // kept from this one.
            gameManager_.EnemyData.ClearWithOppTurn();

            // The battle mode hook runs last, after every model and view update above. This method
            // is called both when EnemySelect runs out of units and from ChangeTurnToPlayer_Proc.
            battleMode_.OnEnemyEnd_Init1();
        }
        //------------
        private void EnemyStart_Init()
        {
            // isFirstTurnTelop is cleared after the telop, so only the first telop of the battle
            // is played as the first one; ChangeTurnToEnemy_Init does the same.
            viewUi_.PlayTurnTelop(ModelGroup.GroupType.Enemy, this.isFirstTurnTelop, false);
            isFirstTurnTelop = false;

            // Fires the enemy summoner's message with the BattleStart timing.
            EventManager.SafeTrigger(new UI.EventSummonerMessage
            {
                group = model_.EnemyGroup,
                timing = Peltevex.Scenes.Battle.ModelSummoner.MessageTiming.BattleStart
            });

            // The battle mode hook runs before action_ is reset.
            battleMode_.OnEnemyStart_Init1();

            action_.reset(false);
        }
        /// <summary>
        /// Waits for the enemy turn telop to finish, then counts the enemy turn, clears the
        /// player-side UI and moves to EnemyFill.
        /// </summary>
        private void EnemyStart_Proc()
        {
            // 敵ターンへの遷移
            if (viewUi_.IsPlayTurnTelop())
                return;
            view3D_.StopEnemyAttrBlink();

            // The enemy turn counter is raised only after the telop finishes, once per EnemyStart.
            gameManager_.Wave.IncEnemyTurn();

            // The same -1 argument is passed in the other turn-change paths before the UI switches
            // sides.
            viewUi_.UpdateTargetView(-1);
            viewUi_.rotateStatus(0, true);
            viewUi_.HidePlayer(false);
            viewUi_.SetDeactivePlayer();

            mode_.set(State.EnemyFill);
        }
        //-------
        private void EnemyFill_Init()
        {
            // Starts the enemy turn in the game manager, then lets the battle mode add steps to a
            // sequence that becomes process_. EnemyFill_Proc runs that sequence.
            gameManager_.EnemyTurn();

            Peltevex.Common.Flow.Sequence sequence = program_.sequence();
            battleMode_.OnEnemyFill_Init1(sequence);
            process_ = program_.build(sequence);

            // The enemy group is reset with true before the UI is switched to the enemy group.
            model_.EnemyGroup.Reset(true);
            viewUi_.ChangeTurn(model_.EnemyGroup);

            // On the first turn of a wave, both groups get AutoGoodStatus with 1, the wave start
            // conditions run, and special skills are collected once. The Turn step and a second
            // collection below run on every enemy turn.
            if (gameManager_.Wave.AllTurnFirst)
            {
                // 最終Wave or コンテニュー明けの初回
                AutoGoodStatus(model_.PlayerGroup, 1);
                AutoGoodStatus(model_.EnemyGroup, 1);

                conditionalManager_.WaveStart(model_.Wave, false);

                // DebuffGetなら
                // debuff effect_
                conditionalManager_.GetSkill(model_, spDevilSkill_.List);
                conditionalManager_.GetSkill(model_, spSummonerSkill_.List);
            }

            // The turn conditions depend on whether the current wave is a boss wave.
            conditionalManager_.Turn(gameManager_.Wave.IsBossWave);
            
            // DebuffGetなら
            // debuff effect_
            conditionalManager_.GetSkill(model_, spDevilSkill_.List);
            conditionalManager_.GetSkill(model_, spSummonerSkill_.List);
            // AllRemoveSp runs only after both lists have been filled, so skills already moved
            // into spDevilSkill_ and spSummonerSkill_ are kept.
            conditionalManager_.AllRemoveSp();
        }
        /// <summary>
        /// Waits until the fill program has finished and the press turn decrease animation has
        /// stopped, then moves to EnemyOtherSkill.
        /// </summary>
        private void EnemyFill_Proc()
        {
            //----------
            // Programがあるか
            if (process_.run())
            {
                return;
            }
            //----------
            // Pressturn減少アニメーションが再生されてるか
            if (viewUi_.IsPlayingPressturnAnimation())
            {
                return;
            }
            mode_.init(State.EnemyOtherSkill);
        }

        //------------
        // 敵：その他スキル　＊特殊状態反映後ここから再開
        private void EnemyOtherSkill_Init()
        {
            // The battle mode hook runs before the check for pending other skills.
            battleMode_.OnEnemyOtherSkill_Init1();

            // spSkill_ is the shared slot for the special skill being handled. NextState is set to
            // the same state the else branch goes to directly, so the flow continues there after
            // SpecialSkill.
            if (spOtherSkill_.IsExist)
            {
                spSkill_ = spOtherSkill_;

                viewUi_.RefreshPressturnActive(model_.EnemyGroup.PressTurn);

                // A用のnextStep設定
                spSkill_.NextState = State.EnemySummonerHelpSkill;
                // A no-op delegate replaces any callback left in NextStepFunc by an earlier skill.
                spSkill_.NextStepFunc =
                    delegate ()
                    {
                    };

                mode_.init(State.SpecialSkill);
            }
            else
            {
                mode_.init(State.EnemySummonerHelpSkill);
            }
        }

        //------------
        private void EnemySummonerHelpSkill_Init()
        {
            // Summonerのヘルプはフィールドのみ

            // 状態異常のキャラスキル実行もあるけどターン待ち（次state）

            mode_.init(State.EnemySummonerSkill);
        }

        //------------
        private void EnemySummonerSkill_Init()
        {
            // SummonerはON OFF型だけど
            // 実際はDevilのスキルと同じ　特Index
            
            if (spSummonerSkill_.IsExist)
            {
				spSkill_ = spSummonerSkill_;

                viewUi_.RefreshPressturnActive( model_.EnemyGroup.PressTurn );

                // Summonerはmode_遷移が他と違います
                spSkill_.NextState = State.EnemyCondDevilSkill;
                // As in the other branches, the callback is replaced with a no-op. Unlike the
                // other-skill branch, this branch moves on with mode_.set.
                spSkill_.NextStepFunc =
                    // ここを通らない見込み
                    delegate ()
                    {
                    };

                // Summonerはmode_遷移が他と違います
                mode_.set(State.SpecialSkill);
            }
            else
            {
                // With no summoner skill pending, the flow goes straight on to the devil skills.
                mode_.init(State.EnemyCondDevilSkill);
            }
        }
        //------------
        private void EnemyCondDevilSkill_Init()
        {
            // キャラは処理するものがあるかで判断
            if (0 < spDevilSkill_.List.Count)
            {
                // Devil skills are chosen by whether the list has entries, where the summoner and
                // other skills use IsExist.
                spSkill_ = spDevilSkill_;

                viewUi_.RefreshPressturnActive( model_.EnemyGroup.PressTurn );

                // Devilはmode_遷移が他と違います
                spSkill_.NextState = State.EnemySelect;
                spSkill_.NextStepFunc =
                    // ここを通らない見込み
                    delegate ()
                    {
                    };

                // Devilはmode_遷移が他と違います
                mode_.set(State.SpecialSkill);
            }
            else
            {
                // With no pending devil skills, the flow goes straight to choosing the next acting
                // enemy.
                mode_.set(State.EnemySelect);
            }
        }

        //-----------
        // 敵：その他スキル　＊結果前
        private void EnemyEndOtherSkill_Init()
        {
            // Runs after the last enemy has acted. Pending other skills run through SpecialSkill
            // before PlayerStart; otherwise the player turn starts at once.
            battleMode_.OnEnemyEndOtherSkill_Init1();

            if (spOtherSkill_.IsExist)
            {
                spSkill_ = spOtherSkill_;

                viewUi_.RefreshPressturnActive(model_.EnemyGroup.PressTurn);

                spSkill_.NextState = State.PlayerStart;
                spSkill_.NextStepFunc =
                    delegate ()
                    {
                    };

                mode_.init(State.SpecialSkill);
            }
            else
            {
                mode_.init(State.PlayerStart);
            }
        }



        //-------
        private void EnemySelect_Init()
        {
            // Any enemy tutorial is over by the time a new actor is picked, so EnemyCommand_Proc
            // stops waiting.
            isPlayingEnemyTutorial_ = false;

            missionManager_.EnemyTurn();

            // A chain skill goes on with the same actor: the unit and target group are read before
            // NextChainSkillReset and written back after it, so the chain keeps its actor and its
            // target side.
            bool
                existChain = action_.IsChainSkill();

            ModelDevil enemy = action_.unitEffect_.Unit;
            ModelGroup gr = action_.oppositeGroup_;
            if (existChain)
            {
                action_.NextChainSkillReset();
                action_.Unit = enemy;
                action_.oppositeGroup_ = gr;
                mode_.set(State.EnemyCommand);
                return;
            }

            // Actionクリア
            action_.reset(false);
            // A new action targets the player group by default.
            action_.oppositeGroup_ = model_.PlayerGroup;

            // No active unit left ends the turn: EnemyTurnEnd updates buffs and the UI, then
            // EnemyEndOtherSkill leads to PlayerStart.
            ModelDevil dev = model_.EnemyGroup.nextActiveUnit(false);
            if (null == dev)
            {
                EnemyTurnEnd();
                mode_.set(State.EnemyEndOtherSkill);
                return;
            }
            action_.Unit = dev;
            // アナライズアクティブ
            EventManager.SafeTrigger(new UI.EventAnalyzeTarget(dev.Index));
            // When TurnRestore returns true, the unit goes through EnemyBeforeAction, which runs
            // process_ before the command is chosen.
            bool restore =
                TurnRestore(dev);
            if (restore)
            {
                mode_.init(State.EnemyBeforeAction);
                return;
            }
            mode_.init(State.EnemyCommand);
        }
        /// <summary>
        /// The 3D view switches to the enemy side and hides the player group only while the game
        /// manager still reports the player's turn.
        /// </summary>
        private void EnemySelect_Term()
        {
            if (BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.IsPlayerTurn)
            {
                view3D_.changeTurn(ModelGroup.GroupType.Enemy);
                view3D_.hideGroup(ModelGroup.GroupType.Player);
            }
        }
        //-------
        private void EnemyBeforeAction_Init()
        {
            // Camera parameter calculation is turned off for this step.
            view3D_.SetUseCalcCameraParam(false);
        }

        /// <summary>
        /// Runs process_ if it is valid, then resets the action. The actor saved in dev is written
        /// into unitEffect_.Unit, and the player group becomes the target before EnemyCommand.
        /// </summary>
        private void EnemyBeforeAction_Proc()
        {
            if (process_.valid() && process_.run())
            {
                return;
            }
            process_.clear();

            ModelDevil dev = action_.Unit;
            // Actionクリア
            action_.reset(false);
            action_.oppositeGroup_ = model_.PlayerGroup;
            action_.unitEffect_.Unit = dev;

            mode_.init(State.EnemyCommand);
        }
        // 敵コマンドはプレイヤーと違い表示可に到達するまでAutoにより自動実行する。
        //
        private void EnemyCommand_Init()
        {
            // dev can be null here; both the chain and special skill branches use the overload
            // without an AI type in that case.
            ModelDevil dev = action_.Unit;

            bool
                existChain = action_.IsChainSkill();

            // During a chain, the AI picks the next skill and the method returns early. For a
            // charm action the own and opposite groups are swapped to player and enemy, so the
            // charmed unit acts against its own side. Otherwise null groups are passed. No command
            // display or log entry is made here.
            if (existChain)
            {
                ModelGroup gr = null;
                ModelGroup oppGr = null;
                if (action_.IsCharmAction)
                {
                    gr = model_.PlayerGroup;
                    oppGr = model_.EnemyGroup;
                }

                if (null != dev)
                {
                    AutoMode.SelectWithType(dev.AIActionType,
                                            model_,
                                            action_,
                                            true,
                                            gr, oppGr);
                }
                else
                {
                    AutoMode.SelectWithType(model_,
                        action_, false, true,
                        gr, oppGr);
                }
                return;
            }
            //--------
            // ヘッドから
            //----
                        
            // カメラの処理が元に戻ってない感じがあったのでここに入れてます
            view3D_.OnCameraChange = () =>
                view3D_.resetUnitPositions(
                    ModelGroup.GroupType.Enemy,
                    model_.EnemyGroup.findBossOrGateKeeper() != null);

            // Special skill actions skip the bind, charm and tutorial checks. The AI picks a
            // target unless the target is forced, and the command is shown before the flow moves
            // directly to EnemyAction.
            if (action_.IsSpSkill)
            {
                if (!action_.IsForceTarget)
                {
                    if (null != dev)
                    {
                        AutoMode.SelectWithType(
                            dev.AIActionType,
                            model_,
                            action_);
                    }
                    else
                    {
                        AutoMode.SelectWithType(
                            model_,
                            action_,
                            // ステートが違うので安心して初期値false
                            false);
                    }
                }

                // ＳＰの場合はスパに残ったスキルを
                // 全員分アクションし終わったら消されるから
                // コマンドアクションを表示しません
                // バトル終了で消える
                viewUi_.PlayAction(
                    ref action_.command_,
                    DefaultActionDispTime);

                mode_.set(State.EnemyAction);
                return;
            }
            //-----------------------
            //----
            // Chainは通常のここに到達してこない
            //----

            if (TutorialDevilAnalyzeOther(() =>
            {
                isPlayingEnemyTutorial_ = false;
                this.EnemyCommand_Init();
            }))
            {
                isPlayingEnemyTutorial_ = true;
                return;
            }

            // モーション、エフェクトを初期化
            view3D_.updateConditions(dev);
            view3D_.EnemyGroupUpdateStatusIcon();
            // The command starts as a plain attack by dev; the bind branch below overwrites its
            // type and name.
            action_.command_.SetAttack(dev);

            // A bound unit does not act: its command becomes NotEnough with the bound text and the
            // bind sound, and no AI choice is made.
            if (ModelDevil.hasBadStatus_Bind(dev))
            {
                // Bind　硬直スキル習得の場合は硬直なのでリコールする
                action_.command_.Type = Peltevex.Game.Battle.CommandType.NotEnough;
                action_.command_.Name =
                    TALVORA.Text.Manager.GetText(
                        "battle_condition_binded", dev.Name);
                gameManager_.Sound.PlaySE(Peltevex.Sound.SE_BTL_SKL_CMN.PARTS_BIND);
            }
            else if (ModelDevil.hasBadStatus_Charm(dev))
            {
                // A charmed unit's action is built as a sequence in process_, which
                // EnemyCommand_Proc runs before showing the command.
                Peltevex.Common.Flow.Sequence sequence =
                    program_.sequence();

                sequence.Add(CharmAction(dev));
                process_ = program_.build(sequence);
            }
            else
            {
                // Otherwise the unit's AI type picks the action, and the choice goes into the
                // action log.
                AutoMode.SelectWithType(
                                dev.AIActionType,
                                model_,
                                action_,
                                false);
                AddActionLog(action_, dev);
            }
        }
        //------------
        private void EnemyCommand_Proc()
        {
            // Waits while an enemy tutorial is playing. A chain goes straight to EnemyAction
            // without showing the command. Otherwise it runs any charm program, shows the command
            // for DefaultActionDispTime, then moves to EnemyAction.
            if (isPlayingEnemyTutorial_)
            {
                return;
            }
            bool
                existChain = action_.IsChainSkill();
            if (existChain)
            {
                mode_.set(State.EnemyAction);
                return;
            }
            if (process_.valid() && process_.run())
            {
                return;
            }
            process_.clear();

            // ＳＰの場合はスパに残ったスキルを
            // 全員分アクションし終わったら消されるから
            // コマンドアクションを表示しません
            // バトル終了で消える
            viewUi_.PlayAction(
                ref action_.command_,
                DefaultActionDispTime);

            mode_.set(State.EnemyAction);
        }

        // ターン経過　＝＞　次のキャラを出現させてアニメーション＿＜
        private void EnemyAction_Init()
        {
            // The chain state and the special skill state are read before calcAction changes the
            // action.
            bool
                existChain = action_.IsChainSkill();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredBool
                spSkill = IsSpSkillExist;

            // hasHalf on the enemy press turn decides whether this action counts as a bonus turn.
            action_.isBonusTurn_ = model_.EnemyGroup.PressTurn.hasHalf();
            // The living list is updated before calcAction, so the results reflect who is alive
            // now.
            UpdateLivingList();
            ActionEffect.calcAction(action_);

            // ゲージOFF # モンスターの表示
            // モンスター ターンのゲージ非表示
            view3D_.hideUnitGauge(action_.Unit);

            // hideUnitGauge()してからcreateする必要ると思います。
            process_ = view3D_.createAction(action_, viewUi_,model_.PlayerGroup.Summoner, program_);

            // こちらターンカウントTurn表示
            if ((bool)spSkill)
            {
                // ＳＰの場合はスパに残ったスキルを
                // 全員分アクションし終わったら消されるから
                // コマンドアクションを表示しません
                ActionEffect.PressturnSkill(action_, true);
                // Special skill actions call PressturnSkill twice, first with true and then with
                // false. Chain actions and pass skills consume no press turn. Any other skill
                // consumes one through consumeTurn.
                ActionEffect.PressturnSkill(action_, false);
            }
            else if (!existChain &&
                     !SkillActive.IsPassSkill(action_.command_.Skill))
            {
                // 連鎖時も数値が変わらないので下げない
                // Pass除外　表示しない
                // それ以外のスキルで数値下げ
                ActionEffect.consumeTurn(action_);
            }

            // アクティブ確保 2013.12.16
            viewUi_.SetActiveUnit(action_.Unit);
            // The summoner menu button is turned on again at the start of each enemy action.
            viewUi_.Summoner.MenuButtonEnable();
        }
        //-------
        private void EnemyAction_Proc()
        {
            // Waits for the action program and the turn animation, counts the enemy action, then
            // checks the outcome in order: boss follow death, all enemies dead, all players dead.
            // Only after none of these apply are targets adjusted and the next step chosen.
            if (process_.run())
            {
                return;
            }
            if (false == view3D_.IsTurnAnimEnd())
            {
                return;
            }

            process_.clear();
            BattleCommon.Singleton<Peltevex.Scenes.Battle.Cheat.DataManager>.Instance.IncValue(
                Peltevex.Scenes.Battle.Cheat.DataManager.Type.EnemyActCnt, true);

            if (action_.IsBossFollowDie())
            {
                mode_.init(State.WaveEnd);
                return;
            }
            if (model_.EnemyGroup.isAllDead())
            {
                // With all enemies dead, WaveEnd follows only when the battle mode hook returns
                // false; when it returns true, no state change is made here.
                if (false == battleMode_.OnEnemyAction_ProcEnemyAllDead())
                {
                    mode_.init(State.WaveEnd);
                }
                return;
            }
            if (model_.PlayerGroup.isAllDead())
            {
                mode_.init(State.WaveEnd);
                return;
            }
            adjustTarget();

            CodeStage.AntiCheat.ObscuredTypes.ObscuredBool
                existSP = IsSpSkillExist;
            // While special skills are pending, a further skill goes back to EnemySelect. Once
            // they run out, the head skill is put back into the devil list before the special
            // conditions are removed, and the flow goes to SpecialSkillEnd.
            if ((bool)existSP)
            {
                // スパのスキルが残ってる？
                if (action_.NextSkill())
                {
                    mode_.init(State.EnemySelect);
                }
                else
                {
                    if (null != spSkill_)
                    {
                        // ここで削除してると
                        // CharmとかUnitStatusSituationがスキルを直接見てるので取れなくて影響が出る箇所がある
                        conditionalManager_.InsertSkill(model_, spSkill_.Head, spDevilSkill_.List);
                        conditionalManager_.AllRemoveSpCond();
                    }

                    mode_.init(State.SpecialSkillEnd);
                }

                return;
            }

            // A further skill goes back to EnemySelect for the next actor. With no further skill,
            // special skills are collected again and the flow goes through EnemySummonerSkill,
            // EnemyCondDevilSkill and then EnemySelect. If the press turn is empty, the battle
            // mode hook can take over by returning true.
            bool nextSkill = action_.NextSkill();
            if (!nextSkill)
            {
                if (model_.EnemyGroup.PressTurn.isEmpty())
                {
                    if (false == battleMode_.OnEnemyActionProc_PressturnEmpty())
                    {
                        conditionalManager_.GetSkill(model_, spDevilSkill_.List);
                        conditionalManager_.GetSkill(model_, spSummonerSkill_.List);
                        conditionalManager_.AllRemoveSpCond();
                        mode_.init(State.EnemySummonerSkill);
                    }
                    return;
                }
            }
            else
            {
                mode_.init(State.EnemySelect);
                return;
            }
			
            // Reached when no further skill is queued and the press turn is not empty; the steps
            // match the empty case when the hook returns false.
            conditionalManager_.GetSkill(model_, spDevilSkill_.List);
            conditionalManager_.GetSkill(model_, spSummonerSkill_.List);
            conditionalManager_.AllRemoveSpCond();
            mode_.init(State.EnemySummonerSkill);
        }
        //-------
        private void EnemyAction_Term()
        {
            // The living list and enemy panel are refreshed after each action. The shown command
            // is cleared unless it was a pass.
            UpdateLivingList();
            viewUi_.RefreshGroup(model_.EnemyGroup, false, false, true);

            if (!action_.command_.IsPass)
            {
                viewUi_.ClearPlayAction();
            }
            viewUi_.ActiveClear();

            // The camera reset callback is set again unless the action ended the wave.
            if (!mode_.isState(State.WaveEnd))
            {
                // カメラの処理が元に戻ってない感じがあったのでここに入れてます
                view3D_.OnCameraChange = () =>
                    view3D_.resetUnitPositions(
                            ModelGroup.GroupType.Enemy,
                            model_.EnemyGroup.findBossOrGateKeeper() != null);

            }
        }
        //--------
        // 敵が全滅MODE => リザルトへ
        private IEnumerator playResultWin()
        {
            // Victory coroutine run alongside the boss death camera. It disables the sub button,
            // destroys the enemies, stops the BGM, plays the summoner's result voice and the win
            // sound, then plays the win display.
            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;

            gameManager.IsEnableSubButton = false;

            destroyEnemies(0);
            
            Peltevex.Sys.Sound.BGM.Player.Stop(true,1.0f);

            bool isTap = false;
            int voIndex =
                gameManager_.Sound.Smn.Play(model_.PlayerGroup.Summoner,
                ModelSummoner.Voice.Result);
            
            // リザルト演出移行の演出SE
            gameManager_.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_WIN_IN);
            
            IEnumerator result =
                viewUi_.PlayBattleWin();

            // Outside the tutorial, a tap sets isTap and clears the touch handler. In the tutorial
            // the tap handler is not installed, so the wait below ends only when the voice stops.
            if (model_.BattleType != BATTLE_TYPE.TUTORIAL)
            {
                EventManager.SafeTrigger(
                    new UI.EventFrontTouchHandler { isActive = true });
                FrontTouchAction = () =>
                    // 結果表示
                    {
                        FrontTouchAction = null;
                        EventManager.SafeTrigger(
                            new UI.EventFrontTouchHandler
                            {
                                isActive = false,
                                isClear = true
                            });
                        viewUi_.Victory.AnyStay();
                        isTap = true;
                    };
            }

            // The win display coroutine is stepped one frame at a time until it ends.
            while (result.MoveNext())
            {
                yield return null;
            }

            //-------------
            // HOLDするとか待機
            while (false == isTap && gameManager_.Sound.Smn.IsPlaying(voIndex))
            {
                yield return null;
            }

            //------------
            if (model_.BattleType != BATTLE_TYPE.TUTORIAL)
            {
                // Under auto play the boss death step is marked as skippable at once; otherwise a
                // second tap sets IsBossDeadAnimSkip, which EnemyBossDead_Proc checks every frame.
                if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
                {
                    IsBossDeadAnimSkip = true;
                }
                else
                {
                    // シーン遷移
                    EventManager.SafeTrigger(
                        new UI.EventFrontTouchHandler { isActive = true });
                    FrontTouchAction = () =>
                    {
                        FrontTouchAction = null;
                        EventManager.SafeTrigger(
                            new UI.EventFrontTouchHandler
                            {
                                isActive = false,
                                isClear = true
                            });
                        // 結果表示
                        IsBossDeadAnimSkip = true;
                    };
                }
            }
        }

        private void EnemyBossDead_Init()
        {
            // Builds the death sequence: the boss death camera and playResultWin run together in
            // process_. If getDeadBoss gives no boss and the co-op target has died, that target is
            // used instead.
            time_ = 0.0f;

            // デットモーションにするのは現状ボスかゲートキーパーだけである。 ＊全員終了フラグが立っても敵が生きてるときにモードが
            Scenes.Battle.ModelDevil[] bosses =
                action_.getDeadBoss();

            if (bosses == null || bosses.Length <= 0)
            {
                // 討伐時の場合でリジェクトされている場合はここから
                if (coop_ != null)
                {
                    if (coop_.IsCoopDead && coop_.GetTarget() != null)
                    {
                        bosses = new ModelDevil[1];
                        bosses[0] = coop_.GetTarget();
                    }
                }
            }

            // 終了直前の
            // ダウン
            Peltevex.Common.Flow.Concurrent concurrent = program_.concurrent();
            // bosses may still be null or empty here; the unit hiding below runs only when there
            // is at least one boss.
            concurrent.Add(view3D_.getCameraActionBossDieEnumerator(bosses));

            // リザルトを表示する為のEnuInMake
            concurrent.Add(playResultWin());
            process_ = program_.build(concurrent);

            viewUi_.UpdateTargetView(-1);

            if (bosses != null && 0 < bosses.Length)
            {
                // デットモーションの対象意外非表示
                view3D_.hideGroup(ModelGroup.GroupType.Player);
                // Only the first boss keeps its unit position; the other enemies are passed to
                // showOneUnit with false flags, and the enemy gauge is hidden.
                ModelDevil boss = bosses[0];

                foreach (ModelDevil enemy in model_.EnemyGroup)
                {
                    if (enemy == boss) continue;

                    view3D_.showOneUnit(enemy, false, false, false);
                }

                view3D_.ClearUnitPosition(boss);
                view3D_.HideEnemyGauge();
            }
            // ここの場所がチュートリアルとずれると　敵1体のとき残ります
            viewUi_.Win();

            // テストチャット終了
            if (false == model_.IsTutorial)
            {
                Peltevex.Game.Chat.Control.CloseChatLog();
                Peltevex.Game.Chat.Control.Close();
            }

            // Other scenes and open dialogs are removed before the victory display plays.
            BattleCommon.RemoveOtherScene(scene_);

            RemoveAllDialog();
        }

        private void EnemyBossDead_Proc()
        {
            // Outside the tutorial, IsBossDeadAnimSkip goes to Term at once, even while the death
            // program is still running. In the tutorial the program must finish, after which drama
            // 009 plays in PreTerm and GoTerm moves to Term when it ends.
            if (model_.BattleType != BATTLE_TYPE.TUTORIAL && 
                IsBossDeadAnimSkip)
            {
                mode_.set(State.Term);
                return;
            }

            if (false == process_.run())
            {
                process_.clear();

                // チュートリアルのリザルトの前に009を再生
                if (model_.BattleType == BATTLE_TYPE.TUTORIAL)
                {
                    mode_.set(State.PreTerm);

                    DramaCreateWithBlur(
                        Peltevex.Common.Static.TutorialPrefix + "009",
                        GoTerm);
                }
                else
                {
                    mode_.set(State.Term);
                }
            }
        }

        /// <summary>
        /// Callback for the tutorial drama; is_skip is not used, so the flow reaches Term either
        /// way.
        /// </summary>
        private void GoTerm(bool is_skip)
        {
            mode_.set(State.Term);
        }
       

        //-----------------------
        // 敵のBuffDebuff解除関連
        private void EnemyBuffDebuffUpdate()
        {
            // Reports the enemy group's attack, defence and agility buffs that are about to run
            // out, then advances their turns and updates the enemy buff display.
            Peltevex.Scenes.Battle.GameManager gameManager = BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance;
            bool isPlayerTurn = gameManager.IsPlayerTurn;
            Peltevex.Scenes.Battle.ModelDevil.Buff buffData
                = model_.EnemyGroup.getBuffInfo();

            List<string> buffDebuffResetString = new List<string>();

            // True when the buff was cast by the side whose turn it is not: player buffs on the
            // enemy turn, enemy buffs on the player turn.
            Func<bool, bool> matchTurn = isArgChantPlayer =>
                {
                    if (isPlayerTurn && !isArgChantPlayer) return true;
                    if (!isPlayerTurn && isArgChantPlayer) return true;

                    return false;
                };

            // ATK----------------------
            if ((SByte)buffData.atkTurn_ == 1 && matchTurn((Boolean)buffData.isAtkChantPlayer_))
            {
                if ((SByte)buffData.atk_ >= 1 ||
                    (SByte)buffData.atk_ <= -1)
                {
                    buffDebuffResetString.Add
                        (Const.Text.BuffAtkReset(Const.Text.Name(false)));
                }
            }

            // VIT----------------------
            if ((SByte)buffData.vitTurn_ == 1 && matchTurn((Boolean)buffData.isVitChantPlayer_))
            {
                if ((SByte)buffData.vit_ >= 1 ||
                    (SByte)buffData.vit_ <= -1)
                {
                    buffDebuffResetString.Add
                        (Const.Text.BuffVitReset(Const.Text.Name(false)));
                }
            }

            // AGI----------------------
            if ((SByte)buffData.agiTurn_ == 1 && matchTurn((Boolean)buffData.isAgiChantPlayer_))
            {
                if ((SByte)buffData.agi_ >= 1 ||
                    (SByte)buffData.agi_ <= -1)
                {
                    buffDebuffResetString.Add
                        (Const.Text.BuffAgiReset(Const.Text.Name(false)));
                }
            }


            // All reset messages go out in one battle info event as a single enumerator, and only
            // when at least one was added.
            if (0 < buffDebuffResetString.Count)
            {
                EventManager.SafeTrigger(
                    new UI.EventBattleInfo
                    {
                        enumerator = buffDebuffResetString.GetEnumerator()
                    });
            }

            model_.EnemyGroup.checkBuffStatus();
            model_.EnemyGroup.decBuffTurn();

            // Buff info is read again after decBuffTurn so the UI shows the values after the
            // decrement.
            buffData =model_.EnemyGroup.getBuffInfo();
            viewUi_.SetEnemyBuff(buffData);
        }

        private void ReturnGroup_Init()
        {
            // Swaps to the next player group. If some players are still alive, the acting unit's
            // return animation plays, group changing is disabled, and the change leads to the
            // enemy turn. If all players are dead, changing follows EnableChangeGroup and the
            // change leads back to the player turn.
            GameData.PlayerData playerData =
                gameManager_.PlayerData;
            if (false == model_.PlayerGroup.isAllDead())
            {
                process_ =
                program_.build(
                    view3D_.getActionReturnUnitEnumerator(action_.unitEffect_.Unit));

                playerData.SummonerChange(false);
                model_.ChangePlayerGroupToNext();
                viewUi_.Menu.SetChangeEnable(false);
                // ChangeSummonerAnim_Proc reads isSmnChangeToEnemyTurn_ to pick ChangeTurnToEnemy
                // or ChangeTurnToPlayer.
                isSmnChangeToEnemyTurn_ = true;
            }
            else
            {
                playerData.SummonerChange(true);
                model_.ChangePlayerGroupToNext();
                viewUi_.Menu.SetChangeEnable(model_.EnableChangeGroup);
                isSmnChangeToEnemyTurn_ = false;
            }

            viewUi_.HideAll();

            action_.reset(false);
            time_ = 0.0f;

            // The summoner change view is entered after all other UI has been hidden and the
            // action reset.
            viewUi_.SmnChange.OnEntry();

            viewUi_.UpdateTargetView(-1);
            // アナライズインジケーター強制的に
            EventManager.SafeTrigger(
                new UI.EventAnalyzeShow(false, null));

            Peltevex.Scenes.Battle.ModelSummoner summoner = model_.PlayerGroup.Summoner;
            // Voices the new summoner's change line, since model_.PlayerGroup already refers to
            // the next group.
            gameManager_.Sound.Smn.Play(summoner,
                    ModelSummoner.Voice.Change);
        }

        /// <summary>
        /// Waits for the return animation, or for nothing when all players were dead, then destroys
        /// the player units. time_ was set to 0 in ReturnGroup_Init, so the time check passes at
        /// once and ChangeSummoner follows.
        /// </summary>
        private void ReturnGroup_Proc()
        {
            if ((false == process_.valid()
                 || process_.run() == false))
            {
                process_.clear();

                view3D_.destroyUnits(ModelGroup.GroupType.Player);

                if (0.0f <= time_)
                {
                    // 召喚士メッセージアニメーションをなくしたので即遷移
                    mode_.set(State.ChangeSummoner);
                }
            }
        }

        private void ReturnGroup_Term()
        {
        }

        /// <summary>
        /// Coroutine that sets up the new player group: the group is initialised and built in 3D
        /// but kept hidden, then the summoner image and player info are updated, with the wait
        /// running until SetPlayerInfo is done, and then the situation view is set up.
        /// </summary>
        private IEnumerator changePlayerGroup()
        {
            model_.PlayerGroup.Init();

            view3D_.setupGroup(model_.PlayerGroup, viewUi_);
            view3D_.hideGroup(
                ModelGroup.GroupType.Player);

            // 画像変更
            viewUi_.Summoner.ChangeSummonerImg(model_.PlayerGroup.Summoner);

            IEnumerator wait =
                        viewUi_.SetPlayerInfo(model_.PlayerGroup);

            while (wait.MoveNext())
            {
                yield return null;
            }

            viewUi_.SituationView.Setup(model_.PlayerGroup);

        }

        /// <summary>
        /// The press turn display is refreshed with a damage-style result. The sequence waits for
        /// the press turn animation before changePlayerGroup runs, so the group is not swapped
        /// mid-animation.
        /// </summary>
        private void ChangeSummoner_Init()
        {
            viewUi_.Summoner.MenuButtonDisable();

            PressturnConsumeResult result;
            result = new PressturnConsumeResult();
            result.reset();
            result.isDamage = true;
            viewUi_.RefreshPressturn(model_.PlayerGroup.PressTurn, result, true, false);

            Peltevex.Common.Flow.Sequence seq =
                program_.sequence();

            Peltevex.Common.Flow.Concurrent concurrent =
                program_.concurrent();

            concurrent.Add(changePlayerGroup());
            seq.Add(BattleCommon.WaitActionWithFunc(() => !viewUi_.Pressturn.IsAnimating));
            seq.Add(concurrent);
            process_ =
                program_.build(seq);
        }

        /// <summary>
        /// When the group setup sequence ends, the summon cut-in follows.
        /// </summary>
        private void ChangeSummoner_Proc()
        {
            if (process_.run() == false)
            {
                process_.clear();
                mode_.set(State.ChangeSummonerAnim);
            }
        }

        /// <summary>
        /// Builds the summon cut-in: enemies are shown, dead player units are set to the dead
        /// state, and only living units are summoned in the cut.
        /// </summary>
        private void ChangeSummonerAnim_Init()
        {
            // 召喚士の変更時カットインは敵も表示する必要があるのでShowAll
            view3D_.ShowEnemy(true, true, true);
            view3D_.HideEnemyGauge();

            foreach (ModelDevil dev in model_.PlayerGroup)
            {
                if (!dev.IsDead())
                {
                    // 生きてるデビルはそのまま
                    continue;
                }
                view3D_.setDead(
                    view3D_.getUnitGameObject(dev).gob_);
            }

            Peltevex.Common.Flow.Sequence seq =
                program_.sequence();

            // The active unit is read before the cut-in starts, and beginLastCut shows only that
            // unit and aims the summon camera at it.
            ModelDevil activeUnit = model_.PlayerGroup.getFirstUnit();

            summonSequence_ = SummonSequence.Create( view3D_.modelRoot );
            summonSequence_.summonDevil = (index, transform) =>
                {
                    Scenes.Battle.ModelDevil dev = model_.PlayerGroup[index];
                    if (!dev.IsDead())
                    {
                        // 生死が変わるためにundead反映
                        view3D_.summonDevil(
                            transform,
                            model_.PlayerGroup,
                            dev.Index,
                            true);
                    }
                };
            summonSequence_.beginLastCut = () =>
                {
                    // 最後のカットが始まる直前に切り替える
                    view3D_.showActiveOnlySummon(activeUnit.Index);
                    SummonCameraInitSet(activeUnit);
                };
            // devilCount is the full group length, dead units included; summonDevil skips the dead
            // ones itself.
            summonSequence_.devilCount = (Int32)model_.PlayerGroup.Length;

            seq.Add(viewUi_.StartSummonerCut(summonSequence_,
                                            view3D_.viewCameara));

            process_ =
                program_.build(seq);
        }

        /// <summary>
        /// After the cut-in, the start view is destroyed and the menu button is turned on. All
        /// enemies dead goes to WaveEnd; otherwise the flag set in ReturnGroup_Init picks the side
        /// to go to.
        /// </summary>
        private void ChangeSummonerAnim_Proc()
        {
            if( process_.run()==false) {
                process_.clear();
                viewUi_.DestroyStartView();
                viewUi_.Summoner.MenuButtonEnable();

                if (model_.EnemyGroup.isAllDead())
                {
                    mode_.init(State.WaveEnd);
                    return;
                }

                if (this.isSmnChangeToEnemyTurn_)
                {
                    mode_.set(State.ChangeTurnToEnemy);
                }
                else
                {
                    mode_.set(State.ChangeTurnToPlayer);
                }
            }
        }

        //--------------------------
        private void ChangeTurnToEnemy_Init()
        {
            // Plays the enemy telop, decreases every player press turn, refreshes the press turn
            // display, resets the enemy group, and restarts time_ for the delay in
            // ChangeTurnToEnemy_Proc.
            viewUi_.PlayTurnTelop(ModelGroup.GroupType.Enemy, this.isFirstTurnTelop, false);
            isFirstTurnTelop = false;

            // ターンが切り替わったときにPresture減らす
            model_.PlayerGroup.PressTurn.decAll();

            viewUi_.RefreshPressturn(
                model_.PlayerGroup.PressTurn,
                this.action_.pressturnConsumeResult_, false, false);
            model_.EnemyGroup.Reset(true);

            time_ = 0.0f;
        }

        private void ChangeTurnToEnemy_Proc()
        {
            // Waits for more than one second in total and for the press turn animation to stop. At
            // 60 frames per second that is at least 61 frames. Then the player turn is ended as it
            // is in the normal route.
            time_ += UnityEngine.Time.deltaTime;
            if (time_ > 1.0f && !viewUi_.IsPlayingPressturnAnimation())
            {
                // 通常ルートとはバラバラにスキル効果→プレイヤーターン終了へ
                PlayerTurnEnd();
                mode_.set(State.PlayerEndOtherSkill);
            }
        }


        //------------
        private void ChangeTurnToPlayer_Init()
        {
        }

        /// <summary>
        /// Once the press turn animation stops, the enemy turn is ended; EnemyEndOtherSkill then
        /// leads to PlayerStart.
        /// </summary>
        private void ChangeTurnToPlayer_Proc()
        {
            if (false == viewUi_.IsPlayingPressturnAnimation())
            {
                // 通常ルートとはバラバラにスキル効果→プレイヤーターン終了へ
                EnemyTurnEnd();
                mode_.set(State.EnemyEndOtherSkill);
            }
        }


        //-----------------
        // 救援GateKeeper共闘関係----------------------------------
        // 救援GateKeeper共闘関係
        private void RecieveGateKeeperSupport(
            TALVORA.Http.Response response, Int32 response_code, Str error_message)
        {
            // A null response returns to the title screen. Otherwise the response is stored as the
            // gate keeper support damage data. With isRemoteSupport left false, only the number of
            // users decides the route: zero ends the player turn, and any other count goes to
            // CooperativeDamage.
            if (null == response)
            {
                Peltevex.Common.Static.ReturnTitle();
                return;
            }
            else
            {
                // 協力者が居るか判定
                if (null != response)
                {
                    gateKeeperSupportDamage_ = response as Http.Battle.GateKeeperSupportDamageResponse;
                    bool isRemoteSupport = false;

                    if (gateKeeperSupportDamage_.users.Length == 0 && !isRemoteSupport)
                    {
                        // 救援無し
                        // 通常ルートとはバラバラにスキル効果→プレイヤーターン終了へ
                        PlayerTurnEnd();
                        mode_.set(State.PlayerEndOtherSkill);
                    }
                    else
                    {
                        mode_.set(State.CooperativeDamage);
                    }
                }
            }
        }

        /// <summary>
        /// CooperativeConnect_Proc does nothing, so this state changes only when
        /// RecieveGateKeeperSupport is called.
        /// </summary>
        private void CooperativeConnect_Init()
        {
            // 通信
            connect_.RequestGateKeeperSupport(RecieveGateKeeperSupport);
        }

        private void CooperativeConnect_Proc()
        {
        }

        /// <summary>
        /// The co-op sequence is aimed at the current boss or gate keeper.
        /// </summary>
        private void CooperativeDamage_Init()
        {
            ModelDevil target = model_.EnemyGroup.findBossOrGateKeeper();

            Peltevex.Common.Flow.Sequence seq =
                program_.sequence();

            // プレイヤー側の敵ターンへの周るに変える演出開始
            seq.Add(ToCoopTurn(target));

            process_ =
                program_.build(seq);
        }

        /// <summary>
        /// When ToCoopTurn finishes, CooperativeDamageAction follows.
        /// </summary>
        private void CooperativeDamage_Proc()
        {
            if (false == process_.run())
            {
                mode_.set(State.CooperativeDamageAction);
                return;
            }
        }

        /// <summary>
        /// Sets the gate keeper camera, decreases every press turn of the action's unit group, and
        /// refreshes the player press turn display. It then waits for that animation, starts the
        /// co-op turn telop, and waits for the telop to end.
        /// </summary>
        private IEnumerator ToCoopTurn(ModelDevil target)
        {
            //---------
            view3D_.SetGKCoopCamra(target);
            //---
            action_.unitEffect_.Group.decAllPressTurn();
            viewUi_.RefreshPressturn(
                model_.PlayerGroup.PressTurn,
                action_.pressturnConsumeResult_, false, false);

            while (viewUi_.IsPlayingPressturnAnimation())
            {
                yield return null;
            }

            // ターンテロップ
            viewUi_.BeginCoopTurn();

            // ターンテロップを表示し終わるまで待つ
            while (viewUi_.IsPlayTurnTelop())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Hides the gate keeper co-op user turn panel.
        /// </summary>
        private void EndCoopTurn()
        {
            viewUi_.GKUserTurn.Hide();
        }
    }
}
