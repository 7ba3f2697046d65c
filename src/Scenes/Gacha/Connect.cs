/*
 * Thin request layer for the gacha screen. Each method sends one HTTP request through the shared
 * game connection and hands the typed response and its result code to the caller's callback.
 * Responses are cast with as, so a body of another type reaches the callback as null.
 */
using System;
using UnityEngine;
using Peltevex.Game;
using Peltevex.Http;
using Peltevex.Http.Gacha;
using Peltevex.Sys;
using Peltevex.Scenes;
using Peltevex.Common;
using Peltevex.Sys.Scene;
using Peltevex.Common.UI;
using TALVORA.Common;

namespace Peltevex.Scenes.Gacha
{
    public class Connect
    {
        // メンバ変数
        public bool error = false;

        public void RequestGacha(System.Action<GachaResponse, int> callback)
        {
            Peltevex.Game.Connect.Request(GachaRequest.Create(), (_res, _res_code, _error_msg) =>
            {
                var response = _res as GachaResponse;
                error = false;
                if (_res_code != 0)
                {
                    error = true;
                }
                if (callback != null)
                {
                    callback.Invoke(response, _res_code);
                }
            });
        }

        public void RequestGachaExec(int id, bool multi, System.Action<GachaExecResponse, int> callback)
        {
            // The multi flag goes over the wire as 1 or 0.
            Peltevex.Game.Connect.Request(GachaExecRequest.Create(id, (multi ? 1 : 0)), (_res, _res_code, _error_msg) =>
            {
                var response = _res as GachaExecResponse;
                if (callback != null)
                {
                    callback.Invoke(response, _res_code);
                }
            });
        }

        public void RequestExchangeExec(int id, System.Action<ExchangeExecResponse, int> callback)
        {
            Peltevex.Game.Connect.Request(ExchangeExecRequest.Create(id), (_res, _res_code, _error_msg) =>
            {
                var response = _res as ExchangeExecResponse;
                if (callback != null)
                {
                    callback.Invoke(response, _res_code);
                }
            });
        }

    }
}
