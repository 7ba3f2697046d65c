/*
 * Copies ARCore raycast hits into objects that hold the distance, the pose and the trackable that
 * was hit. Results takes a touch position in normalized 0 to 1 coordinates and returns the plane
 * hits in the order ARCore reports them.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleARCore;

namespace Peltevex.Common.AR
{
    public class ARRaycastResult : MonoBehaviour
    {
        public double distance;
        public Vector3 position;
        public Quaternion rotation;
        public Trackable trackable;
        public Matrix4x4 worldTransform;

        public ARRaycastResult(TrackableHit result)
        {
            this.distance = result.Distance;
            this.position = result.Pose.position;
            this.rotation = result.Pose.rotation;
            this.trackable = result.Trackable;
        }

        public static List<ARRaycastResult> Results(Vector3 touchPostion)
        {
            List<ARRaycastResult> results = new List<ARRaycastResult>();

            Debug.Log(touchPostion.x + "," + touchPostion.y);
            List<TrackableHit> hit = new List<TrackableHit>();
            // The normalized input is scaled to pixels: (0.5, 0.5) on a 1080×1920 screen becomes
            // (540, 960). Hits inside a plane's polygon and inside its bounds are both accepted.
            Frame.RaycastAll(
                touchPostion.x * Screen.width,
                touchPostion.y * Screen.height,
                TrackableHitFlags.PlaneWithinPolygon | TrackableHitFlags.PlaneWithinBounds,//Inefficient
                hit
            );

            foreach (TrackableHit result in hit) {
                results.Add(new ARRaycastResult(result));
            }
            return results;
        }
    }
}
