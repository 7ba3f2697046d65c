using System;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Http.Guild;
using Peltevex.Scenes.SortFilter;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Remove {
    /// <summary>
    /// Guild.Remove Scene.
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
        }
        /// <summary>
        /// Empty overrides of the base scene lifecycle hooks.
        /// </summary>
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
            // Turns the hardware back action on and off together with control of the screen.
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
			// Removes the UI created in the "guild_member" group, which includes the info view
			// created in Control.OnStart.
			TALVORA.uGUI.Manager.ClearGroup ("guild_member");
        }
        /// <summary>
        /// 戻る
        /// </summary>
        public override void OnBackScene() {
			// Goes back with result_ so the previous scene receives the member and symbol data
			// from the last removal.
			Peltevex.Sys.Scene.Manager.Back (result_);
        }

		/// <summary>
		/// 次のシーンへ
		/// </summary>
		/// <param name="sceneId">Next scene identifier.</param>
		/// <param name="attr">if set to <c>true</c> [attr].</param>
		public void OnNextScene (string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
			if (string.IsNullOrEmpty(sceneId)) {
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
			// Members are set up first, using the remove-order preference key. The guild ID and
			// member limit are assigned afterwards.
			this.model_.Initialize(arg.members);
			this.model_.guildId = arg.guildId;
			this.model_.memberMax = arg.memberMax;
		}

		/// <summary>
		/// 並び替え結果を受取.
		/// </summary>
		/// <param name="prevSceneID">Previous scene I.</param>
		/// <param name="resultSceneId">Result scene I.</param>
		/// <param name="res">Res.</param>
		private void ReceiveResult(string prevSceneID, string resultSceneId, Scenes.SortFilter.Result res) {
			// The sort and the order are both applied before SortExec, so a single re-sort uses
			// the new settings.
			this.model_.SortIndex = (Model.Sort)res.sortIndex;
			this.model_.SetOrder(res.ascend);
			this.model_.SortExec();
		}
	}
}
