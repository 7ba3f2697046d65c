/*
 * Shows the confirmation overlay for one blend. It displays the material item and the produced
 * item, each with its count before and after the blend, plus a commit button that shows the gold
 * cost. Create instantiates the prefab on the overlay layer and runs Setup straight away. Long
 * presses on either item view are forwarded to onLongPressItem. Pressing the button passes both
 * item ids to onCommit. Update polls the animator every frame and destroys the whole object once
 * the "fusion_confirm_ui_out" state has played to its end.
 */
using UnityEngine;
using TALVORA.uGUI;
using UnityEngine.UI;

using Sys = Peltevex.Sys;
using Http = Peltevex.Http;
using Common = Peltevex.Common;
using Text = TALVORA.Text;

namespace Peltevex.Scenes.Blend.Confirm
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// Receives the material item id first and the produced item id second; no counts are
        /// passed.
        /// </summary>
        public System.Action<int, int> onCommit = null;                   // 合成した結果
        public System.Action<Http.Prize.SCPrize> onLongPressItem = null;  // 表示するアイテムの情報を渡す

        [SerializeField]
        private Transform use_img_trs = null;
        [SerializeField]
        private UnityEngine.UI.Text use_before_num = null;
        [SerializeField]
        private UnityEngine.UI.Text use_after_num = null;
        [SerializeField]
        private Transform create_img_trs = null;
        [SerializeField]
        private UnityEngine.UI.Text create_before_num = null;
        [SerializeField]
        private UnityEngine.UI.Text create_after_num = null;

        [SerializeField]
        private Transform trs_btn = null;
        [SerializeField]
        private Animator anim = null;

        /// <summary>
        /// Kept only as references; both views are children of the serialized image transforms and
        /// are destroyed with this object.
        /// </summary>
        private ItemView use_item_view;
        private ItemView create_item_view;

        /// <summary>
        /// Setup must run right after the prefab is created, because it fills the serialized text
        /// fields and starts the entry animation.
        /// </summary>
        public static View Create( Http.Item.SCItem use_item_data, int use_num, Http.Item.SCItem create_item_data, int create_num, int cost )
        {
            var r = Sys.UI.Manager.Create<View>( "Prefabs/Blend/blend_confirm_ui", null, "blend_confirm", null, Layer.Overlay, true );
            r.Setup(use_item_data, use_num, create_item_data, create_num, cost);
            return r;
        }

        private void Setup( Http.Item.SCItem use_item_data, int use_num, Http.Item.SCItem create_item_data, int create_num, int cost )
        {
            use_item_view = ItemView.Create( use_item_data, use_img_trs );
            use_item_view.onLongPressItem = (Http.Prize.SCPrize value) => { if (onLongPressItem != null) { onLongPressItem( value ); } };
            use_before_num.text = use_item_data.num.ToString();
            // The after value is the held count minus the amount used, for example 10 held and 3
            // used shows 10 then 7.
            use_after_num.text = (use_item_data.num - use_num).ToString();
            
             create_item_view = ItemView.Create( create_item_data, create_img_trs );
            create_item_view.onLongPressItem = (Http.Prize.SCPrize value) => { if (onLongPressItem != null) { onLongPressItem( value ); } };
            create_before_num.text = create_item_data.num.ToString();
            // The produced item's count goes up instead, for example 2 held and 1 created shows 2
            // then 3.
            create_after_num.text = (create_item_data.num + create_num).ToString();

            // The label and the cost line come from text keys, with the cost formatted next to the
            // gold icon key; no second callback is given here.
            Common.UI.ButtonResource.Create(
                Text.Manager.GetText( "blend_create" ),
                Text.Manager.GetText( "game_icon_num", "item_ic_gold", cost ),
                Common.UI.ButtonResource.TextColor.Gold,
                ()=>{
                    if (onCommit != null)
                    {
                        onCommit( use_item_data.id, create_item_data.id );
                    }
                },
                null,
                trs_btn,"blend",
                Common.UI.ButtonResource.Size.Small,
                Common.SE.Cue.DecideNormal);

            // Plays the entry animation; the exit state checked in Update has to be reached later
            // through the same animator.
            anim.SetTrigger("entry");

        }

        private void Update()
        {
            // Checks only animator layer 0, and only while the current state is the exit state.
            if (anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "fusion_confirm_ui_out" ))
            {
                // A normalizedTime of 1 or more means the exit clip has played through once.
                if (anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f)
                {
                    // Destroying the game object also removes the child item views and the button
                    // created under it.
                    Object.Destroy(this.gameObject);
                }
            }
        }
    }

}
