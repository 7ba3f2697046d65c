/*
 * Drives the PvP briefing screen. On start it picks the party to fight with from a saved choice,
 * builds the view and opens chat and any in-game tutorial. StartControl then wires the view's
 * callbacks to scene changes, and StopControl clears the back button and the party and devil
 * handlers again. Pressing battle checks the player's pp against the target's cost and sends a PvP
 * entry request. On success it moves to the Load scene with Battle queued behind it; on failure it
 * re-enables input. The party choice and party index are saved to PlayerPrefs under keys that
 * Scene also writes, so later visits restore them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Pvp.Briefing
{
    /// <summary>
    /// Party data lives in model_, and what goes back to the previous scene lives in result_; this
    /// class keeps only view objects and the state machine.
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Steps for mode_. This class only ever sets Wait and None: Wait once the view exists, and
        /// None in Awake and at the end of Term.
        /// </summary>
        private enum State
        {
            None,
            Init,
            Wait,

            Term,
        }

        private Scene    scene_;
        private Model    model_;
        private Result   result_;
        private View     view_;
        private ButtonBack btnBack_;

        private Mode  mode_;

        public Control()
        {

        }

        public void OnInit()
        {
        }

        /// <summary>
        /// Picks the battle party through three fallbacks and restores its party index. It builds
        /// the view only while view_ is still null, then opens chat and any in-game tutorial.
        /// </summary>
        public void OnStart()
        {
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.None, null);

            // Only one battle slot is allocated, so Model.SubParty returns null and the sub
            // party's summoner and index read as 0.
            model_.battleParties    = new Game.Party.Model.Party[1];
            // The format builds the key "PvpDefParty1_1", the same as Model.PREF_KEY_1_1. An unset
            // key yields 0, which is then matched against summoner ids.
            int id = PlayerPrefs.GetInt(string.Format("{0}{1}_{2}", "PvpDefParty", 1, 1), 0);
            model_.battleParties[0] = Array.Find(model_.Parties, t => t.summoner.id == id);
            // 前回のパーティが見つからなかった場合
            if (model_.battleParties[0] == null)
            {
                // Fallback order is the saved summoner's party, then the leader party, then the
                // first party in the list.
                model_.battleParties[0] = Array.Find(model_.Parties, t => t.isLeader );
                if (model_.battleParties[0] == null)
                {
                    model_.battleParties[0] = model_.Parties[0];
                }
            }
            if (model_.battleParties[0] != null)
            {
                // The index is read from "PvpDefPartyIdx1_1" and defaults to 1 when never saved.
                // Both values are written back at once, so a fallback choice sticks for the next
                // visit.
                model_.battleParties[0].Current = PlayerPrefs.GetInt(string.Format("{0}{1}_{2}", "PvpDefPartyIdx", 1, 1), 1);
                PlayerPrefs.SetInt(string.Format("{0}{1}_{2}", "PvpDefParty", 1, 1), model_.battleParties[0].summoner.id);
                PlayerPrefs.SetInt(string.Format("{0}{1}_{2}", "PvpDefPartyIdx", 1, 1), model_.battleParties[0].Current);
            }

            // On later calls the existing view is kept, so the background, back button and info
            // panel are not created twice and the state stays where it was.
            if (view_ == null)
            {
                Game.Party.BG.Create();

                View.InitParam init = new View.InitParam(model_);
                view_ = View.Create(init);

                btnBack_ = ButtonBack.Create(view_.transform, null);

                // "pvp_briefing" is the group that Scene.OnOverrideDestroyScene clears on
                // teardown.
                InfoView.Create(TALVORA.Text.Manager.GetText("pvp_info_briefing"), "pvp_briefing");
                // When lock 48 is set, the party index selector is switched off.
                bool isLock = Common.Context.IsLock(48);
                view_.SetActivePartyIndex(!isLock);

                mode_.set(State.Wait);
            }

            Game.Chat.Control.Create(Game.Chat.Scene.Normal);

            // Runs after the view exists, because the tutorial branch drives view_ directly.
            SetInGameTutorial();
        }

        /// <summary>
        /// Scene.OnStartControl calls this each time input is enabled again, including after a
        /// failed entry or the pp recovery prompt. Each call reassigns the handlers rather than
        /// adding to them.
        /// </summary>
        public void StartControl()
        {
            btnBack_.onClick = () =>
            {
                // Copies type and normalizePos into result_ so the previous scene receives them
                // through Manager.Back.
                result_.type = model_.type;
                result_.normalizePos = model_.normalizePos;
                scene_.OnBackScene();
            };

            view_.onBattle = OnBattle;
            view_.onInfo = (party) => { scene_.OnAddScene("BattlePartyInfo", new Scenes.BattlePartyInfo.Argument(party.summoner)); };
            view_.onChange = (party) => {
                // Lock 3 blocks both party and devil editing; the lock message is shown instead of
                // changing scene.
                if (Common.Context.IsLock(3))
                {
                    Common.Context.DispLockMsg();
                    return;
                }
                var attr = Sys.Scene.Attribute.Backable;
                // Opens the party picker at slot 0 on the current summoner. A
                // BattlePartySelect.Result is handled by Scene.ReceiveResult, which saves the new
                // choice to PlayerPrefs.
                attr.arg = new BattlePartySelect.Argument(0, party.summoner.id, model_.SCParties, model_.SCSummoners, null, null, false, false);
                scene_.OnNextScene("BattlePartySelect", attr);
            };
            view_.onClickDevil = (int pos, Http.Devil.SCDevil devil) => {
                if (Common.Context.IsLock(3))
                {
                    Common.Context.DispLockMsg();
                    return;
                }
                // An empty slot sends uniq 0 in place of a devil id.
                long uniq = 0;
                if (devil != null)
                {
                    uniq = devil.uniq;
                }

                // 召喚士は、メインにセットされている召喚士を利用する
                var  selectedParty = model_.GetSCParty(model_.MainPartySummoner);
                var  attr          = Sys.Scene.Attribute.Backable;
                // pos is the tapped slot. A DevilSelect.Result is handled by Scene.ReceiveResult,
                // which updates the model only when a party comes back.
                attr.arg = new DevilSelect.Argument(pos, selectedParty, uniq, TALVORA.Text.Manager.GetText("devil_select_msg"), model_.igt, 0);
                scene_.OnNextScene("DevilSelect", attr);
            };

            view_.onLongPressDevil = (devil, party) => {
                if (devil == null)
                {
                    return;
                }

                // Occupied slots are counted first so the array has exactly that size. For slots
                // [A, null, B, null], devilNum is 2 and devilList becomes [A, B]. A party with no
                // devils opens nothing.
                int devilNum = 0;
                foreach (var d in party.Devils)
                {
                    if (d == null)
                    {
                        continue;
                    }
                    ++devilNum;
                }
                if (devilNum == 0)
                {
                    return;
                }
                var devilList = new Http.Devil.SCDevil[devilNum];
                int idx       = 0;
                foreach (var d in party.Devils)
                {
                    if (d == null)
                    {
                        continue;
                    }
                    devilList[idx] = d;
                    ++idx;
                }
                var attr = Sys.Scene.Attribute.Backable;
                // The Devil scene gets the pressed devil's uniq plus the uniq ids of the compacted
                // party, in slot order.
                attr.arg = new Devil.Argument(devil.uniq, Game.DevilList.Model.GetUniqIds(devilList), -1, true);
                scene_.OnNextScene("Devil", attr);
            };
            view_.onLongPressSummoner = (summoner) => {
                scene_.OnAddScene("SummonerSimple", new Scenes.SummonerSimple.Argument(summoner, string.Empty));
            };

            view_.onClickEnemyDevil = (devil) => {
                if (devil == null)
                {
                    return;
                }

                scene_.OnAddScene("DevilSimple", new Scenes.DevilSimple.Argument( devil, true, true));
            };

            // Switching index touches only battle slot 0. It redraws that party's devils and the
            // battle button, then saves the index under "PvpDefPartyIdx1_1" so OnStart restores
            // it.
            view_.onClickPartyIndex = (_idx) => {
                Game.Party.Model.Party party = model_.battleParties[0];
                party.Current = _idx;
                view_.RefreshDevils(party);
                view_.RefreshBattleButton(model_);
                PlayerPrefs.SetInt(string.Format("{0}{1}_{2}", "PvpDefPartyIdx", 1, 1), party.Current);
            };

            view_.onClickVictoriesInfo = (int win) =>
            {
                Scenes.Pvp.WinsDlg.WinsDlgView.Create(win);
            };

            Game.MainMenu.Control.Start();
            Game.Chat.Control.EnableControl();
        }

        /// <summary>
        /// Scene.OnStopControl calls this before scene changes and server requests, so taps during
        /// loading reach no handler.
        /// </summary>
        public void StopControl()
        {
            btnBack_.onClick = null;

            view_.onBattle = null;
            view_.onInfo = null;
            view_.onChange = null;
            view_.onClickDevil = null;
            view_.onLongPressDevil = null;
            view_.onLongPressSummoner = null;
            view_.onClickEnemyDevil = null;
            view_.onClickPartyIndex = null;

            Game.MainMenu.Control.Stop();
            Game.Chat.Control.DisableControl();
        }

        public void OnEnd()
        {

        }

        /// <summary>
        /// Input is stopped first. Each paid type compares the player's pp with the target's
        /// use_point: pp 4 against use_point 5 opens the pp recovery screen and re-enables control
        /// instead of sending a request.
        /// </summary>
        private void OnBattle()
        {
            scene_.OnStopControl();

            var player = Game.PlayerInfo.Model.User;
            switch (model_.type)
            {
                // Opponent fights by usr_id. Rival sends user_id 0 and names the target by
                // rivalId. Log sends the usr_id plus the log's uniq_id.
                case Scene.Type.Opponent:
                    if (player.pp >= model_.Opponent.use_point)
                    {
                        int usePoint = model_.Opponent.use_point;
                        StartPvp(model_.Opponent.user.usr_id, model_.MainPartySummoner, model_.MainPartyIndex, usePoint, 0, 0, TALVORA.Text.Manager.GetText("pvp_tab_pvp"));
                    }
                    else
                    {
                        Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Pp);
                        scene_.OnStartControl();
                    }
                    break;
                case Scene.Type.Rival:
                    if (player.pp >= model_.Rival.use_point)
                    {
                        int usePoint = model_.Rival.use_point;
                        StartPvp(0, model_.MainPartySummoner, model_.MainPartyIndex, usePoint, model_.Rival.user.id, 0, TALVORA.Text.Manager.GetText("pvp_tab_rival"));
                    }
                    else
                    {
                        Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Pp);
                        scene_.OnStartControl();
                    }
                    break;
                case Scene.Type.Log:
                    if (player.pp >= model_.Log.use_point)
                    {
                        int usePoint = model_.Log.use_point;
                        StartPvp(model_.Log.user.usr_id, model_.MainPartySummoner, model_.MainPartyIndex, usePoint, 0, model_.Log.uniq_id, TALVORA.Text.Manager.GetText("pvp_tab_log"));
                    }
                    else
                    {
                        Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Pp);
                        scene_.OnStartControl();
                    }
                    break;

                case Scene.Type.DefenseTest:
                    // A defense test targets the player's own usr_id with the defense-test flag, a
                    // cost of 0 and no pp check.
                    StartPvp(model_.Player.usr_id, model_.MainPartySummoner, model_.MainPartyIndex, 0, 0, 0, TALVORA.Text.Manager.GetText("pvp_defense_result_title"), true);
                    break;
            }
        }

        /// <summary>
        /// Sends the entry request. pp is subtracted locally only after the server answers code 0
        /// with a response, so a failed entry costs nothing.
        /// </summary>
        private void StartPvp(int user_id, int summoner, int idx, int usePoint, int rivalId = 0, long logId = 0, string areaNameSub = "", bool is_defense_test = false)
        {
            Battle.Connect connect = new Battle.Connect();
            scene_.OnStopControl();

            connect.RequestPvpEntry(user_id, summoner, 0,idx, 0, rivalId,  logId, is_defense_test, (res, code, msg) =>
            {
                // When the code means a move to the map, the callback returns without restarting
                // control or changing scene here.
                if (Game.Pvp.Utility.IsTransToMap(code))
                {
                    return;
                }
                if (code == 0 && res != null)
                {
                    Game.PlayerInfo.Model.SubPp(usePoint);

                    // The battle itself is entered NoReturnNoAnim. Load is entered Backable with
                    // unload and the battle wipe, and gets the asset list, the next scene id
                    // "Battle" and battleArg.
                    var battleArg = Sys.Scene.Attribute.NoReturnNoAnim;
                    battleArg.arg = new Scenes.Battle.Argument(res, user_id, TALVORA.Text.Manager.GetText("pvp_title"), 1, 0, 0, false, false, false, false);
                    (battleArg.arg as Peltevex.Scenes.Battle.Argument).areaNameSub = areaNameSub;
                    (battleArg.arg as Peltevex.Scenes.Battle.Argument).pvpWinCnt = model_.win;

                    var loadArg = Sys.Scene.Attribute.Backable;
                    loadArg.unload = true;
                    loadArg.wipe = Sys.Scene.Wipe.Battle;
                    // The response is cast to PvpBattleEntryResponse to read the stage, parties,
                    // enemies and other battle data for the asset list.
                    var med     = res as Http.Battle.PvpBattleEntryResponse;
                    loadArg.arg = new Load.Argument(Game.Load.Model.GetBattleAssetBundle(
                            med.btl_bd,
                            med.stage_name,
                            med.parties,
                            med.enemies,
                            med.enemy_src,
                            med.item,
                            null,
                            med.smn_skl_support_list,
                            null,
                            med.gimmick
                        ),  "Battle", battleArg);
                    scene_.OnNextScene("Load", loadArg);
                }
                else
                {
                    // Any other code, or a null response, re-enables input so the player can try
                    // again.
                    scene_.OnStartControl();
                }
            });
        }

        /// <summary>
        /// Only in-game tutorial id 460 has a flow here. The arena tutorial overlay shows while
        /// drama "003" plays on the overlay layer. When it closes, skipped or not, the tutorial end
        /// is reported and a rival battle starts at the rival's use_point without the pp check that
        /// OnBattle makes. This path reads model_.Rival, so it expects a rival target.
        /// </summary>
        private void SetInGameTutorial()
        {
            if (model_.igt == null)
            {
                return;
            }
            int igId = model_.igt.id;
            switch (igId)
            {
                case 460:
                    {
                        view_.SetTutorialArena(true);
                        Game.Drama.ViewOnDrama.Create(model_.igt, "003", (is_skip) =>
                        {
                            view_.SetTutorialArena(false);
                            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, false, () =>
                            {
                                StartPvp(0, model_.MainPartySummoner, model_.MainPartyIndex, model_.Rival.use_point, model_.Rival.user.id);
                            }, null, 0);
                        }, null, null, false, TALVORA.uGUI.Layer.Overlay);
                    }
                    break;
            }
        }

        // STATE:Init ////////////////////////////////////////////////////////////

        private void Init_Init()
        {
        }

        // STATE:Wait ////////////////////////////////////////////////////////////

        private void Wait_Init()
        {
        }

        private void Wait_Proc()
        {
        }

        // STATE:Term ////////////////////////////////////////////////////////////

        private void Term_Init()
        {
            // OnNextScene with no id makes Scene return via Manager.Back with result_.
            scene_.OnNextScene(null);

            mode_.set(State.None);
        }

        private void Awake()
        {
            // Mode is created before anything calls set, because Update steps mode_.proc every
            // frame.
            mode_ = Mode.create<State>(this);

            mode_.set(State.None);
        }

        private void Start()
        {
        }

        private void Update()
        {
            mode_.proc();
        }
    }
}
