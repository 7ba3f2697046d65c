/*
 * Sends a user age change request with the given year, month and day through Game.Connect.Request
 * and hands the typed response to the optional callback.
 */
using System;
using UnityEngine;
using TALVORA.HttpRequest.InAppPurchase;


namespace Peltevex.Common.InAppPurchase
{
    public class Connect
    {
        /// <summary>
        /// ユーザーAge更新
        /// </summary>
        public static void RequestUserAgeChangeExec(int year, int month, int day, Action<UserAgeChangeExecResponse> callback)
        {
            Game.Connect.Request(
                UserAgeChangeExecRequest.Create(year, month, day)
                , (_res, _res_code, _error_msg /* 使用しない */) =>
                {
                    // The as-cast yields null when the result is null or of another type, so the
                    // callback can receive null.
                    var response = _res as UserAgeChangeExecResponse;
                    callback?.Invoke(response);
                }
                , true, false, false);
        }

    }
}
