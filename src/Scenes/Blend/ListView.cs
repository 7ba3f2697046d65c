/*
 * Shows one titled group of item tiles. Setup creates one ItemView per serialized root from the
 * list entry at the same index, and forwards taps and long presses upward. It also picks a title
 * text key from the first item's id. UpdateItemNum and CreateSelectItem pass a call on to every
 * tile by index, so the list order must stay the same as at setup.
 */
using Peltevex.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

using Sys = Peltevex.Sys;
using Http = Peltevex.Http;
using Common = Peltevex.Common;
using System;

namespace Peltevex.Scenes.Blend
{
    public class ListView : MonoBehaviour
    {
        public System.Action<int> onItem;
        public System.Action<Http.Prize.SCPrize> onLongPressItem;

        [SerializeField]
		private Text list_title = null;
        [SerializeField]
		private Transform[] item_root = null;
        [SerializeField]
		private Animator anim = null;

        private ItemView[] item_view;

        /// <summary>
        /// The first tile is the one View tags as the tutorial target.
        /// </summary>
        public ItemView Tutorial_node { get { return item_view[0]; } }

        public static ListView Create( Http.Item.SCItem[] list, Transform trs )
        {
            var r = Sys.UI.Manager.Create<ListView>( "Prefabs/Blend/blend_list_item", trs, "blend", name: null, layer: Layer.UI);
            r.Setup( list );
            return r;
        }

        /// <summary>
        /// update_list is read by tile index and needs at least as many entries as there are tiles.
        /// </summary>
        public void UpdateItemNum( Http.Item.SCItem[] update_list )
        {
            for(int i=0;i<item_view.Length;i++)
            {
                item_view[i].UpdateNum( update_list[i].num );
            }
        }

        public void CreateSelectItem( int id )
        {
            for(int i=0;i<item_view.Length;i++)
            {
                item_view[i].SetSelect( id );
            }
        }

        private void Setup( Http.Item.SCItem[] list )
        {
            item_view = new ItemView[ item_root.Length ];
            // The number of tiles follows the serialized roots, so list must hold at least
            // item_root.Length entries.
            for ( var i = 0; i < item_root.Length; ++i )
            {
                // ItemView copies the id and count during its Setup, so a caller may reuse the
                // list array afterwards.
                item_view[i] = ItemView.Create(list[i], item_root[i]);
                
                item_view[i].onItem = (int value1) => { if (onItem != null) { onItem( value1 ); } };
                item_view[i].onLongPressItem = (Http.Prize.SCPrize value) => { if (onLongPressItem != null) { onLongPressItem( value ); } };
            }
            string title = string.Empty;
            // Only five fixed ids select a title key; any other first id leaves title as
            // string.Empty, and that empty key is passed to GetText.
            switch (list[0].id)
            {
                case 28070:
                    title = "blend_item_chaos";
                    break;
                case 28130:
                    title = "blend_item_dark";
                    break;
                case 28040:
                    title = "blend_item_law";
                    break;
                case 28100:
                    title = "blend_item_light";
                    break;
                case 28010:
                    title = "blend_item_neutral";
                    break;
            }
            list_title.text = TALVORA.Text.Manager.GetText(title);
            anim.SetTrigger("entry");
        }
    }
}
