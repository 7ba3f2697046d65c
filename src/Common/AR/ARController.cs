/*
 * Wraps an ARCore session prefab. Static helpers create it from Resources, check device support,
 * and swap the graphics quality while AR is active. Each frame, once LifecycleManager reports the
 * session ready, Update turns tracking-state changes into LostTracking and FindTracking callbacks.
 * It also mirrors ARCore planes into ARPlane wrappers and raises them through the plane events.
 * Spawned objects get an ARAnchorManager so they stay fixed to the world, and the ambient light is
 * darkened in Start and restored in OnDestroy.
 */
using GoogleARCore;
using GoogleARCoreInternal;
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Scenes.AR;
using Peltevex.Utility;
using Peltevex.Game.Chat;
using TALVORA.Common;

namespace Peltevex.Common.AR
{
    public class ARController : MonoBehaviour
    {
		//iOS ARKitのSupported Deviceチェック関連
		private const int IOS_ARKIT_SUPPORTED_VERSION = 11;
		private const int IOS_ARKIT15_SUPPORTED_MINOR_VERSION = 3;

        /// <summary>
        /// The ARCoreSession on the same instance, filled in by Create; ARDisable needs it, so a
        /// controller built any other way must assign it.
        /// </summary>
        private ARCoreSession m_arcore;

        /// <summary>
        /// PlayerPrefs key that holds the user's own quality level while AR forces High; while the
        /// key exists, a restore is pending.
        /// </summary>
        public static string AR_USER_QUALITY_LEVEL = "ARUserQualityLevel";

        /// <summary>
        /// True after LostTracking has fired without a matching FindTracking, so each callback
        /// fires once per transition rather than every frame.
        /// </summary>
        private bool isLost = false;

        /// <summary>
        /// Plane events fire from Update and carry the ARPlane wrapper; the two tracking callbacks
        /// take no arguments and alternate.
        /// </summary>
        public System.Action<ARPlane> PlaneAddEvent;
        public System.Action<ARPlane> PlaneUpdateEvent;
        public System.Action<ARPlane> PlaneRemoveEvent;
        public System.Action LostTracking;
        public System.Action FindTracking;

        public Camera m_firstPersonCamera;
        /// <summary>
        /// Every ARPlane created by Update, in discovery order; Update matches updated planes
        /// against it and ARDisable destroys its entries.
        /// </summary>
        List<ARPlane> m_planes = new List<ARPlane>();

        public ARPointCloud m_pointcloud;

        /// <summary>
        /// Filled in Start with the scene's ambient light so OnDestroy can put it back.
        /// </summary>
        Color def_ambient_color = Color.clear;
        Color ar_ambient_color = new Color(0.3f, 0.3f, 0.3f);

        /// <summary>
        /// Saves the level only when the key is absent, so a second call before
        /// RestoreGraphicsQuality keeps the user's original value. For example, a user on Medium
        /// has Medium stored, later calls leave it alone, and restore brings Medium back.
        /// </summary>
        public static void SetGraphicsQualityHigh()
        {
            if (!PlayerPrefs.HasKey(AR_USER_QUALITY_LEVEL))
            {
                PlayerPrefs.SetInt(AR_USER_QUALITY_LEVEL, (int)Singleton<Context>.Instance.GraphicsQuality);
                PlayerPrefs.Save();
            }

            Singleton<Context>.Instance.GraphicsQuality = Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High;
        }

