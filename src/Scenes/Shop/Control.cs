/*
 * Drives the shop scene by wiring the Model's item and banner data to the View and routing button
 * presses to other scenes. OnStart builds the view only once. It either runs a two-part tutorial
 * drama (TutorialNext, then TutorialEnd) or directly adds the back button, resources and character
 * view. StartControl attaches the click handlers through Setup, first refreshing the list from the
 * server when a purchase has just happened, and StopControl detaches them. The isBuy flag is
 * shared between OnStart, which plays a result voice, and StartControl, which clears it.
 */
using System;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys;
using Peltevex.Game;
using Peltevex.Sys.Scene;
using Peltevex.Http.Shop;
using Peltevex.Game.MainMenu;
using Peltevex.Common.UI;
using Peltevex.Sys.Sound.Voice;
using Peltevex.Common;
using Peltevex.Scenes;
using Peltevex.Game.Tutorial;

namespace Peltevex.Scenes.Shop {
    public class Control : MonoBehaviour {
        Scene scene_ = null;
        Model model_ = null;
        View view_ = null;
        ButtonBack btnBack_ = null;

        public void OnInit() {
        }

        public void OnStart() {
            bool is_igt32 = false;
            // The tutorial branch is taken only when the model carries a tutorial record with id
            // 312; it delays the back button and character view until TutorialEnd.
            if (model_.igt != null && model_.igt.id == 312) is_igt32 = true;

            if (view_ == null) {
                Game.Shop.BG.Create();
                view_ = View.Create(model_.Items, model_.Banners, is_igt32, model_.is_move_boost, model_.is_ofr, model_.is_new_ofr);
                if(is_igt32){
                    Game.Drama.ViewOnDrama.Create(model_.igt, "001", TutorialNext, null, null, false, TALVORA.uGUI.Layer.Overlay);
                }
                else{
                    Game.MainMenu.Control.Open(Game.MainMenu.Scene.Shop);
                    InfoView.Create(TALVORA.Text.Manager.GetText("shop_msg"), "shop");
                    Game.MainMenu.Control.Open(Game.MainMenu.Scene.Shop);
                    btnBack_ = ButtonBack.Create(view_.transform, null);

                    Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Shop, view_.transform, Layer.Overlay);
                    
                    view_.CreateCharaView();
                }
            } else {
                // On later starts the view already exists, so only the main menu is reopened.
                Game.MainMenu.Control.Open(Game.MainMenu.Scene.Shop);
            }

            if (model_.isBuy) {
                Player.Stop();
                Player.Play(Game.Facility.Serif.CueSheetName, Game.Facility.Serif.GetShopResultVoice());
            }
        }

        public void StartControl() {
            if (model_.isBuy) {
                scene_.ReConnect(() => {
                    view_.UpdateList(model_.Items, model_.Banners);
                    Setup();
                });
                // Cleared right away rather than in the callback; the early return means Setup
                // runs only after the reconnect has updated the list.
                model_.isBuy = false;
                return;
            }
            Setup();
        }

        public void StopControl() {
            if (btnBack_ != null) btnBack_.onClick = null;
            if (view_ != null) {
                view_.onClick = null;
                view_.onClickGem = null;
                view_.onClickTrade = null;
                view_.OnBack();
            }
        }

        public void OnEnd() {
        }

