/*
 * Drives the chapter-selection screen. OnStart builds the background, main menu, chapter View,
 * info panel and back button on first start, and later only refreshes the View from the model.
 * StartControl and StopControl attach and detach the back and chapter callbacks, so input is live
 * only between them. Choosing a chapter records it and the scroll state in the shared Model, stops
 * control, and plays the View's out animation; when that finishes, it adds the DramaList scene
 * with the same Model.
 */
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Game.MainMenu;

namespace Peltevex.Scenes.ReadBack.Chapter
{
    public class Control : MonoBehaviour
    {
        private Scene           scene_      = null;
        private View            view_       = null;
        private ButtonBack      btnBack_    =     null;

        // others
        public  Model           model       = null;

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
            // view_ is null only on first start; coming back from DramaList reuses the existing UI
            // and redraws it from the model.
            if ( view_ == null )
            {
                Game.Menu.BG.Create();
                Game.MainMenu.Control.Open( Game.MainMenu.Scene.Map, null );
                view_ = View.Create( model, "read_back2" );
                InfoView.Create( TALVORA.Text.Manager.GetText( "readback_info2" ), "read_back2" );
                btnBack_ = ButtonBack.Create( view_.transform, null );

            }
            else
            {
                view_.Refresh( this.model );
            }
        }

        /// <summary>
        /// 操作開始
        /// </summary>
        public void StartControl()
        {
            Game.MainMenu.Control.Start();
            btnBack_.onClick = this.OnBack;
            view_.onClickChapter = OnClickChapter;
        }

        /// <summary>
        /// 操作停止
        /// </summary>
        public void StopControl()
        {
            Game.MainMenu.Control.Stop();
            btnBack_.onClick = null;
            view_.onClickChapter = null;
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

        /// <summary>
        /// チャプター選択
        /// </summary>
        private void OnClickChapter( int chapterIndex )
        {
            model.chapterIndex  = chapterIndex;
            model.scroll_2      = view_.GetScrollPosition(); // ここで読み込んだときのスクロール位置を取得
            model.scrollIndex_3 = 0;

            // Stopping control first clears the callbacks, so no second chapter or back press is
            // handled during the out animation.
            scene_.OnStopControl();

            view_.onOutFinish = () =>
            {
                // Cleared inside the handler so it runs once; control is restarted before the next
                // scene is added.
                view_.onOutFinish = null;
                scene_.OnStartControl();
                scene_.OnAddScene( "ReadBack.DramaList", new DramaList.Argument( this.model ) );
            };
            view_.Out();
        }
    }
}
