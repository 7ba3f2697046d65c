/*
 * Every game request passes through shared handling before the caller's callback. A zero result
 * code pushes any returned orders and applies the lock flag. Nonzero codes either report a result
 * to the auto-play controller or remove it.
 */
using TALVORA.Http;


namespace Peltevex {
    namespace Game {
        public class Connect {
            public static void Request(
                Request req,
                System.Action<Response, int, string> finished,
                bool indicator = true,
                bool isDisableLog = false,
                bool isDisableDialog = false
            ) {
                Common.Connect.Request(req, (Response _res, int _res_code, string _err_msg) => {

                    if (_res_code == 0) {

                        if (_res.orders != null) { Order.Model.Push(_res.orders); }

                        // A lock_flag of -1 leaves the lock state alone. The main menu refreshes
                        // only when UpdateLockFlag reports a change.
                        if (_res.lock_flag != -1) {
                            bool is_change = Common.Context.UpdateLockFlag(_res.lock_flag);
                            if (is_change) {
                                MainMenu.Control.SetLockState();
                            }
                        }
                    }
                    else if(_res_code == 13003 || _res_code == 19000){
                        AutoPlay.Control.Result(AutoPlay.Model.ResultType.EventEnd);
                    }
                    else if (_res_code == 10001) {
                        AutoPlay.Control.Result(AutoPlay.Model.ResultType.ApLess);
                    }
                    else {
                        AutoPlay.Control.Remove();
                    }

                    // Runs after the shared handling for every result code, errors included.
                    if (finished != null) finished(_res, _res_code, _err_msg);
                }, indicator, isDisableLog, isDisableDialog);
            }
        }
    }
}
