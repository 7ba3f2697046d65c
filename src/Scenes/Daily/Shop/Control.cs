/*
 * Runs the daily shop screen. On first start it builds the background, the main view, the info
 * view, the info bar and the back button, then plays a tutorial whose end hands over input.
 * StartControl binds the view's callbacks and rebinds any update, payment or upgrade dialog that
 * is still open; StopControl unhooks them. Each server request is bracketed by StopControl before
 * it is sent and StartControl in its callback. One isPressed flag blocks a second action while a
 * dialog, sub-scene or back navigation is in progress. Successful responses change the shared
 * Model in place, and the view is redrawn from it.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Daily.Shop
{
	public class Control : MonoBehaviour
	{
        /// <summary>
        /// Sends the lineup refresh and buy requests; the callbacks here call StartControl again
        /// whether or not a response object came back.
        /// </summary>
        private Connect connect = new Connect();
        private Scene scene_;
        private Model model_;
        private View view_;

        private Common.UI.ButtonBack btnBack_;
        private Game.InfoBarView infoBar;
        private UpdateView updateView;
        private Common.UI.PaymentDialog confirmView;

        private Game.Upgrade.Control upgradeView;

        /// <summary>
        /// The item the open payment dialog is for. It is set when the view reports a buy tap and
        /// cleared on a successful purchase or when the dialog closes, so a later buy press with no
        /// item does nothing.
        /// </summary>
        private Http.Daily.SCItem _buy_item;

        /// <summary>
        /// While true, every view and back-button handler returns at once. Opening a dialog,
        /// sub-scene or back navigation sets it; dialog close callbacks and each StartControl clear
        /// it. Scene.OnBackScene also checks it.
        /// </summary>
        public bool isPressed;

        public void OnInit()
		{
		}

        public void OnStart()
        {
            // The UI is built only once, so a repeated OnStart with the view already present does
            // nothing.
            if (view_ == null)
            {
                Game.Shop.BG.Create();

                view_ = View.Create(model_.items, model_.update_price, model_.update_ts, model_.facility.CanUpgrade());

                Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("daily_shop_msg"), "daily_shop");

                infoBar = Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("daily_info"), view_.transform);

                btnBack_ = Common.UI.ButtonBack.Create(view_.transform, null);

                // OnTutorialEnd runs when this tutorial finishes or is skipped.
                Game.Tutorial.Utility.Play(model_.igt, 311, "001", OnTutorialEnd);
            }
        }

        /// <summary>
        /// Input stays off while the tutorial end is reported: success restores control, failure
        /// sends the player back to the title.
        /// </summary>
        private void OnTutorialEnd(bool is_skip)
        {
            StopControl();
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip, () => 
            {
                StartControl();
            }, (res) =>
            {
                Common.Static.ReturnTitle();
            });
        }

		public void StartControl()
		{
            // The three actions below bind dialog callbacks. They are locals so the same binding
            // runs when a dialog is first opened and when StartControl rebinds a dialog that was
            // already open.
            Action _updateViewAction = () =>
            {
                updateView.onClick = () =>
                {
                    // Example: with 120 CP and an update_price of 100 the request is sent; with 90
                    // CP the CP purchase flow opens instead and no request is made.
                    if (Game.PlayerInfo.Model.User.cp >= model_.update_price)
                    {
                        StopControl();
                        connect.RequestDailyShopUpdate((Http.Daily.DailyShopUpdateResponse _res) =>
                        {
                            if (_res != null)
                            {
                                // The response replaces the lineup and the reset time but not
                                // update_price, so the price deducted from local CP is the same
                                // one shown again.
                                model_.items = _res.items;
                                model_.update_ts = _res.update_ts;
                                Game.PlayerInfo.Model.SubCp(model_.update_price);
                                view_.Refresh(model_.items, model_.update_price, model_.update_ts);
                                updateView.Close();
                            }
                            // This runs even for a null response, so input comes back after a
                            // failed request while the update dialog stays open.
                            StartControl();
                        });
                    }
                    else
                    {
                        Game.Recover.Control.Create(Game.Recover.Control.State.CpBuySelect, Game.Recover.View.Type.None, null, true);
                    }
                    isPressed = true;
                };

                // Fires after the dialog's closing animation. Dropping the reference keeps
                // StartControl and StopControl from touching the destroyed dialog.
                updateView.onClosed = () =>
                {
                    updateView = null;
                    isPressed = false;
                };
            };

            Action _confirmViewAction = () =>
            {
                confirmView.onBuy = () =>
                {
                    if (_buy_item == null)
                    {
                        return;
                    }
                    StopControl();
                    connect.RequestDailyShopBuy(_buy_item.uniq, (Http.Daily.DailyShopBuyResponse _res) =>
                    {
                        if (_res != null)
                        {
                            confirmView.Close();
                            // Marking the item bought in the shared array is what makes its button
                            // grey with the bought mark on the next redraw. Local macca drops by
                            // the item's price.
                            _buy_item.is_bought = true;
                            Game.PlayerInfo.Model.SubMacca(_buy_item.price);
                            _buy_item = null;
                            new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("daily_shop_bought_msg"), null, (index) =>
                            {
                                 // Closing the message reruns the scroll's row updates, so the
                                 // bought item redraws with its new state.
                                 view_.Refresh();
                            }, Common.UI.Dialog.Size.S, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
                        }
                        // As with the refresh request, control returns even when the purchase
                        // response is null; the payment dialog then stays open.
                        StartControl();
                    });
                    isPressed = true;
                };

                confirmView.onItem = (Http.Prize.SCPrize prize) =>
                {
                    Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, false));
                };

                confirmView.onClosed = () =>
                {
                    confirmView = null;
                    _buy_item = null;
                    isPressed = false;
                };
            };

            Action _upgradeViewAction = () =>
            {
                upgradeView.onUpgrade = (Http.Facility.SCFacility ugFac) =>
                {
                    // The upgraded facility replaces model_.facility, so the next upgrade dialog
                    // starts from it, and the badge shows whether it can be upgraded further.
                    model_.facility = ugFac;
                    view_.SetUpgradeBadge(ugFac);
                };

                upgradeView.onClose = (upgraded) =>
                {
                    isPressed = false;
                };
            };

            // Each StartControl reopens input, since callers run it only after a request or the
            // tutorial has finished.
            isPressed = false;

            btnBack_.onClick = () =>
            {
                if (isPressed)
                {
                    return;
                }
                // Scene.OnBackScene checks isPressed too; it is still false at this point, so the
                // scene goes back, and the flag then blocks repeated taps.
                scene_.OnBackScene();
                isPressed = true;
            };

            view_.onUpdate = () =>
            {
                if (isPressed)
                {
                    return;
                }
                // The dialog shows model_.update_price and joins the daily_shop UI group, which
                // Scene clears when it is destroyed.
                updateView = UpdateView.Create(model_.update_price, "daily_shop");
                _updateViewAction();
                isPressed = true;
            };

            view_.onBuy = (item) =>
            {
                if (isPressed)
                {
                    return;
                }
                _buy_item = item;
                // The tapped item is remembered in _buy_item so that the dialog's buy callback
                // knows what to request.
                confirmView = Common.UI.PaymentDialog.Create(item, item.price, Game.PlayerInfo.ResourceType.Gold, "daily_shop", string.Empty, string.Empty, string.Empty, 0);
                _confirmViewAction();
                isPressed = true;
            };

            view_.onDetail = (prize) =>
            {
                if (isPressed)
                {
                    return;
                }
                // Only Item, Devil and Magatama prizes open a detail scene. Other types, and
                // magatama prizes without mgtm data, leave isPressed false, so input stays open.
                switch (prize.type)
                {
                    case (int)Http.Prize.Type.Item:
                        scene_.OnAddScene("ItemSimple", new ItemSimple.Argument(prize, false));
                        isPressed = true;
                        break;
                    case (int)Http.Prize.Type.Devil:
                        var devil = new Http.Devil.SCDevil();
                        var bd = Common.Context.FindDevil(prize.id);
                        // The devil is built from the base data found by prize id. If prize.param
                        // parses as an int it becomes the arc; otherwise TryParse leaves arc at 0.
                        devil.createFrom(bd);
                        int.TryParse(prize.param, out devil.arc);
                        scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(devil, false));
                        isPressed = true;
                        break;
                    case (int)Http.Prize.Type.Magatama:
                        if (prize.mgtm != null)
                        {
                            scene_.OnAddScene("MagatamaSimple", new MagatamaSimple.Argument(prize.mgtm, false, false));
                            isPressed = true;
                        }
                        break;
                }
            };

            view_.onUpgrade = () =>
            {
                if (isPressed)
                {
                    return;
                }
                upgradeView = new Game.Upgrade.Control(model_.facility);
                _upgradeViewAction();
                isPressed = true;
            };

            // Rebinds dialogs that stayed open across a StopControl/StartControl pair, for example
            // the update dialog after a failed request, and remounts their back-key handling.
            if (updateView != null)
            {
                _updateViewAction();
                updateView.Enable();
            }
            if (confirmView != null)
            {
                _confirmViewAction();
                confirmView.Enable();
            }
            if (upgradeView != null)
            {
                _upgradeViewAction();
            }
        }

        /// <summary>
        /// Unhooks the view and dialog callbacks and unmounts the dialogs' back keys so nothing
        /// reacts while a request or the tutorial runs. The info bar is closed for good here;
        /// StartControl does not bring it back.
        /// </summary>
        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onUpdate = null;
            view_.onBuy = null;
            view_.onDetail = null;

            if (infoBar != null)
            {
                infoBar.Close();
                infoBar = null;
            }

            if (updateView != null)
            {
                updateView.onClick = null;
                updateView.onClosed = null;
                updateView.Disable();
            }
            if (confirmView != null)
            {
                confirmView.onBuy = null;
                confirmView.onItem = null;
                confirmView.onClosed = null;
                confirmView.Disable();
            }

            if (upgradeView != null)
            {
                upgradeView.onUpgrade = null;
                upgradeView.onClose = null;
            }
        }

        public void OnEnd()
		{
		}
    }
}
