/*
 * Wraps the server calls for the boost screen: loading the item list for a category id, and using
 * an item. Both send through Game.Connect.Request, cast the reply with 'as', and then call the
 * callback. Only the list call updates the error flag from the result code, so the flag reflects
 * the last list request.
 */
using System;

using Peltevex.Http.Item;

using Http = TALVORA.Http;
using Sys = Peltevex.Sys;

using Peltevex.Game;

namespace Peltevex.Scenes.Boost
{
    public class Connect
    {
        public bool error;
        // アイテム一覧の読込
        public void RequestItemList(int category_id, Action<BoostListResponse> callback)
        {
            var req = BoostListRequest.Create(category_id);
            Game.Connect.Request(req, (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
            {
                BoostListResponse response = _res as BoostListResponse;
                this.error = false;
                // Any nonzero result code sets the flag, and the callback still receives the
                // possibly null response.
                if (0 != _res_code)
                {
                    this.error = true;
                }
                if (callback != null)
                {
                    callback(response);
                }
            });
        }

        // アイテム使用の為の通信
        public void RequestItemUse(int id, int num, Action<ItemUseResponse> callback)
        {
            // Only the id and count vary; the last two arguments are always -1 here.
            var req = ItemUseRequest.Create(id, num, -1, -1);
            Game.Connect.Request(req, (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
            {
                ItemUseResponse response = _res as ItemUseResponse;
                // The callback runs regardless of the result code, and the error flag is left
                // untouched.
                if (callback != null)
                {
                    callback(response);
                }
            });
        }
    }

}
