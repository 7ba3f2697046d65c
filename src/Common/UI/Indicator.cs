/*
 * Keeps one shared loading indicator on screen while any caller holds it, using static reference
 * counting. Start raises the count and creates the indicator on the first hold. Stop lowers the
 * count and destroys the indicator when the count returns to zero, so each Start should be matched
 * by one Stop.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Utility;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// インジケーター表示
    /// </summary>
    public class Indicator
        : MonoBehaviour
    {
        /// <summary>
        /// Number of Start calls not yet matched by Stop; two Starts and one Stop leave 1, so the
        /// indicator stays shown.
        /// </summary>
        private static int counter = 0;

        private static Indicator instance = null;

        [SerializeField]
        private EventTrigger evtTrigger = null;

        /// <summary>
        /// インジケータが有効中か？
        /// </summary>
        public static bool IsEnable
        {
            get { return counter > 0; }
        }

        /// <summary>
        /// インジケーター有効化
        /// </summary>
        public static void Start(bool block = true)
        {
            if (counter == 0)
            {
                if(instance == null)
                {
                    instance = Sys.UI.Manager.Create<Indicator>("Prefabs/Common/UI/indicator", layer: Layer.System);
                    // The block flag is applied only at creation, so Start calls made while the
                    // indicator exists leave its raycast setting unchanged.
                    instance.evtTrigger.raycastTarget = block;
                }
            }

            counter++;
        }

        /// <summary>
        /// インジケーター無効化
        /// </summary>
        public static void Stop()
        {
            counter--;

            if (counter == 0)
            {
                if(instance != null)
                {
                    Destroy(instance.gameObject);
                    instance = null;
                }
            }
        }
    }
}
