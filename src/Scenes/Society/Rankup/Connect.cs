/*
 * Sends the two rank-up API requests and passes each reply to a callback supplied by the caller.
 * The shared error flag records whether the most recently answered request returned a non-zero
 * result code, and Scene reads this flag to decide whether to set up the screen.
 */
using Peltevex.Http.Society;
using System;

namespace Peltevex.Scenes.Society.Rankup {
  /// <summary>
  /// 学舎ランクアップシーン通信処理
  /// </summary>
  public class Connect {
    public bool error;

    public Connect() {}

    /// <summary>
    ///  api:8003 lv_update
    /// </summary>
    public void RequestSocietyRankup (Action<SocietyRankupResponse> callback) {
      var requset = SocietyRankupRequest.Create();

      Game.Connect.Request(requset, (_res, _res_code, _error_msg) => {
        var response = _res as SocietyRankupResponse;
        // Reset on every reply so that a failure from an earlier request does not persist.
        error = false;
        if (_res_code != 0) {
          error = true;
        }
        callback?.Invoke(response);
      });
    }

    /// <summary>
    ///  api:8004 lv_update_ex
    /// </summary>
    public void RequestSocietyRankupExec (Action<SocietyRankupExecResponse> callback) {
      var requset = SocietyRankupExecRequest.Create();

      Game.Connect.Request(requset, (_res, _res_code, _error_msg) => {
        var response = _res as SocietyRankupExecResponse;
        error = false;
        if (_res_code != 0) {
          error = true;
        }
        callback?.Invoke(response);
      });
    }
  }
}
