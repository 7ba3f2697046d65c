/*
 * Drives the event shop. OnStart builds the background, menus, view, info text and back button
 * once. StartControl wires the back button and item clicks, and StopControl clears them. An item
 * at its purchase limit only shows a message. Otherwise PaymentDialog works out how many can be
 * bought, and either buys one directly or first asks for a quantity. OnBuy shows the payment
 * confirmation and sends the exchange request. On success it updates the item count and list,
 * refreshes the view and shows a result dialog whose close restores input.
 */
using System;
using UnityEngine;
using Peltevex.Http.EventMission;
using Peltevex.Game;
using SCProductItem = Peltevex.Http.Shop.SCProductItem;


namespace Peltevex.Scenes.EventMission.Shop
{
  public class Control : MonoBehaviour
  {
    /// <summary>
    /// Fallback cap on a single quantity when the response gives no positive buy_max.
    /// </summary>
    private const int LIMIT_BUY_MAX = 1000;
    
    private Scene scene_;
    private Model model_;
    private View view_;
    
    private Peltevex.Common.UI.ButtonBack btnBack_;
    private Peltevex.Common.UI.PaymentDialog confirm_dialog_;
    private Peltevex.Game.PlayerInfo.ResourceView resourceViewWithChooseNum;

    // connect.
    private Connect connect_ = new Connect();

