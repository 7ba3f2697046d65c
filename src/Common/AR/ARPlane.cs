/*
 * Exposes an ARCore TrackedPlane to game code. Each property reads the plane live, so values
 * follow ARCore's latest estimate. m_trackedPlane must be set before any member is used, which
 * ARController does right after adding the component.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleARCore;

namespace Peltevex.Common.AR
{
    public class ARPlane : MonoBehaviour
    {
        public TrackedPlane m_trackedPlane;

        public Vector3 Position
        {
            get
            {
                return m_trackedPlane.CenterPose.position;
            }
        }

        public Quaternion Rotation
        {
            get
            {
                return m_trackedPlane.CenterPose.rotation;
            }
        }

        public float ExtentX
        {
            get
            {
                return m_trackedPlane.ExtentX;
            }
        }

        public float ExtentZ
        {
            get
            {
                return m_trackedPlane.ExtentZ;
            }
        }



        public bool isEqualRaycastHitPlane(ARRaycastResult result)
        {
            return m_trackedPlane.Equals(result.trackable);
        }

        public List<Vector3> GetBoundaryPolygon()
        {
            List<Vector3> polygons = new List<Vector3>();
            // A new list is allocated and filled on every call, so the result can be kept but
            // frequent calls allocate each time.
            m_trackedPlane.GetBoundaryPolygon(polygons);
            return polygons;
        }
    }

}
