/*
 * Shows one row of up to NUM devil icons taken from a shared list, starting at idx. Setup can be
 * called again on the same row to reuse it for another slice. Icons are created lazily in their
 * slots, reused and reactivated on later calls, and hidden when the list runs out. Clicks and long
 * presses are passed on to the row's own callbacks.
 */
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Guild.DevilList
{
    public class LineView : MonoBehaviour
    {
        public const int NUM = 8;

        IconSBtnView[] icons = new IconSBtnView[NUM];

        public IconSBtnView[] Icons
        {
            get
            {
                return icons;
            }
        }

        public Action<SCBD> onClick;

        public Action<SCBD> onLongPress;

        [SerializeField]
        Transform[] trsDevilArray;

        public static LineView Create(List<SCBD> devils, int selected, int idx, Transform root)
        {
            var view = Peltevex.Sys.UI.Manager.Create<LineView>("Prefabs/Guild/DevilList/guild_devil_list_line", root);
            // The arguments are passed as (selected, idx), matching the order Setup declares.
            view.Setup(devils, selected, idx);
            return view;
        }

        public void Setup(List<SCBD> devils, int selected, int idx)
        {
            for (var i = 0; i < NUM; ++i)
            {
                var index = i + idx;
                // Example: with 19 devils and idx 16, slots 0 to 2 show devils 16 to 18 and slots
                // 3 to 7 are hidden.
                if (index >= devils.Count)
                {
                    if (icons[i] != null)
                    {
                        icons[i].gameObject.SetActive(false);
                    }
                    continue;
                }
                if (icons[i] == null)
                {
                    icons[i] = IconSBtnView.Create(devils[index], trsDevilArray[i]);
                }
                else
                {
                    icons[i].gameObject.SetActive(true);
                    icons[i].Setup(devils[index]);
                }
                // Only the icon whose devil id equals selected is marked, and the handlers are
                // reassigned on every Setup.
                icons[i].SetSelected(devils[index].id == selected);
                icons[i].onClickBD = _devil =>
                {
                    onClick(_devil);
                };
                icons[i].onLongPressBD = _devil =>
                {
                    onLongPress(_devil);
                };
            }
        }
    }
}
