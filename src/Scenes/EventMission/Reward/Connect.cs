/*
 * Sends the reward list and reward claim requests for an event. Each response sets the shared
 * error flag from its result code, and the typed response and code are then passed to the caller's
 * callback.
 */
using System;
using Peltevex.Http.EventMission;

namespace Peltevex.Scenes.EventMission.Reward
{
  public class Connect
  {
    /// <summary>
    /// イベントミッション報酬一覧
    /// </summary>
    /// <param name="evt_id"> Evt Identifier. </param>
    public void RequestEventMissionRewardGet(int evt_id, Action<EventMissionRewardGetResponse, int> callback) {
			var req = EventMissionRewardGetRequest.Create(evt_id);
			Peltevex.Game.Connect.Request(req, (_res, _res_code, _error_msg) => {
        // The flag is reset on every response, so it reflects only the most recent request. The as
        // cast yields null when the response is not of the expected type, and the callback still
        // runs.
        this.error = false;
        var res = _res as EventMissionRewardGetResponse;
        if(_res_code != TALVORA.Http.Status.ErrorFlag.NONE) this.error = true;
        if(callback != null) callback(res, _res_code);
      });
    }

    /// <summary>
    /// イベントミッション報酬受け取り
    /// </summary>
    /// <param name="uniq"> Uniq. </param>
    public void RequestEventMissionRewardExec(long uniq, Action<EventMissionRewardExecResponse, int> callback) {
			var req = EventMissionRewardExecRequest.Create(uniq);
			Peltevex.Game.Connect.Request(req, (_res, _res_code, _error_msg) => {
        this.error = false;
        var res = _res as EventMissionRewardExecResponse;
        if(_res_code != TALVORA.Http.Status.ErrorFlag.NONE) this.error = true;
        if(callback != null) callback(res, _res_code);
      });
    }

    // エラーフラグ.
    public bool error;
  }
}
