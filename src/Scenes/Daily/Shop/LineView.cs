/*
 * One row of the shop scroll, holding up to NUM item views filled from the shared item array
 * starting at idx. Setup creates views for the slots that have items; Refresh reuses them for
 * another start index, hides slots past the end of the array, and forwards their clicks to the
 * row's own callbacks.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Daily.Shop
{
    public class LineView : MonoBehaviour
    {
        /// <summary>
        /// Items per row. View derives the row count and start indices from it: 5 items make 3
        /// rows, and the last row starts at index 4 with its second slot empty.
        /// </summary>
        public const int NUM = 2;

        public Action<Http.Daily.SCItem> onClick;
        public Action<Http.Prize.SCPrizeEx> onClickItem;

        [SerializeField]
        private Transform[] trsContentArray;

        /// <summary>
        /// A slot stays null when Setup stopped at the end of the array.
        /// </summary>
        private ItemView[] itemViewArray = new ItemView[NUM];

        public void Setup(Http.Daily.SCItem[] items, int idx)
        {
            for (int i = 0; i < NUM; ++i)
            {
                var _idx = i + idx;

                // Stops at the end of the array, so the last row may fill fewer than NUM slots.
                if (items.Length <= _idx)
                {
                    break;
                }

                var itemView = ItemView.Create(items[_idx], trsContentArray[i]);
                itemView.onClick = (_item) =>  {
                    if (onClick != null)
                    {
                        onClick(_item);
                    }
                };
                itemView.onClickItem = (_prize) =>
                {
                    if (onClickItem != null)
                    {
                        onClickItem(_prize);
                    }
                };
                itemViewArray[i] = itemView;
            }
        }

        public void Refresh(Http.Daily.SCItem[] items, int idx)
        {
            for (int i=0; i<itemViewArray.Length; ++i)
            {
                var _idx = i + idx;

                // Slots past the end of the array are hidden rather than destroyed, so a later
                // Refresh with more items can show them again.
                if (items.Length <= _idx)
                {
                    if(itemViewArray[i] != null)
                    {
                        itemViewArray[i].gameObject.SetActive(false);
                    }
                    continue;
                }

                itemViewArray[i].gameObject.SetActive(true);

                itemViewArray[i].Refresh(items[_idx]);
                itemViewArray[i].onClick = (_item) => {
                    if (onClick != null)
                    {
                        onClick(_item);
                    }
                };
                itemViewArray[i].onClickItem = (_prize) =>
                {
                    if (onClickItem != null)
                    {
                        onClickItem(_prize);
                    }
                };
            }
        }
    }
}
