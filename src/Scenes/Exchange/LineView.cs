/*
 * Shows one row of the exchange list with NUM product cells, starting at item index idx. Setup
 * creates a fresh ItemView in each content slot and relays their taps through the row's onClick.
 * Refresh reuses those cells and shows or hides them for a new start index. With 5 items, the row
 * at idx 4 shows item 4 and hides its second cell.
 */
using UnityEngine;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Exchange
{
    public class LineView : MonoBehaviour
    {
        /// <summary>
        /// Cells per row. View divides the item count by this to size the scroll list.
        /// </summary>
        public const int NUM = 2;

        public System.Action<Peltevex.Http.Shop.SCProductItem> onClick;

        [SerializeField]
        private Transform[] trsContentArray;
        [SerializeField]
        private TALVORA.uGUI.AlphaMaskItem alpha_mask_item;

        /// <summary>
        /// Indexes match trsContentArray, which needs at least NUM entries.
        /// </summary>
        private ItemView[] itemViewArray = new ItemView[NUM];


        public static LineView Create(Model model, Peltevex.Http.Shop.SCProductItem[] items, int idx, Transform root)
        {
            LineView obj = Peltevex.Sys.UI.Manager.Create<LineView>("Prefabs/Exchange/shop_exchanges_line", root);
            obj.Setup(model, items, idx);
            return obj;
        }

        public void Setup(Model model, Peltevex.Http.Shop.SCProductItem[] items, int idx)
        {
            for(int i=0; i<NUM; i++)
            {
                Peltevex.Http.Shop.SCProductItem item = null;

                int index = i + idx;
                // Past the end of the list the cell is still created, with no item, and then
                // hidden.
                if(index < items.Length) item = items[index];

                this.itemViewArray[i] = ItemView.Create(model, item, this.trsContentArray[i]);
                if(this.itemViewArray[i] != null && item == null)
                {
                    this.itemViewArray[i].gameObject.SetActive(false);
                }

                this.itemViewArray[i].onClick = (Peltevex.Http.Shop.SCProductItem _item)=> {
                    if(this.onClick != null) this.onClick(_item);
                };
            }
        }

        public void Refresh(Peltevex.Http.Shop.SCProductItem[] items, int idx)
        {
            for(int i=0; i<itemViewArray.Length; i++)
            {
                int index = i + idx;
                // Slots past the end are hidden rather than destroyed, so later rows can reuse
                // them.
                if(index >= items.Length)
                {
                    if(this.itemViewArray[i] != null)
                    {
                        this.itemViewArray[i].gameObject.SetActive(false);
                    }

                    continue;
                }

                Peltevex.Http.Shop.SCProductItem item = items[index];

                this.itemViewArray[i].gameObject.SetActive(true);
                this.itemViewArray[i].Refresh(item);
                this.alpha_mask_item.Apply();
            }
        }

        public string ButtonResourceIcon { get; set; }
    }
}
