/*
 * Sends the home request with the AR flag as 1 or 0, resets error on each reply and sets it for a
 * non-zero result code, then passes the reply, possibly null, and the code to the callback.
 */
using TALVORA.Http;
using System;
using Peltevex.Http.Dungeon;
using Peltevex.Http.Home;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.Shop;

namespace Peltevex.Scenes.Home
{
  public class Connect
  {
    public bool error;

    public void RequestHome(bool isArSupported, Action<HomeResponse, int> callback)
    {
      Game.Connect.Request(HomeRequest.Create((isArSupported ? 1 : 0)), (_res, _res_code, _error_msg) =>
      {
        var res = _res as HomeResponse;
        error = false;
        if (_res_code != 0)
        {
          // 通信エラー
          error = true;
        }

        if (callback != null)
        {
          callback(res, _res_code);
        }
      });
    }

  }
}
