/*
 * Sends the event shop list and exchange requests. Each response sets the shared error flag from
 * its result code, and the typed response and code are then passed to the caller's callback.
 */
using System;
using Peltevex.Http.EventMission;

namespace Peltevex.Scenes.EventMission.Shop
{
  public class Connect
  {
    /// <summary>
    /// イベント中のイベントショップ情報を取得
    /// </summary>
    /// <param name="evt_id"> Evt Identifier. </param>
    public void RequestEventMissionShopGet(int evt_id, Action<EventMissionShopGetResponse, int> callback) {
			var req = EventMissionShopGetRequest.Create(evt_id);
			Peltevex.Game.Connect.Request(req, (_res, _res_code, _error_msg) => {
        this.error = false;
        var res = _res as EventMissionShopGetResponse;
        if(_res_code != TALVORA.Http.Status.ErrorFlag.NONE) this.error = true;
        if(callback != null) callback(res, _res_code);
      });
    }

    /// <summary>
    /// イベントショップ交換
    /// </summary>
    /// <param name="uniq">アイテムID</param>
    /// <param name="num">交換数</param>
    public void RequestEventMissionShopExec(long uniq, int num, Action<EventMissionShopExecResponse, int> callback)
    {
      var req = EventMissionShopExecRequest.Create(uniq, num);
      Peltevex.Game.Connect.Request(req, (_res, _res_code, _error_msg) => {
        // The flag is cleared on every response, so it reflects only the last request. A response
        // of another type reaches the callback as null.
        this.error = false;
        var res = _res as EventMissionShopExecResponse;
        if(_res_code != TALVORA.Http.Status.ErrorFlag.NONE) this.error = true;
        if(callback != null) callback(res, _res_code);
      });
    }

    // エラーフラグ.
    public bool error;
  }
}
