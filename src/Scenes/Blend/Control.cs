/*
 * Drives the main blend screen. OnStart builds the view, the background, the info and gold widgets
 * and the back button once, then starts the tutorial drama when the model carries tutorial data.
 * StartControl attaches the view callbacks and StopControl detaches them. Selecting an item looks
 * up at most two recipes that produce it and shows them together with the player's gold. Choosing
 * a recipe opens the Blend.Confirm scene with the resolved material and product items. Restart
 * refreshes the view after the item list changes.
 */
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game;
using Peltevex.Scenes.ItemSimple;
using Http = Peltevex.Http;
using TALVORA.uGUI;

using Text = TALVORA.Text;

namespace Peltevex.Scenes.Blend
{
    public class Control : MonoBehaviour
    {
        private Scene scene_ = null;
        private Model model_ = null;
        private View view_ = null;
        private ButtonBack btnBack_ = null;
        private Peltevex.Common.UI.Dialog.View dialog_ = null;
        private InfoBarView info_bar;

        /// <summary>
        /// A two-slot buffer reused by every SearchList call, so each lookup overwrites the array
        /// handed out by the previous one.
        /// </summary>
        private Http.Blend.SCBlendBase[] send_blend_base = new Http.Blend.SCBlendBase[2];

        public void OnInit()
        {
        }

        public void OnStart()
        {
            Game.MainMenu.Control.Close();

            // The null check keeps a second OnStart from building the view and its widgets twice.
            if (view_ == null)
            {
                Game.Party.BG.Create();
                view_ = View.Create( model_.Item_list );
                Common.UI.InfoView.Create(Text.Manager.GetText("blend_msg"), "blend");

                Game.PlayerInfo.ResourceView.CreateSingle( Game.PlayerInfo.ResourceType.Gold, view_.transform, TALVORA.uGUI.Layer.Overlay );

                info_bar = Game.InfoBarView.Create( Text.Manager.GetText( "blend_info" ), view_.transform );

                btnBack_ = ButtonBack.Create(view_.transform, null);
            }

            // Tutorial data comes from the server reply; when it is null no drama is shown and the
            // tutorial tag is never set.
            if (model_.tutorial_data != null)
            {
                view_.SetTutorialTag();
                Game.Drama.ViewOnDrama.Create(model_.tutorial_data, "001", TutorialEnd, null, null, false, Layer.Overlay);
            }

        }

        public void StartControl()
        {

            btnBack_.onClick = ()=> scene_.OnBackScene();
            view_.onLongPressItem = (Http.Prize.SCPrize prize) => ShowItemDialog(prize);

            // The tapped id is treated as the product id; SearchList returns the recipes that
            // create it.
            view_.onItem = ( int id ) => { view_.CreateRaw(id, SearchList(id), model_.Macca ); };
            view_.onBlend = ( int[] item_id_list, int[] num_list, int cost ) => {
                // Index 0 is the material and index 1 the product, matching RawView's arrays;
                // SearchItem gives null for an id not in the held list.
                scene_.OnAddScene("Blend.Confirm", new Confirm.Argument( SearchItem(item_id_list[0]), num_list[0], SearchItem(item_id_list[1]), num_list[1], cost ));
            };

        }

        public void Restart( Http.Item.SCItem[] item_list )
        {
            // Passes the current gold from the model so the row buttons are re-evaluated against
            // it.
            view_.Restart( item_list, model_.Macca );
        }

        /// <summary>
        /// onLongPressItem stays attached; the info bar is closed and nulled so a repeated stop
        /// does nothing more.
        /// </summary>
        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onItem = null;
            view_.onBlend = null;
            if( info_bar != null ) {
                info_bar.Close();
                info_bar = null;
            }
        }

        public void OnEnd()
        {
        }

        /// <summary>
        /// チュートリアル終了
        /// </summary>
        /// <param name="is_skip">スキップしたかどうか</param>
        public void TutorialEnd( bool is_skip )
        {
            // Reports the tutorial id and skip flag with no callback, then clears the tutorial tag
            // from the first tile.
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd( model_.tutorial_data.id, is_skip, null );
            view_.ResetTutorialTag();
        }

        // 【ブレンドアイテム一覧】長押しすると詳細ダイアログが表示される
        private void ShowItemDialog( Http.Prize.SCPrize prize)
        {
            scene_.OnAddScene("ItemSimple", new ItemSimple.Argument(prize));
        }

        /// <summary>
        /// Scans Blend_base in order and keeps the first two recipes whose create_id matches. For
        /// example, matches at indices 3 and 7 fill slots 0 and 1, a single match gives [match,
        /// null], and a third match is ignored.
        /// </summary>
        private Http.Blend.SCBlendBase[] SearchList(int id)
        {
            int cnt = 0;
            for( int i=0;i<model_.Blend_base.Length;i++)
            {
                if(model_.Blend_base[i].create_id==id)
                {
                    send_blend_base[cnt] = model_.Blend_base[i];
                    cnt++;
                    if(cnt >= send_blend_base.Length)
                    {
                        break;
                    }
                }
            }

            // Clearing the unused slots keeps entries from an earlier lookup from showing;
            // View.SetRaw stops at the first null.
            if (cnt < send_blend_base.Length)
            {
                for (int i = cnt; i < send_blend_base.Length; i++)
                {
                    send_blend_base[i] = null;
                }
            }


            return send_blend_base;
        }

        /// <summary>
        /// Linear search over the held items; returns the first item with that id, or null.
        /// </summary>
        private Http.Item.SCItem SearchItem(int id)
        {
            for(int i=0;i<model_.Item_list.Length;i++)
            {
                if(model_.Item_list[i].id == id)
                {
                    return model_.Item_list[i];
                }
            }

            return null;
        }
    }


}
