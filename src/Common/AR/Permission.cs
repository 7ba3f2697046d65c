/*
 * Checks and requests Android runtime permissions for the camera, external-storage writes and fine
 * location by calling the current Unity activity through JNI. Each public helper passes one of
 * three permission strings to HasPermission or RequestPermission. Both of those first check that
 * the OS is API 23 or later, because older versions grant permissions at install time. A request
 * only opens the system dialog and returns right away, so the caller has to call the matching Has
 * method again to learn the user's answer.
 */
using UnityEngine;

namespace Peltevex.Common.AR
{
    /// <summary>
    /// The constructor is empty and every member is static, so an instance is never needed.
    /// </summary>
    public class Permission
    {
        /// <summary>
        /// WRITE_EXTERNAL_STORAGE
        /// </summary>
        private const string LibraryPermission = "android.permission.WRITE_EXTERNAL_STORAGE";

        /// <summary>
        /// CAMERA
        /// </summary>
        private const string CameraPermission = "android.permission.CAMERA";

        /// <summary>
        /// ACCESS_FINE_LOCATION
        /// </summary>
        private const string LocationPermission = "android.permission.ACCESS_FINE_LOCATION";

        public Permission()
        {
        }

        #region PublicMethod

        /// <summary>
        /// カメラ許可取得済み判定
        /// </summary>
        /// <returns>true:取得済/false:取得未済</returns>
        public static bool HasCameraPermission()
        {
            return HasPermission(CameraPermission);
        }

        /// <summary>
        /// ファイルアクセス許可取得済み判定
        /// </summary>
        /// <returns>true:取得済/false:取得未済</returns>
        public static bool HasLibraryPermission()
        {
            return HasPermission(LibraryPermission);
        }

        /// <summary>
        /// 位置情報アクセス許可取得済み判定
        /// </summary>
        /// <returns>true:取得済/false:取得未済</returns>
        public static bool HasLocationPermission()
        {
            return HasPermission(LocationPermission);
        }

        /// <summary>
        /// 指定した権限が許諾されているか
        /// </summary>
        /// <param name="permission">permission文字列</param>
        /// <returns>許諾されていればtrue</returns>
        public static bool HasPermission(string permission)
        {
            // On API levels below 23 this skips the JNI call and reports the permission as
            // granted.
            if (IsAndroidMOrGreater())
            {
                // The activity reference is disposed as soon as the check returns.
                using (var activity = GetActivity())
                {
                    // Activity.checkSelfPermission returns an int, and 0 is the granted value.
                    int status = activity.Call<int>("checkSelfPermission", permission);
                    return status == 0;//PackageManager.PERMISSION_GRANTED
                }
            }
            // androidOSのVersionがM以前なら常にtrue
            return true;
        }

        /// <summary>
        /// カメラ許可ダイアログ表示
        /// </summary>
        /// <returns>true:要求/false:未要求</returns>
        public static bool RequestCameraPermission()
        {
            // Wraps the single permission in a one-element array, because RequestPermission sends
            // a batch.
            return RequestPermission(new[] { CameraPermission });
        }

        /// <summary>
        /// ファイルアクセス許可ダイアログ表示
        /// </summary>
        /// <returns>true:要求/false:未要求</returns>
        public static bool RequestLibraryPermission()
        {
            return RequestPermission(new[] { LibraryPermission });
        }

        /// <summary>
        /// 位置情報アクセス許可ダイアログ表示
        /// </summary>
        /// <returns>true:要求/false:未要求</returns>
        public static bool RequestLocationPermission()
        {
            return RequestPermission(new[] { LocationPermission });
        }

        /// <summary>
        /// 権限を要求する
        /// </summary>
        /// <param name="permissiions">Permission配列</param>
        /// <returns>true:要求済み/false:未要求</returns>
        public static bool RequestPermission(string[] permissiions)
        {
            // true means only that the dialog was requested on a runtime-permission OS; it says
            // nothing about whether the user granted it.
            if (IsAndroidMOrGreater())
            {
                using (var activity = GetActivity())
                {
                    // All requests share request code 0, and no result handler reads the answer.
                    activity.Call("requestPermissions", permissiions, 0);
                }
                return true;
            }

            // On older OS versions there is nothing to request, so the method returns false even
            // though HasPermission reports true.
            return false;
        }

        #endregion

        #region PrivateMethod

        /// <summary>
        /// AndroidのバージョンがM以上かの判定用
        /// </summary>
        /// <returns>M以上ならtrue</returns>
        private static bool IsAndroidMOrGreater()
        {
            // Reads the static field Build.VERSION.SDK_INT; 23 is Android M.
            using (var versionClass = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return versionClass.GetStatic<int>("SDK_INT") >= 23;//Build.Version_Codes.M
            }
        }

        /// <summary>
        /// APKのアクティビティ取得
        /// </summary>
        /// <returns>Permission関連の処理をするアクティビティ</returns>
        private static AndroidJavaObject GetActivity()
        {
            // Returns UnityPlayer.currentActivity; the caller owns the returned object and must
            // dispose it.
            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                return player.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        #endregion
    }
}
