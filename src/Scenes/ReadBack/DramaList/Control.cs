/*
 * Runs the drama list for the chosen chapter. On first start it builds the display parameters from
 * the Model (image, image type, category label and title) and takes the dramas whose idx equals
 * model.chapterIndex. It then creates the view, info panel and back button. On later starts it
 * turns the background wall off and refreshes the view at the saved line. StartControl links drama
 * taps to adding the Drama scene, remembering the tapped line in scrollIndex_3 and turning the
 * background wall on.
 */
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Game.DramaReadBack;
using Peltevex.Game.MainMenu;
using Peltevex.Http.Drama;
using Peltevex.Sys.Sound;

namespace Peltevex.Scenes.ReadBack.DramaList
{
    public class Control : MonoBehaviour
    {
        private Scene           scene_      = null;
        private Game.DramaReadBack.View view_       = null;
        private ButtonBack      btnBack_    =     null;
        public  Model           model       = null;

        private Game.DramaReadBack.View.ViewParam  viewParam_  = null;
        private SCDramaReadBack[]    dramas_     = null;
        private InfoView        infoView_   = null;

        /// <summary>
        /// 初期化
        /// </summary>
        public void OnInit()
        {

        }

        /// <summary>
        /// シーン開始
        /// </summary>
        public void OnStart()
        {
            if ( view_ == null )
            {
                Game.Menu.BG.Create();

                // Computed once on first start and reused by Refresh on every later start.
                viewParam_  = new Game.DramaReadBack.View.ViewParam()
                {
                    img             = model.GetChapterImageName( true ),
                    imageDispType   = model.GetDramaListImageType( Model.Mode.None ),
                    itemTextCategory= TALVORA.Text.Manager.GetText( "event_mission_drama_category" ),
                    title           = this.model.GetDramaListTitle( -1 ),
                };

                dramas_     = model.GetDramas();
                view_       = Game.DramaReadBack.View.Create( dramas_, -1, viewParam_, "read_back3" );
                infoView_   = InfoView.Create( TALVORA.Text.Manager.GetText( "readback_info3" ), "read_back3" );

                btnBack_    = ButtonBack.Create( view_.transform, null );
            }
            else
            {
                // Undoes the EnableBGWall(true) done when a drama was opened, which brings back
                // the info panel and back button.
                EnableBGWall( false );
                view_.Refresh( dramas_, model.scrollIndex_3, viewParam_ );
            }

            // Opened on both paths, after the view exists.
            Game.MainMenu.Control.Open( Game.MainMenu.Scene.Map, null );
        }

        /// <summary>
        /// 操作開始
        /// </summary>
        public void StartControl()
        {
            Game.MainMenu.Control.Start();
            btnBack_.onClick = OnBack;
            // Taps with a null drama are ignored; the line index is stored so the next OnStart can
            // Refresh at that line.
            view_.onDrama    = ( drama, _lineIndex ) =>
            {
                if ( drama == null ) return;
                scene_.OnAddScene( "Drama", new Drama.Argument( drama.drm ) );
                this.model.scrollIndex_3 = _lineIndex;

                EnableBGWall( true );
            };
        }

        /// <summary>
        /// 背景を表示する
        /// </summary>
        public void EnableBGWall( bool enable )
        {
            // The wall and the two overlays are exclusive: turning the wall on hides the info
            // panel and back button, and turning it off shows them.
            if ( this.view_ != null )
            {
                view_.EnableBGWall( enable );
            }

            if ( this.infoView_ != null )
            {
                this.infoView_.gameObject.SetActive( enable == false );
            }

            if ( this.btnBack_ != null )
            {
                this.btnBack_.gameObject.SetActive( enable == false );
            }
        }

        /// <summary>
        /// 操作停止
        /// </summary>
        public void StopControl()
        {
            Game.MainMenu.Control.Stop();
            btnBack_.onClick = null;
        }

        /// <summary>
        /// シーン終了
        /// </summary>
        public void OnEnd()
        {

        }

        /// <summary>
        /// 戻るが押された
        /// </summary>
        public void OnBack()
        {
            this.scene_.OnBackScene();
        }
    }
}
