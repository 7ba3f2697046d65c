/*
 * Captures the screen when the device is shaken or an outside predicate fires, then posts it as a
 * PNG, with build and device details, in a multipart form to a configured address. A single
 * MonoBehaviour instance, registered in Awake, runs all the work as coroutines, and the static
 * request methods forward to it. When a token is required, the capture routine first fetches a
 * token and cookie, stores the token in a static field that the form sends as a field, then adds
 * the cookie and a referer header to the upload. Busy flags stop new triggers while capture, token
 * or upload work runs, and each result reaches the caller through the Request's end callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;
using TALVORA.Common;
using TALVORA.Http;

namespace TALVORA.DevCap
{
    /// <summary>
    /// All settings live in public static fields that callers fill in before this component's Awake
    /// runs; the instance itself holds only the busy flags and the shake counter.
    /// </summary>
    public class Manager : MonoBehaviour
    {
        //--------------------------------------------------------------
        #region member

        private static Manager instance;

        /// <summary>
        /// Default target for Request.Create and the value of the referer header; an empty value
        /// turns the tool off.
        /// </summary>
        public static string uploadURL;
        /// <summary>
        /// These values are sent by KeyToFieldValue under matching form keys, and a null value
        /// becomes an empty string in the form.
        /// </summary>
        public static string productName;
        public static string clientVersion;
        public static string serverVersion;
        public static string clientRevision;
        public static string serverRevision;
        /// <summary>
        /// Sent together with userID as one Account field, e.g. account "abc" with userID 7 gives
        /// "abc / 7".
        /// </summary>
        public static string account;
        public static int userID;
        public static string userName;
        public static string serverURL;
        public static string assetBundleURL;
        public static bool isAssetBundle;
        /// <summary>
        /// Default memo copied by Request.Create; the form's Memo field reads this static value,
        /// not Request.memo.
        /// </summary>
        public static string memo;
        /// <summary>
        /// Replaced by the response text of a successful token fetch in the token-gated capture
        /// routine, and sent as the csrfmiddlewaretoken field.
        /// </summary>
        public static string token;
        /// <summary>
        /// Polled in each Update in which nothing is busy and the shake check did not trigger;
        /// returning true starts a capture.
        /// </summary>
        public static Func<bool> onTriggerFunc;

        public static string uploadUserAgent = string.Empty;                  // アップロード時のUserAgent
        public static string uploadImageListURL = string.Empty;               // アップロード済み画像リストのURL
        public static float requestTokenLimitTime = 5f;   // トークン取得タイムアウト
        /// <summary>
        /// Seconds, measured with realtimeSinceStartup, that both the upload loop and the token
        /// fetch loop wait before reporting a timeout.
        /// </summary>
        public static float uploadLimitTime = 10f;          // 画像アップロードタイムアウト
        public static float captureLimitTime = 5f;         // スクリーンショット撮影タイムアウト
        /// <summary>
        /// Picks the token-then-upload path in Update, and makes UploadRoutine add cookie and
        /// referer headers.
        /// </summary>
        public static bool requireToken = true;                                 // CSRFトークンが必要か

        /// <summary>
        /// Texts passed as the message of a failed callback.
        /// </summary>
        public class ErrorMessage
        {
            public const string InstanceIsNull = "[DevCap]Behaviour instance is null.";
            public const string UploadTimeOut = "[DevCap]Image uploading was timeout.";
            public const string RequestTokenTimeOut = "[DevCap]Token request was timeout.";
            public const string CaptureTimeOut = "[DevCap]Screen capturing was timeout.";
            public const string ImageInvalid = "[DevCap]Requested image is null or empty.";
            public const string UploadingNow = "[DevCap]Tool is uploading other image now.";
            public const string RequestingTokenNow = "[DevCap]Tool is requesting a token to upload other image now.";
            public const string CapturingNow = "[DevCap]Tool is capturing other image now.";
            public const string ExceptionOccured = "[DevCap]Exception occured in creating www.";
        }
        /// <summary>
        /// Gets the success flag, the response text or error message, and the Set-Cookie value,
        /// which is passed only by a successful token fetch and is null otherwise.
        /// </summary>
        public delegate void UploadEndEvent(bool success, string text, string cookie);

        /// <summary>
        /// Each busy flag is set and cleared by its coroutine; IsCaptureTriggerOn ignores triggers
        /// while any of them is set.
        /// </summary>
        private bool isGettingToken = false; 
        private bool isCapturing = false;                                       // キャプチャ中?
        private bool isUploading = false;                                       // アップロード中?
        /// <summary>
        /// Counts consecutive frames with strong acceleration; it is reset whenever the streak
        /// breaks or a trigger fires.
        /// </summary>
        private int shakeFrameCount = 0;                                        // シェイク継続フレーム数

        /// <summary>
        /// Set in the inspector; when true, Awake keeps the whole GameObject across scene loads.
        /// </summary>
        [SerializeField]
        private bool dontDestroyOnLoad = true;                                  // ロード時に削除しないか

        #endregion
        //--------------------------------------------------------------
        #region public function

        // 画像をアップロード
        public static void UploadRequest(Request request, Texture2D image)
        {
            // 無効なら何もしない
            if (!DevCapEnable || request == null)
            {
                return;
            }
            // Coroutines need a live component, so without one the caller learns of it through its
            // callback rather than silently.
            if (instance != null)
            {
                instance.StartUpload(request, image);
            }
            else
            {
                SafeCallback(request, false, ErrorMessage.InstanceIsNull);
            }
        }

        // トークンを取得
        public static void TokenRequest(Request request)
        {
            // 無効なら何もしない
            if (!DevCapEnable || request == null)
            {
                return;
            }
            if (instance != null)
            {
                instance.StartRequestToken(request);
            }
            else
            {
                SafeCallback(request, false, ErrorMessage.InstanceIsNull);
            }
        }
        /// <summary>
        /// Encodes the texture to PNG before the form is built, so image must not be null.
        /// </summary>
        public static WWWForm CreateWWWForm(Texture2D image, Request request = null)
        {
            return  CreateWWWForm(image.EncodeToPNG(), request);
        }
        /// <summary>
        /// The PNG goes in a Capture field, then one text field follows for each key in
        /// FieldKey.All, each resolved by KeyToFieldValue, which throws for a key it does not
        /// handle.
        /// </summary>
        public static WWWForm CreateWWWForm(byte[] pngBytes, Request request = null)
        {
            WWWForm form = new WWWForm();

            form.AddBinaryData( "Capture", pngBytes );
            foreach (string key in FieldKey.All)
            {
                string value = KeyToFieldValue(key, request);
                form.AddField(key, value != null ? value : string.Empty );
            }

            return form;
        }
        /// <summary>
        /// Copies the form's own headers first, so the multipart Content-Type is kept, then lets
        /// User-Agent and each otherHeader entry overwrite a key of the same name.
        /// </summary>
        public static Dictionary<string, string> CreateWWWHeaders(Dictionary<string, string> formHeaders, Dictionary<string, string> otherHeader = null)
        {
            var headers = new Dictionary<string, string>(formHeaders);
            
            // UserAgent
            if (!string.IsNullOrEmpty(uploadUserAgent))
            {
                headers["User-Agent"] = uploadUserAgent;
            }
            if (otherHeader != null)
            {
                foreach (KeyValuePair<string, string> p in otherHeader)
                {
                    headers[p.Key] = p.Value;
                }
            }
            return headers;
        }
        // コールバック呼び出し
        private static void SafeCallback(Request request, bool success, string message, string cookie = null)
        {
            if (request != null && request.endCallback != null)
            {
                request.endCallback(success, message, cookie);
            }
        }

        #endregion
        //--------------------------------------------------------------
        #region private function

        // 起動
        void Awake()
        {
            // 設定が不正だと動作しない
            if (!DevCapEnable)
            {
                // Destroy(this) removes only this component and leaves the GameObject in place.
                UnityEngine.Object.Destroy(this);
                return;
            }
            // 二重登録防止
            if (instance != null)
            {
                // A second Manager removes itself so that the first keeps the static slot.
                UnityEngine.Object.Destroy(this);
                return;
            }
            // インスタンスセット
            instance = this;
            if (instance == null)
            {
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
            // ロード時に削除しない
            if (dontDestroyOnLoad)
            {
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
            }
        }

        // 破棄
        void OnDestroy()
        {
            // インスタンスが設定されていれば解除
            if (instance != null)
            {
                instance = null;
            }
        }

        // 更新
        void Update()
        {
            // トリガーされたらキャプチャしてアップロード
            if (IsCaptureTriggerOn())
            {
                // Each trigger builds fresh requests from the static defaults, so the token fetch
                // and the upload both go to uploadURL.
                if (requireToken)
                {
                    StartCaptureAndUploadWithToken(Request.Create(), Request.Create());
                }
                else
                {
                    StartCaptureAndUpload(Request.Create());
                }
            }
        }

        // トークン取得開始
        void StartRequestToken(Request request)
        {
            if (request == null) return;

            if (isGettingToken)
            {
                SafeCallback(request, false, ErrorMessage.UploadingNow);
                return;
            }

            // The coroutine sets its busy flag on its first step, which runs inside
            // StartCoroutine, so a second call in the same frame is already rejected.
            StartCoroutine(RequestTokenRoutine(request));
        }
        // 画像アップロード開始
        void StartUpload(Request request, Texture2D image)
        {
            if (request == null) return;

            if (isUploading)
            {
                SafeCallback(request, false, ErrorMessage.UploadingNow);
                return;
            }

            StartCoroutine(UploadRoutine(request, image));
        }

        // スクリーンキャプチャしてからアップロード開始
        void StartCaptureAndUpload(Request request)
        {
            if (request == null) return;

            if (isCapturing)
            {
                SafeCallback(request, false, ErrorMessage.CapturingNow);
                return;
            }

            StartCoroutine(CaptureAndUploadRoutine(request));
        }
        /// <summary>
        /// On rejection only the upload request's callback is called; the token request hears
        /// nothing.
        /// </summary>
        void StartCaptureAndUploadWithToken(Request tokenRequest, Request uploadRequest)
        {
            if (tokenRequest == null || uploadRequest == null) return;

            if (isCapturing)
            {
                SafeCallback(uploadRequest, false, ErrorMessage.CapturingNow);
                return;
            }

            StartCoroutine(CaptureAndUploadWithTokenRoutine(tokenRequest, uploadRequest));
        }

        // スクリーンキャプチャしてからアップロード
        IEnumerator CaptureAndUploadRoutine(Request request)
        {
            // Set before the frame wait so that Update ignores triggers during the wait and
            // through the whole upload.
            isCapturing = true;
            // フレーム終了まで待つ
            yield return new WaitForEndOfFrame();
            // テクスチャ実体作り直し
            int width = Screen.width;
            int height = Screen.height;
            // The texture is sized to the current screen, e.g. 1080x1920 gives a 1080x1920 RGB24
            // texture without mipmaps, and ReadPixels copies the finished frame into it.
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();
            // アップロード実行
            yield return StartCoroutine(UploadRoutine(request, tex));
            // 破棄
            UnityEngine.Object.DestroyImmediate(tex);

            // Cleared only after UploadRoutine has finished, whether it succeeded, failed or timed
            // out.
            isCapturing = false;
        }
        IEnumerator CaptureAndUploadWithTokenRoutine(Request tokenRequest, Request uploadRequest)
        {
            isCapturing = true;
            // フレーム終了まで待つ
            yield return new WaitForEndOfFrame();
            // テクスチャ実体作り直し
            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();
            // トークン取得
            string cookie = string.Empty;
            // The lambda writes into the local cookie, which is read once the token coroutine
            // ends; on failure cookie stays empty and token keeps its old value, and the upload
            // still runs.
            tokenRequest.endCallback += (success, text, response_cookie)=>{
                if (success)
                {
                    token = text;
                    cookie = response_cookie;
                }
            };
            yield return StartCoroutine(RequestTokenRoutine(tokenRequest));
            // The cookie reaches the server as a header in UploadRoutine, and only while
            // requireToken is true.
            uploadRequest.cookie = cookie;
            // アップロード実行
            yield return StartCoroutine(UploadRoutine(uploadRequest, tex));
            // 破棄
            UnityEngine.Object.DestroyImmediate(tex);

            isCapturing = false;
        }

        // アップロード処理
        IEnumerator UploadRoutine(Request request, Texture2D image)
        {
            if (request == null) yield break;
            
            // 引数チェック
            if (image == null || image.width == 0 && image.height == 0)
            {
                // Rejects a null image, or one whose width and height are both zero, before the
                // busy flag is set.
                SafeCallback(request, false, ErrorMessage.ImageInvalid);
                yield break;
            }

            // Set after the argument checks, so a rejected call leaves the flag as it was.
            isUploading = true;

            // アップロード開始時刻
            float startTime = Time.realtimeSinceStartup;

            // 上げる
            WWW www = null;
            try
            {
                // ヘッダー作成
                Dictionary<string, string> otherHeaders = new Dictionary<string, string>();
                // Headers for the token flow: the cookie from the token response, and uploadURL as
                // the referer.
                if (requireToken)
                {
                    otherHeaders["cookie"]  = request.cookie;
                    otherHeaders["referer"] = uploadURL;
                }
                // フォーム作成
                WWWForm form = CreateWWWForm(image, request);
                // アップロード
                www = new WWW( request.url, form.data, CreateWWWHeaders(form.headers, otherHeaders) );
            }
            catch (Exception e)
            {
                string error = ErrorMessage.ExceptionOccured +
                               ((e != null) ? "\n" + e.Message : string.Empty);
                SafeCallback(request, false, error);
                if (www != null) www.Dispose();
                isUploading = false;
                yield break;
            }
            // Polls once per frame using real time, so timeouts still count while Time.timeScale
            // is 0; with uploadLimitTime 10, a post still open after 10.1 s is disposed and
            // reported as a timeout.
            while (www == null || !www.isDone)
            {
                // タイムアウト判定
                if (Time.realtimeSinceStartup - startTime > uploadLimitTime)
                {
                    SafeCallback(request, false, ErrorMessage.UploadTimeOut);
                    // 破棄
                    if (www != null) www.Dispose();
                    isUploading = false;
                    yield break;
                }

                yield return null;
            }

            // エラー発生
            if (!string.IsNullOrEmpty(www.error))
            {
                SafeCallback(request, false, www.error);
            }
            else
            {
                SafeCallback(request, true, www.text);
            }

            // 破棄
            www.Dispose();
            isUploading = false;
        }

        // トークン取得処理
        IEnumerator RequestTokenRoutine(Request request)
        {
            if (request == null) yield break;

            isGettingToken = true;

            // 取得開始時刻
            float startTime = Time.realtimeSinceStartup;
            
            // 取得する
            WWW www = null;
            try
            {
                // A plain GET to the request url; the response body becomes the token text.
                www = new WWW( request.url );
            }
            catch (Exception e)
            {
                string error = ErrorMessage.ExceptionOccured +
                               ((e != null) ? "\n" + e.Message : string.Empty);
                SafeCallback(request, false, error);
                if (www != null) www.Dispose();
                isGettingToken = false;
                yield break;
            }
            while (www == null || !www.isDone)
            {
                // タイムアウト判定
                if (Time.realtimeSinceStartup - startTime > uploadLimitTime)
                {
                    SafeCallback(request, false, ErrorMessage.UploadTimeOut);
                    // 破棄
                    if (www != null) www.Dispose();
                    isGettingToken = false;
                    yield break;
                }

                yield return null;
            }

            // エラー発生
            if (!string.IsNullOrEmpty(www.error))
            {
                SafeCallback(request, false, www.error);
            }
            else
            {
                // Set-Cookie is read from the response headers; if it is absent, the callback gets
                // null as the cookie.
                string setCookie = null;
                if (www.responseHeaders != null)
                {
                    www.responseHeaders.TryGetValue("Set-Cookie", out setCookie);
                }
                SafeCallback(request, true, www.text, setCookie);
            }

            // 破棄
            www.Dispose();
            isGettingToken = false;
        }

        // スクリーンキャプチャトリガー判定
        bool IsCaptureTriggerOn()
        {
            // 他の処理中はトリガーしない
            if (isCapturing || isUploading || isGettingToken)
            {
                // Resetting here means that, once work ends, a shake must build up five fresh
                // frames again.
                shakeFrameCount = 0;
                return false;
            }

            // シェイクで検出
            if (Input.acceleration.magnitude > 2.5f)
            {
                // Acceleration is in g: more than 2.5 g for five frames in a row fires, because
                // the count reaches 5, which is above 4, and then resets.
                shakeFrameCount++;
                if (shakeFrameCount > 4)
                {
                    shakeFrameCount = 0;
                    return true;
                }
            }
            else
            {
                shakeFrameCount = 0;
            }

            // 外部デリゲートで検出
            if (onTriggerFunc != null)
            {
                return onTriggerFunc();
            }

            return false;
        }
        
        // 有効判定
        static bool DevCapEnable
        {
            // Without an upload address, Awake destroys every Manager and both public requests
            // return at once without calling the callback.
            get { return !string.IsNullOrEmpty(uploadURL); }
        }

        /// <summary>
        /// Maps a form key to its value; a key with no case, and a null key, fall through to the
        /// throw, which aborts CreateWWWForm.
        /// </summary>
        static string KeyToFieldValue(string fieldKey, Request request = null)
        {
            if( fieldKey != null )
            {
                switch( fieldKey )
                {
                case "ProductName": return productName;
                case "ClientVersion": return clientVersion;
                case "ServerVersion": return serverVersion;
                case "ClientRevision": return clientRevision;
                case "ServerRevision": return serverRevision;
                case "Account": return account + " / " + userID;
                case "UserName": return userName;
                case "BaseURL": return serverURL;
                case "AssetBundleURL": return assetBundleURL;
                case "AssetBundle": return isAssetBundle ? "true" : "false";
                case "Memo": return memo;

                // The values from here on are read from the running engine and device when the
                // form is built.
                case "UnityVersion": return Application.unityVersion;
                case "Platform": return Application.platform.ToString();
                case "OS": return SystemInfo.operatingSystem;
                case "Device": return SystemInfo.deviceModel;
                case "CPU": return SystemInfo.processorType;
                case "GPU": return SystemInfo.graphicsDeviceName;
                case "Width": return Screen.width.ToString();
                case "Height": return Screen.height.ToString();
                // Holds whatever the last successful token fetch stored, or the value set by the
                // caller.
                case "csrfmiddlewaretoken": return token;
                }
            }
            throw new Exception( "[case " + fieldKey + "] not defined." );
        }
        
#endregion
    }

	/// <summary>
	/// Settings for a single call; memo is filled in but not read when the form is built.
	/// </summary>
	public class Request
	{
		public string url;
		public string memo;
        public string cookie;
        public Manager.UploadEndEvent endCallback;

		/// <summary>
		/// Empty url or memo fall back to the static values at the moment of the call, so later
		/// changes to the Manager fields don't reach requests already created.
		/// </summary>
		public static Request Create(string url = "", string memo = "", string cookie = null, Manager.UploadEndEvent endCallback = null)
		{
			if (string.IsNullOrEmpty(url))    url    = Manager.uploadURL;
			if (string.IsNullOrEmpty(memo))   memo   = Manager.memo;

			return new Request {
				url             = url,
				memo            = memo,
				cookie          = cookie,
				endCallback     = endCallback
			};
		}
	}
    public class Verbose : Verbose<Verbose>
    {
    }
}
