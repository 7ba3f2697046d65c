/*
 * Static wrappers around Unity's Input.location service. Permission checks and requests go through
 * Permission's fine-location helpers, and StartLocation starts the service only when that
 * permission is held. GetLocation and GetDistance both read the service's last fix, so they give
 * meaningful values only after the service reaches Running.
 */
using UnityEngine;

namespace Peltevex.Common.AR
{
    /// <summary>
    /// 位置情報設定クラス
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Every member is static, so an instance carries no state.
        /// </summary>
        public Location()
        {
        }

        #region PublicMethod
        /// <summary>
        /// 位置情報の取得等の使用権限を持っているかを調べます
        /// </summary>
        /// <returns>使用権限取得が完了している場合はtrue</returns>
        public static bool HasPermission()
        {
            return Permission.HasLocationPermission();
        }

        /// <summary>
        /// 位置情報の取得等の使用権限を持っているかを要求します
        /// </summary>
        public static void RequestPermission()
        {
            Permission.RequestLocationPermission();
        }

        /// <summary>
        /// GPSによる位置情報を取得を開始する
        /// </summary>
        public static bool StartLocation()
        {
            Debug.Log("StartLocation() status : "+Input.location.status.ToString() );

            if (HasPermission())
            {
                // Start does not block. The switch below reads the status right after this call,
                // so the result is true only if the status is Stopped or Running at that moment;
                // Initializing and Failed give false.
                Input.location.Start();

                switch (Input.location.status)
                {
                    case LocationServiceStatus.Stopped:
                        return true;

                    case LocationServiceStatus.Running:
                        return true;

                    case LocationServiceStatus.Initializing:
                    case LocationServiceStatus.Failed:
                        return false;
                }
            }

            // Without the permission, this returns false and the service is never started.
            return false;
        }

        /// <summary>
        /// 位置情報の取得状態を返します
        /// </summary>
        /// <returns>LocationServiceStatus型</returns>
        public static LocationServiceStatus GetStatus()
        {
            return Input.location.status;
        }

        /// <summary>
        /// 位置情報を取得します
        /// </summary>
        public static LocationInfo GetLocation()
        {
            // lastData holds the most recent fix; before the first fix its fields are not a real
            // position.
            return Input.location.lastData;
        }

        /// <summary>
        /// GPSによる位置情報を取得を停止する
        /// </summary>
        public static void StopLocation()
        {
            Input.location.Stop();
        }

        /// <summary>
        /// degをradに変換
        /// </summary>
        public static float Deg2Rad(float deg)
        {
            // Multiplies by π/180; for example, 180 degrees becomes π (about 3.14159).
            return deg * Mathf.PI / 180;
        }

        /// <summary>
        /// 現在地と指定した緯度経度とで距離を計算する
        /// </summary>
        /// <param name="lat">緯度</param>
        /// <param name="lon">経度</param>
        public static float GetDistance(float lat, float lon)
        {
            // 6378.137 is the Earth's equatorial radius in kilometres, so the distance comes back
            // in kilometres.
            float d = 6378.137f;
            float lat1 = lat, lon1 = lon;
            LocationInfo info = Input.location.lastData;

            float lat2 = info.latitude;
            float lon2 = info.longitude;

            float radLat1 = Deg2Rad(lat1);
            float radLong1 = Deg2Rad(lon1);
            float radLat2 = Deg2Rad(lat2);
            float radLong2 = Deg2Rad(lon2);

            double _Sinde = System.Math.Sin(radLat1) * System.Math.Sin(radLat2);
            double _Cose = System.Math.Cos(radLat1) * System.Math.Cos(radLat2) * System.Math.Cos((double)radLong2 - radLong1);
            // Uses the spherical law of cosines: R·acos(sin φ1·sin φ2 + cos φ1·cos φ2·cos Δλ). The
            // sum is clamped to [-1, 1] because float rounding can push it just past 1 for the
            // same point, which would make Acos return NaN. For example, one degree of latitude
            // along a meridian gives 6378.137 × 0.0174533 ≈ 111.32 km.
            float Distance = (float)(d * System.Math.Acos(System.Math.Min(1.0, System.Math.Max(-1.0, _Sinde + _Cose))));

            return Distance;
        }

        #endregion
    }
}
