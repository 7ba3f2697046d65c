/*
 * Destroys the object given to Init when this component is destroyed, so the two go away together.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle
{
    public class Sweeper : MonoBehaviour
    {
        private GameObject mTarget;
        public void Init(GameObject target)
        {
            mTarget = target;
        }

        void OnDestroy()
        {
            if (mTarget != null)
            {
                Destroy (mTarget);
            }
        }
    }

}
