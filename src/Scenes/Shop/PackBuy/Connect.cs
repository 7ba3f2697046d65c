/*
 * Sends a purchase request for a product id and offer flag and passes the reply to the callback,
 * cast to ShopBuyResponse or null if it is another type, whatever its response code.
 */
using Peltevex.Http.Shop;

namespace Peltevex.Scenes.Shop.PackBuy {
    public class Connect {
        public void RequestShopBuy(long id, int offer_flag, System.Action<ShopBuyResponse> callback) {

            Game.Connect.Request(ShopBuyRequest.Create(id, offer_flag), (res, res_code, error_msg) => {
                var message = res as ShopBuyResponse;
                if (callback != null) callback(message);
            },true,false,false);
        }
    }
}
