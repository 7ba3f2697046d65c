/*
 * A shared background counted by reference. Create returns the single instance, building it on the
 * first call, and each Create needs a matching Remove. The object is destroyed when the count
 * returns to zero.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;
using Peltevex.Common.UI;

namespace Peltevex.Game.Society
{
    public class BG : MonoBehaviour
    {
        static BG instance;

        int Counter;

        [SerializeField]
        Animator anim;
        [SerializeField]
        RawImage rimg;


        /// <summary>
        /// is_active only counts when the instance is built. Later callers get the existing one
        /// unchanged and can call SetActive to play entry.
        /// </summary>
        public static BG Create(bool is_active = true)
        {
            if ( instance != null )
            {
                instance.Counter++;
                return instance;
            }


            instance = Manager.Create<BG>("Prefabs/BG/Society/rankup_bg", group: "rankup_bg", layer: TALVORA.uGUI.Layer.BG);
            instance.Counter++;

            instance.Setup(is_active);

            return instance;
        }


        public static void Remove()
        {
            if ( instance == null )
            {
                return;
            }


            instance.Counter--;
            // The out trigger is set on every Remove, even while other users still hold the
            // background.
            instance.anim.SetTrigger("out");

            if ( instance.Counter==0 )
            {
                Destroy(instance.gameObject);
                instance = null;
            }
        }

        public void SetActive()
        {
            anim.SetTrigger("entry");
        }
        void Setup(bool is_active)
        {
            ImageLoader.Request(rimg, "society_bg.png", null);

            if ( is_active )
            {
                anim.SetTrigger("entry");
            }
        }
    }
}
