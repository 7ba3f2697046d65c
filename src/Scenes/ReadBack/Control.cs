/*
 * Controls the top-level read-back screen that lists categories. OnStart builds the UI on first
 * start or restarts its animations on return, then restores the category list scroll from the
 * Model. Selecting a category stops control and fetches that mode's chapter data unless it is
 * already in model_.cacheChapter. It then records the mode, category and scroll values, and once
 * the View's out animation finishes it adds the Chapter scene with the shared Model. A failed
 * fetch only restores control.
 */
using Peltevex.Common.UI;
using Peltevex.Game.MainMenu;

namespace Peltevex.Scenes.ReadBack
{
    public class Control : UnityEngine.MonoBehaviour
    {
        private Scene           scene_      = null;
        private Model           model_      = null;
        private View            view_       = null;
        private ButtonBack      btnBack_    = null;

        private Connect connect_ = new Connect();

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
            if ( this.view_ == null )
            {
                Game.Menu.BG.Create();
                Game.MainMenu.Control.Open( Game.MainMenu.Scene.Map, null );
                view_ = View.Create( "read_back" );
                InfoView.Create( TALVORA.Text.Manager.GetText( "readback_info" ), "read_back" );
                btnBack_ = ButtonBack.Create( view_.transform, null );
            }
            else
            {
                view_.Restart();
            }

            // Applied on both paths, so returning from Chapter lands on the scroll_1 saved at
            // selection.
            view_.SetScrollPos( model_.scroll_1 );
        }

        /// <summary>
        /// 操作開始
        /// </summary>
        public void StartControl()
        {
            Game.MainMenu.Control.Start();
            btnBack_.onClick = OnBack;
            view_.onClickCategory = OnClickCategory;
        }

        /// <summary>
        /// 操作停止
        /// </summary>
        public void StopControl()
        {
            Game.MainMenu.Control.Stop();
            btnBack_.onClick = null;
            view_.onClickCategory = null;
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
        /// カテゴリー選択
        /// </summary>
        private void OnClickCategory( Model.Category category )
        {
            // Control stops before the request so further taps are ignored while the request is
            // pending or the out animation plays.
            scene_.OnStopControl();

            // The category id is used directly as the Mode, so ids must match Mode values; id 3
            // maps to Chara.
            if ( model_.GetResponse( (Model.Mode)category.id ) == null )
            {
                connect_.RequestReadBack( category.id,
                    ( _res, res_code ) =>
                    {
                        if ( _res != null && res_code == 0 )
                        {
                            // The cache was just checked for this key, so Add does not meet a
                            // duplicate here.
                            model_.cacheChapter.Add( (Model.Mode)category.id, _res );
                            OnClickCategoryFinish( category );
                        }
                        else
                        {
                            // On a null response or a nonzero code the screen stays as it is and
                            // input is enabled again.
                            scene_.OnStartControl();
                        }
                    } );
            }
            else
            {
                OnClickCategoryFinish( category );
            }
        }

        private void OnClickCategoryFinish( Model.Category category )
        {
            model_.mode                 = (Model.Mode)category.id;
            model_.category             = category;
            // scroll_2 at 1 puts the new chapter list at the top, and scrollIndex_3 at 0 starts
            // the drama list at its first line.
            model_.scroll_1             = view_.GetScrollPos(); // ここで読み込んだときのスクロール位置を取得
            model_.scroll_2             = 1;
            model_.scrollIndex_3        = 0;

            view_.onOutFinish = () =>
            {
                // Cleared inside the handler so it runs once; control is restarted before the
                // Chapter scene is added.
                view_.onOutFinish = null;
                scene_.OnStartControl();
                scene_.OnAddScene( "ReadBack.Chapter", new Chapter.Argument( model_ ) );
            };
            view_.Out();
        }
    }
}
