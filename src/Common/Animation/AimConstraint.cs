using UnityEngine;

namespace Peltevex.Common.Animation
{
    /// <summary>
    /// Turns this transform to look at the target every LateUpdate, using offset as the up vector.
    /// </summary>
    public class AimConstraint : MonoBehaviour
    {
        public Transform target;
        private Transform m_transform;
        public Vector3 offset = Vector3.up;

        // Use this for initialization
        void Start()
        {
            m_transform = this.transform;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            // The cached transform is null until Start runs; LateUpdate comes after Start, so it
            // is set by then.
            var camTransform = m_transform;

            if (target != null)
            {
                //@memo 対象のカメラへ直接回転
                camTransform.LookAt(target, this.offset);
            }
        }
    }
}
