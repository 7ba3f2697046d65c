/*
 * Keeps a single shared event-mission background, counted by its users. Each Create adds a use and
 * builds the view on the first call only. Each Remove drops a use and destroys the view when no
 * uses remain. NotRemoveOnce makes the next Remove keep the view even if that was the last use.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Common;
using Peltevex.Utility;

using TALVORA.Common;

namespace Peltevex.Game.EventMission
{
    using Manager = Peltevex.Sys.UI.Manager;

    public class BGView : MonoBehaviour
    {
        private static BGView instance = null;

        [SerializeField]
        Animator anim;

        [SerializeField]
        Transform[] trsBgItems;

        /// <summary>
        /// Count of Create calls not yet matched by Remove.
        /// </summary>
        int Counter = 0;

        /// <summary>
        /// When set, the next Remove decrements the count but skips destruction, then clears the
        /// flag.
        /// </summary>
        bool notRemoveOnce = false;

        /// <summary>
        /// BGの構築
        /// </summary>
        public static void Create(string resourceName)
        {
            if (instance != null)
            {
                // While an instance exists, resourceName is ignored and the first background's
                // images stay.
                instance.Counter += 1;
                return;
            }

            instance = Manager.Create<BGView>("Prefabs/EventMission/event_bg", null, "bg_eventmission", null, TALVORA.uGUI.Layer.BG, true);
            instance.Setup(resourceName);
            instance.Counter += 1;
        }

        /// <summary>
        /// BGの破棄（1回のみ破棄しない）
        /// </summary>
        public static void Remove()
        {
            if (instance == null)
            {
                return;
            }

            // The count drops even when destruction is skipped. For example: count 1, then
            // NotRemoveOnce, then Remove gives 0 and the view is kept; the next Remove gives -1
            // and destroys it.
            instance.Counter -= 1;
            if (instance.notRemoveOnce == true)
            {
                instance.notRemoveOnce = false;
                return;
            }

            // Uses <= so a count that went negative through a skipped Remove still ends the view,
            // and the count is reset to 0.
            if (instance.Counter <= 0)
            {
                instance.Counter = 0;
                GameObject.Destroy(instance.gameObject);
                instance = null;
            }
        }

        /// <summary>
        /// 破棄しない（1回）
        /// </summary>
        public static void NotRemoveOnce()
        {
            if (instance == null)
            {
                return;
            }
            instance.notRemoveOnce = true;
        }

        void Setup(string resourceName)
        {
            // Null slots are skipped; every other slot is emptied and refilled with one item.
            foreach (var t in trsBgItems)
            {
                if (t == null)
                {
                    continue;
                }

                ObjectUtil.clearChildren(t);
                BGItemView.Create(resourceName, t);
            }
            // The entry animation starts only when the view is first built.
            anim.SetTrigger("entry");
        }
    }
}
