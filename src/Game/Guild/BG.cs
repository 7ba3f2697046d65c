/*
 * Keeps a single shared background view with a use count. Each Create adds one use and loads the
 * prefab only when no instance exists. Each Remove drops one use and clears the guild_bg group
 * when the count reaches zero. Remove, Show and ShowEffect do nothing when no instance exists.
 */
using TALVORA.Scene;
using TALVORA.uGUI;
using UnityEngine;

namespace Peltevex.Game.Guild
{
    public class BG : MonoBehaviour
    {
        private static BG instance = null;

        [SerializeField]
        Camera cam;

        [SerializeField]
        Animator anim;

        int counter = 0;

        public static void Create()
        {
            if(instance != null){
                instance.counter += 1;
                return;
            }
            instance = Peltevex.Sys.UI.Manager.Create<BG>("Prefabs/Guild/guild_bg", null, "guild_bg", null, Layer.BG, false);
            instance.counter += 1;
        }

        public static void Remove()
        {
            if(instance == null) return;
            instance.counter--;
            if(instance.counter == 0)
            {
                TALVORA.uGUI.Manager.ClearGroup("guild_bg");
                instance = null;
            }
        }

        public static void Show(bool value = true)
        {
            if(instance == null) return;
            instance.cam.enabled = value;
        }

        public static void ShowEffect(bool value = true)
        {
            if(instance == null) return;
            if (value)
            {
                // The opposite trigger is reset first so that one still pending from an earlier
                // call does not fire after this one.
                instance.anim.ResetTrigger("out");
                instance.anim.SetTrigger("entry");
            }
            else
            {
                instance.anim.ResetTrigger("entry");
                instance.anim.SetTrigger("out");
            }
        }
    }
}
