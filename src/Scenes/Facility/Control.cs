/*
 * Drives the facility hub scene. OnStart opens the main menu and chat and starts the BGM and the
 * model's voice cue sheet. On first entry it also builds the background, view, info panel and
 * shortcut control, then runs the main tutorial step, or pending order events followed by the
 * in-game tutorial that model_.Igt selects. StartControl and StopControl attach and detach the
 * view's click callbacks together with main menu, chat and shortcut input, and they bracket modal
 * work. Tapping a facility harvests its resources, opens an upgrade, or moves to the scene mapped
 * from its type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peltevex.Game;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Upgrade;
using Peltevex.Http.Facility;
using Peltevex.Http.Mission;
using Peltevex.Scenes.Buildup;
using Peltevex.Scenes.Pictures;
using Peltevex.Scenes.Society;
using Peltevex.Scenes.Facility.Report;
using UnityEngine;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Facility
{
    public class Control : MonoBehaviour
    {
        // -- フィールド変数 -- //
        private Connect connect_ = new Connect();
        private Scene scene_;
        private Model model_;
        /// <summary>
        /// view_ doubles as the first-entry flag: OnStart builds everything only while it is null,
        /// and on later calls it just reactivates it.
        /// </summary>
        private View view_;
        private Game.PlayerInfo.ResourceView playerInfo;
        private Game.MainMenu.Control mainMenu;
        /// <summary>
        /// Holds the in-game tutorial dispatch built in OnStart. It runs after order events finish,
        /// directly when there are none, and again after the resource-collect tutorial reconnects.
        /// </summary>
        private Action _tutorial;
        /// <summary>
        /// While true, StartControl returns early so input stays off during the order event; the
        /// order's onFinished clears it and restarts control.
        /// </summary>
        private bool isOrderEvent;
        private Game.Home.ShortCutControl shortCutControl;

        // ==================================================
        // public
        // ==================================================
        public void OnInit()
        {
        }

        public void OnStart()
        {

            mainMenu = Game.MainMenu.Control.Open(global::Peltevex.Game.MainMenu.Scene.Facility);
            Game.Chat.Control.Create(Game.Chat.Scene.Normal);

            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_facility", false);
            // The cue sheet added here is removed again in OnEnd.
            Sys.Sound.Voice.Player.AddCueSheet(model_.CueSheetName);


            // 初期化
            if(view_ == null) {

                // 隠し施設解除
                if(model_.Igt != null && model_.Igt.id == 300) {
                    // When the Igt id is 300, facility id 3 loses its badge before the view is
                    // built, so the view never shows that badge.
                    SCFacility fac = Array.Find(model_.Facilities, delegate (SCFacility T) { return T.id == 3; });
                    if(fac != null) fac.is_badge = false;
                }

                Game.Facility.BG.Create();

                view_ = View.Create(model_.Facilities, model_);

                Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("facility_msg"), "facility");

                // The shortcut targets are view transforms, so this must follow View.Create.
                shortCutControl = new Game.Home.ShortCutControl(model_.shortCut, new Game.Home.ShortCutControl.Param(
                    view_.TrsMissionOrder, view_.TrsMissionDaily, view_.TrsEventMission
                ));

                // チュートリアル処理
                if (model_.Is_tutorial) {
                    // Main tutorial: the next-step branch tags the menu's Open button and clears
                    // the arg flags so a later entry does not repeat it; otherwise the society
                    // tutorial drama runs.
                    if (model_.Is_tutorial_next) {
                        mainMenu.SetButtonTag(global::Peltevex.Game.MainMenu.View.Type.Open, "tutorial_tgt_node_0");
                        Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "018", null, OnOpenMainMenu);
                        // チュートリアルフラグを下げる
                        if (model_.arg != null) {
                            model_.arg.is_tutorial = false;
                            model_.arg.is_tutorial_next = false;
                        }
                    } else {
                        view_.TutorialSet();
                        Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "013", OnEnterTutorialSociety);
                    }
                }
                // チュートリアル終了後は、IGチュートリアルをする。
                else {
                    // Built now but run later, after any order event, so the drama does not
                    // overlap the order UI.
                    _tutorial = delegate () {
                        // With no in-game tutorial the report check runs instead; ids missing from
                        // the switch hit default and do nothing, not even the report.
                        if (model_.Igt == null) {
                            ShowReport();
                            return;
                        }
                        switch (model_.Igt.id) {
                        case 308:
                            view_.TutorialUgSet(true);
                            Game.Drama.ViewOnDrama.Create(model_.Igt, "001", OnTransitionBuildup, null);
                            break;
                        case 104:
                            mainMenu.SetButtonTag(global::Peltevex.Game.MainMenu.View.Type.Open, "tutorial_tgt_node_0");
                            Game.Drama.ViewOnDrama.Create(model_.Igt, "001",null, OnOpenMainMenu);
                            break;
                        case 310:
                            // Id 310 runs a multi-step coroutine instead of a single drama
                            // callback.
                            StartCoroutine(OnTutorialResourceCollectStart());
                            break;
                        case 315:
                            view_.TutorialSummonerAwakenSet(true);
                            Game.Drama.ViewOnDrama.Create(model_.Igt, "001", delegate(bool is_skip) {
                                OnEnterFacility(4);
                            }, null);
                            break;
                        case 103:
                            view_.TutorialGachaSet(true);
                            Game.Drama.ViewOnDrama.Create(model_.Igt, "001", delegate(bool is_skip) {
                                // ガチャチュートリアルはここで終了。
                                Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.Igt.id, false, delegate () {
                                    OnEnterFacility(1);
                                });
                            }, null);
                            break;

                        case 323:
                            view_.TutorialPictures(true);
                            Game.Drama.ViewOnDrama.Create(model_.Igt, "001",delegate (bool is_skip) {
                                OnEnterFacility(5);
                            }, null);
                            break;
                        case 907:
                            view_.TutorialFusion(true);
                            Game.Drama.ViewOnDrama.Create(model_.Igt, "003",delegate (bool is_skip) {
                                view_.TutorialFusion(false);
                                OnEnterFacility(3);
                            }, null);
                            break;
                        case 908:
                            view_.TutorialBuildup(true);
                            Game.Drama.ViewOnDrama.Create(model_.Igt, "003",delegate (bool is_skip) {
                                view_.TutorialBuildup(false);
                                Common.Context.RemoveInGameTutorialList(908);
                                // ビルドアップチュートリアルはドラマ終了と同時に、インゲームチュートリアル終了とする。
                                Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.Igt.id);
                                OnEnterFacility(2);
                            }, null);
                            break;
                        case 328:
                            view_.TutorialEvolve(true);
                            Game.Drama.ViewOnDrama.Create(model_.Igt, "001",
                            delegate (bool is_skip) {
                                view_.TutorialEvolve(false);
                                OnEnterFacility(2);
                            },
                            null);
                            break;
                        default:
                            break;
                        }
                    };

                    // ミッション・オーダーイベント
                    SCOrder[] orders = Game.Order.Model.Pop();
                    if(orders != null) {
                        // Control is stopped and isOrderEvent set before the order opens, so
                        // StartControl calls made meanwhile are ignored.
                        scene_.OnStopControl();
                        isOrderEvent = true;
                        Game.Order.Control control = Game.Order.Control.Create(orders);
                        control.onFinished = delegate() {
                            isOrderEvent = false;
                            scene_.OnStartControl();
                            if(_tutorial != null) _tutorial();
                        };
                    } else {
                        if(_tutorial != null) _tutorial();
                    }
                }

                // The harvest code reads target roots from this resource view, so harvesting
                // depends on it existing.
                playerInfo = Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Facility, view_.transform, Layer.Overlay);
            } else {
                // Returning to the scene only reshows the existing view; no tutorial or order
                // check repeats.
                view_.gameObject.SetActive(true);
            }


        
        }

        public void StartControl()
        {
            // Input stays off while an order event is running.
            if(isOrderEvent) return;

            view_.onFacility = delegate(SCFacility scFac) {
                OnFacility(scFac);
            };
            // Resource taps get an empty handler; harvesting goes through onFacility instead.
            view_.onFacilityResource = delegate(SCFacility scFac) {
            };

            if(shortCutControl != null) shortCutControl.Enable();

            // Opens the report scene only when the model holds a report; otherwise a fly text is
            // shown.
            view_.onClickReport = delegate() {
                if(null == model_.report) {
                    Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("facility_report_not_report"));
                    return;
                }
                Report.Argument reportArg = new Report.Argument(model_.report);
                scene_.OnAddScene("Facility.Report", reportArg);
            };

            view_.onButtonSecretQuest = delegate() {
                view_.ToggleSecretQuestButtonBalloon();
            };

            view_.onClickAR = delegate() {
                var attr = Sys.Scene.Attribute.Backable;
                Sys.Scene.Manager.Change("AR", attr);
            };

            // View -------------------------------

            Game.MainMenu.Control.Start();
            Game.Chat.Control.EnableControl();
        }

        public void StopControl()
        {
            // Clears every callback set in StartControl, so taps made during modal work do
            // nothing.
            view_.onFacility = null;
            view_.onFacilityResource = null;
            view_.onClickReport = null;
            view_.onButtonSecretQuest = null;
            view_.onClickAR = null;

            if(shortCutControl != null) shortCutControl.Disable();

            // View -------------------------------
            Game.MainMenu.Control.Stop();
            Game.Chat.Control.DisableControl();
        }

        public void OnEnd()
        {
            Sys.Sound.Voice.Player.RemoveCueSheet(model_.CueSheetName);
        }

        private void OnFacility(SCFacility scFac)
        {
            // Decision order: null or closed shows a fly text; pending resources are harvested; an
            // empty resource facility opens an upgrade unless lock 30 applies; anything else
            // enters the scene for its type.
            if (scFac != null && scFac.is_open) {
                if (scFac.GetResourceStatus() != SCFacility.ResourceStatus.None) {
                    OnTakeResource(scFac);
                } else if (scFac.IsResourceFacility()) {
                    if(Common.Context.IsLock(30)) {
                        Common.Context.DispLockMsg();
                    } else {
                        // The upgrade control reports back through onUpgrade, which writes the
                        // upgraded facility into the model and refreshes its badge.
                        Game.Upgrade.Control ugc = new Game.Upgrade.Control(scFac, null);
                        ugc.onUpgrade = delegate (SCFacility ugFac) {
                            model_.UpdateFacility(ugFac);
                            view_.UpdateBadge(ugFac);
                        };
                    }
                } else {
                    OnEnterFacility(scFac.type);
                }
            } else {
                Common.UI.FlyText.View.Add("閉鎖中です");
            }
        }

        private void OnEnterFacility(int type)
        {
            string sceneName = string.Empty;
            Sys.Scene.Attribute attr = null;
            switch (type) {
                case Server.Define.Game.FACILITY_TYPE_GACHA:         sceneName = "Gacha"; break;
                case Server.Define.Game.FACILITY_TYPE_BUILDUP:      sceneName = "Buildup"; break;
                case Server.Define.Game.FACILITY_TYPE_FUSION:        sceneName = "Fusion"; break;
                case Server.Define.Game.FACILITY_TYPE_SOCIETY:
                    // Society and Pictures pass model_.Igt in a Backable attribute; the other
                    // types pass a null attribute.
                    attr = Sys.Scene.Attribute.Backable;
                    attr.arg = new Society.Argument(false, model_.Igt);
                    sceneName = "Society";
                    break;
                case Server.Define.Game.FACILITY_TYPE_PICTURES:
                    attr = Sys.Scene.Attribute.Backable;
                    attr.arg = new Pictures.Argument(model_.Igt);
                    sceneName = "Pictures";
                    break;
                case Server.Define.Game.FACILITY_TYPE_SHOP:          sceneName = "Shop"; break;
                case Server.Define.Game.FACILITY_TYPE_BLEND:         sceneName = "Blend"; break;
                case Server.Define.Game.FACILITY_TYPE_DISPATCH:      sceneName = "Dispatch"; break;
                case Server.Define.Game.FACILITY_TYPE_DAILY_SHOP:         sceneName = "Daily"; break;
            }

            if (attr != null) {
                scene_.OnNextScene(sceneName, attr);
            } else {
                scene_.OnNextScene(sceneName, null);
            }
        }

        // チュートリアル処理 -----------------
        private void OnEnterTutorialSociety(bool is_skip) {
            // The tutorial society entry uses NoReturnFade with the tutorial flag set and no Igt.
            var attr = Sys.Scene.Attribute.NoReturnFade;
            attr.arg = new Scenes.Society.Argument(true, null);

            scene_.OnNextScene("Society", attr);
        }

        // 強化への遷移
        private void OnTransitionBuildup(bool is_skip) {
            // Clears the upgrade tutorial highlight before moving to Buildup with the Igt.
            view_.TutorialUgSet(false);
            var attr = Sys.Scene.Attribute.Backable;
            attr.arg = new Scenes.Buildup.Argument(model_.Igt);
            scene_.OnNextScene("Buildup", attr);
        }

        private void OnTakeResource(SCFacility scFac)
        {
            if (scFac.IsResourceFacility() == false || scFac.is_open == false) { return; }

            // Input stays off until the response arrives; every path below re-enables it.
            scene_.OnStopControl();
            connect_.RequestFacilityHarvest(scFac.id, (FacilityHarvestResponse res, int res_code) => {
                // エラー
                if(res_code > 0) {
                    scene_.OnStartControl();
                    return;
                }

                if (res != null) {
                    UnityEngine.Transform effectRoot;
                    UnityEngine.Transform popupRoot;
                    int gold = 0;
                    // The facility id is cast to BuildingType. Ids outside the three cases skip
                    // the value updates and leave gold at 0, while the view and model still
                    // update.
                    switch ((View.BuildingType)scFac.id) {
                        case View.BuildingType.MACCA:
                            // マッカ収穫処理
                            gold = res.usr.mc - Game.PlayerInfo.Model.User.mc;
                            playerInfo.GetTargetRoot(Game.PlayerInfo.Model.ValueType.MACCA, out effectRoot, out popupRoot);
                            Game.PlayerInfo.Model.ReloadValueMacca(res.usr.mc, view_.GetResourceIconPos((View.BuildingType)scFac.id), effectRoot);
                            break;

                        case View.BuildingType.MAGNETITE:
                            // マグネタイト収穫処理
                            gold = res.usr.mg - Game.PlayerInfo.Model.User.mg;
                            playerInfo.GetTargetRoot(Game.PlayerInfo.Model.ValueType.MAGNETITE, out effectRoot, out popupRoot);
                            Game.PlayerInfo.Model.ReloadValueMagnetite(res.usr.mg, view_.GetResourceIconPos((View.BuildingType)scFac.id), effectRoot);
                            break;

                        case View.BuildingType.GEM:
                            // 魔石収穫処理
                            gold = res.usr.cp - Game.PlayerInfo.Model.User.cp;
                            playerInfo.GetTargetRoot(Game.PlayerInfo.Model.ValueType.CP, out effectRoot, out popupRoot);
                            Game.PlayerInfo.Model.ReloadValueCP(res.usr.cp, view_.GetResourceIconPos((View.BuildingType)scFac.id), effectRoot);
                            // The push schedule is updated from the harvested facility's new
                            // max_value_ts.
                            Game.Push.UpdateCpFull(res.fac.max_value_ts);
                            break;
                    }

                    // The view is updated first with the old model still in place; the model takes
                    // the server copy last.
                    view_.TakeResource(res.fac, gold);
                    view_.UpdateBadge(res.fac);
                    model_.UpdateFacility(res.fac);
                }

                scene_.OnStartControl();
            });
        }

        // チュートリアル処理 ----------
        private IEnumerator OnTutorialResourceCollectStart() {
            // Player input stays off for the whole tutorial sequence and is restored at the end.
            scene_.OnStopControl();

            view_.TutorialResourceCollectSet(true);
            yield return StartCoroutine(PlayDrama("001"));

            view_.TutorialResourceCollectSet(false);
            scene_.OnStopControl();
            {
                // マッカ増える処理
                SCFacility fac = Array.Find(model_.Facilities, delegate (SCFacility T) { return T.id == 7; });

                // The new total is current mc plus the facility's maximum: 1000 + 500 gives 1500,
                // and the view shows +500.
                int gold = Game.PlayerInfo.Model.User.mc + (int)fac.GetMaxValue();
                fac.max_value_ts = long.MaxValue;
                view_.TakeResource(fac, (int)fac.GetMaxValue());

                UnityEngine.Transform effectRoot, popupRoot;
                playerInfo.GetTargetRoot(Game.PlayerInfo.Model.ValueType.MACCA, out effectRoot, out popupRoot);
                bool isFinish = false;
                // The callback flags completion so the loop below waits for the value animation to
                // finish.
                Game.PlayerInfo.Model.ReloadValueMacca(gold, view_.GetResourceIconPos(View.BuildingType.MACCA), effectRoot, delegate () {
                    isFinish = true;
                });

                while(isFinish == false) yield return 0;
            }

            yield return StartCoroutine(PlayDrama("002"));

            /* マカ収穫イベントでドラマ終端がOFF */
            // ドラマ終了チェック（マカ回収終了に移動）
            {
                bool isFinish = false;
                // The coroutine does not continue until the server confirms the tutorial end for
                // id 310.
                Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(310, false, delegate(){
                    isFinish = true;
                }, null, 7);
                while (isFinish == false) yield return 0;
            }


            {
                // 工場は時間が経ってから満タンにする
                SCFacility fac = Array.Find(model_.Facilities, delegate (SCFacility T) { return T.id == 7; });

                long ts = TALVORA.Common.Time.Manager.clientTime;
                double max = fac.product.resource_max;
                double value = fac.product.resource_value;
                // t is treated as hours to fill: max 600 at value 100 gives 6, so max_value_ts =
                // ts + 6 × 3,600,000 = ts + 21,600,000.
                double t = max / value;

                fac.max_value_ts = (long)(ts + (t * (1000 * 60 * 60)));
            }

            // 工場のオーダー設定
            {
                bool isFinish = false;
                // Pending orders are shown here and awaited through onFinished, unlike OnStart,
                // which does not wait.
                SCOrder[] orders = Game.Order.Model.Pop();
                if (orders != null) {
                    Game.Order.Control control = Game.Order.Control.Create(orders);
                    control.onFinished = delegate () {
                        isFinish = true;
                    };
                } else {
                    isFinish = true;
                }
                while (isFinish == false) yield return 0;
            }


            // 以降はチュートリアル後
            model_.Igt = null;

            if(Common.Context.IsLock(41) == false) {
                scene_.ReConnect(delegate() {
                    if(_tutorial != null) _tutorial();
                });
            } else {
                ShowReport();
            }

            // Restores the control stopped when the coroutine began.
            scene_.OnStartControl();
        }

        private IEnumerator PlayDrama(string suffix)
        {
            // Waits for the drama's finish callback, which fires whether the drama was watched or
            // skipped.
            bool isFinish = false;
            Game.Drama.ViewOnDrama.Create(model_.Igt, suffix, delegate (bool is_skip) {
                isFinish = true;
            }, null);
            while (isFinish == false) yield return 0;
        }

        /* チュートリアル処理 -------------------------------*/
        // メインメニュー開放
        private void OnOpenMainMenu(string tag)
        {
            // The running drama is closed before the main menu opens, so the next drama starts
            // clean.
            Game.Drama.ViewOnDrama.End();

            mainMenu.View.onClickOpen(true);
            mainMenu.ResetButtonTag(global::Peltevex.Game.MainMenu.View.Type.Open);

            // The main-tutorial path tags Home and Story and ends the tutorial after the next
            // drama; the in-game path tags Party and moves there afterwards.
            if (model_.Is_tutorial_next) {
                mainMenu.SetButtonTag(global::Peltevex.Game.MainMenu.View.Type.Home, "tutorial_tgt_node_0");
                mainMenu.SetButtonTag(global::Peltevex.Game.MainMenu.View.Type.Story, "tutorial_tgt_node_1");
                Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "019", OnEndTutorial);
            } else {
                mainMenu.SetButtonTag(global::Peltevex.Game.MainMenu.View.Type.Party, "tutorial_tgt_node_0");
                Game.Drama.ViewOnDrama.Create(model_.Igt, "002",null, OnTransitionParty);
            }
        }

        private void OnEndIgt() {
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.Igt.id);
        }

        private void OnEndTutorial(bool is_skip) {
            scene_.ConnectTutorialEnd();
        }

        private void OnTransitionParty(string tag)
        {
            mainMenu.ResetButtonTag(global::Peltevex.Game.MainMenu.View.Type.Party);
            scene_.OnStopControl();
            // The scene change waits for the server end call and clears the scene stack with
            // NoReturn.
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.Igt.id, false, () => {
                mainMenu.ChangeAnimation(global::Peltevex.Game.MainMenu.Scene.Party);
                var attr = Sys.Scene.Attribute.NoReturn;

                attr.clearStack = true;
                Sys.Scene.Manager.Change("Party", attr);
            });

        }

        private void ShowReport()
        {
            // A stored preference can suppress the report entirely.
            var nt = Common.Static.getPrefBool(Common.Static.PrefKey.ReportNotShow, false); ;
            if (nt) return; //前回選択でアラート出さない設定

            if (model_.report == null) return;

            long reqrd = model_.report.date_ts;

            long ffdd = Game.Facility.Utility.GetReportDate();

            // The report opens only when IsChangeDay sees a change between its date and the stored
            // one. The stored date is then set to the report's date whether or not it opened.
            if (Game.Facility.Utility.IsChangeDay(reqrd, ffdd))
            {
                scene_.OnStopControl();
                Report.Argument reportArg = new Report.Argument(model_.report);
                scene_.OnAddScene("Facility.Report", reportArg);
            }
            Game.Facility.Utility.SetReportDate(reqrd);
        }
    }
}
