/*
 * Sends an item use request for the given item id and passes the response, cast to
 * ItemUseResponse, together with the result code to the caller.
 */
using Peltevex.Http.Item;
using TALVORA.Http;

namespace Peltevex.Game.Item
{
    /// <summary>
    /// Itemの通信コネクト
    /// </summary>
    public class Connect
    {
        /// <summary>
        /// アイテム使用リクエスト
        /// </summary>
        /// <param name="id">アイテムＩＤ</param>
        /// <param name="callback">コールバック</param>
        public static void RequestItemUse(int id, System.Action<ItemUseResponse,int> callback)
        {
            ItemUseRequest req = ItemUseRequest.Create(id, 1, -1, -1);

            System.Action<TALVORA.Http.Response, int, string> dlg = (_res, _res_code, _error_msg) =>
            {
                // The as-cast yields null when the response is missing or of another type, so the
                // callback must handle a null response.
                ItemUseResponse res = _res as ItemUseResponse;

                if (callback != null)
                {
                    callback(res, _res_code);
                }
            };
			Game.Connect.Request(req, dlg, true, false, false);
        }
    }
}
