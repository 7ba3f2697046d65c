using System;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Http.Guild;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Report {
    /// <summary>
    /// Guild.Report Scene.
    /// </summary>
    public class Scene : Base {
		/// <summary>
		/// Guild scene control.
		/// </summary>
		private Control control_;
		/// <summary>
		/// Guild model.
		/// </summary>
		private Model model_;
		/// <summary>
		/// Guild result.
		/// </summary>
		private Result result_;

        /// <summary>
        /// 初期化.
        /// </summary>
        public override void OnInitScene() {
            control_.OnInit();

			// Sent as soon as the scene is initialised, before any report is drawn.
			Connect.RequestWatch(model_.guildId);
        }
        public override void OnInitSceneWait() {
        }
        /// <summary>
        /// 開始.
        /// </summary>
        public override void OnStartScene() {
            control_.OnStart();
        }
        public override void OnStartSceneWait() {
        }
        public override void OnStartControl() {
            enableBack = true;
            control_.StartControl ();
        }
        public override void OnStopControl() {
            enableBack = false;
            control_.StopControl();
        }
        public override void OnPrepareEndScene(bool isNextAddScene) {
        }
        public override void OnPrepareEndSceneWait() {
        }
        /// <summary>
        /// 終了.
        /// </summary>
        public override void OnEndScene() {
            control_.OnEnd();
        }
        protected override void OnOverrideDestroyScene() {
			// Removes the report UI, which View.Create places in the "guild_report" group.
			TALVORA.uGUI.Manager.ClearGroup ("guild_report");
        }
        /// <summary>
        /// 戻る
        /// </summary>
        public override void OnBackScene() {
            // Unlike the back button, this path calls the base back behaviour, not Manager.Back
            // with result_.
            base.OnBackScene();
        }

		/// <summary>
		/// 次のシーンへ
		/// </summary>
		/// <param name="sceneId">Next scene identifier.</param>
		/// <param name="attr">if set to <c>true</c> [attr].</param>
		public void OnNextScene (string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
			if (string.IsNullOrEmpty(sceneId)) {
				// An empty scene ID means going back and returning result_ to the previous scene.
				Peltevex.Sys.Scene.Manager.Back (result_);
			} else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		/// <summary>
		/// 追加シーンを開く.
		/// </summary>
		/// <param name="sceneId">Add scene identifier.</param>
		/// <param name="arg">Argument.</param>
		public void OnAddScene (string sceneId, object arg) {
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// 引数を受け取った時
		/// </summary>
		private void ReceiveArgument(string prevSceneId, Argument arg) {
			this.model_.reports = arg.reports;
			this.model_.guildId = arg.guildId;
		}
    }
}
