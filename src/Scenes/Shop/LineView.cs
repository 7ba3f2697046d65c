/*
 * Lays out one row of up to two shop item views, taking items from a start index in the shared
 * item array and forwarding each item's click through onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Shop;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Shop {
    using Manager = Peltevex.Sys.UI.Manager;
    public class LineView : MonoBehaviour {
        public const int NUM = 2;
        [SerializeField] private Transform[] trsContentArray;
        private Game.Shop.ItemView[] itemViewArray = new Game.Shop.ItemView[NUM];
        public System.Action<SCProductItem> onClick;

        public static LineView Create(SCProductItem[] items, int idx, Transform root) {
            LineView ret = Manager.Create<LineView>("Prefabs/Shop/shop_line", root);
            ret.Setup(items, idx);
            return ret;
        }

        public void Setup(SCProductItem[] items, int idx) {
            // Slot i shows items[idx + i], and the loop stops at the array end, so with 5 items
            // and idx 4 only slot 0 is created.
            for (int i = 0; i < NUM; ++i) {
                int j = i + idx;
                if (j >= items.Length) break;
                itemViewArray[i] = Game.Shop.ItemView.Create(items[j], trsContentArray[i]);
                itemViewArray[i].onClick = (_item) => {
                    if(this.onClick != null)
                        this.onClick(_item);
                };
            }
        }

        public void Refresh(SCProductItem[] items, int idx) {
            for (int i = 0; i < itemViewArray.Length; ++i) {
                int j = i + idx;
                // Refresh only reuses views created by Setup. Slots past the end are hidden,
                // existing ones are shown and updated, and a slot that Setup left empty stays
                // empty.
                if(j >= items.Length) {
                    if(itemViewArray[i] != null)
                        itemViewArray[i].gameObject.SetActive(false);
                } else {
                    if(itemViewArray[i] != null) {
                        itemViewArray[i].gameObject.SetActive(true);

                        itemViewArray[i].Refresh(items[j]);
                    }
                }
            }
        }
    }
}
