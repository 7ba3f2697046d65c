/*
 * Keeps a single shared facility background, counted by its users. Create builds it on the first
 * call and otherwise only adds a use. Remove drops a use and destroys the background when the
 * count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common;
using Peltevex.Common;
using TALVORA.uGUI;

namespace Peltevex.Game.Facility
{
    using Manager = Peltevex.Sys.UI.Manager;

    public class BG : MonoBehaviour
    {
        private static BG instance = null;

        int Counter = 0;

        /// <summary>
        /// Bgの構築
        /// </summary>
        public static void Create()
        {
            if (instance != null)
            {
                // A repeated Create only counts; the existing background stays.
                instance.Counter += 1;
                return;
            }

            instance = Manager.Create<BG>("Prefabs/BG/Facility/facility_bg", null, "facility_bg", null, Layer.BG, true);
            instance.Counter += 1;
        }

        /// <summary>
        /// BGの破棄
        /// </summary>
        public static void Remove()
        {
            if (instance == null)
            {
                return;
            }

            instance.Counter -= 1;
            // Destroyed only once every Create has a matching Remove; for example, two Creates
            // need two Removes.
            if (instance.Counter == 0)
            {
                GameObject.Destroy(instance.gameObject);
                instance = null;
            }
        }
    }
}
