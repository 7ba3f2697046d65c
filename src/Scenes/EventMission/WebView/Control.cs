/*
 * Opens the event web view for model_.url when the scene starts. While control is enabled, its
 * close action is sent to the scene's back navigation, and StopControl clears that handler.
 */
namespace Peltevex.Scenes.EventMission.WebView
{
    /// <summary>
    /// コントロールクラス.
    /// </summary>
    public class Control : UnityEngine.MonoBehaviour
    {
        private Scene scene_;
        private Model model_;
        private Game.WebView.View view;

        /// <summary>
        /// 初期化
        /// </summary>
        public void OnInit()
        {
            
        }

        /// <summary>
        /// 開始
        /// </summary>
        public void OnStart()
        {
            // The view is created only once, in the "eventmission_wb" group that the scene clears
            // on destroy.
            if (this.view == null)
            {
                this.view = Game.WebView.View.Create(this.model_.url, "eventmission_wb");
            }
        }

        /// <summary>
        /// 操作開始
        /// </summary>
        public void StartControl()
        {
            this.view.onClose = () => scene_.OnBackScene();
        }

        /// <summary>
        /// 操作停止
        /// </summary>
        public void StopControl()
        {
            this.view.onClose = null;
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void OnEnd()
        {
            
        }
    }
}
