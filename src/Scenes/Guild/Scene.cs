using System;
using TALVORA.Http;
using Peltevex;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Game.Devil;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
namespace Peltevex.Scenes.Guild {
    /// <summary>
    /// Guild.Joined Scene.
    /// </summary>
    public class Scene : Base {
		/// <summary>
		/// Progress.Id.Connect
		/// </summary>
		private const uint ProgressID_Connect = 1;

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
		/// 初回.
		/// </summary>
		public bool isFirst = true;

        /// <summary>
        /// 通信.
        /// </summary>
        private Connect connect = new Connect();

        /// <summary>
        /// 初期化.
        /// </summary>
        public override void OnInitScene() {
            // Connect does nothing when the model is already initialized, so returning to this
            // scene does not fetch again.
            control_.OnInit();
			this.Connect ();
        }
        public override void OnInitSceneWait() {
        }
        /// <summary>
        /// 開始.
        /// </summary>
        public override void OnStartScene() {
            // After a failed connect, OnStart and the control hooks are skipped, while the scene
            // has already been sent back to the title.
            if (connect.error)
            {
                return;
            }

			// bgm for Guild.
			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_search", false);
			// op
            control_.OnStart();
        }
        public override void OnStartSceneWait() {
        }
        public override void OnStartControl() {
            if (connect.error)
            {
                return;
            }
            enableBack = true;
            control_.StartControl ();
        }
        public override void OnStopControl() {
            if (connect.error)
            {
                return;
            }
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
            if (connect.error)
            {
                return;
            }
            control_.OnEnd();
        }
        protected override void OnOverrideDestroyScene() {
			// Runs before the "guild" group is cleared, which also removes the devil model view.
			control_.OnOverrideDestroy ();
			TALVORA.uGUI.Manager.ClearGroup ("guild");
        }
        /// <summary>
        /// 戻る
        /// </summary>
        public override void OnBackScene() {
            base.OnBackScene();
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
			// Guild.Out.Tutoial
			this.model_.igto = arg.igt;
			// Overwrites the default progress value "001" with the one passed in.
			this.model_.prg = arg.prg;
		}

		/// <summary>
		/// 加入申請を受取.
		/// </summary>
		/// <param name="prevSceneId">Previous scene identifier.</param>
		/// <param name="resultSceneId">Result scene identifier.</param>
		/// <param name="res">Res.</param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Guild.Member.Result res) {
			isFirst = false;
		}

		/// <summary>
		/// ギルド加入申請を受取.
		/// </summary>
		/// <param name="prevSceneId">Previous scene identifier.</param>
		/// <param name="resultSceneId">Result scene identifier.</param>
		/// <param name="res">Res.</param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Guild.Menu.Result res) {
			isFirst = false;
			// After leaving the guild the model is cleared, so Initialized is false and the next
			// Connect fetches the guild data again.
			if (res.isLeave) {
				this.model_.Clear();
			}
			// Guild.Tutorial.
			this.model_.igt = res.igt;

			// Guild.OriginalProgress.
			this.model_.prg = res.prg;
		}

		/// <summary>
		/// ギルド候補シンボルを受取.
		/// </summary>
		/// <param name="prevSceneId">Previous scene identifier.</param>
		/// <param name="resultSceneId">Result scene identifier.</param>
		/// <param name="res">Res.</param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Guild.Symbol.Result res) {
			isFirst = false;
		}

		/// <summary>
		/// ギルドのログをみる.
		/// </summary>
		/// <param name="prevSceneID">Previous scene I.</param>
		/// <param name="resultSceneId">Result scene I.</param>
		/// <param name="res">Res.</param>
		private void ReceiveResult(string prevSceneID, string resultSceneId, Scenes.Guild.Log.Result res) {
			// Clears the new-log flag once the log has been viewed. This has no effect if no log
			// is loaded.
			this.model_.IsUpdateLog = false;
		}

		/// <summary>
		/// ギルドの錬金実績を報告をみる.
		/// </summary>
		/// <param name="prevSceneID">Previous scene identifier.</param>
		/// <param name="resultSceneId">Result scene identifier.</param>
		/// <param name="res">Res.</param>
		private void ReceiveResult(string prevSceneID, string resultSceneId, Scenes.Guild.Report.Result res) {
			this.model_.IsUpdateReport = false;
		}

		/// <summary>
		/// 通信.
		/// </summary>
		private void Connect () {
            if (this.model_.Initialized) return;
			// Progress is marked done in every branch of the callback, so the scene does not wait
			// forever.
			this.addProgress (ProgressID_Connect);			
			// 申請したギルドの情報を取得する.
			this.connect.RequestGuild((_res) => {
                if (_res != null) {
                    if (_res.info != null)
                    {
                        // The guild ID is set before Initialize, which resets it to 0 again when
                        // the state is not a joined state.
                        Static.GuildID = _res.info.id;
                    }
					this.model_.Initialize (_res.state, _res.log, _res.report, _res.symbol, _res.member, _res.applicant, _res.avator, _res.info, _res.join, _res.activity);
					this.model_.igt = _res.igt;
					this.model_.igts = _res.igts;
					this.model_.igtc = _res.igtc;
                }
                else
                {
                    // With no response there is nothing to show, so the game returns to the title.
                    Peltevex.Common.Static.ReturnTitle();
                }

				this.setDoneProgress (ProgressID_Connect);
			});
		}
    }
}
