/*
 * Turns a reward URL that the native custom-scheme plugin has captured into a reward HTTP request,
 * using a small state machine stepped in Update. StartInitialize stores the scheme, the request
 * delegate and both callbacks, then enters Init. Init moves to WaitAnalyze, which polls
 * CustomScheme.IsReady each frame. SendURLScheme then looks up a URL for the stored scheme and, if
 * one exists, sends the request and goes idle. The response callback reports success or failure,
 * and only on success erases the URL and looks again for another one. Resuming the app restarts
 * the cycle unless a request is in flight.
 */
using UnityEngine;
using System;
using TALVORA.Common;
using TALVORA.Common.NativePlugin;
using TALVORA.HttpRequest.Playbit;
using TALVORA.NoahPass.Playbit;
using TALVORA.NoahPass.Noah;

namespace TALVORA.NoahPass.Playbit {
    public class Manager : Singleton<Manager> {
        /// <summary>
        /// None is the idle state; each pass through Init, WaitAnalyze and SendURLScheme ends back
        /// in None.
        /// </summary>
        private enum State {
            None,

            Init,
            WaitAnalyze,
            SendURLScheme,
        }

        private Common.Mode m_Mode;
        public delegate void HttpRequestDelegate(TALVORA.Http.Request req, System.Action<TALVORA.Http.Response, int, string> finished, bool retry, bool disableLog);

        private HttpRequestDelegate httpRequestFunc_;
        private string customScheme_ = string.Empty;
        private string rewardUrlScheme_ = string.Empty;
        private Action<PlaybitRewardResponse> successCallback_;
        private Action<int, string> failureCallback_;
        /// <summary>
        /// True from sending a reward request until its callback runs; while set, a resume does not
        /// restart the cycle, so the same URL is not requested again meanwhile.
        /// </summary>
        private bool isRequestBusy_ = false;

        public class Verbose : Common.Verbose<Verbose>{}

        protected void Start()
        {

        }

        protected void Update()
        {
            m_Mode.proc();
        }


        protected void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus) {

            } else {
                if(!isRequestBusy_ ) {
                    m_Mode.set(State.Init);
                }
            }
        }



        public void StartInitialize(string customScheme, HttpRequestDelegate httpRequestFunc, Action<PlaybitRewardResponse> successCallback, Action<int, string> failureCallback) {
            customScheme_ = customScheme;
            httpRequestFunc_ = httpRequestFunc;
            successCallback_ = successCallback;
            failureCallback_ = failureCallback;
            rewardUrlScheme_ = string.Empty;
            isRequestBusy_ = false;
            m_Mode.set(State.Init);
        }

        public bool IsReady()
        {
            return TALVORA.Common.NativePlugin.CustomScheme.IsReady();
        }

        private void rewardRequest(string urlScheme) {
            rewardUrlScheme_ = urlScheme;
            httpRequestFunc_(TALVORA.HttpRequest.Playbit.PlaybitRewardRequest.Create(urlScheme, 2, Singleton<TALVORA.NoahPass.Noah.Manager>.Instance.NoahID), rewardRequestCallback, false, false);
            isRequestBusy_ = true;
        }

        private void rewardRequestCallback(TALVORA.Http.Response res, int res_code , string error_msg) {
            if(res_code == 0) {
                // The as cast gives null if the response is of another type.
                var result = res as TALVORA.HttpRequest.Playbit.PlaybitRewardResponse;
                
                successCallback_(result);

                // Only a successful reward removes the URL, so after a failure the same URL is
                // found and sent again the next time the cycle runs, for example on resume.
                CustomScheme.EraseURLScheme(rewardUrlScheme_);

                // Goes back to look for another pending URL for the same scheme.
                m_Mode.set(State.SendURLScheme);
            } else {
                failureCallback_(res_code, error_msg);
            }

            rewardUrlScheme_ = string.Empty;
            isRequestBusy_ = false;
        }

        #region StateProc

        private void Init_Init() {
        }

        private void Init_Proc() {
            m_Mode.set(State.WaitAnalyze);
        }

        private void WaitAnalyze_Proc() {
            if(TALVORA.Common.NativePlugin.CustomScheme.IsReady()) {
                m_Mode.set(State.SendURLScheme);
            }
        }

        
        private void SendURLScheme_Proc() {
            // A null result means no URL is waiting; in both branches the machine goes idle until
            // the callback or a resume restarts it.
            var url = TALVORA.Common.NativePlugin.CustomScheme.FindURLScheme(customScheme_);

            if(url != null) {
                rewardRequest(url);

                m_Mode.set(State.None);
            } else {
                m_Mode.set(State.None);
            }
        }

        #endregion

        #region SingletonMethod
        protected override void OnSingletonAwake() {
            Verbose<Verbose>.Enabled = true;

            // m_Mode must exist before the first Update, which calls proc on it each frame.
            m_Mode = Common.Mode.create<State>(this);
            m_Mode.enabledChangeStateLog = true;
        }

        protected override void OnSingletonDestroy() {
        }
        #endregion
    }

}
