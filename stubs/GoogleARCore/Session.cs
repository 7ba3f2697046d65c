// Stand-in for the Google ARCore SDK for Unity (GoogleARCore, GoogleARCoreInternal.LifecycleManager),
// beyond the enums in src/GoogleARCore*. There is no AR device: the APK check answers
// UnsupportedDeviceNotCapable at once, the session never tracks (NotTracking), no plane, point or hit is
// ever found and the light estimate is not valid. CreateAnchor still places an empty anchor object at the
// pose so code can parent to it. The enums declared in src (TrackableQueryFilter, TrackableHitFlags,
// LightEstimateState) live in the game's assembly, so they are taken here as System.Enum.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleARCore
{
	public enum SessionStatus
	{
		None, Initializing, Tracking, LostTracking, NotTracking,
		FatalError, ErrorApkNotAvailable, ErrorPermissionNotGranted, ErrorSessionConfigurationNotSupported,
	}

	/// <summary>Ordered so that every status from SupportedNotInstalled on means a supported device.</summary>
	public enum ApkAvailabilityStatus
	{
		UnknownError, UnknownChecking, UnknownTimedOut, UnsupportedDeviceNotCapable,
		SupportedNotInstalled, SupportedApkTooOld, SupportedInstalled,
	}

	public class AsyncTask<T>
	{
		public bool IsComplete { get; private set; }
		public T Result { get; private set; }

		public AsyncTask(T result)
		{
			Result = result;
			IsComplete = true;
		}

		public AsyncTask<T> ThenAction(Action<T> doAfterTaskComplete)
		{
			doAfterTaskComplete(Result);
			return this;
		}
	}

	public static class Session
	{
		public static SessionStatus Status { get { return SessionStatus.NotTracking; } }

		public static AsyncTask<ApkAvailabilityStatus> CheckApkAvailability()
		{
			return new AsyncTask<ApkAvailabilityStatus>(ApkAvailabilityStatus.UnsupportedDeviceNotCapable);
		}

		public static void GetTrackables<T>(List<T> trackables, Enum filter) where T : Trackable
		{
			trackables.Clear();
		}

		public static Anchor CreateAnchor(Pose pose, Trackable trackable = null)
		{
			var go = new GameObject("Anchor");
			go.transform.position = pose.position;
			go.transform.rotation = pose.rotation;
			return go.AddComponent<Anchor>();
		}
	}

	public abstract class Trackable
	{
	}

	public class TrackedPlane : Trackable
	{
		public Pose CenterPose { get; protected set; }
		public float ExtentX { get; protected set; }
		public float ExtentZ { get; protected set; }

		public void GetBoundaryPolygon(List<Vector3> boundaryPolygonPoints)
		{
			boundaryPolygonPoints.Clear();
		}
	}

	public struct TrackableHit
	{
		public float Distance { get; private set; }
		public Pose Pose { get; private set; }
		public Trackable Trackable { get; private set; }
	}

	public struct LightEstimate
	{
		/// <summary>The estimate's state as its LightEstimateState number (0 NotValid, 1 Valid).</summary>
		public struct StateValue
		{
			public int value;

			public static bool operator ==(StateValue a, Enum b) { return b != null && a.value == Convert.ToInt32(b); }
			public static bool operator !=(StateValue a, Enum b) { return !(a == b); }
			public override bool Equals(object obj) { return obj is Enum && this == (Enum)obj; }
			public override int GetHashCode() { return value; }
		}

		public StateValue State { get; private set; }
		public float PixelIntensity { get; private set; }
	}

	public static class Frame
	{
		public static LightEstimate LightEstimate { get { return new LightEstimate(); } }

		public static bool RaycastAll(float x, float y, Enum filter, List<TrackableHit> hitResults)
		{
			hitResults.Clear();
			return false;
		}

		public static class PointCloud
		{
			public static bool IsUpdatedThisFrame { get { return false; } }

			public static void CopyPoints(List<Vector4> points)
			{
				points.Clear();
			}
		}
	}

	public class Anchor : MonoBehaviour
	{
	}

	public class ARCoreSession : MonoBehaviour
	{
	}

	public class ARCoreBackgroundRenderer : MonoBehaviour
	{
	}
}

namespace GoogleARCoreInternal
{
	public class LifecycleManager
	{
		static LifecycleManager instance;
		public static LifecycleManager Instance { get { return instance ?? (instance = new LifecycleManager()); } }

		/// <summary>No session is ever being created or reset here.</summary>
		public bool isCreateSessionWait { get { return false; } }
		public bool isNowReset { get { return false; } }
	}
}
