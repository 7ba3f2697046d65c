// Stand-in for the Google ARCore SDK for Unity (GoogleARCore, GoogleARCoreInternal.LifecycleManager),
// beyond the enums in src/GoogleARCore*. There is no AR device: the APK check answers
// UnsupportedDeviceNotCapable at once, the session never tracks (NotTracking), no plane, point or hit is
// ever found and the light estimate is not valid. CreateAnchor still places an empty anchor object at the
// pose so code can parent to it. The enums declared in src (TrackableQueryFilter, TrackableHitFlags,
// LightEstimateState) live in the game's assembly, so they are taken here as System.Enum.
// Only a test may make the device capable (Session.SetCapable) and let its camera find a level plane
// (Session.FindPlane), as a device would: the session then tracks, a new session reports the plane as new
// once, and a screen point hits it where the device camera's ray meets it (the camera held at the
// session's origin, looking ahead level, with a 60° vertical view).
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
		static bool capable;
		internal static readonly List<TrackedPlane> planes = new List<TrackedPlane>();
		static int reported;

		// Only for tests: the device is AR capable (ARCore installed).
		public static void SetCapable()
		{
			capable = true;
		}

		// Only for tests: the device's camera finds a level plane of that centre and extents, and the session tracks.
		public static TrackedPlane FindPlane(Vector3 center, float extentX, float extentZ)
		{
			var plane = new TrackedPlane(new Pose(center, Quaternion.identity), extentX, extentZ);
			planes.Add(plane);
			return plane;
		}

		public static SessionStatus Status { get { return planes.Count > 0 ? SessionStatus.Tracking : SessionStatus.NotTracking; } }

		public static AsyncTask<ApkAvailabilityStatus> CheckApkAvailability()
		{
			return new AsyncTask<ApkAvailabilityStatus>(capable ? ApkAvailabilityStatus.SupportedInstalled : ApkAvailabilityStatus.UnsupportedDeviceNotCapable);
		}

		// All (0), New (1: found since the last such query of this session) or Updated (2: none, planes never change).
		public static void GetTrackables<T>(List<T> trackables, Enum filter) where T : Trackable
		{
			trackables.Clear();
			int kind = Convert.ToInt32(filter);
			if (kind == 2) return;
			for (int i = kind == 1 ? reported : 0; i < planes.Count; i++)
				if (planes[i] is T) trackables.Add((T)(Trackable)planes[i]);
			if (kind == 1) reported = planes.Count;
		}

		// a new session finds the planes anew
		internal static void Ended()
		{
			reported = 0;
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

		internal TrackedPlane(Pose center, float extentX, float extentZ)
		{
			CenterPose = center;
			ExtentX = extentX;
			ExtentZ = extentZ;
		}

		// the rectangle's corners, in world space
		public void GetBoundaryPolygon(List<Vector3> boundaryPolygonPoints)
		{
			boundaryPolygonPoints.Clear();
			Vector3 c = CenterPose.position;
			float x = ExtentX / 2, z = ExtentZ / 2;
			boundaryPolygonPoints.Add(new Vector3(c.x - x, c.y, c.z - z));
			boundaryPolygonPoints.Add(new Vector3(c.x - x, c.y, c.z + z));
			boundaryPolygonPoints.Add(new Vector3(c.x + x, c.y, c.z + z));
			boundaryPolygonPoints.Add(new Vector3(c.x + x, c.y, c.z - z));
		}
	}

	public struct TrackableHit
	{
		public float Distance { get; private set; }
		public Pose Pose { get; private set; }
		public Trackable Trackable { get; private set; }

		internal TrackableHit(float distance, Pose pose, Trackable trackable)
		{
			Distance = distance;
			Pose = pose;
			Trackable = trackable;
		}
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

		// the device camera's ray through that screen point, met with each found plane within its extents
		public static bool RaycastAll(float x, float y, Enum filter, List<TrackableHit> hitResults)
		{
			hitResults.Clear();
			float tan = Mathf.Tan(30f * Mathf.Deg2Rad);
			var dir = new Vector3((x / Screen.width - 0.5f) * 2f * tan * Screen.width / Screen.height, (y / Screen.height - 0.5f) * 2f * tan, 1f);
			foreach (var plane in Session.planes)
			{
				Vector3 c = plane.CenterPose.position;
				if (dir.y == 0f || c.y / dir.y <= 0f) continue;
				Vector3 p = dir * (c.y / dir.y);
				if (Mathf.Abs(p.x - c.x) > plane.ExtentX / 2 || Mathf.Abs(p.z - c.z) > plane.ExtentZ / 2) continue;
				hitResults.Add(new TrackableHit(p.magnitude, new Pose(p, plane.CenterPose.rotation), plane));
			}
			return hitResults.Count > 0;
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
		void OnDestroy()
		{
			Session.Ended();
		}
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
