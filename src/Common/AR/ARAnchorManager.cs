/*
 * Pins its GameObject to the real world. Awake creates an ARCore anchor at the object's current
 * pose and reparents the object under it, and OnDestroy destroys the anchor again.
 */
using GoogleARCore;
using UnityEngine;

namespace Peltevex.Common.AR
{
    public class ARAnchorManager : MonoBehaviour
    {
        public Anchor m_anchor;

        void Awake()
        {
            m_anchor = Session.CreateAnchor(new Pose(this.transform.position, this.transform.rotation), null);

            if(m_anchor != null)
            {
                this.transform.parent = m_anchor.transform;
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        void OnDestroy()
        {
            if(m_anchor != null)
            {
                Destroy(m_anchor);
            }
        }
    }
}
