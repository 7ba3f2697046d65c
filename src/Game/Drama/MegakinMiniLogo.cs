/*
 * Places a small overlay logo under the given transform and plays its entry animation on creation.
 * AnimEnd only fires the out trigger; unlike the hint views, it does not destroy the object.
 */
using UnityEngine;
using UnityEngine.UI;
using URI = UnityEngine.RectTransform;
using TALVORA;
using TALVORA.uGUI;


namespace Peltevex.Game.Drama
{
    public class MegakinMiniLogo : MonoBehaviour
    {
        [SerializeField]
        private Animator anim;



        public static MegakinMiniLogo Create(Transform trs)
        {

            MegakinMiniLogo ret = Sys.UI.Manager.Create<MegakinMiniLogo>("Prefabs/Drama/drama_megakin_video_mini", trs, "drama", null, Layer.Overlay);

            ret.Setup();

            return ret;
        }

        public void AnimEnd()
        {
            anim.SetTrigger("out");
        }

        private void Setup()
        {

            anim.SetTrigger("entry");
        }
    }
}
