/*
 * Sends the daily shop buy and update requests. Each request passes the reply, cast to its
 * response type, to the callback; the cast gives null when the reply has another type. The result
 * code and error message are not examined here.
 */
using TALVORA.Http;
using Peltevex.Game;
using Peltevex.Http.Daily;

using System;

namespace Peltevex.Scenes.Daily.Shop
{
    public class Connect
    {
        #region Original
        public void RequestDailyShopBuy(int uniq, System.Action<DailyShopBuyResponse> callback)
        {
            // The item to buy is identified by the uniq value given by the caller.
            var request = DailyShopBuyRequest.Create(uniq);

            Peltevex.Game.Connect.Request(request, (Response _res, int _res_code, string _error_msg) =>
            {
                var res = _res as DailyShopBuyResponse;

                if (callback != null) callback(res);

            }, true);
        } 
        #endregion

        #region Local

        public void RequestDailyShopUpdate(System.Action<DailyShopUpdateResponse> callback)
        {
            // Built with no arguments, unlike the buy request.
            var request = DailyShopUpdateRequest.Create();

            Peltevex.Game.Connect.Request(request, (Response _res, int _res_code, string _error_msg) =>
            {

                var res = _res as DailyShopUpdateResponse;

                if (callback != null) callback(res);

            }, true);
        } 
        #endregion
    }
}
