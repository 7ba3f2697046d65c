/*
 * Wraps the shared request helpers for AR devil calls. The summon request is sent with no
 * callback. The list request records whether the result code showed an error before it passes the
 * response to the caller.
 */
using System;
using UnityEngine;

using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Http.Devil;
using Peltevex.Http.AR;
using TALVORA.Http;

namespace Peltevex.Scenes.AR
{
    public class Connect
    {
        /// <summary>
        /// Set again on each list response: true when the result code is nonzero.
        /// </summary>
        public bool error = false;

        public static void RequestDevilSummonAR(int id)
        {
            Peltevex.Common.Connect.RequestBack(DevilSummonARRequest.Create(id),null,false);
        }

        public void RequestDevilList(Action<ARDevilListResponse> callback,int is_ar = 0)
        {
            var request = ARDevilListRequest.Create();
            // is_ar is ignored.
            Peltevex.Game.Connect.Request(request,(Response _res,int _res_code,string _error_msg)=>{
                var response = _res as ARDevilListResponse;
                error = false;
                if(_res_code != 0)//エラー系
                {
                    error = true;
                }
                // Called even on error, and response is null when the result is not an
                // ARDevilListResponse. Callers should check error.
                callback?.Invoke(response);
            }, false);
        }
    }
}
