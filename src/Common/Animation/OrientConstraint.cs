/*
 * Each LateUpdate, sets this object's world Euler rotation to the target's plus offsetRotation,
 * leaving axes whose flag is off as they are. Nothing changes while target is null.
 */
using UnityEngine;

namespace Peltevex.Common.Animation
{
    public class OrientConstraint : MonoBehaviour
    {
        public Transform target;
        private Transform m_transform;
        private Vector3 m_eulerRotation;

        //offset rotation
        public Vector3 offsetRotation;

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
            if (target == null) return;

            Vector3 chestRotation = m_transform.eulerAngles;
            Vector3 bustRotation = target.eulerAngles;

            //オート出ない値を保持
            if (axisX == false)
            {
                // Subtracting the offset here cancels the addition below, so a disabled axis keeps
                // its own angle: an own x of 30 with an offset of 10 gives 20, and then 20 + 10 =
                // 30.
                bustRotation.x = chestRotation.x - offsetRotation.x;
            }

            if (axisY == false)
            {
                bustRotation.y = chestRotation.y - offsetRotation.y;
            }

            if (axisZ == false)
            {
                bustRotation.z = chestRotation.z - offsetRotation.z;
            }

            //実際に更新する
            m_transform.eulerAngles = bustRotation + offsetRotation;
        }
    }
}
