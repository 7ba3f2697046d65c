/*
 * Builds one row of up to four devil icons for the dispatch list. Create picks one of two row
 * prefabs by row parity, and Setup fills each slot from the devil array starting at idx. When an
 * icon in the shared pool already shows that devil, Setup reuses it. Each icon's click reports the
 * devil and its index in the full array, and long press is wired only for filled slots.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Utility;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Dispatch
{
    public class LineView : MonoBehaviour
    {
        public const int NUM = 4;
        [SerializeField]
        private Transform[] trsDevilArray;
        public System.Action<SCDevil, int> onClick;
        public System.Action<SCDevil> onLongPress;
        public System.Action<SCDevil, IconSBtnView> onClickItem;
        public System.Action<SCDevil> onLongPressItem;

        public void DisableLongPress()
        {
            foreach (var bib in GetComponentsInChildren<IconSBtnView>())
            {
                bib.DisableLongPress();
            }
        }

        public static LineView Create
        (
            SCDevil[] devils, int idx, long selected, 
            Peltevex.Http.Party.SCParty party,
            IconSBtnView.ViewType type, Transform root, IconSBtnView[] pool)
        {
            // Rows alternate prefabs: idx 0 is row 0 with suffix 0, idx 4 is row 1 with suffix 1,
            // and idx 8 is suffix 0 again.
            string path = "Prefabs/Dispatch/dispatch_list_line_0" + ((idx / NUM) % 2).ToString();
            var ret = Sys.UI.Manager.Create<LineView>(path, root, "dispatch");
            ret.Setup(devils, idx, selected, party, type, pool);
            return ret;
        }

        private void Setup
        (SCDevil[] devils, int idx, long selected,
            Peltevex.Http.Party.SCParty party,
            IconSBtnView.ViewType type, IconSBtnView[] pool)
        {
            for (int i = 0; i < NUM; ++i)
            {
                int d_idx = i + idx;
                // A short last row stops early and leaves its later slot anchors empty.
                if (d_idx >= devils.Length) 
                {
                    break;
                }

                IconSBtnView view = null;
                if (devils[d_idx] != null) {
                    view = Find(devils[d_idx].uniq, pool);
                }

                if (view != null)
                {
                    ObjectUtil.setParent(view.GetComponent<RectTransform>(), trsDevilArray[i]);
                    view.Restart(devils[d_idx]);
                }
                else
                {
                    // Null entries, which are empty slots, always get a fresh icon because Find is
                    // never tried for them.
                    view = IconSBtnView.Create(devils[d_idx], trsDevilArray[i]);
                }
                
                // d_idx is declared inside the loop, so each handler keeps its own index into
                // devils.
                view.onClick = delegate(SCDevil _devil) {
                    if (onClick != null) {
                        onClick(_devil, d_idx);
                    }
                };
                if (devils[d_idx] != null) 
                {
                    view.onLongPress = delegate(SCDevil _devil) {
                        if (onLongPress != null) {
                            onLongPress(_devil);
                        }
                    };
                } 
                else 
                {
                    view.DisableLongPress();
                }
            }
        }

        /// <summary>
        /// Returns the pooled icon showing the given devil and nulls its pool entry, so a second
        /// slot cannot claim the same icon. A null pool or no match gives null.
        /// </summary>
        private Peltevex.Game.Devil.IconSBtnView Find(long uniq, Peltevex.Game.Devil.IconSBtnView[] pool)
        {
            if (pool == null) {
                return null;
            }
            int idx = Array.FindIndex(pool, delegate(Peltevex.Game.Devil.IconSBtnView T) { 
                return T != null && T.Devil != null && T.Devil.uniq == uniq;
            });
            if (idx < 0) {
                return null;
            }
            Peltevex.Game.Devil.IconSBtnView ret = pool[idx];
            pool[idx] = null;
            return ret;
        }
    }
}
