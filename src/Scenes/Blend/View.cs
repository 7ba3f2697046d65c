/*
 * Shows the main blend screen. Setup splits the held items into groups of three and creates one
 * ListView per serialized root, passing taps up as onItem and long presses as onLongPressItem.
 * CreateRaw highlights the picked item, destroys the previous recipe rows, and builds at most two
 * RawViews from the given recipes. Each row's commit button is greyed according to the held count
 * from SearchNum and the gold. Restart feeds new item counts into the existing lists and
 * re-evaluates the row buttons, so the item list must keep its order and grouping.
 */
using UnityEngine;

using TALVORA.uGUI;


using Sys = Peltevex.Sys;
using Http = Peltevex.Http;

namespace Peltevex.Scenes.Blend
{
    public class View : Peltevex.Utility.MVC.View
    {
        public System.Action<int> onItem = null;                    // 選択したアイテムのIDを渡す
        public System.Action<int[],int[],int> onBlend = null;       // 消費するアイテムをキーと値に分けて対応したIDを渡す
        public System.Action<Http.Prize.SCPrize> onLongPressItem = null;  // 表示するアイテムの情報を渡す

        [SerializeField]
        private Transform[] list_root = null;                       // アイテムの個数分生成する
        [SerializeField]
        private Transform[] trs_choice = null;                      // アイテムの個数分生成する
        [SerializeField]
        private Animator anim = null;

        private Http.Item.SCItem[] item_list = null;                // 所持しているアイテム情報（総数）
        /// <summary>
        /// Root i shows items 3i to 3i+2; for example, with two roots and six items, root 0 gets
        /// items 0 to 2 and root 1 gets items 3 to 5.
        /// </summary>
        private const int item_max_num = 3;                         // アイテム一個のに表示するアイテム数
        /// <summary>
        /// A single three-slot buffer reused for every group.
        /// </summary>
        private Http.Item.SCItem[] list_item_list = null;           // アイテム一個のに表示するアイテム数
        private ListView[] list_view;                               // リスト表示の格納

        const int UPPER = 1;
        const int LOWER = 10;

        /// <summary>
        /// Two slots, matching SearchList's two recipes and the trs_choice positions.
        /// </summary>
        private RawView[] raw_choice = new RawView[2];              // rawな状態のアイテムの格納

        public static View Create(Http.Item.SCItem[] item_list )
        {
            var r = Sys.UI.Manager.Create<View>( "Prefabs/Blend/blend_ui", null, "blend", null, Layer.UI );
            r.Setup(item_list);
            return r;
        }

        public void CreateRaw( int id, Http.Blend.SCBlendBase[] blend_base, int macca )
        {
            // Highlights first, then destroys the old rows, then builds the new ones, so rows from
            // an earlier pick never stay on screen.
            CreateSelectItem( id );
            ResetRaw();
            SetRaw( blend_base, macca );
        }

        public void Restart(Http.Item.SCItem[] item_list, int resource)
        {
            // Replacing the list lets SearchNum and RawUpdate see the counts after the blend.
            this.item_list = item_list; 

            for ( var i = 0; i < list_root.Length; ++i )
            {
                // 描画効率を考慮してリストを合わせていく
                for(int j = 0;j < item_max_num; j++)
                {
                    if ((i*item_max_num) < item_list.Length )
                    {
                        list_item_list[j] = item_list[j + (i * item_max_num)];
                    }
                }

                // UpdateItemNum reads the buffer by tile index, so it needs the same grouping as
                // Setup.
                list_view[i].UpdateItemNum( list_item_list );
            }

            RawUpdate(resource);
        }

        public void SetTutorialTag()
        {
            // The tag marks the first tile of the first list as the tutorial target;
            // ResetTutorialTag sets "Untagged" again.
            list_view[0].Tutorial_node.tag = "tutorial_tgt_node_0";
        }

        public void ResetTutorialTag()
        {
            list_view[0].Tutorial_node.tag = "Untagged";
        }

