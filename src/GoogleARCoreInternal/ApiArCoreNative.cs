namespace GoogleARCoreInternal
{
    using System;
    using GoogleARCore;

    /// <summary>
    /// Enums supported by ArCore C api.
    /// </summary>
    public enum ApiTrackingState
    {
        /// <summary>
        /// Same numbers as GoogleARCore.TrackingState, member for member.
        /// </summary>
        Tracking = 0,
        Paused = 1,
        Stopped = 2,
    }

    /// <summary>
    /// Enum representing the availability of ARCore APK on the device.
    /// </summary>
    public enum ApiApkInstallationStatus
    {
        /// <summary>
        /// Matches ApkInstallationStatus except that 202 has no member here.
        /// </summary>
        Uninitialized = 0,
        Requested = 1,
        Success = 100,
        Error = 200,
        ErrorDeviceNotCompatible = 201,
        ErrorUserDeclined = 203,
    }

    /// <summary>
    /// Configures the ArCore Session behavior. Please see @ArCore/Config for more details.
    /// </summary>
    public enum ApiUpdateMode
    {
       Blocking = 0,
       LatestCameraImage = 1,
    }

    /// <summary>
    /// Plane finding mode to be set for @ArCore/Config.
    /// </summary>
    public enum ApiPlaneFindingMode
    {
        Disabled = 0,
        Horizontal = 1,
    }

    /// <summary>
    /// Defines the Light Estimation modes available to be set for @ArCore/Config
    /// </summary>
    public enum ApiLightEstimationMode
    {
        Disabled = 0,
        AmbientIntensity = 1,
    }

    /// <summary>
    /// Track-ability status returned from methods to interrogate track-able objects.
    /// </summary>
    public enum ApiTrackableType
    {
        Invalid = 0,
        /// <summary>
        /// Plane and Point are BaseTrackable plus 1 and plus 2.
        /// </summary>
        BaseTrackable = 0x41520100,
        Plane = 0x41520101,
        Point = 0x41520102,
    }

    /// <summary>
    /// May be returned from light estimation query on ArCore/Frame.
    /// </summary>
    public enum ApiLightEstimateState
    {
        NotValid = 0,
        Valid = 1,
    }

    /// <summary>
    /// Orientation mode of the @ArCore/TrackedPoint.
    /// </summary>
    public enum ApiTrackedPointOrientationMode
    {
        Identity = 0,
        SurfaceNormal = 1,
    }

    /// <summary>
    /// ArCore Camera's native message structure.
    /// </summary>
    public enum NdkCameraStatus
    {
        // Operation succeeded.
        Ok = 0,

        // Operation failed for unknown reason.
        ErrorBase = -10000,
        /// <summary>
        /// ErrorBase + 0 makes ErrorUnknown the same value as ErrorBase, -10000. ToString may give
        /// either name. ErrorInvalidParameter is -10001 and ErrorMetadataNotFound is -10004.
        /// </summary>
        ErrorUnknown = ErrorBase + 0,

        // Operation failed due to invalid input parameter.
        ErrorInvalidParameter = ErrorBase - 1,

        // Operation failed because the requested metadata tag does not exist.
        ErrorMetadataNotFound = ErrorBase - 4,
    }

    /// <summary>
    /// ArCore Camera's types of metadata result.
    /// </summary>
    public enum NdkCameraMetadataType
    {
        Byte = 0,
        Int32 = 1,
        Float = 2,
        Int64 = 3,
        Double = 4,
        Rational = 5,
        /// <summary>
        /// NumTypes counts the six types 0 to 5 and is not a type itself.
        /// </summary>
        NumTypes = 6,
    }
}
