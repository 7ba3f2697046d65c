/*
 * Takes a screenshot as a Sprite, saves a texture as a PNG in the device's public DCIM folder, and
 * checks or requests the external-storage write permission through JNI calls to Android.
 * GetCapture and SaveImage are coroutines, so they run only when a MonoBehaviour starts them, and
 * they report back through callbacks rather than return values. The two coroutines share no state:
 * SaveImage takes any Texture2D, such as the texture behind a Sprite from GetCapture. After
 * writing the file, SaveImage asks Android's media scanner to index it so it shows up in the
 * gallery.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Peltevex.Common.AR.Capture;

namespace Peltevex.Common.AR.Capture
{
    public static class ScreenCapture
    {
        private const string Permission = "android.permission.WRITE_EXTERNAL_STORAGE";

        /// <summary>
        /// Waits for the end of the frame, plays the shutter sound, and disables the optional
        /// canvas. It then waits for one more frame end, reads the whole screen into an RGB24
        /// texture with mipmaps, wraps the texture in a Sprite, re-enables the canvas and passes
        /// the Sprite to callback.
        /// </summary>
        public static IEnumerator GetCapture(Action<Sprite> callback, Canvas uiCanvas=null)
        {
            yield return new WaitForEndOfFrame();
            //Android用のシャッターSEを鳴らす
            AndroidJavaObject act = new AndroidJavaObject("android.media.MediaActionSound");
            // Reads SHUTTER_CLICK from the Java class itself rather than using a literal, and
            // passes it to MediaActionSound.play.
            act.Call("play", act.GetStatic<int>("SHUTTER_CLICK"));
            //UIの情報を消す
            if (uiCanvas != null) ClearUi(uiCanvas);
            //画面のキャプチャを取得
            Texture2D capture_tmp = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
            // The canvas was only disabled during this frame, so the code waits until this frame
            // finishes rendering before reading pixels; that is what keeps the UI out of the
            // image.
            yield return new WaitForEndOfFrame();
            // Copies the full screen from the active render target to the texture origin; the
            // final true recalculates the mipmaps.
            capture_tmp.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
            // Apply uploads the pixels that were read, so the Sprite draws the captured image.
            capture_tmp.Apply();
            // The Sprite covers the whole texture and has a centred pivot (0.5, 0.5).
            Sprite sprite = Sprite.Create(capture_tmp, new Rect(0f, 0f, capture_tmp.width, capture_tmp.height), new Vector2(0.5f, 0.5f));
            //UIの情報を再度表示
            if (uiCanvas != null) ReDisplayUi(uiCanvas);
            //テクスチャが完成してからコールバック呼び出し
            callback(sprite);
        }

        /// <summary>
        /// Hides the canvas by turning off its Behaviour.enabled flag; its GameObject stays active,
        /// so ReDisplayUi can restore it.
        /// </summary>
        private static void ClearUi(Behaviour uiCanvas)
        {
            uiCanvas.enabled = false;
        }

        private static void ReDisplayUi(Behaviour uiCanvas)
        {
            uiCanvas.enabled = true;
        }

        /// <summary>
        /// Permission.WRITE_EXTERNAL_STORAGEが取得できているか調べます
        /// </summary>
        public static bool HasPermission()
        {
            // Checks the storage-write permission through the string overload; on Android versions
            // below API 23 this is always true.
            return HasPermission(Permission);
        }

        /// <summary>
        /// Permission.WRITE_EXTERNAL_STORAGE許可ダイアログを表示します
        /// </summary>
        public static void GetPermission()
        {
            // Shows the system dialog only on API 23 or later; the user's answer is not observed
            // here.
            RequestPermission(new[] { Permission });
        }

        /// <summary>
        /// Galleryに画像保存
        /// </summary>
        public static IEnumerator SaveImage(Texture2D texture, Action success_callback, Action failure_callback)
        {
            // The name is "cap" followed by the local time from year down to millisecond, then
            // ".png". Two saves in the same millisecond get the same name, and FileMode.Create
            // overwrites the earlier file.
            string imageName = "cap" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";

            // Builds the full path under the directory that GetDCIM returns.
            imageName = GetDCIM() + "/" + imageName;


            // Any exception while opening or writing, for example from a missing permission, calls
            // failure_callback and ends the coroutine before the scan step.
            try {
                using (FileStream fileStream = new FileStream(imageName, System.IO.FileMode.Create, FileAccess.Write))
                using (BinaryWriter binaryWriter = new BinaryWriter(fileStream)) {
                    binaryWriter.Write(texture.EncodeToPNG());
                }
            } catch {
                failure_callback();
                yield break;
            }
            // After one frame, polls for the file once per frame until it exists or about 2
            // seconds of summed deltaTime have passed. The scan below runs in either case.
            yield return new WaitForEndOfFrame();

            float latency = 0f;
            float latencyLimit = 2f;
            while (latency < latencyLimit) {
                if (File.Exists(imageName)) {
                    break;
                }
                latency += Time.deltaTime;
                yield return null;
            }
            // Registers the file with the media scanner so the gallery can list it, and only after
            // that reports success.
            ScanMedia(imageName);

            if (success_callback != null) {
                success_callback();
            }
        }
        /// <summary>
        /// On Android only, calls MediaScannerConnection.scanFile with the path, the MIME type
        /// image/png and no completion listener. It then stops the handheld activity indicator.
        /// </summary>
        private static void ScanMedia(string fileName) {
            // Androidのギャラリーに反映
            if (Application.platform == RuntimePlatform.Android) {
                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                using (var context = currentActivity.Call<AndroidJavaObject>("getApplicationContext"))
                using (var mediaConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
                using (var environment = new AndroidJavaClass("android.os.Environment"))
                using (var external = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory")) {
                    mediaConnection.CallStatic("scanFile", context, new string[] { fileName }, new string[] { "image/png" }, null);
                }
                Handheld.StopActivityIndicator();
            }
        }

        /// <summary>
        /// Gets the public DCIM directory from Environment.getExternalStoragePublicDirectory and
        /// returns its path as a string through File.toString.
        /// </summary>
        private static string GetDCIM() {

            string dir = null;
            using (var environment = new AndroidJavaClass("android.os.Environment"))
            using (var picDir = environment.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory", environment.GetStatic<AndroidJavaObject>("DIRECTORY_DCIM")))
                dir = picDir.Call<string>("toString");
            return dir;
        }

        /// <summary>
        /// 指定した権限が許諾されているか
        /// </summary>
        /// <param name="permission">permission文字列</param>
        /// <returns>許諾されていればtrue</returns>
        public static bool HasPermission(string permission) {
            // Runtime permissions exist only from API 23; older devices grant permissions at
            // install, so this returns true without asking.
            if (IsAndroidMOrGreater()) {
                using (var activity = GetActivity()) {
                    int status = activity.Call<int>("checkSelfPermission", permission);
                    return status == 0;//PackageManager.PERMISSION_GRANTED
                }
            }
            // androidOSのVersionがM以前なら常にtrue
            return true;
        }

        private static bool IsAndroidMOrGreater() {
            using (var versionClass = new AndroidJavaClass("android.os.Build$VERSION")) {
                return versionClass.GetStatic<int>("SDK_INT") >= 23;//Build.Version_Codes.M
            }
        }

        /// <summary>
        /// The UnityPlayer class handle is disposed here, but the returned activity object belongs
        /// to the caller, which disposes it with using.
        /// </summary>
        private static AndroidJavaObject GetActivity() {
            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                return player.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        /// <summary>
        /// 権限を要求する
        /// </summary>
        /// <param name="permissiions">Permission配列</param>
        public static void RequestPermission(string[] permissiions) {
            if (IsAndroidMOrGreater()) {
                using (var activity = GetActivity()) {
                    // Every request uses request code 0, and the result callback is not read here,
                    // so the grant has to be checked again later with HasPermission.
                    activity.Call("requestPermissions", permissiions, 0);
                }
            }
        }
    }
}
