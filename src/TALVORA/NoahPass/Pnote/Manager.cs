/*
 * Registers this device for push notifications once all inputs are present, and forwards the
 * plugin's token events to listeners. Start hooks the plugin's token-received and token-registered
 * delegates, and the received token and the credentials from StartInitialize are kept in
 * properties. Update polls IsReady each frame and, the first time it is true, calls DeviceRegist
 * once with the token, the credentials and the Noah ID. It also toggles notification hiding on app
 * pause and passes local push requests straight to the plugin.
 */
using System;
using UnityEngine;
using TALVORA.Common;

namespace TALVORA.NoahPass.Pnote {
    /// <summary>
    /// 認証管理クラス
    /// </summary>
    public class Manager : Singleton<Manager> {
        public class Verbose : Common.Verbose<Verbose> {}

        /// <summary>デバイストークンを返します。</summary>
        public string DeviceToken { get; private set; }
        /// <summary>API認証のアプリIDです。</summary>
        public string AppID { get; private set; }
        /// <summary>API認証のシークレットキーです。</summary>
        public string SecretKey { get; private set; }
        /// <summary>ユーザー認証のユーザーIDです。</summary>
        public string GUID { get; private set; }
        /// <summary>GoogleのSenderIDです。</summary>
        public string SenderID {
          get { return Handler.GetSenderID(); }
        }
        /// <summary>通知の要否を取得または設定します。</summary>
        public bool HideNotification {
          get { return Sega.PnoteUnity.Pnote.Instance.hideNotification; }
          set { Sega.PnoteUnity.Pnote.Instance.hideNotification = value; }
        }

        /// <summary>Noah認証結果取得</summary>
        protected string NoahID {
          get { return Singleton<TALVORA.NoahPass.Noah.Manager>.Instance.NoahID; }
        }

        #region Singleton
        protected override void OnSingletonAwake()
        {
            Verbose.Enabled = true;
            // All four values start null and IsReady tests only for null, so an empty string
            // counts as set.
            DeviceToken = null;
            AppID = null;
            SecretKey = null;
            GUID = null;
            deviceRegisted_ = false;
        }

        protected virtual void Start() {
            // デバイストークンの受信コールバック
            Sega.PnoteUnity.PnoteHandler.deviceTokenReceivedDelegate = OnDeviceTokenReceived;
            // デバイストークンの登録コールバック
            Sega.PnoteUnity.PnoteHandler.deviceTokenRegisteredDelegate = OnDeviceTokenRegistered;
        }
        #endregion

        /// <summary>コールバック登録</summary>
        public System.Action<string> onDeviceTokenReceived;
        /// <summary>コールバック登録</summary>
        public System.Action<string, string> onDeviceTokenRegistered;
        private bool deviceRegisted_;

        #region Initialize
        // 初期化

        /// <summary>Pnote認証情報を設定して初期化を開始します。</summary>
        /// <param name="appId">API認証のアプリIDです。</param>
        /// <param name="secretKey">API認証のシークレットキーです。</param>
        /// <param name="accountId">ユーザー認証のユーザーIDです。</param>
        public void StartInitialize(string appId, string secretKey, string accountId) {
            // Only stores the values; registration happens later in Update, once the device token
            // has arrived and the Noah connection has finished, so the order of this call and the
            // token event does not matter.
            AppID = appId;
            SecretKey = secretKey;
            GUID = accountId;
        }

        private void Update()
        {
            // デバイストークンを登録
            if (deviceRegisted_ || !IsReady())
            {
                return;
            }
            Sega.PnoteUnity.Pnote.Instance.DeviceRegist(DeviceToken, AppID, SecretKey, GUID, NoahID);
            // The flag is reset only in OnSingletonAwake, so later StartInitialize calls or newly
            // received tokens do not trigger another registration.
            deviceRegisted_ = true;
        }

        /// <summary>通知ステータスを設定する。</summary>
        /// <param name="pause"></param>
        private void OnApplicationPause(bool pause)
        {
            // While the app is in the foreground (pause false) notifications are hidden; while it
            // is paused they are shown.
            HideNotification = !pause;
        }

        /// <summary>Pnoteの初期化が完了しているかを返します。</summary>
        public bool IsReady() {
            return (
              DeviceToken != null &&
              AppID != null &&
              SecretKey != null &&
              GUID != null &&
              Singleton<TALVORA.NoahPass.Noah.Manager>.Instance.IsConnectFinished
            );
        }
        #endregion

        #region Event
        /// <summary>デバイストークン受信時に呼ばれる</summary>
        private void OnDeviceTokenReceived(string deviceToken) {
            // Stored before the listener runs, so IsReady can become true on the next Update.
            this.DeviceToken = deviceToken;
            if (onDeviceTokenReceived != null) {
              onDeviceTokenReceived(deviceToken);
            }
        }

        /// <summary>デバイストークン登録時に呼ばれる</summary>
        private void OnDeviceTokenRegistered(string response) {
            if (onDeviceTokenRegistered != null) {
              // Passes the last received token together with the plugin's response string.
              onDeviceTokenRegistered(DeviceToken, response);
            }
        }
        #endregion

        #region LocalPush
        /// <summary>ローカルプッシュ登録</summary>
        public void RegisterLocalPush(int pushId, string message, System.DateTime pushTime, string sound = null, int badge = 0) {
          Sega.PnoteUnity.Pnote.Instance.RegisterLocalPush(pushId, message, pushTime, sound, badge);
        }

        /// <summary>ローカルプッシュ登録解除</summary>
        public void UnregisterLocalPush(int pushId) {
          Sega.PnoteUnity.Pnote.Instance.UnregisterLocalPush(pushId);
        }
        #endregion
    }
}
