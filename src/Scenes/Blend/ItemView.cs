/*
 * Shows one item tile in the blend lists. Create instantiates the prefab under a given root, and
 * Setup fills in the icon and count and wires the tap and long-press handlers. A tap reports the
 * item id through onItem. A long press reports a prize snapshot of the id and count taken at setup
 * time. SetSelect turns the highlight on only when the given id equals this tile's id.
 */
using Peltevex.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Common = Peltevex.Common;
using Sys = Peltevex.Sys;
using Http = Peltevex.Http;
using System;

namespace Peltevex.Scenes.Blend
{
    public class ItemView : MonoBehaviour
    {
        public System.Action<int> onItem;
        public System.Action<Http.Prize.SCPrize> onLongPressItem;

		[SerializeField]
		private RawImage item_icon = null;
        [SerializeField]
		private Text item_num_text = null;
		[SerializeField]
		private Button item_btn = null;
        [SerializeField]
        private LongPressEvent itemLongPressEvent = null;
        [SerializeField]
        private GameObject select_img = null;

        private int item_id;
        private int item_num;

        public static ItemView Create( Http.Item.SCItem item_data, Transform root )
        {
            var r = Sys.UI.Manager.Create<ItemView>( "Prefabs/Blend/blend_item", root, null, null, Layer.UI );
            r.Setup(item_data);
            return r;
        }

        /// <summary>
        /// Changes only the shown text; item_num and the long-press prize keep their setup values.
        /// </summary>
        public void UpdateNum( int num )
        {
            item_num_text.text = num.ToString();
        }

        public void SetSelect( int id )
        {
            // Every tile in a list gets the same call, so only the tile whose id matches shows the
            // highlight.
            select_img.SetActive(id==item_id);
        }

        private void Setup( Http.Item.SCItem item_data )
        {
            select_img.SetActive( false );
            item_id = item_data.id;
            item_num = item_data.num;
            // The master data entry supplies the image name for the icon path.
            Http.Item.SCBD data = Peltevex.Common.Context.FindItem(item_id);
            ImageLoader.Request( item_icon, Common.Static.GetImageFilePath( Common.Static.Icon.Item, data.img ) );
            item_num_text.text = item_num.ToString();
            // The listener captures the item_id field, so it always reports the id set here.
            item_btn.onClick.AddListener(()=>{if(onItem != null ){onItem(item_id);}});

            // The prize is built once, so a long press after UpdateNum still reports the original
            // count.
            Http.Prize.SCPrize send_item = new Http.Prize.SCPrize();
            send_item.id = item_data.id;
            send_item.num = item_data.num;
            send_item.type = (int)Http.Prize.Type.Item;
            itemLongPressEvent.onLongPress.AddListener( () => { if ( onLongPressItem != null ) { onLongPressItem( send_item ); } } );
        }
    }

}
