/*
 * Sends the daily shop request and hands the typed response to the caller. The error flag is reset
 * on each reply and set when the result code is nonzero. The callback receives the reply cast to
 * DailyShopResponse, which is null when the reply has another type.
 */
using TALVORA.Http;
using Peltevex.Game;
using Peltevex.Http.Daily;

using System;

namespace Peltevex.Scenes.Daily
{
    public class Connect
    {
        public bool error;

        public void RequestDailyShop(System.Action<DailyShopResponse> callback)
        {
            var request = DailyShopRequest.Create();

            Peltevex.Game.Connect.Request(request, (Response _res, int _res_code, string _error_msg) =>
            {
                var res = _res as DailyShopResponse;

                error = false;

                if ((_res_code != 0))
                {
                    error = true;
                }

                if (callback != null) callback(res);

            }, true);
        }
    }
}