        private void Setup(Http.Item.SCItem[] item_list)
        {
            this.item_list = item_list;

            list_view = new ListView[ list_root.Length ];
            list_item_list = new Http.Item.SCItem[item_max_num];

            for( var i = 0;i < list_root.Length; ++i )
            {
                // 描画効率を考慮してリストを合わせていく
                for(int j = 0;j < item_max_num; j++)
                {
                    if((i*item_max_num) < item_list.Length )
                    {
                        list_item_list[j] = item_list[j + (i * item_max_num)];
                    }
                }

                // ListView reads the buffer while it is being created, and each tile copies its id
                // and count, so overwriting the buffer for the next group leaves the built tiles
                // unchanged.
                list_view[i] = ListView.Create(list_item_list, list_root[i]);
                list_view[i].onItem = (int value1) => { if (onItem != null) { onItem( value1 ); } };
                list_view[i].onLongPressItem = (Http.Prize.SCPrize value) => { if (onLongPressItem != null) { onLongPressItem( value ); } };
            }

            anim.SetTrigger("entry");
        }

        // 上下のアイテムの表示
        private void SetRaw( Http.Blend.SCBlendBase[] blend_base ,int macca)
        {
            // Each recipe index is also used for raw_choice and trs_choice, which both have two
            // slots in this view.
            for(int i=0;i<blend_base.Length;i++)
            {
                // SearchList pads unused slots with null, so the first null ends the loop.
                if(blend_base[i]==null)
                {
                    break;
                }

                // そもそもアイテムの数が足りているか（持ち物の中から検索)消費するアイテム用の情報に変換する
                Http.Prize.SCPrize use_item = new Http.Prize.SCPrize();
                use_item.id = blend_base[i].mat_id;
                use_item.num = blend_base[i].mat_num;
                use_item.type = (int)Http.Prize.Type.Item;

                // 生成するアイテム用の情報に変換する
                Http.Prize.SCPrize create_item = new Http.Prize.SCPrize();
                create_item.id = blend_base[i].create_id;
                create_item.num = blend_base[i].create_num;
                create_item.type = (int)Http.Prize.Type.Item;
                // The row is created before its callbacks are set, and its handlers are assigned
                // right after.
                raw_choice[i] = RawView.Create(trs_choice[i],use_item,create_item, blend_base[i].cost);
                raw_choice[i].onBlend = (int[] param1, int[] param2, int cost ) => { if ( onBlend != null ) {  onBlend ( param1, param2, cost); } };
                raw_choice[i].onLongPressItem = (Http.Prize.SCPrize value) => { if ( onLongPressItem != null ) { onLongPressItem( value ); } };
                // Uses the held count of the material id, which is 0 when the item is not held.
                raw_choice[i].BtnState( SearchNum(blend_base[i].mat_id), macca );
            }
        }

        // アイテムの個数の検索
        private int SearchNum(int id)
        {
            // Linear search; an id that is not held returns 0.
            for(int i = 0;i<item_list.Length;i++)
            {
                if(item_list[i].id == id)
                {
                    return item_list[i].num;
                }
            }

            return 0;
        }

        // rawのデータのリセット処理
        private void ResetRaw()
        {
            // Destroys both rows and nulls the slots, so RawUpdate skips them until new rows are
            // built.
            if(raw_choice[0] != null )
            {
                raw_choice[0].Reset();
                raw_choice[0] = null;
            }
            if(raw_choice[1] != null )
            {
                raw_choice[1].Reset();
                raw_choice[1] = null;
            }
        }

        // 選択したアイテムの表示
        private void CreateSelectItem( int id )
        {
            for(int i=0;i<list_view.Length;i++)
            {
                list_view[i].CreateSelectItem(id);
            }
        }

        // 合成で持ち物が一つでも与えられていたときに表示をしなおす処理
        private void RawUpdate(int resource)
        {
            // Re-evaluates only the rows that exist, using the refreshed item list and the new
            // gold amount.
            for(int i = 0; i < raw_choice.Length;i++)
            {
                if(raw_choice[i] != null )
                {
                    raw_choice[i].BtnState(SearchNum(raw_choice[i].UseItemId),resource);
                }
            }
        }
    }

}
