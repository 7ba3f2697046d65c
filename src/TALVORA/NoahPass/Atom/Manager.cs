/*
 * Runs a per-frame state machine that looks for a stored custom URL scheme and claims a reward for
 * it. StartInitialize stores the scheme prefix, the HTTP sender and the callbacks, then enters
 * Init. The machine moves to WaitAnalyze, waits until the native scheme store is ready, then
 * SendURLScheme sends a reward request for a matching scheme and ends in None. Resuming the app
 * restarts at Init unless a reward request is in flight.
 */
using System;
using TALVORA.Common;
using TALVORA.NoahPass.Noah;
using TALVORA.HttpRequest.Atom;
using TALVORA.HttpRequest.Playbit;

namespace TALVORA.NoahPass.Atom
{
	/// <summary>
	/// ATOMアプリ誘致APIスクリプトです。
	/// </summary>
	public class Manager : Singleton<Manager>
	{
		/// <summary>
		/// ATOMアプリ誘致APIの状態を定義します。
		/// </summary>
		private enum State
		{
			None			= 0,
			Init			= 1,
			WaitAnalyze		= 2,
			SendURLScheme	= 3,
		}

		/// <summary>
		/// The caller's HTTP sender must match this signature; this class always passes false for
		/// retry and disableLog.
		/// </summary>
		public delegate void HttpRequestDelegate(TALVORA.Http.Request req, System.Action<TALVORA.Http.Response, int, string> finished, bool retry, bool disableLog);

		private TALVORA.Common.Mode m_Mode;
		private string customScheme_ = string.Empty;
		/// <summary>
		/// The scheme being claimed is kept here so the callback can erase it, and the callback
		/// clears it when it finishes.
		/// </summary>
		private string rewardUrlScheme_ = string.Empty;
		private HttpRequestDelegate httpRequestFunc_;
		private Action<TALVORA.HttpRequest.Atom.AtomRewardResponse> successCallback_;
		private Action<int, string> failureCallback_;
		/// <summary>
		/// Set from sending a reward request until its callback runs; while it is set, resuming the
		/// app does not restart the scan.
		/// </summary>
		private bool isRequestBusy_;

		// 冗長だけど、内部Verboseを継承したクラスを持たせとく
		public class Verbose : TALVORA.Common.Verbose<Verbose> {};

		/// <summary>
		/// このクラスが、Unity上の一連の流れで最初に実行されるメソッドです。
		/// </summary>
		protected void Start()
		{
		}

		/// <summary>
		/// Unity上の各フレームで更新処理を実行するメソッドです。
		/// </summary>
		protected void Update()
		{
			m_Mode.proc();
		}

