/*
 * Sends the awaken list and awaken exec requests and passes each typed response and its result
 * code to the caller's callback.
 */
using System;
using UnityEngine;
using Peltevex.Game;
using Peltevex.Http.Awaken;

namespace Peltevex.Scenes.Awaken {
  public class Connect {
    public bool error;

    public void RequestAwaken(Action<AwakenResponse, int> callback) {
      Peltevex.Game.Connect.Request(AwakenRequest.Create(), (TALVORA.Http.Response _res, int _res_code, string _error_msg) => {
        // Any non-zero code counts as an error and stays recorded until the next request finishes.
        this.error = (_res_code != 0);
        callback((AwakenResponse)_res, _res_code);
      });
    }

    public void RequestAwakenExec(long devilUniqId, bool useScroll, Action<AwakenExecResponse, int> callback) {
      // useScroll goes to the server as 1 or 0.
      Peltevex.Game.Connect.Request(AwakenExecRequest.Create(devilUniqId, useScroll ? 1 : 0), (TALVORA.Http.Response _res, int _res_code, string _error_msg) => {
        this.error = (_res_code != 0);
        callback((AwakenExecResponse)_res, _res_code);
      }, false);
    }
  }
}
