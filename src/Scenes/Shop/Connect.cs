/*
 * Sends the shop request and passes the reply to the callback, cast to ShopResponse or null if it
 * is another type.
 */
using Peltevex.Http.Shop;

namespace Peltevex.Scenes.Shop {
    public class Connect {
        public bool error = false;

        public void RequestShop(System.Action<ShopResponse> callback) {
            Game.Connect.Request(ShopRequest.Create(), (res, res_code, error_msg) => {
                var message = res as ShopResponse;
                // Reset on every reply, so error reflects only the latest request's nonzero
                // response code.
                error = false;
                if(res_code != 0) 
                    error = true; 
                if (callback != null) callback(message);
            }, false);
        }
    }
}
