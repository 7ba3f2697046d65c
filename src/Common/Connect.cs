/*
 * Subscribes handlers to a TALVORA.Http Request so the caller gets one finished(response, code,
 * message) callback. Request shows a progress indicator and an error dialog for server errors
 * (unless it is suppressed), plus a client-error dialog that retries. RequestBack reports every
 * error straight to finished with no indicator, dialog or retry. Both methods also call the static
 * onServerError and onClientError hooks, passing the result code and any dialog view so the app
 * can present it. Neither method sends the request; they only subscribe to its events.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.Text;
using UnityEngine;
using Peltevex.Common.UI;
using View = Peltevex.Common.UI.Dialog.View;
using Control = Peltevex.Common.UI.DialogError.Control;

namespace Peltevex.Common
{
    public class Connect
    {
        /// <summary>
        /// Server result codes for which Request builds no error dialog; it is shared by every call
        /// and kept free of duplicates.
        /// </summary>
        private static List<int> disableDialogResCodeList = new List<int>();

        /// <summary>
        /// These hooks receive the result code and the dialog view; the view is null when no dialog
        /// was built.
        /// </summary>
        public static Action<int, View> onClientError;
        public static Action<int, View> onServerError;

        private static Action<Request> ctu;

        #region Global

        /// <summary>
        /// 通信
        /// </summary>
        /// <param name="req">通信</param>
        /// <param name="onFinishedCallback">通信終了時のコールバック</param>
        /// <param name="indicator">通信中のインジケーター表示</param>
        public static void Request(Request req, Action<Response, int, string> finished, bool indicator = true, bool isDisableLog = false, bool isDisableDialog = false) {
            // 通信中インジケーター表示
            if (indicator) 	{
                // The indicator is stopped in onFinished, and only when this same flag is true.
                Indicator.Start(true);
            }

            // レスポンスコールバック 成功
            req.onSuccess += (_res) => {
                // Stores the client_wait value from the response in the shared static
                // Request.waitTime.
                TALVORA.Http.Request.waitTime = _res.client_wait;

                // A server_time of 0 is treated as absent and does not update the time manager.
                if (_res.server_time != 0) {
                    TALVORA.Common.Time.Manager.AddResponseTime(_res.server_time, 0f);
                }

                // 通信完了呼び出し 成功
                if (finished != null) {
                    // Success always reports code 0 and a null message, with a non-null response.
                    finished(_res, 0, null);
                }
            };

            // レスポンスコールバック サーバーエラー
            req.onError += (_res, _msg) => {
                // The view stays null when dialogs are disabled or the code is suppressed, so
                // onServerError then receives null.
                View view = null;

                // ダイアログ無効の場合は通信完了呼び出し
                if (isDisableDialog) {
                    if (finished != null) {
                        finished(null, _res, _msg);
                    }
                }
                else {
                    // ダイアログ押した時の処理
                    Action Handler = () => {
                        // 通信完了呼び出し サーバーエラー
                        if (finished != null) {
                            finished(null, _res, _msg);
                        }
                    };

                    // ディスパッチャーなどは表示しない
                    if (!disableDialogResCodeList.Contains(_res)) {
                        // finished is deferred until the dialog button calls Handler. For a
                        // suppressed code no dialog is built and finished is not called here at
                        // all; only onServerError hears about the error.
                        Control control = new Control(_msg, _res, Handler, null);
                        view = control.View;
                    }
                }

                // サーバーエラー時に呼ばれるコールバック
                if (onServerError != null) {
                    // Runs for every server error, after any dialog has been built.
                    onServerError(_res, view);
                }
            };

            // 通信完了コールバック
            req.onFinished += (_req) => {
                // 通信中インジケーター非表示
                if (indicator) {
                    // Fires for every outcome, so the indicator is hidden after success and after
                    // each kind of error.
                    Indicator.Stop();
                }
            };

            // エラー処理
            Action<Request, string> _error = (Request _req, string msg) => {
                // Shared by the four client-side failure events: it builds a dialog and hands it
                // to onClientError.
                bool retry = true;
                int resCode = 0;
                // When Counter reaches 5, the message becomes the localized retry-exceeded text,
                // the code becomes 99900 and plain retry is turned off. Below that, the code is 0
                // and any button retries.
                if (_req.Counter >= 5) {　//リトライ回数オーバー
                    msg = TALVORA.Text.Manager.GetText("common_connect_error_retry");
                    retry = false;
                    resCode = 99900;
                }

                // コールバック
                Control dlgControl = new Control(msg, resCode, null, (int _value) => {
                    // リトライする場合は、リトライする
                    if (retry) {
                        // Under the limit, every button value simply retries the same request.
                        _req.Retry();
                    }
                    else {
                        // 何度やってもダメなら判断は２択になる
                        if (_value == 1) {// 終了
                            // With the limit reached, button value 1 exits the request, calls
                            // finished with code 99900 and quits the application; any other value
                            // retries once more.
                            _req.Exit();

                            // 通信完了呼び出し サーバーのエラーはonSeverErrorでやっているのでクライアントエラーもここで実行します
                            if (finished != null) {
                                finished(null, resCode, msg);
                            }
                            // アプリ終了
                            Application.Quit();
                        } else {// 再度リトライしてみる
                            _req.Retry();
                        }
                    }
                });

                // クライアントエラー時に呼ばれるコールバック
                if (onClientError != null) {
                    // The client-error dialog is built on every client-side failure; whether it is
                    // shown depends on the hook.
                    onClientError(resCode, dlgControl.View);
                }
            };

            // 通信利用不可
            req.onUnavailable += (_req) => {
                // Each failure event maps to its own localized message key, so only the text
                // differs between them.
                _error(_req, TALVORA.Text.Manager.GetText("common_connect_unavailable"));
            };

            // クライアントエラー
            req.onClientError += (_req) => {
                _error(_req, TALVORA.Text.Manager.GetText("common_connect_clienterror"));
            };

            // 通信タイムアウト
            req.onTimeout += (_req) => {
                _error(_req, TALVORA.Text.Manager.GetText("common_connect_timeout"));
            };

            // 通信を強制的に中断
            req.onAbort += (_req) => {
                _error(_req, TALVORA.Text.Manager.GetText("common_connect_abort"));
            };
        }

        /// <summary>
        /// 戻る前提の通信
        /// </summary>
        /// <param name="req">通信</param>
        /// <param name="onFinishedCallback">通信終了時のコールバック</param>
        /// <param name="isDisableLog">ログ出力を無効にする</param>
        public static void RequestBack(Request req, Action<Response, int, string> finished, bool isDisableLog = false)
        {
            // レスポンスコールバック 成功
            req.onSuccess += (_res) => {

                // 通信完了呼び出し 成功
                if (finished != null) {
                    // RequestBack subscribes to the same events as Request. Success reports code 0
                    // with the response, and there is no indicator, dialog or retry.
                    finished(_res, 0, null);
                }
            };

            // レスポンスコールバック サーバーエラー
            req.onError += (_res, _msg) => {

                // 通信完了呼び出し サーバーのエラー
                if (finished != null) {
                    // Server errors call finished immediately with the server code and message,
                    // then call onServerError with a null view.
                    finished(null, _res, _msg);
                }

                // サーバーエラー時に呼ばれるコールバック
                if (onServerError != null) {
                    onServerError(_res, null);
                }
            };

            // 通信完了コールバック
            req.onFinished += (_req) => {
            };

            // 通信エラー時
            Action<Request, string> _error = (Request _req, string msg) => {

                // 通信完了呼び出し クライアントのエラー
                if (finished != null) {
                    // Every client-side failure passes a null message, so finished receives a null
                    // response, code 0 and a null message. A success differs from this only by its
                    // non-null response.
                    finished(null, 0, msg);
                }
                // クライアントエラー時に呼ばれるコールバック
                if (onClientError != null) {
                    // The hook gets code 0 and no view, so it cannot tell which client-side
                    // failure happened.
                    onClientError(0, null);
                }
            };

            // 通信利用不可
            req.onUnavailable += (_req) => {
                _error(_req, null);
            };

            // クライアントエラー
            req.onClientError += (_req) => {
                _error(_req, null);
            };

            // 通信タイムアウト
            req.onTimeout += (_req) => {
                _error(_req, null);
            };

            // 通信を強制的に中断
            req.onAbort += (_req) => {
                _error(_req, null);
            };
        }
        #endregion

        /// <summary>
        /// ダイアログ表示させないリストへaddメソッド
        /// </summary>
        public static void AddDisableDialogResCode(int resCode) {
            // Adding an existing code does nothing.
            if (!disableDialogResCodeList.Contains(resCode)) {
                disableDialogResCodeList.Add(resCode);
            }
        }

        /// <summary>
        ///ダイアログ表示させないリストへremoveメソッド
        /// </summary>
        public static void RemoveDisableDialogResCode(int resCode) {
            // Removes the code if it is present; unknown codes are ignored.
            if (disableDialogResCodeList.Contains(resCode)) {
                disableDialogResCodeList.Remove(resCode);
            }
        }
    }
}
