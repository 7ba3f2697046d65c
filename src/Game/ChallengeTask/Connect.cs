/*
 * Sends the two challenge task requests through Game.Connect: the task list, and the reward
 * receipt for a task id. Each callback gets the response cast with as to its expected type, which
 * gives null when the response is missing or of another type, together with the result code. The
 * error message is not passed on. Control treats a code above 0 as failure.
 */
using System;
using Peltevex.Http.ChallengeTask;

namespace Peltevex.Game.ChallengeTask
{
    public class Connect
    {
        public void RequestChallengeTaskList(Action<ChallengeTaskResponse, int> callback)
        {
            Game.Connect.Request(
                ChallengeTaskRequest.Create(),
                (_res, _res_code, _error_msg) =>
                {
                    var toyui_res = _res as ChallengeTaskResponse;
                    if (callback != null)
                    {
                        callback(toyui_res, _res_code);
                    }
                });
        }

        public void RequestChallengeTaskReceive(int id, int is_list, Action<ChallengeTaskReceiveResponse, int> callback)
        {
            Game.Connect.Request(
                ChallengeTaskReceiveRequest.Create(id, is_list),
                (_res, _res_code, _error_msg) =>
                {
                    var toyui_res = _res as ChallengeTaskReceiveResponse;
                    if (callback != null)
                    {
                        callback(toyui_res, _res_code);
                    }
                });
        }
    }
}
