/*
 * Wraps the gate-dungeon request for one dungeon id. The error flag records whether the latest
 * reply had a nonzero result code, and the reply is then handed to the caller's callback.
 */
using System;
using Peltevex.Game;
using Peltevex.Http.Dungeon;
using Peltevex.Sys.Scene;
using TALVORA.Http;

namespace Peltevex.Scenes.DungeonSelect
{
    /// <summary>
    /// 通信
    /// </summary>
    public class Connect
    {
        /// <summary>
        /// 通信エラーフラグ
        /// </summary>
        public bool error = false;

        /// <summary>
        /// ダンジョンをリクエストする
        /// </summary>
        /// <param name="id"> ダンジョンのID </param>
        /// <param name="callback"> コールバック </param>
        public void RequestDungeon(int id, Action<GateDungeonResponse> callback)
        {
            Game.Connect.Request(GateDungeonRequest.Create(id),
            (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
            {
                // The 'as' cast gives null when the reply is not a GateDungeonResponse, and that
                // null goes to the callback unchanged.
                GateDungeonResponse res = _res as GateDungeonResponse;
                // The flag is cleared on every reply, so it reflects only the latest request; any
                // nonzero code, for example 1, sets it.
                error = false;
                if (_res_code != 0)
                {
                    error = true;
                }
                // The callback runs even when the flag is set, so callers must check the flag or a
                // null reply themselves.
                if (callback != null)
                {
                    callback(res);
                }
            }, true);
        }
    }
}
