/*
 * Shows one recipe row. Setup displays the material and product prize views, stores their ids,
 * counts and the cost, and builds a gold-cost commit button whose press hands them to onBlend.
 * BtnState greys the button when the held material count or the gold falls below what the recipe
 * needs. It also remembers the gold, so the handler for a greyed press can tell which of the two
 * is short. The title key depends on whether the recipe consumes more than it produces.
 */
using Peltevex.Common;
using Peltevex.Http.Prize;
using UnityEngine;
using UnityEngine.UI;

using Sys = Peltevex.Sys;
using Common = Peltevex.Common;
using Game = Peltevex.Game;
using Http = Peltevex.Http;
using TALVORA.uGUI;
using System;

namespace Peltevex.Scenes.Blend
{
    public class RawView : MonoBehaviour
    {
        /// <summary>
        /// Receives the id array, the count array and the cost.
        /// </summary>
        public System.Action<int[],int[],int> onBlend;
        public System.Action<Http.Prize.SCPrize> onLongPressItem;

        /// <summary>
        /// View.RawUpdate uses this material id to look up the held count again.
        /// </summary>
        public int UseItemId { get { return send_id_list[0]; } }
        [SerializeField]
        private Transform trs_use_item = null;
        [SerializeField]
		private Transform trs_create_item = null;
        [SerializeField]
		private Transform trs_btn = null;
        [SerializeField]
        private Animator anim = null;
        [SerializeField]
        private Text raw_title = null;

        /// <summary>
        /// Both arrays are passed to onBlend by reference, with index 0 for the material and index
        /// 1 for the product.
        /// </summary>
        private int[] send_id_list = new int[2];                    // 消費するアイテムと生成されるアイテムのIDLIST
        private int[] send_int = new int[2];                        // 消費するアイテムと生成されるアイテムの個数
        private int send_cost;                                      // 合成に使用する費用
        private Common.UI.ButtonResource commit_btn;                // 合成が行えるかどうか

        /// <summary>
        /// Only set by BtnState, and 0 until the first call.
        /// </summary>
        private int have_macca;

        public static RawView Create( Transform trs, SCPrize use_item, SCPrize create_item, int cost )
        {
            var r = Sys.UI.Manager.Create<RawView>( "Prefabs/Blend/blend_choice_item", trs, "blend", null, Layer.UI);
            r.Setup( use_item, create_item, cost );
            return r;
        }

        /// <summary>
        /// Destroys the whole row; View then drops its reference.
        /// </summary>
        public void Reset()
        {
            Destroy(this.gameObject);
        }

        // ボタンが押せるかどうかの判断
        public void BtnState( int have_item, int have_macca )
        {
            this.have_macca = have_macca;
            // Example: a recipe needing 3 materials and costing 100, with 5 held and 80 gold,
            // stays grey because 80 is less than 100.
            if( have_item >= send_int[0] && have_macca >= send_cost )
            {
                commit_btn.SetGrayScale(false);
            }
            else
            {
                commit_btn.SetGrayScale(true);
            }
        }

        private void Setup( SCPrize use_item, SCPrize create_item, int cost )
        {
            Game.Prize.View item1 = Game.Prize.View.Create(use_item, trs_use_item);
            item1.onClick = onLongPressItem;
            // Long presses go through OnLongPressItem, which reads the field when called, so a
            // handler assigned after Create is used.
            item1.onLongPress = OnLongPressItem;

            Game.Prize.View item2 = Game.Prize.View.Create(create_item, trs_create_item);
            item2.onClick = onLongPressItem;
            item2.onLongPress = OnLongPressItem;
            send_id_list[0] = use_item.id;
            send_id_list[1] = create_item.id;
            send_int[0] = use_item.num;
            send_int[1] = create_item.num;
            send_cost = cost;

            // The second callback picks a message: if the stored gold covers the cost, the
            // shortage must be items, otherwise gold.
            commit_btn = Common.UI.ButtonResource.Create(
                TALVORA.Text.Manager.GetText( "blend_create" ),
                TALVORA.Text.Manager.GetText( "game_icon_num", "item_ic_gold", cost ),
                Common.UI.ButtonResource.TextColor.Gold,
                ()=>{if(onBlend != null)
                    {
                        onBlend(send_id_list,send_int,send_cost);
                    }
                },
                ()=>{
                    // Example: cost 100 with 150 gold shows the item shortage text, and with 50
                    // gold shows the gold shortage text.
                    if(have_macca >= send_cost )
                    {
                        Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("game_less_item"));
                    }
                    else
                    {
                        Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("game_less_macca"));
                    }
                },
                trs_btn,"blend",
                Common.UI.ButtonResource.Size.Small, Common.SE.Cue.DecideNormal);

            // Example: using 3 to create 1 gives "blend_upper"; equal counts, or fewer used than
            // created, give "blend_lower".
            if(use_item.num > create_item.num )
            {
                raw_title.text = TALVORA.Text.Manager.GetText("blend_upper");
            }
            else
            {
                raw_title.text = TALVORA.Text.Manager.GetText("blend_lower");
            }

            anim.SetTrigger("entry");
        }

        private void OnLongPressItem( Http.Prize.SCPrize value )
        {
            if ( onLongPressItem != null )
            {
                onLongPressItem( value );
            }
        }
    }

}