    // Use this for initialization
    public void OnInit() {
      Peltevex.Game.EventMission.BGView.NotRemoveOnce();
    }
    public void OnStart() {
      if(view_ == null) {
        Peltevex.Game.EventMission.BGView.Create(Game.EventMission.Utility.GetEventResourceBGName(model_.evt_id));
        Peltevex.Game.MainMenu.Control.Open(Peltevex.Game.MainMenu.Scene.None);
        Peltevex.Game.Chat.Control.Create(Peltevex.Game.Chat.Scene.Normal);
        
        view_ = View.Create(model_);
        Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("event_mission_shop_info"), "eventmission_shop");
        btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);
      }
    }

    public void StartControl() {
      Peltevex.Game.MainMenu.Control.Start();
      Peltevex.Game.Chat.Control.EnableControl();

      btnBack_.onClick = ()=>{ scene_.OnBackScene(); };
      view_.onClick = (_item) => {
        // Only items flagged as limited are checked here. Others go straight to the quantity
        // calculation.
        if (_item.is_buy_limit && _item.now_buy_num >= _item.limit_buy_num) {
          Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("game_less_exchange_limit"));
        }
        else {
          PaymentDialog(_item);
        }
      };
    }
    public void StopControl() {
      Peltevex.Game.MainMenu.Control.Stop();
      Peltevex.Game.Chat.Control.DisableControl();

      btnBack_.onClick = null;
      view_.onClick = null;
    }

    public void OnEnd() {

    }

    /// <summary>
    /// Example: a price of 30 with 100 owned gives 3. With a limit of 5 and 4 already bought, this
    /// drops to min(3, 1) = 1, so OnBuy runs at once. With no limit and 1500 affordable, a buy_max
    /// of 0 caps the count at 1000 and sets isMaxFlag. A price of 0 leaves max_num at 0, and a
    /// result of 0 or less opens nothing.
    /// </summary>
    private void PaymentDialog(SCProductItem _item) {
      model_.buyItem = _item;
      int need_event_item = _item.price;
      int now_event_item = model_.response.event_item;
      int max_num = 0;
      bool isMaxFlag = false;
      if (need_event_item > 0)
      {
        max_num = now_event_item / need_event_item;
      }
      // 回数制限を省く
      if (_item.limit_buy_num > 0)
      {
        max_num = Mathf.Min(max_num, _item.limit_buy_num - _item.now_buy_num);
      }
      else
      {
        int buy_num_max = model_.response.buy_max > 0 ? model_.response.buy_max : LIMIT_BUY_MAX;
        if ((isMaxFlag = (max_num > buy_num_max)))
          max_num = buy_num_max;
      }

      if (max_num == 1)
      {
        OnBuy(_item, 1);
      }
      else if (max_num > 1)
      {
        OnChooseNum(_item, max_num, isMaxFlag);
      }
    }

    private void OnBuy(SCProductItem item, int num)
    {
      // Input stays off while the confirmation and request are pending.
      StopControl();

      var prize = new Http.Prize.SCPrize(item.prizes[0]);
      // The shown prize count and price are scaled by the quantity; for example, 3 at a price of
      // 30 gives 90.
      prize.num *= num;
      var all_price = item.price * num;

      var item_name = Peltevex.Game.EventMission.Utility.GetEventResourceItemName(model_.evt_id);
      var item_name_withoutExt = Peltevex.Game.EventMission.Utility.GetEventResourceItemNameWithoutExt(model_.evt_id);

      confirm_dialog_ = Peltevex.Common.UI.PaymentDialog.Create(
                          prize, all_price, Peltevex.Game.PlayerInfo.ResourceType.None, 
                          "eventmission_shop", string.Empty, item_name, 
                          item_name_withoutExt,
                          model_.response.event_item, false);

      confirm_dialog_.onBuy = ()=> {
        // The confirmation is removed before the request is sent. Input comes back later through
        // the result dialog or the error path.
        UnityEngine.Object.Destroy(confirm_dialog_.gameObject); 
        // 通信
        this.connect_.RequestEventMissionShopExec(item.uniq, num, (_res, _res_code)=>{
          // An error code restores input. A null response without one removes the background and
          // returns to the title.
          if(_res_code > TALVORA.Http.Status.ErrorFlag.NONE) {
            this.StartControl();
            return;
          }
          if(_res != null && _res_code == TALVORA.Http.Status.ErrorFlag.NONE) { // レスポンスが正常に帰ってきた時
            // Input is not restarted here; it returns when the success dialog closes with status
            // 0.
            model_.response.event_item = _res.event_item; // ゲームコインを更新
            model_.response.item_list = _res.item_list;  // アイテムを更新
            view_.Refresh(model_);
            ConfirmDialogSuccess(_res);
          } else { // 404.
            Peltevex.Game.EventMission.BGView.Remove();
            Peltevex.Common.Static.ReturnTitle();
          }
        });
      };  

      // Closing without buying removes the dialog and restores input straight away.
      confirm_dialog_.onClosed = ()=> {  
        UnityEngine.Object.Destroy(confirm_dialog_.gameObject);
        confirm_dialog_ = null;
        StartControl();
      };  

      confirm_dialog_.onItem = (_prize) => {  
        Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(_prize, false));
      };  
    }

    private void ConfirmDialogSuccess(EventMissionShopExecResponse res)
    {
      // Both the close callback and the status callback go through onCloseDialog, and only status
      // 0 restarts input.
      new Peltevex.Common.UI.Dialog.Control(string.Empty, res.dialog_msg, 
                                          () => { onCloseDialog(0); },
                                          onCloseDialog, 
                                          Peltevex.Common.UI.Dialog.Size.S,
                                          Peltevex.Common.UI.Dialog.Button.Close);
    }

    private void onCloseDialog(int status)
    {
      if(status == 0) {
        StartControl();
      }
    }

    // 数量選択用
    private void OnChooseNum(SCProductItem item, int max_num, bool isMaxFlag)
    {
      // The capped variant also passes max_num into the text.
      string message = isMaxFlag ? TALVORA.Text.Manager.GetText("event_mission_top_shop_exchange_msg_with_max", item.name, max_num) : TALVORA.Text.Manager.GetText("event_mission_top_shop_exchange_msg", item.name);

      var chooseScreen = Peltevex.Common.UI.NumSelectDialog.Create(max_num, 
                                                                  Peltevex.Game.PlayerInfo.ResourceType.None, 
                                                                  message, 
                                                                  (int value) => {

        // アイテムを選択
        if (resourceViewWithChooseNum != null) UnityEngine.Object.Destroy(resourceViewWithChooseNum.gameObject);
        
        // A chosen value of 0 buys nothing. The resource view is removed either way.
        if (value != 0) 
          OnBuy(item, value);

      }, "eventmission_shop");

      // Shows the player's current event item count, parented to the quantity dialog on the
      // overlay layer.
      int item_value = model_.response.event_item;
      var item_name = Peltevex.Game.EventMission.Utility.GetEventResourceItemName(model_.evt_id);
      resourceViewWithChooseNum = Peltevex.Game.PlayerInfo.ResourceView.CreateSingle(item_name, 
                                                                                    item_value, 
                                                                                    chooseScreen.transform,
                                                                                    TALVORA.uGUI.Layer.Overlay);
    }
  }
}