        public void TutorialNext(bool is_skip)
        {
            // Runs when the first drama part finishes; with is_skip the second part is skipped and
            // TutorialEnd runs immediately.
            view_.SetTutorialTag(model_.Items, model_.Banners);
            InfoView.Create(TALVORA.Text.Manager.GetText("shop_msg"), "shop");
            Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Shop, view_.transform, Layer.Overlay);
            if (is_skip)
                TutorialEnd(is_skip);
            else
                Game.Drama.ViewOnDrama.Create(model_.igt, "002", TutorialEnd, null, null, false, TALVORA.uGUI.Layer.Overlay);
        }

        public void TutorialEnd(bool is_skip)
        {
            // Reports the tutorial's end with its id and skip flag, then builds the parts that the
            // non-tutorial branch of OnStart creates up front.
            TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
            view_.CreateCharaView();

            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Shop);
            btnBack_ = ButtonBack.Create(view_.transform, null);
            btnBack_ = ButtonBack.Create(view_.transform, null);
            if (btnBack_ != null) btnBack_.onClick = () => { scene_.OnBackScene(); };
            view_.ResetTutorialTag();
        }

        void Setup() {
            if (btnBack_ != null) btnBack_.onClick = () => { scene_.OnBackScene(); };
            // Tab index 2 goes to a single-purchase dialog, and every other tab goes to the pack
            // purchase scene.
            view_.onClick = (SCProductItem item, int tab_idx) => {
                Player.Stop();
                if (tab_idx != 2)
                {
                    Common.EventTrackerPluginManager.TrackEvent(Common.EventTrackerPluginManager.Event.PurchaseView1);
                    scene_.OnAddScene("Shop.PackBuy", new PackBuy.Argument(item));
                }
                else
                {
                    // A limited item already bought up to its limit is ignored: with a limit of 3
                    // and 3 bought, this returns before any voice or dialog.
                    if (item.is_buy_limit && item.now_buy_num >= item.limit_buy_num) return;
                    Player.Play(Game.Facility.Serif.CueSheetName, Game.Facility.Serif.GetShopConfirmVoice());
                    scene_.OnAddScene("BuyDialog", new BuyDialog.Argument(item));
                }
            };
            view_.onClickTrade = () => {
                scene_.OnAddScene("Commerce", null); 
            };
            view_.onClickGem = () => {
                // Handlers stay detached while the recovery purchase flow is open; StartControl
                // reattaches them once that flow finishes and is destroyed.
                StopControl();
                Game.Recover.Control cp_buy = Game.Recover.Control.Create(Game.Recover.Control.State.CpBuy, Game.Recover.View.Type.None, "Shop", true);
                cp_buy.onFinished = () =>
                {
                    GameObject.Destroy(cp_buy.gameObject);
                    cp_buy = null;
                    StartControl();
                };
            };
            view_.onClickSpShop = () => {
                model_.is_new_ofr = false;
                Common.EventTrackerPluginManager.TrackEvent(Common.EventTrackerPluginManager.Event.PurchaseView1);
                scene_.OnAddScene("SpecialOffer", new SpecialOffer.Argument());
            };
            view_.onClickExchange = () =>
            {
                Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                Exchange.Scene.SceneType scene_type = Context.IsLock(40) ? Exchange.Scene.SceneType.Pvp : Exchange.Scene.SceneType.Society;
                attr.arg = new Exchange.Argument(scene_type);
                scene_.OnNextScene("Exchange", attr);
            };

            // Opens the recommended product automatically, but only while recommending is enabled,
            // an id is set and no tutorial is running; the id is matched against each item's uniq.
            if (model_.is_reccomend && model_.Reccomend_id != 0 && model_.igt == null) {
                SCProductItem item = null;
                for (int i = 0; i < model_.Items.Length; ++i) { 
                    if(model_.Items[i].uniq == model_.Reccomend_id) {
                        item = model_.Items[i];
                        break;
                    }
                }

                if (item != null) {
                    // An item with more than one prize opens the pack scene with its second flag
                    // set, and a single prize goes to the buy dialog; if no item matches, nothing
                    // opens.
                    if (item.prizes.Length > 1) {
                        Common.EventTrackerPluginManager.TrackEvent(Common.EventTrackerPluginManager.Event.PurchaseView2);
                        scene_.OnAddScene("Shop.PackBuy", new PackBuy.Argument(item, true));
                    } else {
                        scene_.OnAddScene("BuyDialog", new BuyDialog.Argument(item));
                    }
                }
            }
        }
    }
}
