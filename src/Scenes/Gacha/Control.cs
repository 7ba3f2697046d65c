/*
 * Drives the gacha screen. It wires the view's callbacks to model checks, confirm and error
 * dialogs, and server requests, and after a successful pull it moves to the GachaScene result
 * scene. StartControl and StopControl wire and clear the input handlers. Flows that open the
 * confirm dialog, send an exec request or buy gems stop control through the scene first and
 * restart it when they end. OnStart picks a path by the model's igt id: ids 102, 109 and 330 run
 * drama sequences chained through ViewOnDrama callbacks, and any other state opens the screen
 * directly. Exec results, exchange results and gem purchases update the player and devil models
 * before the view is refreshed or replaced.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using Peltevex.Sys;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
using Peltevex.Http;
using Peltevex.Http.Mission;
using Peltevex.Http.Gacha;
using Peltevex.Http.Devil;
using Peltevex.Http.Offer;
using Peltevex.Common;
using Peltevex.Common.UI;
using static Peltevex.Common.SE;
using Peltevex.Game;
using Peltevex.Game.Facility;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Drama;
using Peltevex.Game.DevilCapup;
using Peltevex.Game.Tutorial;
using Peltevex.Game.DevilList;
using Peltevex.Game.Chat;
using Peltevex.Scenes;
using Peltevex.Scenes.Gacha;

namespace Peltevex.Scenes.Gacha
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;
        private Model model_;
        private View view_;
        private ButtonBack btnBack_;
        private Peltevex.Common.Fade fade;
        /// <summary>
        /// Set only on the igt 102 path; it tells _OnStart to fade back in and start the second
        /// drama step.
        /// </summary>
        private bool isGachaTutorial = false;

        private Connect connect = null;

        public void OnInit()
        {
        }

        public void OnStart(Connect connect)
        {
            this.connect = connect;

            if (view_ == null)
            {
                // The camera prefab is created only while no view exists yet.
                Peltevex.Sys.UI.Manager.Create("Prefabs/Gacha/gacha_camera", null, "gacha");
            }
            // Id 102 defers _OnStart. Drama 001 ends in OnTutorialGachaEndA, which fades to black,
            // and the fade's done event calls OnDoneFadeout, which builds the screen.
            if (model_.igt != null && model_.igt.id == 102)
            {
                ViewOnDrama.Create(model_.igt, "001", OnTutorialGachaEndA);
                fade = Peltevex.Sys.UI.Manager.Create<Peltevex.Common.Fade>("Prefabs/Common/fade", null, "gacha");
                fade.AddDoneEvent(OnDoneFadeout);
                isGachaTutorial = true;
            }
            else if (model_.igt != null && model_.igt.id == 109)
            {
                _OnStart();
                // Tags tab 2 as the drama's target node; OnTutorialExchangeTap resets it.
                view_.Tab.SetTag(2, "tutorial_tgt_node_0");
                ViewOnDrama.Create(model_.igt, "001", OnTutorialExchangeTap);
            }
            else if (model_.igt != null && model_.igt.id == 330)
            {
                _OnStart();
                view_.Tab.SetTag(3, "tutorial_tgt_node_0");
                // When drama 001 ends or is skipped, the tab tag is cleared, the sequence is
                // reported ended and chat opens. igt is also cleared, so later StartControl calls
                // wire the handlers.
                ViewOnDrama.Create(model_.igt, "001", (bool is_skip)=>{
                    view_.Tab.SetTag(3, "Untagged");
                    Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip,null,null,0);

                    Peltevex.Game.Chat.Control.Create(Peltevex.Game.Chat.Scene.Normal);
                    model_.igt = null;
                    scene_.OnStartControl();
                });
            }
            else
            {
                _OnStart();
            }


            // Runs on every path, including the deferred 102 path, so a pending present message
            // shows at once.
            CheckPresentDialog();
        }

        public void StartControl()
        {
            if (model_.igt == null || model_.igt.id == 0)//igt中はここでbackできるとやばい
            {
                _StartControl();
            }
            // Main menu and chat are enabled even when the handlers stay unwired.
            Peltevex.Game.MainMenu.Control.Start();

            Peltevex.Game.Chat.Control.EnableControl();
        }

        public void StopControl()
        {
            // Removes the back button and view handlers; _StartControl builds them again.
            btnBack_.onClick = null;
            view_.onExec = null;
            view_.onDetail = null;
            view_.onLock = null;
            view_.onClickGem = null;
            view_.onChangeTab = null;

            Peltevex.Game.MainMenu.Control.Stop();

            Peltevex.Game.Chat.Control.DisableControl();
        }

        public void OnEnd()
        {
        }

        public bool OnBackKey()
        {
            // Returns false after closing an open confirm dialog, and true otherwise.
            if (view_.IsDispConfirmDialog())
            {
                view_.CloseConfirmDialog();
                return false;
            }
            return true;
        }

        private void _OnStart()
        {
            Peltevex.Game.MainMenu.Control.Open(Peltevex.Game.MainMenu.Scene.Gacha);
            // The drama paths open chat themselves when their sequence ends.
            if (model_.igt == null)
            {
                Peltevex.Game.Chat.Control.Create(Peltevex.Game.Chat.Scene.Normal);
            }
            if (view_ == null)
            {
                // The view is built only once; isBuy is used by this first build and then reset.
                view_ = View.Create(model_.Gachas, model_, model_.igt, model_.isBuy);
                model_.isBuy = false;

                btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);
                Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("gacha_msg"), "gacha");

                // Second step of the 102 path: fade back in and start drama 002, whose tap
                // callback OnTutorialTapExec runs the pull.
                if (isGachaTutorial)
                {
                    fade.Run(Color.clear, 1.0f);
                    ViewOnDrama.Create(model_.igt, "002", null, OnTutorialTapExec);
                    view_.SetVisibleChara(false);//チュートリアル中はガチャの姫様を非表示
                }
            }
            _StartControl();
        }

        private void _StartControl()
        {
            scene_.enableBack = true;

            btnBack_.onClick = () =>
            {
                scene_.OnBackScene();
            };
            // Execute handler. Locked gachas are ignored. Model.IsPlay then decides whether the
            // material is enough and outputs the needed count, which the capacity check and the
            // confirm dialog both use.
            view_.onExec = (SCGacha gacha, bool multi) =>
            {
                if (gacha.is_lock)
                {
                    return;
                }

                int need_num = 0;
                bool play = Model.IsPlay(gacha, multi, out need_num);
                if (play)
                {
                    bool show_exec_dialog = false;
                    // Summon and SkillCard skip the capacity check; other categories must pass the
                    // DevilCapup check first.
                    if (model_.nowCategory == Model.Category.Summon || model_.nowCategory == Model.Category.SkillCard)
                    {
                        show_exec_dialog = true;
                    }
                    else
                    {
                        var capup_check = Peltevex.Game.DevilCapup.Control.IsCapacityUp(need_num);
                        // Need offers the capacity-up screen, opened on status 1. IsMax only shows
                        // a message. In both cases no confirm dialog opens.
                        if (capup_check == Peltevex.Game.DevilCapup.Control.IsCapacityUpResponse.Need)
                        {
                            new Peltevex.Common.UI.Dialog.Control(
                                string.Empty
                                , TALVORA.Text.Manager.GetText("gacha_need_capacity_up_msg")
                                , null
                                , (int status) =>
                                {
                                    if (status == 1)
                                    {
                                        Peltevex.Game.DevilCapup.Control.Create(false);
                                    }
                                }
                                , Peltevex.Common.UI.Dialog.Size.S
                                , new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close, Peltevex.Common.UI.Dialog.Button.Ok });
                        }
                        else if (capup_check == Peltevex.Game.DevilCapup.Control.IsCapacityUpResponse.IsMax)
                        {
                            new Peltevex.Common.UI.Dialog.Control(
                                string.Empty
                                , TALVORA.Text.Manager.GetText("pictures_summon_limit")
                                , null
                                , null
                                , Peltevex.Common.UI.Dialog.Size.S
                                , new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close });
                        }
                        else
                        {
                            show_exec_dialog = true;
                        }
                    }

                    if (show_exec_dialog)
                    {
                        string msg = model_.nowCategory == Model.Category.Exchange ? TALVORA.Text.Manager.GetText("gacha_exchange_msg") : gacha.desc;
                        // Control is stopped while the confirm dialog is open; the view's
                        // onConfirmFinish callback restarts it.
                        view_.onConfirmFinish = () =>
                        {
                            scene_.OnStartControl();
                        };
                        scene_.OnStopControl();

                        var talk = Serif.GetGachaConfirm(-1);
                        view_.PlayBalloon(talk);

                        view_.OpenConfirmDialog(gacha, gacha.name, msg, multi, need_num);
                    }
                }
                else
                {
                    // Not playable. Single and multi locks are reported first, a Soul-type
                    // material opens the gem purchase, and anything else shows how to get the
                    // material.
                    if (!multi && gacha.is_lock_one)
                    {
                        new Peltevex.Common.UI.Dialog.Control(
                            string.Empty
                            , TALVORA.Text.Manager.GetText("gacha_one_disable_error")
                            , () =>
                            {
                            }
                            , (int d) =>
                            {
                            }
                            , Peltevex.Common.UI.Dialog.Size.S
                            , new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close });
                    }
                    else if (multi && gacha.is_lock_multi)
                    {
                        new Peltevex.Common.UI.Dialog.Control(
                            string.Empty
                            , TALVORA.Text.Manager.GetText("gacha_multi_disable_error")
                            , () =>
                            {
                            }
                            , (int d) =>
                            {
                            }
                            , Peltevex.Common.UI.Dialog.Size.S
                            , new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close });
                    }
                    else if (gacha.material.type == (int)Peltevex.Http.Prize.Type.Soul)
                    {
                        OnBuyGem(Peltevex.Game.Recover.Control.State.CpBuySelect);
                    }
                    else
                    {
                        string how_to_get = string.Empty;
                        // Exchange uses the shared piece text and the other listed categories use
                        // the gacha's own text; an unlisted category leaves it empty.
                        switch (model_.nowCategory)
                        {
                            case Model.Category.Summon:
                                how_to_get = gacha.how_to_get;
                                break;
                            case Model.Category.Generate:
                                how_to_get = gacha.how_to_get;
                                break;
                            case Model.Category.Exchange:
                                how_to_get = Common.Context.piece_how_to_get;
                                break;
                            case Model.Category.SkillCard:
                                how_to_get = gacha.how_to_get;
                                break;
                        }
                        view_.OpenMessageDialog(TALVORA.Text.Manager.GetText("gacha_fail_msg"), how_to_get);
                    }
                }
            };
            view_.onDetail = (SCGacha gacha) =>
            {
                // Summon and SkillCard open the lineup scene. Other categories show a dialog
                // titled with the prize name and the same how-to-get text as the fail path.
                if (model_.nowCategory == Model.Category.Summon ||model_.nowCategory == Model.Category.SkillCard)
                {
                    scene_.OnAddScene("GachaLineup", new GachaLineup.Argument(gacha));
                }
                else
                {
                    string name, material, number;
                    Context.PrizeToString(gacha.material, out name, out material, out number);

                    string text = string.Empty;
                    if (model_.nowCategory == Model.Category.Generate)
                    {
                        text = gacha.how_to_get;
                    }
                    else if (model_.nowCategory == Model.Category.Exchange)
                    {
                        text = Context.piece_how_to_get;
                    }

                    new Peltevex.Common.UI.Dialog.Control(
                            name
                            , text
                            , (int d) =>
                            {
                            }
                            , Peltevex.Common.UI.Dialog.Size.Auto
                            , TALVORA.uGUI.Layer.System
                            , true
                            , Peltevex.Common.SE.Cue.DialogErrorOpen
                            , true
                            , Peltevex.Common.SE.Cue.DialogClose
                            , Peltevex.Common.UI.Dialog.Button.Close);
                }
            };
            view_.onConfirmOk = (SCGacha gacha, bool multi) =>
            {
                // Both branches stop control before the request. A positive result code restarts
                // control and returns. A null response with a non-positive code destroys the scene
                // and returns to title.
                view_.CloseConfirmDialog();

                if (model_.nowCategory == Model.Category.Exchange)
                {
                    scene_.OnStopControl();
                    connect.RequestExchangeExec(gacha.id, (_res, res_code) =>
                    {
                        if (res_code > 0)
                        {
                            scene_.OnStartControl();
                            return;
                        }

                        if (_res != null)
                        {
                            Peltevex.Game.DevilList.Model.AddOwnDevils(new SCDevil[] { _res.devil });

                            string dname = string.Empty;
                            var data = Common.Context.FindDevil(_res.devil.id);
                            if (data != null)
                            {
                                dname = data.name;
                            }

                            new Peltevex.Common.UI.Dialog.Control(
                                null
                                , TALVORA.Text.Manager.GetText("gacha_exchange_exec_msg", dname)
                                , null
                                , null
                                , Peltevex.Common.UI.Dialog.Size.S
                                , new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close });

                            // Updates the local count without reloading, e.g. owned 50 with a cost
                            // of 10 leaves 40, then refreshes that entry.
                            gacha.material.own = gacha.material.own - gacha.material.num;
                            view_.Refresh(gacha);
                        }
                        else
                        {
                            scene_.OnDestroyScene();
                            Static.ReturnTitle();
                        }
                        // Reached both after the success dialog and after the title return.
                        scene_.OnStartControl();
                    });
                }
                else
                {
                    scene_.OnStopControl();
                    connect.RequestGachaExec(gacha.id, multi, (_res, res_code) =>
                    {
                        if (res_code > 0)
                        {
                            scene_.OnStartControl();
                            return;
                        }

                        if (_res != null)
                        {
                            // The response's user values replace the player's resources before the
                            // result scene opens.
                            Peltevex.Game.PlayerInfo.Model.SetResource(_res.usr.cp, _res.usr.mc, _res.usr.mg, _res.usr.fame, _res.usr.ap_itm, _res.usr.pp_itm);

                            // SkillCard results are flagged as items holding their first skill id
                            // and are not added to the owned devils. Entries with no skills are
                            // left unchanged.
                            if(model_.nowCategory == Model.Category.SkillCard)
                            {
                                foreach (var v in _res.devils)
                                {
                                    if(v == null)
                                        continue;
                                    if (v.skl == null || v.skl.Length == 0)
                                        continue;
                                    v.isItem = true;
                                    v.itemId = v.skl[0].id;
                                }
                            }
                            else
                            {
                                Peltevex.Game.DevilList.Model.AddOwnDevils(_res.devils);
                            }

                            var attr = Peltevex.Sys.Scene.Attribute.BackableNoAnim;
                            var arg = new GachaScene.Argument(_res.devils, gacha.category, _res.igt, _res.offer, model_.gacha_data, model_.gacha_data_next, _res.use_present_msg);
                            // Stores this category's list scroll position in the GachaScene
                            // argument.
                            arg.scrollPos = view_.GetScrollPos(gacha.category);
                            attr.arg = arg;
                            NextGachaScene(attr);
                            // Control is not restarted on success; the screen hands over to
                            // GachaScene and closes main menu and chat.
                            Peltevex.Game.MainMenu.Control.Remove();
                            Peltevex.Game.Chat.Control.Close();
                        }
                        else
                        {
                            scene_.OnDestroyScene();
                            Static.ReturnTitle();
                        }
                    });
                }
            };
            view_.onClickGem = () =>
            {
                OnBuyGem(Peltevex.Game.Recover.Control.State.CpBuy);
            };
            view_.onChangeTab = (Model.Category category) =>
            {
                // The Exchange and SkillCard tabs are gated by IsLock with ids 7 and 26. A locked
                // tab shows the lock message and keeps initCategory unchanged.
                if ((category == Model.Category.Exchange && Peltevex.Common.Context.IsLock(7)) ||
                    (category == Model.Category.SkillCard && Peltevex.Common.Context.IsLock(26)))
                {
                    Peltevex.Common.Context.DispLockMsg();
                }
                else
                {
                    model_.initCategory = category;
                }
            };
            view_.onLock = (SCGacha _gacha) =>
            {
                new Peltevex.Common.UI.Dialog.Control(
                    null
                    , TALVORA.Text.Manager.GetText("gacha_lock_msg")
                    , null
                    , null
                    , Peltevex.Common.UI.Dialog.Size.S
                    , new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close });
            };
        }
        void NextGachaScene(Peltevex.Sys.Scene.Attribute attr)
        {
            // The flag is set before the scene switch; afterwards the object tagged scene is
            // hidden if one exists.
            model_.isNextGachaScene = true;
            scene_.OnNextScene("GachaScene", attr);

            var scene_tag = GameObject.FindGameObjectWithTag("scene");
            if (scene_tag != null)
            {
                var trs = scene_tag.transform;
                trs.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Purchase flow. The gem button uses state CpBuy, and a short Soul material uses
        /// CpBuySelect.
        /// </summary>
        void OnBuyGem(Peltevex.Game.Recover.Control.State state)
        {
            scene_.OnStopControl();
            var cp_buy = Peltevex.Game.Recover.Control.Create(state, Peltevex.Game.Recover.View.Type.None, "Gacha", true);
            cp_buy.onFinished = delegate ()
            {
                // IsCpOffer is read before the recover object is destroyed. Without an offer, the
                // gacha list is requested again and materials and list are refreshed on success.
                // Control restarts in every case.
                bool is_cp_offer = cp_buy.IsCpOffer;
                Destroy(cp_buy.gameObject);
                cp_buy = null;

                if (!is_cp_offer)
                {
                    scene_.ConnectGacha((bool isSuccess) =>
                    {
                        if (isSuccess)
                        {
                            model_.UpdateGachaMaterial(model_.Gachas);
                            view_.RefreshList(model_.Gachas);
                        }

                        scene_.OnStartControl();
                    });
                }
                else
                {
                    scene_.OnStartControl();
                }
            };
        }

        void OnDoneFadeout()
        {
            // Unsubscribes first, so a later fade does not build the screen a second time.
            fade.RemoveDoneEvent(OnDoneFadeout);
            _OnStart();
        }

        void OnTutorialGachaEndA(bool is_skip)
        {
            fade.Run(Color.black, 1.0f);
        }

        /// <summary>
        /// Tap callback from drama 002. It pulls the first gacha once, stores the devil's name as
        /// system text data under tutorialgacha_devil, updates resources, and moves to GachaScene
        /// with the model's igt. A null response returns to title.
        /// </summary>
        void OnTutorialTapExec(string tag)
        {
            ViewOnDrama.End();
            scene_.OnStopControl();
            connect.RequestGachaExec(model_.Gachas[0].id, false, (_res, res_code) =>
            {
                if (_res != null)
                {
                    var devil = Common.Context.FindDevil(_res.devils[0].id);
                    if (devil != null)
                    {
                        TALVORA.Text.Manager.SetSystemData("tutorialgacha_devil", devil.name);
                    }
                    Peltevex.Game.PlayerInfo.Model.SetResource(_res.usr.cp, _res.usr.mc, _res.usr.mg, _res.usr.fame, _res.usr.ap_itm, _res.usr.pp_itm);
                    var attr = Peltevex.Sys.Scene.Attribute.BackableNoAnim;
                    attr.arg = new GachaScene.Argument(_res.devils, model_.Gachas[0].category, model_.igt, _res.offer, model_.gacha_data, model_.gacha_data_next, _res.use_present_msg);
                    NextGachaScene(attr);
                }
                else
                {
                    Static.ReturnTitle();
                }
            });
        }

        void OnTutorialExchangeTap(bool is_skip)
        {
            ViewOnDrama.End();
            // Removes the tab 2 tag set in OnStart. A skip ends the sequence at once; otherwise
            // the exchange tab opens and drama 002 runs.
            view_.Tab.ResetTag(2);

            if (is_skip)
            {
                OnTutorialExchangeEnd(is_skip);
                return;
            }

            view_.ChangeTab(Model.Category.Exchange);
            ViewOnDrama.Create(model_.igt, "002", OnTutorialExchangeEnd);
        }

        void OnTutorialExchangeEnd(bool is_skip)
        {
            // Same closing steps as the 330 path; clearing igt lets StartControl wire the
            // handlers.
            Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip,null,null,0);

            Peltevex.Game.Chat.Control.Create(Peltevex.Game.Chat.Scene.Normal);
            model_.igt = null;
            scene_.OnStartControl();
        }

        void CheckPresentDialog()
        {
            if (model_.use_present_msg != null)
            {
                new Peltevex.Common.UI.Dialog.Control(
                    null
                    , model_.use_present_msg
                    , null
                    , (int d) =>
                    {
                        // The message is cleared when the dialog closes, so a later OnStart does
                        // not show it again.
                        model_.use_present_msg = null;
                    }
                    , Peltevex.Common.UI.Dialog.Size.S
                    , new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close });
            }
        }
    }
}
