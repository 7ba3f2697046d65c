/*
 * Shows one row of up to NUM devil icons from a list, starting at an offset. Setup reuses icons
 * kept from earlier calls or creates them in the fixed slot transforms, hides slots past the end
 * of the list and marks the selected devil by uniq. It routes clicks and long presses to the devil
 * or item callbacks, read when the press occurs, so they can be assigned after Setup.
 */
using System;
using System.Linq;
using UnityEngine;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;

namespace Peltevex.Scenes.Buildup.UI
{
    public class LineView : MonoBehaviour
    {
        /// <summary>
        /// trsDevilArray needs at least NUM slots, since Setup indexes it from 0 to NUM - 1.
        /// </summary>
        public const int NUM = 8;

        public Action<SCDevil, IconSBtnView> onClick;

        public Action<SCDevil> onLongPress;

        public Action<SCDevil, IconSBtnView> onClickItem;

        public Action<SCDevil> onLongPressItem;

        [SerializeField]
        UnityEngine.Transform[] trsDevilArray;

        IconSBtnView[] icons = new IconSBtnView[NUM];

        /// <summary>
        /// GetComponentsInChildren skips inactive objects by default, so hidden icons keep long
        /// press.
        /// </summary>
        public void DisableLongPress()
        {
            foreach (var icon in GetComponentsInChildren<IconSBtnView>())
            {
                icon.DisableLongPress();
            }
        }

        public IconSBtnView[] Setup(SCDevil[] devils, int idx, long selected, SCParty party, IconSBtnView.ViewType type, IconSBtnView[] pool = null)
        {
            for (int i = 0; i < NUM; i++)
            {
                // Slot i shows devils[idx + i]. Example: 20 devils with idx 16 fill slots 0 to 3
                // with devils 16 to 19 and hide slots 4 to 7.
                var target = i + idx;
                if (target >= devils.Length)
                {
                    if(icons[i] != null)
                    {
                        icons[i].gameObject.SetActive(false);
                    }
                    continue;
                }

                var isSelect = false;
                if (devils[target].uniq == selected)
                    isSelect = true;

                if (icons[i] != null)
                {
                    // A reused icon is moved back to its slot, reactivated, cleared and set up
                    // again for the new devil.
                    Peltevex.Utility.ObjectUtil.setParent(icons[i].GetComponent<RectTransform>(), trsDevilArray[i]);
                    icons[i].gameObject.SetActive(true);
                    icons[i].Clear(devils[target]);
                    icons[i].Setup(devils[target], party, null, type, isSelect, true);
                }
                else
                {
                    icons[i] = IconSBtnView.Create(devils[target], party, type, isSelect, trsDevilArray[i]);
                }
                // The for variable i is shared by all closures and would equal NUM when they run,
                // so each handler captures its own icon here.
                var tmp = icons[i];
                icons[i].onClick = (_devil) =>
                {
                    //アイテムかどうか判定する
                    if (!_devil.isItem && onClick != null)
                    {
                        onClick(_devil, tmp);
                    }
                    else if (_devil.isItem && onClickItem != null)
                    {
                        onClickItem(_devil,tmp);
                    }

                };
                icons[i].onLongPress = (_devil) =>
                {
                    if (!_devil.isItem && onLongPress != null)
                    {
                        onLongPress(_devil);
                    }
                    else if (_devil.isItem && onLongPressItem != null)
                    {
                        onLongPressItem(_devil);
                    }
                };
            }

            // Returns only icons still active after this call; in the example above that is four.
            return icons.Where(icon => icon != null && icon.gameObject.activeSelf).ToArray();

        }
    }
}
