/*
 * Runs the item list screen. On the first OnStart it builds the view from the model. StartControl
 * wires the back, sort, tab and item-click callbacks, and StopControl clears them again while a
 * dialog or sub-scene has the input. A click on an item branches on its list_type and id. It then
 * opens a confirmation or number dialog, moves to another scene, or shows a message dialog.
 * Confirmed actions go through scene_ connection calls, and their end handlers update the model,
 * player resources and list before showing a result dialog. Closing any dialog calls StartControl
 * again, so each StopControl needs a matching close path to restore input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using PeltevexHttp = Peltevex.Http;
using Peltevex.Game;
using Text = TALVORA.Text;

namespace Peltevex.Scenes.ItemList
{
    using Dialog = Peltevex.Common.UI.Dialog;
    public class Control : MonoBehaviour
    {
        Scene scene_;   // シーンへの参照
        Model model_;       // モデルへの参照
        View view_;         // ビューへの参照
        ButtonBack btnBack_;    // 戻るボタンのハンドラ.
        Dialog.View dialog_;    // ダイアログのハンドラ.
        /// <summary>
        /// Current use or sell confirmation dialog; both of its button handlers destroy its game
        /// object and clear this field before running the follow-up.
        /// </summary>
        Game.Item.ConfirmDialog check_dialog;

        public Control()
        {
        }
        public void OnInit()
        {
        }
        /// <summary>
        /// When view_ is null, OnStart builds the whole screen: the background, the list seeded
        /// from the model's tab, position, sort and filter state, the info panel, the back button
        /// and the resource bar. When view_ already exists, the screen is being re-entered, and
        /// only the devil tab is refreshed. Finally, if the model carries a tutorial drama (igt),
        /// it is played with IgtEnd as its end callback.
        /// </summary>
        public void OnStart()
        {
            Game.MainMenu.Control.Remove();
            if (view_ == null)
            {
                Game.Menu.BG.Create();
                // The last argument is true whenever any filter is selected, that is, when
                // FilterIndex is nonzero.
                view_ = View.Create(model_.Item_list, model_.First_tab, model_.first_idx, model_.last_use_item_id, model_.SortName, model_.ListAllCount, model_.FilterIndex != 0);
                InfoView.Create(Text.Manager.GetText("item_list_info"), "item_list");
                btnBack_ = ButtonBack.Create(view_.transform, null);
                Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Item, view_.transform, TALVORA.uGUI.Layer.Overlay, true);
            }
            else
            {
                if (model_.Current_tab == Tab.devil_items)
                {
                    view_.ChangeSort(model_.SortName);
                    // IsSort is cleared before rebuilding, so a later re-entry without a new sort
                    // only updates the sort label and leaves the list as it is.
                    if (model_.IsSort == true)
                    {
                        model_.IsSort = false;
                        view_.ChangeTab(model_.Current_tab, model_.Item_list, model_.ListAllCount, model_.FilterIndex != 0);
                    }
                }
            }

            if (model_.igt != null)
            {
                view_.SetIgtTag();
                Game.Drama.ViewOnDrama.Create(model_.igt, "001", IgtEnd);
            }
        }
        /// <summary>
        /// Assigns every input callback; StopControl nulls the same five. IsBack reads a null back
        /// handler as input being locked, so both methods must keep the same set.
        /// </summary>
        public void StartControl()
        {
            btnBack_.onClick = () =>
            {
                scene_.OnBackScene();
            };

            view_.onSort = () =>
            {
                // Packs the current sort and filter state from the model into the argument for the
                // SortFilter scene, which is added on top of this one.
                var arg = SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, (int)model_.FilterType, false, model_.FilterIndex, model_.filterItems1, model_.filterTab1, model_.FilterIndex, model_.filterItems2, model_.filterTab2, model_.filterMsg);
                scene_.OnAddScene("SortFilter", arg);
            };

            // Before branching, the clicked row's idx is stored in model_.arg.last_use_item_idx.
            // list_type 1 is dispatched by item id, 2 is sold battle items, 3 is devil-soul items,
            // and 4 is exchange items sold only when prize.type is Item. Any other list_type does
            // nothing.
            view_.onClickItem = (prize, num, idx) =>
            {
                Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                model_.arg.last_use_item_idx = idx;
                switch (prize.list_type)
                {
                    case 1:
                        switch (prize.id)
                        {
                            // Recovery items for PvP and dungeon are refused with a message while
                            // their content lock is still on; otherwise they go to the use
                            // confirmation.
                            case 1200:	// PVP回復薬
                                if (Context.IsLock(LockId.PvP))
                                {
                                    dialog_ = Dialog.View.Create(string.Empty, Text.Manager.GetText("item_list_not_pvp_open"), onCloseDialog, Dialog.Size.S, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
                                }
                                else
                                {
                                    CreateUseCheckDialog(prize.id, num, prize.num, UseItem);
                                }
                                break;
                            case 1300:	// ダンジョン回復薬
                                if (Context.IsLock(LockId.AreaBoss))
                                {
                                    dialog_ = Dialog.View.Create(string.Empty, Text.Manager.GetText("item_list_not_dungeon_open"), onCloseDialog, Dialog.Size.S, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
                                }
                                else
                                {
                                    CreateUseCheckDialog(prize.id, num, prize.num, UseItem);
                                }
                                break;
                            case 4100:	// 能力再振り分けアイテム 神獣のマガツヒ玉
                                // While the INGAME_BUILDUP_AWAKEN_MP tutorial is listed, a message
                                // is shown that closes through onCloseDialogNoAction, which does
                                // not refresh the list. Otherwise the player picks a summoner,
                                // with the held count and row index passed along.
                                if (Context.IsInGameTutorialList(Peltevex.Server.Define.Tutorial.INGAME_BUILDUP_AWAKEN_MP))
                                {
                                    dialog_ = Dialog.View.Create(string.Empty, Text.Manager.GetText("item_list_not_reset"), onCloseDialogNoAction, Dialog.Size.S, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
                                }
                                else
                                {
                                    attr.arg = new SelectSummoner.Argument(model_.Summoners, prize.num, idx);
                                    scene_.OnNextScene("ItemList.SelectSummoner", attr);
                                }
                                break;
                            // Ids 3200 and 4200 are facility-move items: CheckOpen either moves to
                            // that facility's scene or explains that it is locked.
                            case 3200:
                                CheckOpen(LockId.FacilityBattle);
                                break;
                            case 4200:
                                CheckOpen(LockId.FacilityAwake);
                                break;
                            // Items whose master data effect is GiveMagatamaCandidateId open a box
                            // scene. Their param string is parsed as a box id, and the box's
                            // is_select_ui flag chooses between the selection scene and the direct
                            // Confirm scene. Input is stopped before the box scene is added.
                            default:    // マガタマボックス(マガタマ玉袋)
                                PeltevexHttp.Item.SCBD tagBD = Context.FindItem(prize.id);
                                if (tagBD != null && tagBD.effect_type == (int)PeltevexHttp.Item.ItemEffectType.GiveMagatamaCandidateId)
                                {
                                    StopControl();
                                    int BDID;
                                    if (int.TryParse(tagBD.param, out BDID))
                                    {
                                        PeltevexHttp.Item.SCBDBox tagBDBox = Context.FindBox(BDID);
                                        if (tagBDBox != null)
                                        {
                                            if (tagBDBox.is_select_ui)
                                            {
                                                scene_.OnAddScene("MagatamaBox", new MagatamaBox.Argument(prize.id, tagBDBox, -1));
                                            }
                                            else
                                            {
                                                scene_.OnAddScene("MagatamaBox.Confirm", new MagatamaBox.Confirm.Argument(prize.id, -1, -1, -1, tagBDBox, null));
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    CreateUseCheckDialog(prize.id, num, prize.num, UseItem);
                                }
                                break;
                        }
                        break;
                    // A count other than 1 first asks how many to sell; exactly 1 goes straight to
                    // a sell confirmation handled by UseBattleItem.
                    case 2:
                        if (num != 1)
                        {
                            CreateSelectNumDialog(prize);
                        }
                        else
                        {
                            CreateUseCheckDialog(prize.id, num, prize.num, UseBattleItem, true);
                        }

                        break;
                    case 3:
                        // Owned devils matching the soul's id are offered for selection. With
                        // none, a message names the devil, or uses an empty name if it has no
                        // master data.
                        var devils = CheckDevilSoul(prize.id);
                        if (devils != null && 0 < devils.Length)
                        {
                            attr.arg = new SelectDevil.Argument(devils, num, Text.Manager.GetText("devil_list_msg"), idx);
                            scene_.OnNextScene("ItemList.SelectDevil", attr);
                        }
                        else
                        {   // 魂がない
                            PeltevexHttp.Devil.SCBD tagBD = Context.FindDevil(prize.id);
                            string devilName = string.Empty;
                            if (tagBD != null)
                            {
                                devilName = tagBD.name;
                            }
                            dialog_ = Dialog.View.Create(string.Empty, Text.Manager.GetText("item_list_not_have", devilName), onCloseDialog, Dialog.Size.S, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
                        }
                        break;
                    case 4:
                        if (prize.type == (int)PeltevexHttp.Prize.Type.Item)
                        {
                            if (num != 1)
                            {
                                CreateSellNumDialog(prize);
                            }
                            else
                            {
                                CreateUseCheckDialog(prize.id, num, prize.num, SellExchangeItem, true, prize);
                            }
                        }
                        break;
                    default:
                        break;
                }
            };

            view_.OnChangeTab = _tab =>
            {
                if (_tab != Tab.material_items)
                {
                    model_.CurrentMaterialFilter = FilterMaterial.all;
                }
                if (_tab == Tab.devil_items)
                {
                    view_.ChangeSort(model_.SortName);
                }
                model_.Current_tab = _tab;
                view_.ChangeTab(model_.Current_tab, model_.Item_list, model_.ListAllCount, model_.FilterIndex != 0);
            };

            view_.OnChangeFilterTab = _filter =>
            {
                model_.CurrentMaterialFilter = _filter;
                view_.ChangeTab(model_.Current_tab, model_.Item_list, model_.ListAllCount, model_.FilterIndex != 0);
            };
        }

        /// <summary>
        /// End callback of the tutorial drama: clears the tag set in OnStart and reports the
        /// tutorial end with the skip flag.
        /// </summary>
        public void IgtEnd(bool is_skip)
        {
            view_.ResetIgtTag();
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
        }

        /// <summary>
        /// Blocks all list input while a dialog or added scene is active; StartControl restores it.
        /// </summary>
        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onClickItem = null;
            view_.OnChangeTab = null;
            view_.OnChangeFilterTab = null;
            view_.onSort = null;
        }

        public void OnEnd()
        {
        }
        /// <summary>
        /// Returning false consumes the back press. An open message dialog is closed first with
        /// status 0. Next, a back button with no handler means input is stopped, so back is
        /// ignored. Only when neither applies does the scene go back. If btnBack_ was never
        /// created, the result is true.
        /// </summary>
        public bool IsBack()
        {
            if (dialog_ != null)
            {               // ダイアログ表示中は先に閉じる.
                dialog_.Close(0);
                dialog_ = null;
                return false;
            }

            if (btnBack_ != null && btnBack_.onClick == null)
            {   // 操作できない場合はBackの動作を行わない.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles the server reply for recovery items 1100, 1200 and 1300. param is the recovered
        /// amount, shown in the message and added to AP, PP or DP by id. The model's held count
        /// drops by one. The result dialog closes through onCloseDialog, which refreshes the list
        /// when its status is 0.
        /// </summary>
        void onConnectRecoveryEnd(int id, int num, int param)
        {
            string msg = string.Empty;
            var item_data = Context.FindItem(id);
            if (item_data != null)
            {
                msg = Text.Manager.GetText("item_list_used", item_data.name, GetItemEffect(item_data.id), param);
            }
            model_.UseItem(id, 1);
            if (id == 1100) { Game.PlayerInfo.Model.AddAp(param); }
            if (id == 1200) { Game.PlayerInfo.Model.AddPp(param); }
            if (id == 1300) { Game.PlayerInfo.Model.AddDp(param); }
            dialog_ = Dialog.View.Create(string.Empty, msg, onCloseDialog, Dialog.Size.S, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
        }

        /// <summary>
        /// Reply handler for ordinary used items: reduces the held count by one and shows the use
        /// message, or an empty message if the item has no master data.
        /// </summary>
        void onConnectUseEnd(int id, int num, int param)
        {
            string msg = string.Empty;
            var item_data = Context.FindItem(id);
            if (item_data != null)
            {
                msg = Text.Manager.GetText("item_list_normal_used", item_data.name);
            }
            model_.UseItem(id, 1);
            dialog_ = Dialog.View.Create(string.Empty, msg, onCloseDialog, Dialog.Size.S, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
        }

        /// <summary>
        /// In this overload param is the Macca gained. It is added to the player first, then copied
        /// into the model, and the list is redrawn before the dialog opens.
        /// </summary>
        void onConnectSaleEnd(int id, int num, int param)
        {
            string msg = string.Empty;
            var item_data = Context.FindItem(id);
            if (item_data != null)
            {
                msg = Text.Manager.GetText("item_list_sell", item_data.name, num, param);
            }
            model_.UseItem(id, num);
            Game.PlayerInfo.Model.AddMacca(param);
            model_.UpdateMacca(Game.PlayerInfo.Model.Macca);
            view_.UpdateList(model_.Item_list);
            dialog_ = Dialog.View.Create(string.Empty, msg, onCloseDialog, Dialog.Size.S, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
        }

        /// <summary>
        /// Here param.macca is the new total, not the gain. The message subtracts the current Macca
        /// before SetMacca overwrites it, so that line must stay first; for example, holding 500
        /// with a reply of 800 shows 300. The name comes from the prize text because exchange items
        /// may have no item master data.
        /// </summary>
        void onConnectSaleEnd(int id, int num, Peltevex.Http.Gacha.SCExchangeSell param)
        {
            string msg = string.Empty;
            var prize = model_.GetPrizeItem(id);
            string item_name;
            string item_icon_path;
            string item_desc;
            if (prize != null && Context.PrizeToString(prize, out item_name, out item_icon_path, out item_desc))
            {
                msg = Text.Manager.GetText("item_list_sell", item_name, num, param.macca - Game.PlayerInfo.Model.Macca);
            }
            model_.UseItem(id, num);
            Game.PlayerInfo.Model.SetMacca(param.macca);
            model_.UpdateMacca(Game.PlayerInfo.Model.Macca);
            view_.UpdateList(model_.Item_list);
            dialog_ = Dialog.View.Create(string.Empty, msg, onCloseDialog, Dialog.Size.Auto, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
        }

        /// <summary>
        /// Maps the three recovery ids to the label of the resource they restore; any other id
        /// gives an empty string.
        /// </summary>
        string GetItemEffect(int id)
        {
            string txt = string.Empty;
            switch (id)
            {
                case 1100: // AP回復薬
                    txt = Text.Manager.GetText("game_ap");
                    break;
                case 1200:	// PVP回復薬
                    txt = Text.Manager.GetText("game_pp");
                    break;
                case 1300:	// ダンジョン回復薬
                    txt = Text.Manager.GetText("game_dp");
                    break;
            }
            return txt;
        }

        /// <summary>
        /// Routes a confirmed use to the connection call for its item kind. Id 4100 sends nothing
        /// here, because clicks on it go to SelectSummoner.
        /// </summary>
        void UseItem(int id, int num)
        {
            // サーバーに送るリカバリーアイテム
            switch (id)
            {
                case 1100:
                case 1200:
                case 1300:
                    scene_.ConnectItemUse(id, num, onConnectRecoveryEnd);
                    break;
                case 4100:
                    break;
                default:
                    scene_.ConnectItemUse(id, num, onConnectUseEnd);
                    break;
            }
        }

        /// <summary>
        /// アイテム売却処理
        /// </summary>
        void SellExchangeItem(int id, int num)
        {
            // Sends an exchange item sale; the reply is handled by the onConnectSaleEnd overload
            // that reads the new Macca total.
            scene_.ConnectExchangeSell(id, num, onConnectSaleEnd);
        }

        /// <summary>
        /// Battle items are sold through the item-use connection, and the reply is handled as a
        /// sale.
        /// </summary>
        void UseBattleItem(int id, int num)
        {
            scene_.ConnectItemUse(id, num, onConnectSaleEnd);
        }

        /// <summary>
        /// 確認ダイアログ作成
        /// </summary>
        void CreateUseCheckDialog(int id, int num, int have_num, Action<int, int> call_back, bool is_sell = false, PeltevexHttp.Item.SCPrizeItem item_data = null)
        {
            // Stops input first; either dialog button later restarts it. The name comes from item
            // master data, or from the prize text when there is none. have is num for a sale and 1
            // for a use, and stays 0 if neither name source exists. Agree runs call_back(id, num).
            // Close calls onCloseDialog(-1), which restarts input without redrawing the list.
            StopControl();
            string msg = string.Empty;
            int have = 0;
            var item_data2 = Context.FindItem(id);
            if (item_data2 != null)
            {
                if (is_sell)
                {
                    msg = Text.Manager.GetText("item_list_sell_check", item_data2.name);
                    have = num;
                }
                else
                {
                    msg = Text.Manager.GetText("item_list_use_check", item_data2.name, num);
                    have = 1;
                }
            }
            else
            {
                string item_name, item_path, item_desc;
                if (item_data != null && Context.PrizeToString(item_data, out item_name, out item_path, out item_desc))
                {
                    if (is_sell)
                    {
                        msg = Text.Manager.GetText("item_list_sell_check", item_name);
                        have = num;
                    }
                    else
                    {
                        msg = Text.Manager.GetText("item_list_use_check", item_name, num);
                        have = 1;
                    }
                }
            }

            // Sale price for the confirmation: the first list entry with this id gives its unit
            // sales times num, e.g. 50 × 3 = 150. It stays 0 when the id is not in the list.
            int sales_num = 0;
            for (var i = 0; i < model_.Item_list.Length; i++)
            {
                if (model_.Item_list[i].id == id)
                {
                    sales_num = model_.Item_list[i].sales * num;
                    break;
                }
            }

            check_dialog = Game.Item.ConfirmDialog.Create(item_data2, 0, msg, have, have_num, is_sell, sales_num, "item_list", item_data);
            check_dialog.onClickAgree = () =>
            {
                UnityEngine.Object.Destroy(check_dialog.gameObject);
                check_dialog = null;
                call_back(id, num);
            };
            check_dialog.onClickClose = () =>
            {
                UnityEngine.Object.Destroy(check_dialog.gameObject);
                check_dialog = null;
                onCloseDialog(-1);
            };
        }

        /// <summary>
        /// Lets the player pick from 0 up to the held count. Choosing 0 ends the flow with input
        /// still active; any other count opens a sell confirmation routed to UseBattleItem.
        /// </summary>
        void CreateSelectNumDialog(PeltevexHttp.Item.SCPrizeItem item_data)
        {
            string dialogMsg = string.Empty;
            PeltevexHttp.Item.SCBD item = Context.FindItem(item_data.id);
            if (item != null)
            {
                dialogMsg = Text.Manager.GetText("item_list_dialog_sell", item.name);
            }
            NumSelectDialog.Create(item_data.num, Game.PlayerInfo.ResourceType.Gold, dialogMsg, (select_num) =>
            {
                if (select_num != 0)
                {
                    CreateUseCheckDialog(item_data.id, select_num, item_data.num, UseBattleItem, true);
                }
            }, "item_list");
        }

        /// <summary>
        /// Same as CreateSelectNumDialog but for exchange items: the name comes from the prize
        /// text, and the prize is passed on so the confirmation can name it. The sale goes through
        /// SellExchangeItem.
        /// </summary>
        void CreateSellNumDialog(PeltevexHttp.Item.SCPrizeItem item_data)
        {
            string dialogMsg = string.Empty;
            string item_name;
            string item_icon_path;
            string item_desc;
            if (Context.PrizeToString(item_data, out item_name, out item_icon_path, out item_desc))
            {
                dialogMsg = Text.Manager.GetText("item_list_dialog_sell", item_name);
            }
            NumSelectDialog.Create(item_data.num, Game.PlayerInfo.ResourceType.Gold, dialogMsg, (select_num) =>
            {
                if (select_num != 0)
                {
                    CreateUseCheckDialog(item_data.id, select_num, item_data.num, SellExchangeItem, true, item_data);
                }
            }, "item_list");
        }

        /// <summary>
        /// 魂を保持しているか確認
        /// </summary>
        PeltevexHttp.Devil.SCDevil[] CheckDevilSoul(int id)
        {
            // Collects every owned devil whose id matches; returns an empty array when the model
            // has no devil list or none match.
            List<PeltevexHttp.Devil.SCDevil> list = new List<PeltevexHttp.Devil.SCDevil>();
            if (model_.Devils != null)
            {
                for (var i = 0; i < model_.Devils.Length; i++)
                {
                    if (model_.Devils[i].id == id)
                    {
                        list.Add(model_.Devils[i]);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Besides the lock itself, the battle facility stays locked while the INGAME_ITEM tutorial
        /// is listed. When unlocked, the battle facility opens SpecialDungeonList with argument 1
        /// and the awaken facility opens Awaken. When locked, a message names the destination. For
        /// any other lock_id nothing happens when unlocked, and the message has an empty
        /// destination when locked.
        /// </summary>
        void CheckOpen(int lock_id)
        {
            bool isLocked = Context.IsLock(lock_id);
            if (lock_id == LockId.FacilityBattle)
            {
                //初回チュートリアル中はロックしておく
                isLocked |= Context.IsInGameTutorialList(Peltevex.Server.Define.Tutorial.INGAME_ITEM);
            }

            if (!isLocked)
            {
                Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                switch (lock_id)
                {
                    case LockId.FacilityBattle:
                        attr.arg = new SpecialDungeonList.Argument(1);
                        scene_.OnNextScene("SpecialDungeonList", attr);
                        break;
                    case LockId.FacilityAwake:
                        scene_.OnNextScene("Awaken", null);
                        break;
                }
            }
            else
            {
                string tex = string.Empty;
                switch (lock_id)
                {
                    case LockId.FacilityBattle:
                        tex = Text.Manager.GetText("item_list_move_db");
                        break;
                    case LockId.FacilityAwake:
                        tex = Text.Manager.GetText("item_list_move_awaken");
                        break;
                }
                string msg = Text.Manager.GetText("item_list_not_move", tex);
                dialog_ = Dialog.View.Create(string.Empty, msg, onCloseDialogNoAction, Dialog.Size.S, TALVORA.uGUI.Layer.System, Dialog.Button.Close);
            }
        }

        /// <summary>
        /// Close handler that restarts input without redrawing the list.
        /// </summary>
        void onCloseDialogNoAction(int status)
        {
            dialog_ = null;
            StartControl();
        }
        /// <summary>
        /// Status 0 redraws the list from the model before input is restarted; other statuses, such
        /// as -1 from the confirmation's close button, skip the redraw.
        /// </summary>
        void onCloseDialog(int status)
        {
            if (status == 0)
            {
                view_.UpdateList(model_.Item_list);
            }
            dialog_ = null;
            StartControl();
        }
    }
}
