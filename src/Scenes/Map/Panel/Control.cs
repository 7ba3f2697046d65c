/*
 * Runs the map panel: it connects the view's buttons to scene changes, confirmation dialogs and
 * tutorial dramas, reading state from the model and writing the result that is handed back when
 * the scene pops. StartControl sets the view callbacks and opens the panel. It then shows any
 * pending orders, and after them a tutorial chain; only when no tutorial case applies does it fall
 * through to the offer check. StopControl clears most callbacks before each transition, request or
 * offer, and StartControl runs again after a refresh, a dungeon-exit result or a finished offer.
 * The Scene class drives OnStart, StartControl, StopControl and OnEnd in that order.
 */
namespace Peltevex.Scenes.Map.Panel
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI; 
    using Peltevex.Common;
    using Peltevex.Common.UI;
    using Peltevex.Game.Dungeon;
    using Peltevex.Game.Drama;
    using Peltevex.Game.Order;
    using Peltevex.Game.PlayerInfo;
    using Peltevex.Game.Tutorial;
    using Peltevex.Http.Dungeon;
    using Peltevex.Http.Map;
    using Peltevex.Http.Mission;
    using Peltevex.Http.Prize;
    using Peltevex.Http.Tutorial;
    using Peltevex.Sys.Scene;
    using TALVORA.uGUI;
    using Attribute = Peltevex.Sys.Scene.Attribute;
    using Dialog = Peltevex.Common.UI.Dialog;
    using Text = TALVORA.Text;

    public class Control : MonoBehaviour
    {
        const int IGT_IDX_MAP = 0;
        const int IGT_IDX_GD = 1;
        const int IGT_IDX_DB = 2;
        const int IGT_IDX_PARK = 3;
        Scene scene_;
        Model model_;
        Result result_;
        View view_;
        /// <summary>
        /// Set to true only when the quick list is added on top of this scene, so OnEnd leaves the
        /// panel open beneath it; several other transitions reset it to false so the panel closes.
        /// </summary>
        bool is_quick;
        /// <summary>
        /// Set once an offer is shown; the shown code never sets it back to null, so CheckOffer
        /// creates at most one offer control for each instance.
        /// </summary>
        Peltevex.Game.Offer.Control ctrl_offer;
        /// <summary>
        /// Sends the map refresh request (Connect) and the gate dungeon exit request
        /// (CreateGDPlayingDialog).
        /// </summary>
        Connect connect_ = new Connect();

        /// <summary>
        /// Both the offer and its package list must be present; when the offer finishes, CheckOffer
        /// nulls model_.offer, so this turns false.
        /// </summary>
        private bool Is_offer
        {
            get { return model_.offer != null && model_.offer.pcks != null; }
        }

        public void OnInit()
        {
        }

        /// <summary>
        /// The null check makes a repeated start reuse the existing view instead of creating a
        /// second view and a second resource bar.
        /// </summary>
        public void OnStart()
        {
            if (view_ == null)
            {
                // Reads model_.GD and the PvP values, so ReceiveArgument must have initialized the
                // model before the scene starts.
                view_ = View.Create(model_.Root, model_.GD.is_opn, model_.GD.stt_ts, model_.GD.end_ts, model_.Pvp_end_ts, model_.Pvp_season_end_ts, model_.Is_pvp_beta, model_.Is_secret_quest);
                Peltevex.Game.PlayerInfo.ResourceView.Create(Peltevex.Game.PlayerInfo.ResourceView.TrsType.MapBtn, view_.transform, TALVORA.uGUI.Layer.Overlay, true);
            }
        }

        /// <summary>
        /// This can run many times: after Connect, after the dungeon-exit result closes, and after
        /// an offer finishes. Each run reassigns the callbacks, reopens the panel and replays the
        /// order and tutorial sequence below.
        /// </summary>
        public void StartControl()
        {
            // When the dungeon was open, a state change means the server state must be fetched
            // again; Connect runs one second later and is found by name, so renaming that method
            // breaks the call silently. When it was closed, the view opens locally with end_ts and
            // no request is sent.
            view_.onChangeState = () =>
            {
                if (model_.GD.is_opn)
                {
                    Invoke("Connect", 1.0f);
                }
                else
                {
                    view_.DGOpen(model_.GD.end_ts);
                    model_.GD.is_opn = true;
                }
            };

            view_.onChangePvpState = (bool isOpen) =>
            {
                view_.PvpOpen(isOpen);
            };

            // While the gate dungeon is in play, the other destinations are blocked with the
            // in-play dialog instead of leaving the map.
            view_.onBtnTower = () =>
            {
                if (model_.GD.is_ply)
                {
                    CreateGDPlayingDialog();
                }
                else
                {
                    // A Park_end_ts of 0 means there is no end limit. Otherwise the player may
                    // enter only before the client clock reaches it: with an end of 1000, a clock
                    // of 999 enters the Park, and a clock of 1000 shows the closed dialog.
                    if (model_.Park_end_ts == 0 || TALVORA.Common.Time.Manager.clientTime < model_.Park_end_ts)
                    {
                        // The callbacks are cleared before the scene change so that further taps
                        // during the transition cannot start a second change.
                        StopControl();
                        Attribute attr = Attribute.Backable;
                        attr.arg = new Peltevex.Scenes.Park.Argument(0, null);
                        scene_.OnNextScene(sceneId: "Park", attr: attr);
                    }
                    else
                    {
                        CreateParkCloseDialog();
                    }
                }
            };

            view_.onBtnGD = () =>
            {
                if (model_.GD.is_ply)
                {
                    // A full flag still lets the player resume: the warning dialog's OK button
                    // calls ContinueDungeon as well.
                    if (model_.GD.is_mgtm_mx || model_.GD.is_crd_mx)
                    {
                        CreateMagatamaFullDialog();
                    }
                    else
                    {
                        ContinueDungeon();
                    }
                }
                else
                {
                    // When the dungeon is closed, this tap does nothing; the closed explanation
                    // comes from onBtnGDInfo.
                    if (model_.GD.is_opn)
                    {
                        StopControl();
                        is_quick = false;

                        Attribute attr = Attribute.Backable;
                        attr.arg = new Peltevex.Scenes.DungeonSelect.Argument(model_.GD.id);
                        scene_.OnNextScene(sceneId: "DungeonSelect", attr: attr);
                    }
                }
            };

            view_.onBtnGDInfo = () =>
            {
                new Dialog.Control(null, Text.Manager.GetText("dungeon_closed_info"), null, null, Dialog.Size.Auto, new Dialog.Button[]
                {
                    Dialog.Button.Close
                });
            };


            view_.onBtnPVP = () =>
            {
                if (model_.GD.is_ply)
                {
					CreateGDPlayingDialog();
                }
                else
                {
                    StopControl();
                    Attribute attr = Attribute.Backable;
                    attr.arg = new Peltevex.Scenes.Pvp.Argument();
                    scene_.OnNextScene(sceneId: "Pvp", attr: attr);
                }
            };

            view_.onBtnDB = () =>
            {
                if (model_.GD.is_ply)
                {
                    CreateGDPlayingDialog();
                }
                else
                {
                    StopControl();
                    is_quick = false;

                    Attribute attr = Attribute.Backable;
                    // model_.Igt may be null here; the special dungeon scene receives it
                    // unchanged.
                    attr.arg = new Peltevex.Scenes.SpecialDungeon.Argument(model_.Igt);
                    scene_.OnNextScene(sceneId: "SpecialDungeon", attr: attr);
                }
            };


            view_.onBtnStory = () =>
            {
                if (model_.GD.is_ply)
                {
                    CreateGDPlayingDialog();
                }
                else
                {
                    OnStory();
                }
            };

            view_.onButtonSecretQuest = () =>
            {
                view_.ToggleSecretQuestButtonBalloon();
            };

            view_.SetQuick( true );
            // The quick list is added over this scene instead of replacing it, and is_quick = true
            // makes OnEnd keep the panel open.
            view_.onQuick = () =>
            {
                if (model_.GD.is_ply)
                {
                    CreateGDPlayingDialog();
                }
                else
                {
                    StopControl();
                    is_quick = true;
                    scene_.OnAddScene(sceneId: "Map.QuickList", arg: new Peltevex.Scenes.Map.QuickList.Argument(model_.Quick));
                }
            };

            // This callback has no in-play check and no StopControl, and StopControl does not
            // clear it either.
            view_.onReadBack = () =>
            {
                Attribute attr = Attribute.Backable;
                scene_.OnNextScene(sceneId: "ReadBack", attr: attr);
            };
            view_.OpenPanel();

            // The checks run in a fixed order: model_.Igt first, then model_.Igt_dng, then
            // tutorial 401, then tutorial 470, and the offer only last. When Igt or Igt_dng is
            // set, whatever its id, no offer is checked during this run.
            System.Action _tutorial = () =>
            {
                if (model_.Igt != null)
                {
                    switch (model_.Igt.id)
                    {
                        case 101:
                            // Tutorial 101 plays its drama only when the scene was started as an
                            // in-game tutorial; OnTutorialEnd then reports the end with skip
                            // false.
                            if (model_.is_igt)
                            {
                                Peltevex.Game.Drama.ViewOnDrama.Create(model_.Igt, "003", OnTutorialEnd, null, null, false);
                            }
                            break;
                        case 491: 
                            view_.TutorialSetupSecretQuestMap(true);
                            string tag = "001";
                            // Tutorial 491 plays tag "002" when started as an in-game tutorial and
                            // "001" otherwise.
                            if (model_.is_igt)
                            {
                                tag = "002";
                            }
                            Peltevex.Game.Drama.ViewOnDrama.Create(model_.Igt, tag,
                                (is_skip) =>
                                {
                                    Peltevex.Game.Drama.ViewOnDrama.End();
                                    if (is_skip)
                                    {
                                        // On skip, Igt is cleared and the end is reported with the
                                        // literal id 491. Without a skip, Igt stays set so it can
                                        // be passed on to the special dungeon.
                                        model_.Igt = null;
                                        Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(491, is_skip);

                                    }
                                    else
                                    {
                                        StopControl();

                                        Attribute attr = Attribute.Backable;
                                        attr.arg = new Peltevex.Scenes.SpecialDungeon.Argument(model_.Igt);
                                        scene_.OnNextScene(sceneId: "SpecialDungeon", attr: attr);
                                    }
                                }, null, null, false);
                            break;
                        case 1211: 
                        case 1213:
                        case 1215:
                        case 1217:
                            Peltevex.Game.Drama.ViewOnDrama.Create(model_.Igt, "001",
                                (is_skip) =>
                                {
                                    // The end is reported with skip false even when the drama was
                                    // skipped. model_.Igt.id is read when the callback fires, so
                                    // Igt must still be set at that moment.
                                    Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.Igt.id, false);
                                }, null, null, false);
                            break;
                        case 451: 
                            view_.TutorialSetupSecretQuestMap(true);
                            // For tutorial 451, skipping and finishing both lead to the special
                            // dungeon with the tutorial data.
                            Peltevex.Game.Drama.ViewOnDrama.Create(model_.Igt, "003",
                                (is_skip) =>
                                {
                                    Peltevex.Game.Drama.ViewOnDrama.End();
                                    StopControl();

                                    Attribute attr = Attribute.Backable;
                                    attr.arg = new Peltevex.Scenes.SpecialDungeon.Argument(model_.Igt);
                                    scene_.OnNextScene(sceneId: "SpecialDungeon", attr: attr);
                                }, null, null, false);
                            break;
                        default:
                            break;
                    }
                }
                else if (model_.Igt_dng != null)
                {
                    switch (model_.Igt_dng.id)
                    {
                        case 1211:
                        case 1213:
                        case 1215:
                        case 1217:
                            Peltevex.Game.Drama.ViewOnDrama.Create(model_.Igt_dng, "001",
                                (is_skip) =>
                                {
                                    Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.Igt_dng.id, false);
                                }, null, null, false);
                            break;
                        default:
                            break;
                    }
                }
                else if(!Context.IsLock(Peltevex.Server.Define.LockMenu.SPECIAL_DUNGEON_AWAKEN) && 
                    Context.IsInGameTutorialList(401)){
                    // The server is asked whether tutorial 401 should run. The drama starts only
                    // for a non-null response that carries igt and has code 0; any other response
                    // shows nothing and runs no offer check. This drama reports progress through
                    // its tag callback, the fourth argument, and OnTutorialDB acts on those tags.
                    TutorialDramaConnect.InGameTutorialCheck(401,
                        (Peltevex.Http.Tutorial.IngameTutorialCheckResponse res, int res_code) =>
                        {
                            if (res != null && res.igt != null && res_code == 0)
                            {
                                view_.TutorialSetup(2);
                                Peltevex.Game.Drama.ViewOnDrama.Create(res.igt, "001", null,
                                    (string tag) =>
                                    {
                                        OnTutorialDB(tag, res.igt);
                                    }, null, false);
                            }
                        });

                }
                else if(!Context.IsLock(Peltevex.Server.Define.LockMenu.TOWER) &&
                    Context.IsInGameTutorialList(470)){
                    // Same server check as for 401, but the end callback is used instead of the
                    // tag callback, and OnTutorialTower handles skip or finish.
                    TutorialDramaConnect.InGameTutorialCheck(470,
                        (Peltevex.Http.Tutorial.IngameTutorialCheckResponse res, int res_code) =>
                            {
                                if(res != null && res.igt != null && res_code == 0) {
                                    view_.TutorialSetup(3);
                                    Peltevex.Game.Drama.ViewOnDrama.Create(res.igt, "001",
                                        (is_skip) =>
                                        {
                                            OnTutorialTower(res.igt, is_skip);
                                        }, null, null, false);
                                }
                            });
                }
                else
                {
                    CheckOffer();
                }
            };


            // Pending orders from the order model are shown first, and the tutorial sequence waits
            // for their onFinished; when there are none, it runs at once.
            SCOrder[] orders = Peltevex.Game.Order.Model.Pop();
            if (orders != null)
            {
                var obj = Peltevex.Game.Order.Control.Create(orders);
                obj.onFinished = () =>
                {
                    _tutorial();
                };
            }
            else
            {
                _tutorial();
            }


            // A story transition flagged by the previous scene while the dungeon is in play asks
            // to quit first; after the exit result closes, OnStory leaves the map. The prompt is
            // held back while an offer is pending.
            if (model_.Is_story && model_.GD.is_ply)
            {
                if (!Is_offer)
                {
                    CreateGDPlayingDialog(OnStory);
                }
            }
        }

        /// <summary>
        /// Only the tag "tutorial_tgt_node_0" acts: it copies the model into the result, including
        /// the tutorial data, ends the drama and pops back with that result.
        /// </summary>
        public void OnTutorialMap(string tag)
        {
            switch (tag)
            {
                case "tutorial_tgt_node_0":
                    {
                        is_quick = false;

                        result_.gd = model_.GD;
                        result_.quick = model_.Quick;
                        result_.dungeons = model_.Dungeons;
                        result_.tutorial_data = model_.Igt;
                        ViewOnDrama.End();
                        scene_.OnNextScene();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On the tag "tutorial_tgt_node_0", the drama ends and the special dungeon opens with this
        /// tutorial; other tags are ignored.
        /// </summary>
        public void OnTutorialDB(string tag,Peltevex.Http.Tutorial.SCInGameTutorial igt)
        {
            switch(tag)
            {
                case "tutorial_tgt_node_0":
                    {
                        ViewOnDrama.End();
                        is_quick = false;
                        Attribute attr = Attribute.Backable;
                        attr.arg = new Peltevex.Scenes.SpecialDungeon.Argument(igt);
                        scene_.OnNextScene(sceneId: "SpecialDungeon", attr: attr);
                    }
                    break;
                    default:
                    break;
            }
        }

        /// <summary>
        /// On skip, the end of 470 is reported and Igt cleared, so the next StartControl run does
        /// not enter the Igt branch for it; otherwise the Park opens with the tutorial data.
        /// </summary>
        public void OnTutorialTower(SCInGameTutorial igt,bool is_skip)
        {
            ViewOnDrama.End();
            is_quick = false;
            if (is_skip)
            {
                Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(470, is_skip);
                model_.Igt = null;
            }
            else
            {
                Attribute attr = Attribute.Backable;
                attr.arg = new Peltevex.Scenes.Park.Argument(0, igt);
                scene_.OnNextScene(sceneId: "Park", attr: attr);
            }
        }

        /// <summary>
        /// onChangePvpState and onReadBack stay set; every other callback that StartControl sets is
        /// cleared here.
        /// </summary>
        public void StopControl()
        {
            view_.onChangeState = null;
            view_.onBtnTower = null;
            view_.onBtnGD = null;
            view_.onBtnGDInfo = null;
            view_.onBtnPVP = null;
            view_.onBtnDB = null;
            view_.onBtnStory = null;
            view_.onQuick = null;
            view_.onButtonSecretQuest = null;
        }

        public void OnEnd()
        {
            view_.SetQuick(false);
            if (!is_quick)
            {
                view_.ClosePanel();
            }
        }

        /// <summary>
        /// When the offer finishes, it is cleared and StartControl runs again; since Is_offer is
        /// then false, that run does not show the offer again.
        /// </summary>
        void CheckOffer()
        {
            if (Is_offer && ctrl_offer == null)
            {
                StopControl();
                ctrl_offer = new Peltevex.Game.Offer.Control(model_.offer, true);
                ctrl_offer.finish = () =>
                {
                    model_.offer = null;
                    StartControl();
                };
            }
        }

        void CreateGDPlayingDialog(Action onFinish = null)
        {
            // Cleared first so that the story prompt at the end of StartControl does not come back
            // on the next run.
            model_.Is_story = false;

            Dialog.Button[] btns = new Dialog.Button[2];
            btns[0] = Dialog.Button.Close;
            btns[1] = new Dialog.Button();
            btns[1].size = ButtonCommon.Size.Medium;
            btns[1].color = ButtonCommon.Color.Yellow;
            btns[1].text = Text.Manager.GetText("dungeon_leave_dlg_quit");
            btns[1].isClose = true;
            // The quit button clears the callbacks and requests the dungeon exit. A non-null
            // response shows the result view, and a null prize list becomes an empty list. Closing
            // that view marks the dungeon as not in play, runs onFinish, then restarts control.
            btns[1].onClick = () =>
            {
                StopControl();
                connect_.RequestDungeonExit((GateDungeonResultResponse _res) =>
                {
                    if (_res != null)
                    {
                        List<SCPrizeEx> prizelist = new List<SCPrizeEx>();
                        if (_res.prizes != null)
                        {
                            prizelist.AddRange(_res.prizes);
                        }

                        ResultView res = ResultView.Create(prizelist, _res.magnetite, _res.clearStart, _res.clearEnd, _res.duraration, _res.battleCount, _res.totalStep, _res.expPlayer, _res.exp, _res.macca);
                        res.onClosed = () =>
                        {
                            model_.GD.is_ply = false;
                            if (onFinish != null)
                            {
                                onFinish();
                            }
                            StartControl();
                        };
                    }
                });
            };

            new Dialog.Control(null, Text.Manager.GetText("map_gate_dungeon_playing"), null, null, Dialog.Size.S, btns);
        }

        void CreateParkCloseDialog()
        {
            new Dialog.Control(null, Text.Manager.GetText("map_park_close"), null, null, Dialog.Size.S, new Dialog.Button[] { Dialog.Button.Close });
        }

        void CreateMagatamaFullDialog()
        {
            Dialog.Button[] btns = new Dialog.Button[2];
            btns[0] = Dialog.Button.Close;
            btns[1] = new Dialog.Button();
            btns[1].size = ButtonCommon.Size.Medium;
            btns[1].color = ButtonCommon.Color.Yellow;
            btns[1].text = Text.Manager.GetText("common_ok");
            btns[1].isClose = true;
            btns[1].onClick = () =>
            {
                ContinueDungeon();
            };

            // The text joins the full messages that apply; when both flags are set, the two texts
            // are separated by a blank line.
            string txt = string.Empty;
            if (model_.GD.is_mgtm_mx)
            {
                txt += Text.Manager.GetText("quest_magatama_full");
            }

            if (model_.GD.is_crd_mx)
            {
                if(txt != string.Empty)
                {
                    txt += "\n\n";
                }
                txt += Text.Manager.GetText("quest_devil_full");
            }

            new Dialog.Control(null, txt, null, null, Dialog.Size.S, btns);
        }

        /// <summary>
        /// Called by name through Invoke from onChangeState. A non-null response refreshes player
        /// info, GD, the quick list and the dungeons, and moves the view's open or close timer.
        /// StartControl runs even when the response is null, so the callbacks come back in that
        /// case as well.
        /// </summary>
        void Connect()
        {
            StopControl();

            connect_.RequestMap((MapResponse _res) =>
            {
                if (_res != null)
                {
                    Peltevex.Game.PlayerInfo.Model.Setup(_res.usr);

                    model_.GD = _res.gd;
                    model_.Quick = _res.qck;
                    model_.Dungeons = _res.dngs;

                    if(view_ != null)
                    {
                        if (model_.GD.is_opn)
                        {
                            view_.DGOpen(model_.GD.end_ts);
                        }
                        else
                        {
                            view_.DGClose(model_.GD.stt_ts);
                        }
                    }
                }

                StartControl();
            });
        }

        // ダンジョン再開
        void ContinueDungeon()
        {
            // NoReturn with clearStack and unload means the map is not returned to from the
            // dungeon; the battle wipe is used for the transition.
            StopControl();

            Attribute attr = Attribute.NoReturn;
            attr.clearStack = true;
            attr.unload = true;
            Peltevex.Scenes.Dungeon.Argument arg = new Peltevex.Scenes.Dungeon.Argument(0, 0, 0, 0, 0, 0, 0, true, 5);
            attr.arg = arg;
            arg.SetDrop(true, true);
            attr.wipe = Peltevex.Sys.Scene.Wipe.Battle;
            scene_.OnNextScene("Dungeon", attr);
        }

        /// <summary>
        /// Copies the gate dungeon, quick list and dungeons into the result and pops back.
        /// tutorial_data is left as it was, unlike in OnTutorialMap.
        /// </summary>
        void OnStory()
        {
            is_quick = false;

            result_.gd = model_.GD;
            result_.quick = model_.Quick;
            result_.dungeons = model_.Dungeons;

            scene_.OnNextScene();
        }

        /// <summary>
        /// is_skip is ignored, and model_.Igt must not be null when the drama calls this.
        /// </summary>
        void OnTutorialEnd(bool is_skip) {
            Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.Igt.id, false);
        }

        ///////////////////////////////////////////////////////////////////////////
        // UnityEngine
        ///////////////////////////////////////////////////////////////////////////
        void OnDestroy()
        {
        }
    }
}
