/*
 * The same counted single-instance background pattern for the special dungeon screen. Create
 * returns nothing, and the first call loads the same image into every RawImage and plays entry.
 * Remove lowers the count and destroys the object at zero, with no out animation.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;
using Peltevex.Common.UI;

namespace Peltevex.Game.SpecialDungeon
{
    public class BG : MonoBehaviour
    {
        static BG instance;

        [SerializeField]
        Animator anim;
        [SerializeField]
        RawImage[] rimgs;

        int Counter;

        public static void Create()
        {
            if ( instance != null )
            {
                instance.Counter++;
                return;
            }


            instance = Manager.Create<BG>("Prefabs/BG/SpecialDungeon/bg_special_dungeon", group: "bg_special_dungeon", layer: TALVORA.uGUI.Layer.BG);
            instance.Counter++;

            instance.Setup();
        }

        /// <summary>
        /// A Remove with no instance is ignored. Each Create must be paired with one Remove, or the
        /// object is never destroyed.
        /// </summary>
        public static void Remove()
        {
            if ( instance == null )
            {
                return;
            }


            instance.Counter--;

            if ( instance.Counter == 0 )
            {
                Destroy(instance.gameObject);
                instance = null;
            }
        }

        void Setup()
        {
            for ( int i = 0 ; i < rimgs.Length ; i++ )
            {
                ImageLoader.Request(rimgs[i], "sp_dng_bg.png", null);
            }
            anim.SetTrigger("entry");
        }
    }
}
