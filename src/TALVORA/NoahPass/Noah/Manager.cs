/*
 * Wraps the NoahUnity.Noah plugin in a scene singleton that connects, commits, registers a GUID,
 * shows banners, offers, widgets and reward videos, and re-raises the plugin's results to game
 * code. StartInitialize stores keys and layout options, resets every result state, subscribes to
 * Handler.Instance events and calls Connect. The handler methods then write the matching
 * ResultState property, start retry coroutines and invoke the public delegates. Update advances
 * m_Mode every frame; Init_Proc, paired by name with State.Init, waits for a connection and then
 * sends the GUID given to StartInitializeReward. Pausing suspends the plugin and unsubscribes, and
 * resuming resubscribes and reconnects from reset state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Common;
using TALVORA.Common.NativePlugin;
using TALVORA.HttpRequest.Noah;
using UnityEngine;
namespace TALVORA.NoahPass.Noah
{
    public class Manager : Singleton<Manager>
    {
		public class Verbose : global::TALVORA.Common.Verbose<Verbose> {}

		/// <summary>
		/// Steps of m_Mode: None idles, Init waits for a connection and a GUID, and WaitSetGUID
		/// holds until the SetGUID callback moves back to Init on FAILURE or to None on any other
		/// result.
		/// </summary>
		enum State
		{
			None,
			Init,
			WaitSetGUID,
		}
		
        private Mode m_Mode;

        private bool isWidgetAvailable = false;

        /// <summary>
        /// Set at the end of StartInitialize; it turns later StartInitialize calls into no-ops and
        /// gates both pause handling and setGUID.
        /// </summary>
        private bool initstart_ = false;
        /// <summary>
        /// Caller-supplied HTTP sender, invoked only after a successful SetGUID to post the Noah
        /// ID; a result code of 0 routes to the success callback, any other code to the failure
        /// callback.
        /// </summary>
        public delegate void HttpRequestDelegate(TALVORA.Http.Request req, Action<TALVORA.Http.Response, int, string> finished, bool retry, bool disableLog);
		private HttpRequestDelegate httpRequestFunc_;
		private Action<RegistNoahIdResponse> successCallback_;
		private Action<int, string> failureCallback_;
        /// <summary>
        /// Configured orientation; besides choosing the banner layout it is passed unchanged to
        /// Offer and StartWidgetView.
        /// </summary>
        public NoahUnity.Noah.Orientation orientation_;
		public NoahUnity.Noah.BannerEffect noahBannerEffect_ = NoahUnity.Noah.BannerEffect.Bottom;
		public NoahUnity.Noah.RewardEffect noahRewardEffect_ = NoahUnity.Noah.RewardEffect.None;

		private bool NOAH_DEBUG_FLAG;

		#region FLAG_FIELDS
		private static bool noahDebug_ = false;
        #endregion
        #region VARIABLE_STATIC
        /// <summary>
        /// Collapses the configured orientation into Portrait or Right, with Right standing for
        /// every landscape case. For Auto it reads Input.deviceOrientation at each access, and
        /// face-up, face-down or unknown device readings break out and yield Auto.
        /// </summary>
        private NoahUnity.Noah.Orientation screenOrientation
        {
            get
            {
                switch (orientation_)
                {
                    case NoahUnity.Noah.Orientation.Portrait:
                    case NoahUnity.Noah.Orientation.UpsideDown:
                    case NoahUnity.Noah.Orientation.FaceUp:
                        return NoahUnity.Noah.Orientation.Portrait;
                    case NoahUnity.Noah.Orientation.Right:
                    case NoahUnity.Noah.Orientation.Left:
                    case NoahUnity.Noah.Orientation.FaceDown:
                        return NoahUnity.Noah.Orientation.Right;
                    case NoahUnity.Noah.Orientation.Auto:
                        switch (Input.deviceOrientation)
                        {
                            case DeviceOrientation.Portrait:
                            case DeviceOrientation.PortraitUpsideDown:
                                return NoahUnity.Noah.Orientation.Right;
                            case DeviceOrientation.LandscapeLeft:
                            case DeviceOrientation.LandscapeRight:
                                return NoahUnity.Noah.Orientation.Portrait;
                        }
                        break;
                }

                return NoahUnity.Noah.Orientation.Auto;
            }
        }
        /// <summary>
        /// Compares the native render width with the width of the HD banner for the current layout.
        /// For example, with a portrait layout and a 1080-pixel-wide screen, the result is true
        /// when the Portrait_HD banner is at most 1080 wide. An Auto layout is always false.
        /// </summary>
        private bool isHDScreen
        {
            get
            {
                int screenWidth = ScreenInfo.GetNativeRenderScreenWidth();
                switch (screenOrientation)
                {
                    case NoahUnity.Noah.Orientation.Portrait:
                        return screenWidth >= NoahUnity.Noah.Instance.GetBannerSize(NoahUnity.Noah.BannerSize.Portrait_HD).x;
                    case NoahUnity.Noah.Orientation.Right:
                        return screenWidth >= NoahUnity.Noah.Instance.GetBannerSize(NoahUnity.Noah.BannerSize.Landscape_HD).x;
                }
                return false;
            }
        }

		/// <summary>
		/// Chooses the banner size from the layout and isHDScreen; any layout other than Right or
		/// Portrait falls back to BannerSize.Auto.
		/// </summary>
		private NoahUnity.Noah.BannerSize BannerSize
		{
			get
			{
                if (screenOrientation == NoahUnity.Noah.Orientation.Right)
                {
                    if (isHDScreen)
                    {
						return NoahUnity.Noah.BannerSize.Landscape_HD;
                    }
                    else
                    {
						return NoahUnity.Noah.BannerSize.Landscape;
                    }
                }
                else if(screenOrientation == NoahUnity.Noah.Orientation.Portrait)
                {
                    if (isHDScreen)
                    {
						return NoahUnity.Noah.BannerSize.Portrait_HD;
                    }
                    else
                    {
						return NoahUnity.Noah.BannerSize.Portrait;
                    }
                }
                else
                {
					return NoahUnity.Noah.BannerSize.Auto;
                }
			}
		}

		/// <summary>
		/// Centres the banner horizontally inside the native safe area and pins it to the top or
		/// bottom edge. With safe area (0, 0, 1080, 1920) and a 640x100 banner, Bottom gives x =
		/// (1080 - 640) * 0.5 = 220 and y = 1920 - 100 = 1820; Top gives (220, 0). Any other effect
		/// returns (0, 0).
		/// </summary>
		private Vector2 BannerPosition
		{
			get
			{
				Vector2 bannerSize = NoahUnity.Noah.Instance.GetBannerSize(BannerSize);
                Rect safeArea = ScreenInfo.GetNativeSafeArea();
				switch (noahBannerEffect_)
				{
					case NoahUnity.Noah.BannerEffect.Bottom:
                        return new Vector2(safeArea.x + (safeArea.width - bannerSize.x) * 0.5f, safeArea.y + (safeArea.height - bannerSize.y));

                    case NoahUnity.Noah.BannerEffect.Top:
                        return new Vector2(safeArea.x + (safeArea.width - bannerSize.x) * 0.5f, safeArea.y);
				}
				return Vector2.zero;
			}
		}

        /// <summary>
        /// Returns an empty string once connection attempts have been abandoned, so the plugin is
        /// not queried in that state.
        /// </summary>
        public string NoahID
        {
            get
            {
                return this.IsNoahUnavailable? string.Empty: NoahUnity.Noah.Instance.GetNoahID();
            }
        }
        #endregion

        private string currentVideoZoneId = string.Empty;
		private string noahConsumeKey_ = string.Empty;
		private string noahSecretKey_ = string.Empty;
		private string noahActionId_ = string.Empty;
		private string GUID = string.Empty;
        /// <summary>
        /// Static flag that becomes true when a connect attempt fails after connectRetryMax
        /// attempts; Connect and InitResultStatus clear it.
        /// </summary>
        private static bool noahUnavailable = false;

		public bool IsNoahUnavailable
		{
			get { return noahUnavailable; }
		}
        /// <summary>
        /// Each result state is reset to FAILURE by InitResultStatus and overwritten by the
        /// matching handler when the plugin reports back.
        /// </summary>
        public NoahUnity.Noah.ResultState ConnectResultState { get; private set; }
        public NoahUnity.Noah.ResultState CommitResultState { get; private set; }
		public NoahUnity.Noah.ResultState BannerResultState { get; private set; }
		public NoahUnity.Noah.ResultState ReviewResultState { get; private set; }
		public NoahUnity.Noah.ResultState SetGUIDResultState { get; private set; }
		public NoahUnity.Noah.ResultState OfferResultState { get; private set; }
		public NoahUnity.Noah.ResultState RewardViewResultState { get; private set; }
		public NoahUnity.Noah.ResultState DeleteResultState { get; private set; }
		public NoahUnity.Noah.ResultState WidgetResultState { get; private set; }
		public NoahUnity.Noah.ResultState WidgetState { get; private set; }
        /// <summary>
        /// Attempt counters and the Time.time of the last call; the retry coroutines wait relative
        /// to these times, and the handlers compare the counters with the retry limits.
        /// </summary>
        private int connectCount;
        private float lastConnectTime;
        private int commitCount;
        private float lastCommitTime;

        private bool isWebView = false;

        public bool Connected
        {
            get { return Instance != null && Instance.ConnectResultState == NoahUnity.Noah.ResultState.SUCCESS; }
        }

        public bool IsBannerDisplayed
        {
            // UPDATE is treated as displayed, so CloseBanner also acts on a banner that has been
            // refreshed.
            get { return Instance != null && ( Instance.BannerResultState == NoahUnity.Noah.ResultState.SUCCESS || Instance.BannerResultState == NoahUnity.Noah.ResultState.UPDATE ); }
        }
		public bool HasSetGUID
		{
		    // Needs both a non-empty GUID and a successful SetGUID reply; storing a GUID alone is
		    // not enough.
		    get { return Instance != null && !string.IsNullOrEmpty(Instance.GUID) && Instance.SetGUIDResultState == NoahUnity.Noah.ResultState.SUCCESS; }
		}
        public bool IsOfferEnable
        {
            // The plugin's offer flag is checked only after the local connection and GUID checks
            // pass.
            get { return Connected && HasSetGUID && NoahUnity.Noah.Instance.GetOfferFlag(); }
        }
		public bool IsWidgetEnable
		{
		    get { return Connected && HasSetGUID && isWidgetAvailable; }
		}
        /// <summary>
        /// True on success or after the retries have been exhausted, so callers can stop waiting
        /// either way.
        /// </summary>
        public bool IsConnectFinished
        {
            get { return Connected || IsNoahUnavailable; }
        }
		public bool IsDebugMode
		{
			get { return noahDebug_; }
		}
		protected override void OnSingletonAwake()
		{
			Verbose.Enabled = true;
			m_Mode = Mode.create<State>(this);
			// Copies the instance flag into the static debug field that StartInitialize later
			// hands to the plugin.
			noahDebug_ = NOAH_DEBUG_FLAG;
		}

        protected virtual void Start()
        {
		}

        void Update()
        {
            this.m_Mode.proc();
        }

		/// <summary>
		/// Does nothing until StartInitialize has run. On pause it closes the banner, suspends,
		/// unsubscribes and resets; on resume it resets before resubscribing, so no late result
		/// from before the pause survives. Then it reconnects and re-enters State.Init so the GUID
		/// is sent again.
		/// </summary>
		public void OnApplicationPause(bool flag)
		{
			if (!this.initstart_)
				return;
			if (flag)
			{
				NoahUnity.Noah.Instance.CloseBanner();
				NoahUnity.Noah.Instance.Suspend();
				DetachDelegateOnComplete();
				InitResultStatus();
			}
			else
			{
				InitResultStatus();
				AttachDelegateOnComplete();
				NoahUnity.Noah.Instance.Resume();
				Connect();
				m_Mode.set(State.Init);
			}		
		}
        protected override void OnSingletonDestroy()
        {
			// Coroutines are stopped first so that a pending retry cannot call Connect or Commit
			// on a plugin that is being closed.
			StopAllCoroutines();
			NoahUnity.Noah.Instance.Suspend();
			NoahUnity.Noah.Instance.Close();
			
            base.OnSingletonDestroy();
        }
        /// <summary>
        /// Runs once; later calls return immediately, even with different keys. The stored keys and
        /// action ID are reused by every Connect and by the parameterless Commit, including
        /// retries.
        /// </summary>
        public void StartInitialize(
            string noahConsumeKey, string noahSecretKey, string noahActionId, 
            NoahUnity.Noah.Orientation orientation, NoahUnity.Noah.BannerEffect noahBannerEffect, NoahUnity.Noah.RewardEffect noahRewardEffect)
		{
            if (this.initstart_)
                return;

			this.noahConsumeKey_ = noahConsumeKey;
			this.noahSecretKey_ = noahSecretKey;
			this.noahActionId_ = noahActionId;
			this.orientation_ = orientation;
			this.noahBannerEffect_ = noahBannerEffect;
			this.noahRewardEffect_ = noahRewardEffect;

			// Results are reset and handlers attached before Connect, so the connect callback
			// finds its subscriber and fresh counters.
			InitResultStatus();
			AttachDelegateOnComplete();
		
			NoahUnity.Noah.Instance.Resume();
			
            NoahUnity.Noah.Instance.SetDebugMode(noahDebug_);
            Connect();
			m_Mode.set(State.Init);
            this.initstart_ = true;
		}
		
        public bool IsReady()
        {
            return Instance.ConnectResultState == NoahUnity.Noah.ResultState.SUCCESS;
        }
        /// <summary>
        /// Stores the GUID and the HTTP callbacks only while connected; a call made before the
        /// connection succeeds is silently dropped. Init_Proc picks up the stored GUID on a later
        /// frame.
        /// </summary>
        public void StartInitializeReward(string accountId,HttpRequestDelegate httpRequestFunc, Action<RegistNoahIdResponse> successCallback, Action<int, string> failureCallback)
		{
			if (Connected)
			{
				this.httpRequestFunc_ = httpRequestFunc;
				this.successCallback_ = successCallback;
				this.failureCallback_ = failureCallback;
				this.GUID = accountId;
			}
		}
		
		public bool IsRewardReady()
		{
			return Instance.SetGUIDResultState == NoahUnity.Noah.ResultState.SUCCESS;
		}

		/// <summary>
		/// Clears the unavailable flag, counts the attempt and stamps the time that RetryConnect
		/// waits from.
		/// </summary>
		public void Connect()
		{
            noahUnavailable = false;
            connectCount++;
			NoahUnity.Noah.Instance.Connect(noahConsumeKey_, noahSecretKey_, noahActionId_, null, null);
            lastConnectTime = Time.time;
        }

        /// <summary>
        /// Uses the action ID from StartInitialize and is the only commit that counts toward
        /// commitRetryMax.
        /// </summary>
        public void Commit()
        {
            commitCount++;
            NoahUnity.Noah.Instance.Commit(noahActionId_, null);
            lastCommitTime = Time.time;
        }

        /// <summary>
        /// Commits an arbitrary action only while connected; it does not touch the counters and is
        /// never retried.
        /// </summary>
        public void Commit(string action_id){
            if (Connected){
                NoahUnity.Noah.Instance.Commit(action_id, null);
            }
        }

        public void OpenBanner()
        {
            // isWebView is never set in this class, so this early return stays inactive unless
            // other code changes it.
            if (isWebView)
            {
                return;
            }
            if (Connected)
            {
                NoahUnity.Noah.Instance.SetBannerEffect(noahBannerEffect_);
                // BannerPosition is evaluated twice, once for each coordinate, and the floats are
                // truncated to ints.
                NoahUnity.Noah.Instance.ShowBannerView(this.BannerSize, (int)this.BannerPosition.x, (int)this.BannerPosition.y, null);
            }
        }

        public void CloseBanner()
        {
            if (IsBannerDisplayed)
            {
                NoahUnity.Noah.Instance.CloseBanner();
            }
        }

        public void Offer()
        {
            if (IsOfferEnable)
            {
                NoahUnity.Noah.Instance.Offer(GUID, orientation_, null);
            }
        }

        public void ShowRewardView()
        {
           if (Connected)
            {
                NoahUnity.Noah.Instance.SetRewardEffect(noahRewardEffect_);
                // Requested at position (0, 0) after the configured reward effect has been
                // applied.
                NoahUnity.Noah.Instance.GetRewardView(0, 0, null);
            }
        }
		
		/// <summary>
		/// Sends the stored GUID only after StartInitialize and while connected; the reply arrives
		/// in handlerOnSetGUIDCompleted.
		/// </summary>
		private void setGUID()
		{
			if(this.initstart_ && Connected)
			{
				NoahUnity.Noah.Instance.SetGUID(GUID ,null);
			}
		}

        public void LeadReview()
        {
            if (Connected)
            {
                NoahUnity.Noah.Instance.Review(null);
            }
        }

        /// <summary>
        /// Sets the static flag and the plugin together, so a later StartInitialize applies the
        /// same value again.
        /// </summary>
        public void SetDebugMode(bool isDebug)
        {
            noahDebug_ = isDebug;
            NoahUnity.Noah.Instance.SetDebugMode(isDebug);
        }

        public void ShowAdIDDialog()
        {
            NoahUnity.Noah.Instance.AdAlert();
        }

		#region WIDGET
		public void ShowWidget()
		{
		    if (IsWidgetEnable)
		    {
		        NoahUnity.Noah.Instance.StartWidgetView(GUID, orientation_, null);
		    }
		}
		
		public void GetWidgetStatus()
		{
		    if (Connected)
		    {
                NoahUnity.Noah.Instance.GetWidgetStatus(null);
		    }
		}
		#endregion //WIDGET
		#region VIDEO_ADS

		/// <summary>
		/// Skips setup for an empty app ID or an empty zone list. GUID is read at call time, so it
		/// is empty unless StartInitializeReward has already stored one.
		/// </summary>
		public void StartInitializeVideoAds(string appId,string[] zones)
		{
		    if (!string.IsNullOrEmpty(appId) && zones != null && zones.Length > 0)
		    {
				NoahUnity.Noah.Instance.NoahGlossomSetUserIdentifier(GUID);
				NoahUnity.Noah.Instance.NoahGlossomConfigureWithAppId(appId,zones.Length,zones,null);
		    }
		}

        /// <summary>
        /// Availability comes straight from the plugin for each call and is not cached here.
        /// </summary>
        public bool IsReadyVideoAds(string zoneId)
		{
			return NoahUnity.Noah.Instance.NoahGlossomIsReady(zoneId);
		}

		public void ShowRewardVideo(string zoneId)
		{
            if (IsReadyVideoAds(zoneId))
            {
                NoahUnity.Noah.Instance.NoahGlossomShowRewardVideo(zoneId, null,null);
            }
		}
		#endregion //VIDEO_ADS

		/// <summary>
		/// Leaves the machine when connection is abandoned or the GUID is already set, and keeps
		/// polling while disconnected. With a GUID stored, it sends it and parks in WaitSetGUID
		/// until the reply arrives. Without a GUID it stays in Init and checks again next frame.
		/// </summary>
		void Init_Proc()
		{
			if (IsNoahUnavailable)
			{
				m_Mode.set(State.None);
				return;
			}
			if (!Connected)
			{
				return;
			}
			if (HasSetGUID)
			{
				m_Mode.set(State.None);
				return;
			}
			if (!string.IsNullOrEmpty(Instance.GUID))
			{
				setGUID();
				m_Mode.set(State.WaitSetGUID);
			}
		}

		void WaitSetGUID_Proc()
		{
		}

		/// <summary>
		/// Marks every result as FAILURE and zeroes the counters and timestamps, so a new connect
		/// cycle gets its full retry budget.
		/// </summary>
		void InitResultStatus()
		{
			ConnectResultState = NoahUnity.Noah.ResultState.FAILURE;
			CommitResultState = NoahUnity.Noah.ResultState.FAILURE;
			BannerResultState = NoahUnity.Noah.ResultState.FAILURE;
			ReviewResultState = NoahUnity.Noah.ResultState.FAILURE;
			SetGUIDResultState = NoahUnity.Noah.ResultState.FAILURE;
			OfferResultState = NoahUnity.Noah.ResultState.FAILURE;
			RewardViewResultState = NoahUnity.Noah.ResultState.FAILURE;
			DeleteResultState = NoahUnity.Noah.ResultState.FAILURE;
			WidgetResultState = NoahUnity.Noah.ResultState.FAILURE;
			WidgetState = NoahUnity.Noah.ResultState.FAILURE;

            noahUnavailable = false;
            connectCount = 0;
            lastConnectTime = 0;
            commitCount = 0;
            lastCommitTime = 0;
		}

		/// <summary>
		/// Each subscription here has a matching removal in DetachDelegateOnComplete. Calls must
		/// alternate, because attaching twice would run every handler twice per result.
		/// </summary>
		void AttachDelegateOnComplete()
		{
			Handler.Instance.OnConnectCompleted += handlerOnConnectCompleted;
			Handler.Instance.OnCommitCompleted += handlerOnCommitCompleted;
			Handler.Instance.OnBannerViewCompleted += handlerOnBannerViewCompleted;
			Handler.Instance.OnReviewCompleted += handlerOnReviewCompleted;
			Handler.Instance.OnSetGUIDCompleted += handlerOnSetGUIDCompleted;
			Handler.Instance.OnOfferCompleted += handlerOnOfferCompleted;
			Handler.Instance.OnRewardCompleted += handlerOnRewardCompleted;
			Handler.Instance.OnDeleteCompleted += handlerOnDeleteCompleted;
			Handler.Instance.OnWidgetCompleted += handlerOnWidgetCompleted;
			Handler.Instance.OnWidgetStatusCompleted += handlerOnWidgetStatusCompleted;

			Handler.Instance.OnGlossomAvailabilityCompleted += handlerOnGlossomAvailabilityCompleted;
			Handler.Instance.OnGlossomVideoPlayCompleted += handlerOnGlossomVideoPlayCompleted;
			Handler.Instance.OnGlossomVideoRewardCompleted += handlerOnGlossomVideoRewardCompleted;
		}

		void DetachDelegateOnComplete()
		{
			Handler.Instance.OnConnectCompleted -= handlerOnConnectCompleted;
			Handler.Instance.OnCommitCompleted -= handlerOnCommitCompleted;
			Handler.Instance.OnBannerViewCompleted -= handlerOnBannerViewCompleted;
			Handler.Instance.OnReviewCompleted -= handlerOnReviewCompleted;
			Handler.Instance.OnSetGUIDCompleted -= handlerOnSetGUIDCompleted;
			Handler.Instance.OnOfferCompleted -= handlerOnOfferCompleted;
			Handler.Instance.OnRewardCompleted -= handlerOnRewardCompleted;
			Handler.Instance.OnDeleteCompleted -= handlerOnDeleteCompleted;
			Handler.Instance.OnWidgetCompleted -= handlerOnWidgetCompleted;
			Handler.Instance.OnWidgetStatusCompleted -= handlerOnWidgetStatusCompleted;

			Handler.Instance.OnGlossomAvailabilityCompleted -= handlerOnGlossomAvailabilityCompleted;
			Handler.Instance.OnGlossomVideoPlayCompleted -= handlerOnGlossomVideoPlayCompleted;
			Handler.Instance.OnGlossomVideoRewardCompleted -= handlerOnGlossomVideoRewardCompleted;
		}

		/// <summary>
		/// Commits as soon as the connection succeeds. On FAILURE or ERROR, any pending retry is
		/// stopped first so only one RetryConnect runs at a time. With connectRetryMax 3, the first
		/// call and two retries run, and the third failure sets noahUnavailable. Other result
		/// states neither commit nor retry.
		/// </summary>
		void handlerOnConnectCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
			ConnectResultState = resultState;
            Debug.Log(">>> handlerOnConnectCompleted");
            Debug.Log("Noah Connect Result:" + ConnectResultState + " " + msg);
            Debug.Log("Noah Connect Msg:" + NoahUnity.Noah.Instance.GetLastErrorMessage());
            if (ConnectResultState == NoahUnity.Noah.ResultState.SUCCESS)
            {
                Commit();
            }
            else if(ConnectResultState == NoahUnity.Noah.ResultState.FAILURE || ConnectResultState == NoahUnity.Noah.ResultState.ERROR)
            {
				// The retry is started by name so that it can be stopped by name here.
				StopCoroutine("RetryConnect");
                if (connectCount >= connectRetryMax)
                {
                    noahUnavailable = true;
                }
                else
                {
					StartCoroutine("RetryConnect", connectRetryInterval);
                }
            }

			if (OnConnectCompleted != null)
			{
				OnConnectCompleted(resultState);
			}
		}

		/// <summary>
		/// Only ERROR triggers a retry; a FAILURE result is recorded and passed on without another
		/// attempt. In both the success path and the path where retries are exhausted, setGUID runs
		/// only if HasSetGUID is already true.
		/// </summary>
		void handlerOnCommitCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
			CommitResultState = resultState;
            if (CommitResultState == NoahUnity.Noah.ResultState.SUCCESS)
            {
                if (HasSetGUID)
                {
                    setGUID();
                }
            }
            else if (CommitResultState == NoahUnity.Noah.ResultState.ERROR)
            {
				StopCoroutine("RetryCommit");
                if (commitCount >= commitRetryMax)
                {
				    if (HasSetGUID)
					{
						setGUID();
					}
                }
                else
                {
					StartCoroutine("RetryCommit", commitRetryInterval);
                }
            }

			if (OnCommitCompleted != null)
			{
				OnCommitCompleted(resultState);
			}
		}

		void handlerOnBannerViewCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
			BannerResultState = resultState;
			if (OnBannerViewCompleted != null)
			{
				OnBannerViewCompleted(resultState);
			}
		}

		void handlerOnReviewCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
			ReviewResultState = resultState;
			if (OnReviewCompleted != null)
			{
				OnReviewCompleted(resultState);
			}
		}

		/// <summary>
		/// FAILURE returns the machine to Init, so Init_Proc sends the GUID again on the next
		/// frame. Every other result ends the machine in None. The OnSetGUIDCompleted delegate is
		/// not invoked here.
		/// </summary>
		void handlerOnSetGUIDCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
			SetGUIDResultState = resultState;
            switch (resultState)
            {
                case NoahUnity.Noah.ResultState.FAILURE:
                    m_Mode.set(State.Init);
                    break;
                case NoahUnity.Noah.ResultState.SUCCESS:
                    // Registration with the caller's server happens only when the plugin returns a
                    // non-empty Noah ID. The reply is cast to RegistNoahIdResponse and passed on
                    // only when the result code is 0.
                    if (!string.IsNullOrEmpty(NoahID))
                    {
                        httpRequestFunc_.Invoke(RegistNoahIdRequest.Create(NoahID), delegate (TALVORA.Http.Response res, int res_code, string err_msg)
                        {
                            var res_model = res as RegistNoahIdResponse;
                            if (res_code == 0)
                            {
                                successCallback_.Invoke(res_model);
                            }
                            else
                            {
                                failureCallback_.Invoke(res_code, err_msg);
                            }
                        }, false, false
                        );
                    }
                    m_Mode.set(State.None);
                    break;
                case NoahUnity.Noah.ResultState.ERROR:
                    m_Mode.set(State.None);
                    break;
                default:
                    m_Mode.set(State.None);
                    break;
            }
		}

		void handlerOnOfferCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
			OfferResultState = resultState;
			if (OnOfferCompleted != null)
			{
				OnOfferCompleted(resultState);
			}
		}

		void handlerOnRewardCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
			RewardViewResultState = resultState;
			if (OnRewardCompleted != null)
			{
				OnRewardCompleted(resultState);
			}
		}

		void handlerOnDeleteCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
			DeleteResultState = resultState;
			if (OnDeleteCompleted != null)
			{
				OnDeleteCompleted(resultState);
			}
		}

		void handlerOnWidgetCompleted(NoahUnity.Noah.ResultState resultState, string msg)
		{
		    WidgetResultState = resultState;
		    if (OnWidgetCompleted != null)
		    {
		        OnWidgetCompleted(resultState);
		    }
		}

		/// <summary>
		/// Caches availability for IsWidgetEnable, so ShowWidget has no effect until a status reply
		/// reports the widget as available.
		/// </summary>
		void handlerOnWidgetStatusCompleted(NoahUnity.Noah.ResultState resultState, bool isAvailable, bool isUpdated)
		{
		    WidgetState = resultState;
		    isWidgetAvailable = isAvailable;
		    if (OnWidgetStatusCompleted != null)
		    {
                OnWidgetStatusCompleted(resultState, isAvailable, isUpdated);
		    }
		}

		void handlerOnGlossomAvailabilityCompleted(NoahUnity.Noah.ResultGlossomState resultState, string msg)
		{
			if (OnGlossomAvailavilityCompleted != null)
			{
				OnGlossomAvailavilityCompleted(resultState, msg);
			}
		}

		/// <summary>
		/// The message is treated as the zone ID. A FINISH result resets that zone's reward state
		/// to READY and remembers the zone, because the reward callback that follows carries no
		/// usable zone ID of its own.
		/// </summary>
		void handlerOnGlossomVideoPlayCompleted(NoahUnity.Noah.ResultGlossomState resultState, string msg)
		{
			if (!string.IsNullOrEmpty(msg))
			{
				VideoPlayStates[msg] = resultState;
				if (resultState == NoahUnity.Noah.ResultGlossomState.FINISH)
				{
					currentVideoZoneId = msg;
					VideoRewardStates[msg] = NoahUnity.Noah.ResultGlossomState.READY;
				}
			}
			if (OnGlossomVideoPlayCompleted != null)
			{
				OnGlossomVideoPlayCompleted(resultState, msg);
			}
		}

		/// <summary>
		/// Records the reward result against the zone from the last FINISH and passes that zone,
		/// rather than msg, to listeners. With no finished zone yet, listeners get an empty string.
		/// </summary>
		void handlerOnGlossomVideoRewardCompleted(NoahUnity.Noah.ResultGlossomState resultState, string msg)
		{
			if (!string.IsNullOrEmpty(currentVideoZoneId))
			{
				VideoRewardStates[currentVideoZoneId] = resultState;
			}
			if (OnGlossomVideoRewardCompleted != null)
			{
				OnGlossomVideoRewardCompleted(resultState, currentVideoZoneId);
			}
		}

		/// <summary>
		/// Zones with no play result yet report READY, which is passed as the fallback.
		/// </summary>
		public NoahUnity.Noah.ResultGlossomState GetVideoPlayState(string zoneId)
		{
			return VideoPlayStates.GetSafely(zoneId, NoahUnity.Noah.ResultGlossomState.READY);
		}

		/// <summary>
		/// True only once a reward callback has recorded SUCCESS for the zone; unknown zones fall
		/// back to READY and give false.
		/// </summary>
		public bool IsVideoRewardSucceeded(string zoneId)
		{
			return VideoRewardStates.GetSafely(zoneId, NoahUnity.Noah.ResultGlossomState.READY) == NoahUnity.Noah.ResultGlossomState.SUCCESS;
		}

        /// <summary>
        /// Waits until interval seconds after the last Connect call before connecting again. With
        /// the 10-second default and a Connect at t = 5, the retry fires on the first frame at or
        /// after t = 15.
        /// </summary>
        private IEnumerator RetryConnect(float interval)
        {
            while(Time.time < lastConnectTime + interval)
            {
                yield return null;
            }
            Connect();
        }

        /// <summary>
        /// Measures the wait from the last counted Commit, so the next attempt comes
        /// commitRetryInterval seconds later.
        /// </summary>
        private IEnumerator RetryCommit(float interval)
        {
            while (Time.time < lastCommitTime + interval)
            {
                yield return null;
            }
            Commit();
        }

		public delegate void OnHandlerCompleted(NoahUnity.Noah.ResultState result);
		public delegate void OnWidgetStatusHandlerCompleted(NoahUnity.Noah.ResultState result, bool isAvailable, bool isUpdaeted);
		public delegate void OnGlossomHandlerCompleted(NoahUnity.Noah.ResultGlossomState result, string id);
		
        /// <summary>
        /// Public tunables: the maximum number of counted attempts before giving up or stopping
        /// retries, and the wait in seconds between attempts.
        /// </summary>
        public int connectRetryMax = 3;
        public float connectRetryInterval = 10.0f;
        public int commitRetryMax = 3;
        public float commitRetryInterval = 10.0f;

		public OnHandlerCompleted OnConnectCompleted;
		public OnHandlerCompleted OnCommitCompleted;
		public OnHandlerCompleted OnBannerViewCompleted;
		public OnHandlerCompleted OnReviewCompleted;
		public OnHandlerCompleted OnSetGUIDCompleted;
		public OnHandlerCompleted OnOfferCompleted;
		public OnHandlerCompleted OnRewardCompleted;
		public OnHandlerCompleted OnDeleteCompleted;
		public OnHandlerCompleted OnWidgetCompleted;
		public OnWidgetStatusHandlerCompleted OnWidgetStatusCompleted;
		public OnGlossomHandlerCompleted OnGlossomAvailavilityCompleted;
		public OnGlossomHandlerCompleted OnGlossomVideoPlayCompleted;
		public OnGlossomHandlerCompleted OnGlossomVideoRewardCompleted;
		/// <summary>
		/// Per-zone video results, filled only by the plugin callbacks and read through
		/// GetVideoPlayState and IsVideoRewardSucceeded.
		/// </summary>
		Dictionary<string, NoahUnity.Noah.ResultGlossomState> VideoPlayStates = new Dictionary<string, NoahUnity.Noah.ResultGlossomState>();
		Dictionary<string, NoahUnity.Noah.ResultGlossomState> VideoRewardStates = new Dictionary<string, NoahUnity.Noah.ResultGlossomState>();
	}
}
