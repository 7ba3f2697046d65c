/*
 * Wraps HTTP requests. Request attaches extra handlers with += so one finished callback gets every
 * outcome. On success it gets the response with status 0. On error it gets a null response with
 * the error status. On unavailable, client error and timeout it gets -1 and a fixed message. Each
 * failure is also logged as a warning. A loading indicator starts when a request is wrapped and
 * stops in onFinished. DramaFetchAllRequest creates the drama-list request and assigns its
 * handlers.
 */
using UnityEngine;
using System;
using Peltevex.Common.UI;
using TALVORA.Http;

namespace Peltevex.Tools.DramaViewer
{
    public class Connect : MonoBehaviour
    {
        private static Action<Request> hqr;

        /// <summary>
        /// リクエスト送信
        /// </summary>
        /// <param name="req">リクエスト</param>
        /// <param name="finished">送信完了Action</param>
        public Request Request(Request req, Action<Response, int, string> finished)
        {
            // Started as soon as the request is wrapped; only the onFinished handler stops it.
            Indicator.Start(true);
            req.onSuccess += (_res) =>
            {
                finished?.Invoke(_res, 0, null);
            };
            req.onError += (status, message) =>
            {
                onError(status, message);
                finished?.Invoke(null, status, message);
            };
            req.onFinished += (_req) =>
            {
                Indicator.Stop();
            };

            req.onUnavailable += (_req) =>
            {
                onUnavailable(_req);
                finished?.Invoke(null, -1, "接続失敗");
            };
            req.onClientError += (_req) =>
            {
                onClientError(_req);
                finished?.Invoke(null, -1, "クライアントエラー");
            };
            req.onTimeout += (_req) =>
            {
                onTimeout(_req);
                finished?.Invoke(null, -1, "タイムアウト");
            };
            return req;
        }


        //ドラマ取得
        public void DramaFetchAllRequest(Action<Response> onSuccess)
        {
            // Handlers replace any set before rather than adding to them; Create queues the request
            // itself, so it is not returned here.
            var req = global::Peltevex.Http.Drama.DramaFetchAllRequest.Create();

            req.onSuccess = (res) => {
                // A null response is dropped, and onSuccess is not called.
                if (res != null)
                {
                    onSuccess?.Invoke(res);
                }
            };

            req.onError = onError;
            req.onUnavailable = onUnavailable;
            req.onClientError = onClientError;
            req.onTimeout = onTimeout;
        }

        void onError(int status, string message)
        {
            Debug.LogWarning(message);
        }

        void onUnavailable(Request request)
        {
            Debug.LogWarning("接続失敗");
        }

        void onClientError(Request request)
        {
            Debug.LogWarning("クライアントエラー");
        }

        void onTimeout(Request request)
        {
            Debug.LogWarning("タイムアウト");
        }
    }
}
