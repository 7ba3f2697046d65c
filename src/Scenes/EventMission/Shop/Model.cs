/*
 * Holds the event ID, the shop response, and buyItem, which PaymentDialog sets to the item being
 * bought.
 */
using Peltevex.Http.Drama;
using Peltevex.Http.EventMission;
using Peltevex.Http.Shop;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.EventMission.Shop
{
  public class Model
  {
    public int evt_id;
    public EventMissionShopGetResponse response;
    
    public bool receiveIsBuy;
    public SCProductItem buyItem;
  }

  public class Result {
  }
}
