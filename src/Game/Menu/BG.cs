/*
 * Reference-counts a shared menu background. Each Create adds one, each Remove takes one, and the
 * background group is cleared when the count reaches zero.
 */
using UnityEngine;
using TALVORA.Common;
namespace Peltevex.Game.Menu
{
    public class BG : MonoBehaviour
    {
        private static BG instance;
        private int counter;

        [SerializeField] Animator anim;

        public static void Create()
        {
            if (instance != null)
            {
                instance.counter++;
                return;
            }

            // Only the first Create loads the prefab and plays entry; for example, two Creates and
            // one Remove leave the background shown with counter at 1.
            instance = Sys.UI.Manager.Create<BG>("Prefabs/BG/Menu/menu_bg", null, "bg_menu", null, TALVORA.uGUI.Layer.BG, false);
            instance.anim.SetTrigger("entry");
            instance.counter++;
        }

        public static void Remove()
        {
            if (instance == null)
            {
                return;
            }

            instance.counter--;
            if (instance.counter == 0)
            {
                TALVORA.uGUI.Manager.ClearGroup("bg_menu");
                instance = null;
            }
        }
    }
}
