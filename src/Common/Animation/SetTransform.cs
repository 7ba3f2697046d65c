/*
 * Each LateUpdate, snaps this object's world position and Euler rotation to the target's while
 * setActive is true. When it is false, the object's own current values are written back, so it
 * stays put. Start and LateUpdate are virtual so subclasses can extend them.
 */
using UnityEngine;

namespace Peltevex.Common.Animation
{
    public class SetTransform : MonoBehaviour
    {
        public bool setActive = true;
        public Transform target;
        
        private Vector3 m_eulerRotation;
        protected Transform m_transform;
        
        // Use this for initialization
        protected virtual void Start()
        {
            // Cached here; LateUpdate relies on Unity running Start before the first LateUpdate.
            m_transform = this.transform;
        }

        // Update is called once per frame
        protected virtual void LateUpdate()
        {
            if (target != null)
            {
                Vector3 position = m_transform.position;
                Vector3 targetPosition = target.position;

                Vector3 rotation = m_transform.eulerAngles;
                Vector3 targetRotation = target.eulerAngles;

                if (setActive)
                {
                    m_transform.position = targetPosition;
                    m_transform.eulerAngles = targetRotation;
                }
                else
                {
                    m_transform.position = position;
                    m_transform.eulerAngles = rotation;
                }
            }
        }
    }
}
