/*
 * Adapts the shared shop item view to the event shop. Create marks the view as an exchange and
 * stores the model before Setup. The overrides build the button title, the price label with the
 * event item name, the player's event item count and the shortage message from that model and the
 * text manager.
 */
using UnityEngine;
using UnityEngine.Events;
using Peltevex.Http.Game;
using Peltevex.Http.Prize;
using Peltevex.Http.Shop;
using TALVORA.uGUI;

namespace Peltevex.Scenes.EventMission.Shop
{
  public class ItemView : Peltevex.Game.Shop.ItemView
  {
    private Model model_;
    
    public new static ItemView Create(Model model, SCProductItem item_data, Transform root)
    {
      var inst = Peltevex.Sys.UI.Manager.Create<ItemView>("Prefabs/EventMission/Shop/evemt_trading_item", root);
      inst.IsExchange = true;
      // The overrides below read model_, so it is assigned before Setup runs.
      inst.model_ = model;
      inst.Setup(item_data);
      return inst;
    }

    protected override string GetButtonTitle(SCProductItem item_data)
    {
      var txt = TALVORA.Text.Manager.GetText("shop_exchange_title");
      return txt;
    }
    protected override void SetResourceIcon(SCProductItem item_data)
    {
      var num = item_data.price.ToString();
      var event_item_withoutExt = Game.EventMission.Utility.GetEventResourceItemNameWithoutExt(model_.evt_id);
      btn.TextValue = TALVORA.Text.Manager.GetText("game_icon_num", event_item_withoutExt, num);
    }

    protected override int GetResourceValue(SCProductItem item_data)
    {
      var val = model_.response.event_item;
      return val;
    }

    protected override string GetFlyText(SCProductItem item_data)
    {
      var txt = TALVORA.Text.Manager.GetText("game_less_event_item", Game.EventMission.Utility.GetItemName(model_.evt_id));
      return txt;
    }
  }
}
