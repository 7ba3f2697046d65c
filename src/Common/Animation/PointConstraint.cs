/*
 * Each LateUpdate, moves this object to the target's position plus offsetPosition on every enabled
 * axis. Disabled axes keep their current coordinate. With localOffset, the offset is given in this
 * object's own space.
 */
using UnityEngine;

namespace Peltevex.Common.Animation
{
    public class PointConstraint : MonoBehaviour
    {
        public Transform target;
        private Transform m_transform;

        //offset type
        public enum offset
        {
            worldOffset = 0,//world mode
            localOffset = 1 //local mode
        };
        public offset offsetType;

        //offset position
        public Vector3 offsetPosition;

        public bool axisX = true;
        public bool axisY = true;
        public bool axisZ = true;

        // Use this for initialization
        void Start()
        {
            m_transform = this.transform;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            if (target != null)
            {
                Vector3 chestPosition = m_transform.position;
                Vector3 bustPosition = target.position;
                Vector3 positionOffset = offsetPosition;

                //ローカル空間（THighのローカルスペースで動かす）
                if (offsetType == offset.localOffset)
                {
                    // TransformPoint minus the object's own position turns the offset into a
                    // world-space vector rotated and scaled by this transform, so a local offset
                    // of (0,1,0) follows the object's up axis.
                    positionOffset = m_transform.TransformPoint(positionOffset) - chestPosition;
                }

                //オート出ない値を保持
                if (axisX)
                {
                    // With a world offset, a target at (1,2,3), an offset of (0,1,0) and all axes
                    // on put the object at (1,3,3).
                    chestPosition.x = bustPosition.x + positionOffset.x;

                }

                if (axisY)
                {
                    chestPosition.y = bustPosition.y + positionOffset.y;
                }

                if (axisZ)
                {
                    chestPosition.z = bustPosition.z + positionOffset.z;
                }

                //実際に更新する
                m_transform.position = chestPosition;
            }
        }
    }
}
