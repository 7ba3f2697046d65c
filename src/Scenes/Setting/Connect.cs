/*
 * Requests the settings from the server and sets error when the reply has a nonzero result code.
 * The callback runs in both cases with the response cast to SettingResponse, which is null if the
 * cast fails.
 */
using System;
using Peltevex.Http.Setting;

namespace Peltevex.Scenes.Setting
{
    /// <summary>
    /// 設定取得通信
    /// </summary>
    public class Connect
    {
        public bool error;

        public void RequestSetting(Action<SettingResponse> callback)
        {
            Peltevex.Game.Connect.Request(SettingRequest.Create(), (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
            {
                SettingResponse res = _res as SettingResponse;
                // Reset on every reply, so the flag reflects only the latest request.
                error = false;
                if (_res_code != 0)
                {
                    error = true;
                }
                if (callback != null)
                {
                    callback(res);
                }
            }, true, false, false);
        }
    }
}
