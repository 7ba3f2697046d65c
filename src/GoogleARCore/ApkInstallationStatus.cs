namespace GoogleARCore
{
    using System;

    /// <summary>
    /// Result of an ARCore APK installation request.
    /// </summary>
    public enum ApkInstallationStatus
    {
        Uninitialized = 0,
        Requested = 1,
        Success = 100,
        Error = 200,
        ErrorDeviceNotCompatible = 201,
        /// <summary>
        /// 202 stays reserved, so the other members keep the numbers used by
        /// ApiApkInstallationStatus.
        /// </summary>
        [Obsolete("Merged with ErrorDeviceNotCompatible. Use that instead.")]
        ErrorAndroidVersionNotSupported = 202,
        ErrorUserDeclined = 203,
    }
}
