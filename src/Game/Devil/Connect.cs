/*
 * Sends single-devil requests through Game.Connect.Request, so the shared response handling runs
 * first. The caller then gets the response cast to the expected type.
 */
using Peltevex.Http.Devil;

namespace Peltevex
{
    namespace Game
    {
        namespace Devil
        {
            public class Connect
            {
                public void RequestDevilDescription(int id, System.Action<DevilDescriptionResponse> callback)
                {
                    Game.Connect.Request(
                        DevilDescriptionRequest.Create(id),
                        (_res, _res_code, _error_msg) =>
                        {
                            // The as cast gives null when the response is null or of another type.
                            // The result code and error message are not passed on, so callbacks
                            // must handle null.
                            var ddRes = _res as DevilDescriptionResponse;
                            if (callback != null) callback(ddRes);
                        }
                    );
                }

                public void RequestDevilWatch(long uniq, System.Action<DevilWatchResponse> callback)
                {
                    Game.Connect.Request(
                        DevilWatchRequest.Create(new long[] { uniq }),
                        (_res, _res_code, _error_msg) =>
                        {
                            var dwRes = _res as DevilWatchResponse;
                            if (callback != null) callback(dwRes);
                        }
                    );
                }

                public void RequestDevilLock(long uniq, bool is_lock, System.Action<DevilLockResponse> callback)
                {
                    // The bool is sent as 1 for lock and 0 for unlock. RequestDevilWatch likewise
                    // wraps its single id in a one-element array.
                    Game.Connect.Request(
                        DevilLockRequest.Create(uniq, is_lock ? 1 : 0),
                        (_res, _res_code, _error_msg) =>
                        {
                            var dwRes = _res as DevilLockResponse;
                            if (callback != null) callback(dwRes);
                        }
                    );
                }
            }
        }
    }
}