        /// <summary>
        /// Reads the saved level back and deletes the key; without the key nothing changes, so a
        /// second call is harmless.
        /// </summary>
        public static void RestoreGraphicsQuality()
        {
            if (PlayerPrefs.HasKey(AR_USER_QUALITY_LEVEL))
            {
                Singleton<Context>.Instance.GraphicsQuality = (Peltevex.Utility.ShaderSet.GraphicsQualityLevel)PlayerPrefs.GetInt(AR_USER_QUALITY_LEVEL);
                PlayerPrefs.DeleteKey(AR_USER_QUALITY_LEVEL);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// An unknown name makes Resources.Load return null, and Create then fails on it.
        /// </summary>
        public static ARController CreateWithName(string name)
        {
            string path = string.Empty;
            path = "Prefabs/Common/AR/Android/" + name;
            return CreateWithPath(path);
        }

        public static ARController CreateWithPath(string path)
        {

            GameObject original = (GameObject)Resources.Load(path);
            return Create(original);
        }

        /// <summary>
        /// Instantiates at the origin with no rotation; the prefab must already carry an
        /// ARController and an ARCoreSession, since both are fetched with GetComponent, not added.
        /// </summary>
        public static ARController Create(GameObject original)
        {
            GameObject instance = GameObject.Instantiate(original, Vector3.zero, Quaternion.identity);
            ARController self = instance.GetComponent<ARController>();

            self.m_arcore = instance.GetComponent<ARCoreSession>();

            return self;
        }

        /// <summary>
        /// Reports through the callback, not a return value: synchronously with false below API
        /// level 24 (Android 7.0), otherwise once ARCore's asynchronous APK availability check
        /// completes.
        /// </summary>
        public static void isSupported(Action<bool> isSupported)
        {
            var versionClass = new AndroidJavaClass("android.os.Build$VERSION");
            int sdkInt = versionClass.GetStatic<int>("SDK_INT");

            //A knowing problem exists on older versions than 7.0.
            if (sdkInt < 24)
            {
                isSupported(false);
                return;
            }

          var independantTask = Session.CheckApkAvailability();
            independantTask.ThenAction((status) =>
            {
                // Counts SupportedNotInstalled and every status numerically above it as supported,
                // so a capable device reports true even before ARCore is installed.
                isSupported(status >= ApkAvailabilityStatus.SupportedNotInstalled);
            });
        }

        void Start()
        {
            // The scene's light is saved before it is replaced with the 0.3 grey, so OnDestroy can
            // restore it.
            def_ambient_color = RenderSettings.ambientLight;
            RenderSettings.ambientLight = ar_ambient_color;
        }


        // Update is called once per frame
        void Update()
        {
            //ARCoreの初期化が終わるまで彷徨う
            if (LifecycleManager.Instance.isCreateSessionWait || LifecycleManager.Instance.isNowReset)
            {
                // Nothing runs while the session is being created or reset, so neither tracking
                // callbacks nor plane events fire in that window.
                return;
            }

            ///Lost / Find tracking----------------------------
            if (GoogleARCore.Session.Status == GoogleARCore.SessionStatus.LostTracking)
            {
                // isLost only flips when a handler is assigned; after firing, the early return
                // skips plane discovery and updates for that frame.
                if (this.LostTracking != null && !this.isLost)
                {
                    this.isLost = true;
                    this.LostTracking();
                    return;
                }
            }
            else if (GoogleARCore.Session.Status == GoogleARCore.SessionStatus.Tracking)
            {
                // FindTracking fires only after a reported loss, so the first Tracking frame of a
                // session does not raise it.
                if (this.FindTracking != null && this.isLost)
                {
                    this.isLost = false;
                    this.FindTracking();
                    return;
                }
            }

            //PlaneGeneration--------------------------------
            List<TrackedPlane> newPlanes = new List<TrackedPlane>();
            // The New filter returns only planes ARCore first reported this frame, so a plane is
            // wrapped on the frame it appears.
            GoogleARCore.Session.GetTrackables<TrackedPlane>(newPlanes, GoogleARCore.TrackableQueryFilter.New);
            foreach (var plane in newPlanes)
            {
				var arOriginal = new GameObject();
				// The wrapper is placed at the plane's centre pose, and InstantiateARObject gives
				// it an ARAnchorManager that anchors it there.
				GameObject planeObject = this.InstantiateARObject(arOriginal, plane.CenterPose.position, plane.CenterPose.rotation);
                ARPlane arPlane = planeObject.AddComponent<ARPlane>();
                // Assigned straight after AddComponent because every ARPlane property reads this
                // field, so it must be set before any handler touches the wrapper.
                arPlane.m_trackedPlane = plane;
                m_planes.Add(arPlane);
                if (PlaneAddEvent != null)
                {
                    this.PlaneAddEvent(arPlane);
                }
            }

            // Update events are not raised on a frame that found new planes; changes to existing
            // planes are only reported on frames with none.
            if (newPlanes.Count != 0)
            {
                return;
            }
            List<TrackedPlane> updatePlanes = new List<TrackedPlane>();
            GoogleARCore.Session.GetTrackables<TrackedPlane>(updatePlanes, GoogleARCore.TrackableQueryFilter.Updated);
            foreach (var plane in updatePlanes)
            {
                foreach (var arPlane in m_planes)
                {
                    // Each updated plane is compared with every wrapper, so the work per frame is
                    // the updated count times the wrapper count.
                    if (arPlane.m_trackedPlane.Equals(plane)
                        && this.PlaneUpdateEvent != null)
                    {
                        this.PlaneUpdateEvent(arPlane);
                    }
                }
            }
        }

        public void OnDestroy()
        {
            RenderSettings.ambientLight = def_ambient_color;
        }

        /// <summary>
        /// Returns the controller's own list, not a copy: callers see later additions, and any
        /// change they make alters what Update matches against.
        /// </summary>
        public List<ARPlane> GetPlanes()
        {
            return m_planes;
        }

        /// <summary>
        /// Does nothing when no point cloud is assigned.
        /// </summary>
        public void PointCloudSetActive(bool flg)
        {
            if (m_pointcloud != null)
            {
                m_pointcloud.EffectSetActive(flg);
            }
        }

        public GameObject InstantiateARObject(GameObject original, ARRaycastResult result)
        {
            return InstantiateARObject(original, result.position, result.rotation);
        }

        public GameObject InstantiateARObject(GameObject original, Vector3 postion)
        {
            return InstantiateARObject(original, postion, Quaternion.identity);
        }

        /// <summary>
        /// Both other overloads funnel here. The clone gets an ARAnchorManager, and since
        /// AddComponent runs Awake at once, the anchor is created at the clone's spawn position.
        /// </summary>
        public GameObject InstantiateARObject(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject instance = GameObject.Instantiate(original, position, Quaternion.identity);

			//anchorを生成してSetする。
			instance.AddComponent<ARAnchorManager>();

			return instance;
        }

        public ARAnchorManager SetARAnchor(GameObject obj, ARRaycastResult result = null)
        {
            // Adding the component anchors obj at its current pose during Awake and reparents it
            // under the anchor.
            ARAnchorManager anchor = obj.AddComponent<ARAnchorManager>();
            return anchor;
        }

        public void ARDisable()
        {
            // Stops the session and its camera background; this needs m_arcore from Create and an
            // ARCoreBackgroundRenderer among the children.
            m_arcore.enabled = false;
            GetComponentInChildren<ARCoreBackgroundRenderer>().enabled = false;

            // Destroying each wrapper's GameObject also removes its anchor manager, whose
            // OnDestroy destroys the anchor.
            foreach (ARPlane p in m_planes)
            {
                Destroy(p.gameObject);
            }
        }

        /// <summary>
        /// 画像を取ってくるHackです
        /// </summary>
        /// <returns>The device camera image.</returns>
        public Texture2D GetDeviceCameraImage()
        {
            // Renders the first-person camera once, synchronously, into a 32×32 target; each call
            // allocates a new Texture2D, which the caller owns and must destroy.
            int width = 32;
            int height = 32;

            //Get Camera Value
            RenderTexture orignalCameraRenader = m_firstPersonCamera.targetTexture;
            // The camera's target and the active render texture are saved first so both can be
            // restored after the forced render.
            RenderTexture orignal = RenderTexture.active;

            //Create SnapShot Source
            RenderTexture snapShot = new RenderTexture(width, height, 24);

            //Set 
            m_firstPersonCamera.targetTexture = snapShot;
            Texture2D snap = new Texture2D(width, height, TextureFormat.RGB24, false);

            //Force Render
            m_firstPersonCamera.Render();

            //@memo 重いのでスナップは１回だけ撮らせてください！
            RenderTexture.active = snapShot;
            // ReadPixels copies from RenderTexture.active, so the snapshot must be made active
            // before this call.
            snap.ReadPixels(new Rect(0, 0, width, height), 0, 0);

            //Restore
            m_firstPersonCamera.targetTexture = orignalCameraRenader;
            // Both are restored before the snapshot is destroyed, so neither the camera nor later
            // reads are left pointing at a released texture.
            RenderTexture.active = orignal;

            //Release 
            Destroy(snapShot);

            //Return
            return snap;
        }

		/// <summary>
		/// 19年春、機内でも対応が必要で実装。
		/// ARKitが1.5に対応しているiOSデバイスか判定
		/// </summary>
		public static bool isSupportedARKit15()
		{
            return false;
		}

        public void DisableARSession(){
        }
        public void EnableARSession(){
            // Forgets all earlier wrappers, so Update only matches planes found after this point;
            // their GameObjects are not destroyed here.
            m_planes.Clear();
        }
	};
}
