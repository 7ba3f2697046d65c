/*
 * Makes the camera a trigger volume and marks models the camera is inside. For each collider it
 * touches, it walks up that collider's hierarchy to the nearest ModelView and ARTalkTGS.ModelView
 * and sets their isNesting flags. Enter and Stay set the flags to true, and Exit sets them to
 * false.
 */
using UnityEngine;

namespace Peltevex.Scenes.AR
{
    public class CameraCollider : MonoBehaviour
    {
        /// <summary>
        /// Recursion stops at the first ancestor, or the object itself, that has the component. It
        /// returns null at the root. For example, a collider two levels below a ModelView is found
        /// after two steps up.
        /// </summary>
        private ModelView GetModelView(Transform trans)
        {
            ModelView modelView = trans.gameObject.GetComponent<ModelView>();
            if (modelView == null && trans.parent != null)
                return GetModelView(trans.parent);
            return modelView;
        }

        private ARTalkTGS.ModelView GetTalkModelView(Transform trans)
        {
            ARTalkTGS.ModelView modelView = trans.gameObject.GetComponent<ARTalkTGS.ModelView>();
            if (modelView == null && trans.parent != null)
                return GetTalkModelView(trans.parent);
            return modelView;
        }

        void Awake()
        {
            // Unity sends trigger messages only when one of the pair has a Rigidbody. Gravity is
            // off so the camera body does not fall.
            Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            CapsuleCollider collider = gameObject.AddComponent<CapsuleCollider>();
            collider.isTrigger = true;
            // Both sizes use the near clip plane, and the object must have a Camera. With a near
            // plane of 0.03, the height of 0.03 is less than twice the radius, so Unity treats the
            // capsule as a sphere of radius 0.03.
            collider.height = gameObject.GetComponent<Camera>().nearClipPlane;
            collider.radius = gameObject.GetComponent<Camera>().nearClipPlane;
        }

        void OnTriggerEnter(Collider other)
        {
            ModelView model = GetModelView(other.transform);
            if (model != null)
                model.isNesting = true;
            ARTalkTGS.ModelView talk = GetTalkModelView(other.transform);
            if (talk != null)
                talk.isNesting = true;
        }

        void OnTriggerExit(Collider other)
        {
            ModelView model = GetModelView(other.transform);
            if (model != null)
                model.isNesting = false;
            ARTalkTGS.ModelView talk = GetTalkModelView(other.transform);
            if (talk != null)
                talk.isNesting = false;
        }

        /// <summary>
        /// Stay sets the flags again on each physics step, so they stay true while any overlap
        /// continues.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            ModelView model = GetModelView(other.transform);
            if (model != null)
                model.isNesting = true;
            ARTalkTGS.ModelView talk = GetTalkModelView(other.transform);
            if (talk != null)
                talk.isNesting = true;
        }


    }
}