		protected void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
				return;
			}
			// httpリクエスト中ならURLScheme判定しない。
			if (isRequestBusy_) {
				return;
			}
			m_Mode.set(State.Init);
		}

		public void StartInitialize(string customScheme, HttpRequestDelegate httpRequestFunc,
			Action<TALVORA.HttpRequest.Atom.AtomRewardResponse> successCallback, Action<int, string> failureCallback) {
				
			this.customScheme_ = customScheme;
			this.httpRequestFunc_ = httpRequestFunc;
			this.successCallback_ = successCallback;
			this.failureCallback_ = failureCallback;
			this.rewardUrlScheme_ = string.Empty;
			this.isRequestBusy_ = false;

			// Calling this again resets the stored scheme and busy flag and restarts from Init.
			this.m_Mode.set(State.Init);
		}

		/// <summary>
		/// ATOMアプリ誘致の招待URLを要求します。
		/// </summary>
		public void RequestInviteUrl(Action<string> callback) {
			AtomInviteRequest request = AtomInviteRequest.Create();
			// httpRequestFunc_ must already be set by StartInitialize; the callback gets null when
			// the response is not an AtomInviteResponse.
			this.httpRequestFunc_(
				request,
				(res, res_code, error_msg) => {
					var invite_res = res as AtomInviteResponse;
					string invite_url = null;
					if (invite_res != null) {
						invite_url = invite_res.invite_url;
					}
					if (callback != null) {
						callback.Invoke(invite_url);
					}
				}, false, false);
		}

		public bool IsReady() {
			return TALVORA.Common.NativePlugin.CustomScheme.IsReady();
		}

        /// <summary>
        /// 報酬付与リクエストを投げます。
        /// </summary>
        /// <param name="urlScheme">保存しておいたカスタムURLスキーム</param>
		private void rewardRequest(string urlScheme) {
			this.rewardUrlScheme_ = urlScheme;
			// Platform is sent as the fixed value 2, and noah_id is read from the Noah manager
			// singleton at send time.
			AtomRewardRequest request = AtomRewardRequest.Create(urlScheme, 2, TALVORA.NoahPass.Noah.Manager.Instance.NoahID);
			this.httpRequestFunc_(
				request,rewardRequestCallback, false, false);
			this.isRequestBusy_ = true;
		}

		// 報酬付与リクエストのコールバック
		private void rewardRequestCallback(TALVORA.Http.Response res, int res_code, string error_msg) {
            if (res_code == (int)HTTP_ERROR.ERROR_HTTP_NONE) {
				AtomRewardResponse resp = res as AtomRewardResponse;
				// successCallback_ receives the cast response, which is null if the response has
				// another type.
				this.successCallback_(resp);
				// まずはカスタムURLスキームの削除
				TALVORA.Common.NativePlugin.CustomScheme.EraseURLScheme(rewardUrlScheme_);

				// Re-entering SendURLScheme after the erase looks for another matching stored
				// scheme.
				this.m_Mode.set(State.SendURLScheme);
            } else {
				// Codes 401 to 413, except 403, also erase the scheme and rescan. For example, 404
				// erases it, while 403 or 500 keeps it. The failure callback runs for every error
				// code.
				if (401 <= res_code && res_code <= 413 && res_code != 403) {
					// まずはカスタムURLスキームの削除
					TALVORA.Common.NativePlugin.CustomScheme.EraseURLScheme(rewardUrlScheme_);
					this.m_Mode.set(State.SendURLScheme);
            	}
				this.failureCallback_(res_code, error_msg);
			}
			this.rewardUrlScheme_ = string.Empty;
			this.isRequestBusy_ = false;
		}
        
        /// <summary>
        /// InitStateの初期化。
        /// </summary>
        private void Init_Init()
		{
        }

		/// <summary>
		/// InitStateの更新。
		/// </summary>
		private void Init_Proc()
		{	
			this.m_Mode.set(State.WaitAnalyze);
		}

		/// <summary>
        /// WaitAnalyzeStateの更新。
        /// </summary>
        private void WaitAnalyze_Proc()
        {
            // NativePluginの端末情報およびIDが解析されたら
			if (TALVORA.Common.NativePlugin.CustomScheme.IsReady()) {
				this.m_Mode.set(State.SendURLScheme);
			}
        }

		/// <summary>
		/// SendURLSchemeStateの更新。
		/// </summary>
		private void SendURLScheme_Proc()
		{
			// FindURLScheme returns null when no stored scheme matches customScheme_; either way
			// the mode ends in None.
			string urlScheme = TALVORA.Common.NativePlugin.CustomScheme.FindURLScheme(customScheme_);
			if (urlScheme != null) {
				this.rewardRequest(urlScheme);
				this.m_Mode.set(State.None);
			} else {
				this.m_Mode.set(State.None);
			}
		}

		/// <summary>
		/// このスクリプトのAwake時に呼ばれるメソッドです。
		/// </summary>
		override protected void OnSingletonAwake()
		{
			// 冗長だけどサブクラスのVerboseクラスを渡す
			Verbose.Enabled = true;

			// ModeクラスにはStateTypeと、状態に応じて呼ぶメソッドを持つオブジェクトを渡す
			this.m_Mode = Mode.create<State>(this);
			this.m_Mode.enabledChangeStateLog = true;
		}

		/// <summary>
		/// このスクリプトのDestroy時に呼ばれるメソッドです。
		/// </summary>
		override protected void OnSingletonDestroy()
		{
		}

	}
}
