/*
 * On the Lowest graphics quality, Awake disables the Animator on the same object; at any other
 * level the component removes itself. The check runs once, so later quality changes are not
 * applied.
 */
using UnityEngine;

namespace Peltevex.Common.Animation
{
    [RequireComponent(typeof(Animator))]
    public class LowestAnimator : MonoBehaviour
    {
        Animator anim;

        void Awake()
        {
            if (TALVORA.Common.Singleton<Context>.Instance.GraphicsQuality == Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Lowest)
            {
                anim = this.GetComponent<Animator>();
                anim.enabled = false;
            }
            else
            {
                Destroy(this);
            }
        }
    }
}
