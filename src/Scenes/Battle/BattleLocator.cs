/*
 * Places a target transform at a reference point and keeps a static handle to the locator that was
 * initialized last. Init stores the reference, an extra Y rotation and the target, applies the
 * placement, then publishes itself; OnDestroy clears the handle. Trigger callbacks hide the meshes
 * of colliders inside this object's trigger and show them again on exit.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle
{
    public class BattleLocator : MonoBehaviour
    {
        /// <summary>
        /// Set at the end of Init and cleared in OnDestroy, so GetInstance returns null before Init
        /// runs.
        /// </summary>
        private static BattleLocator mInstance;

        [SerializeField]
        private Transform mReference;	// デフォルトのTransform
        [SerializeField]
        private float mRotY;	// Y軸Rot調整

        private Transform mTarget;	// 対象のTransform

        public void Init(Transform target, Transform effectRoot, Transform reference, float rotY)
        {
            mReference = reference;
            mRotY = rotY;
            mTarget = target;
           
            ApplyTransform(mTarget);
            mInstance = this;
        }

        public void ApplyTransform(Transform target)
        {
            target.transform.position = mReference.position;
            // The turn of mRotY degrees about up is multiplied on the right, so it turns about the
            // reference's own Y axis; 180 makes the target face away from the reference's forward.
            target.transform.rotation = mReference.rotation * Quaternion.AngleAxis(mRotY, Vector3.up);
        }

        public void ResetTransform(Transform target)
        {

        }

        public static BattleLocator GetInstance()
        {
            return mInstance;
        }

        public Transform GetRoot()
        {
            return mTarget;
        }

        private void OnPreCull()
        {
            
        }

        private void OnPostRender()
        {
        }

        void OnDestroy()
        {
            mInstance = null;
        }

        void Awake()
        {
        }

        void OnTriggerEnter(Collider collision)
        {
            // Only a MeshRenderer on the entering collider's own GameObject is hidden;
            // OnTriggerExit turns it back on.
            MeshRenderer mesh = collision.gameObject.GetComponent<MeshRenderer>();
            if(mesh != null)
            {
                mesh.enabled = false;
            }
        }

        void OnTriggerExit(Collider collision)
        {
            MeshRenderer mesh = collision.gameObject.GetComponent<MeshRenderer>();
            if (mesh != null)
            {
                mesh.enabled = true;
            }
        }
    }
}
