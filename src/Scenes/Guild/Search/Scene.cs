/*
 * Scene lifecycle for guild search. OnInitScene registers a progress entry and sends the initial
 * search request. The response fills the model's guild list and marks the progress done; a null
 * response returns to the title instead. When connect.error is set, the start, control and end
 * hooks do nothing, so Control is never started. OnNextScene either goes back with result_ or
 * changes to a named scene.
 */
using System;

using TALVORA.uGUI;
using TALVORA.Http;

using Peltevex.Http.Guild;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Search
{
	public class Scene : Peltevex.Common.Scene.Base
    {
        #region プログレスID

		/// <summary>
		/// Registered before the initial request and marked done in its callback.
		/// </summary>
		private const int ProgressID_Connect = 1;

        #endregion

        #region メンバ変数

        private Control control_ = null;

        private Model model_ = null;

        private Result result_ = null;

		#endregion

		/// <summary>
		/// The initial request goes through this instance, and its error flag is checked by the
		/// later hooks.
		/// </summary>
		private Connect connect = new Connect();

		#region シーンイベント

        public override void OnInitScene()
        {
            control_.OnInit();

            Connect();
        }

        public override void OnInitSceneWait()
        {
        }

        public override void OnStartScene()
        {
			// The BGM and Control start are skipped when the initial request failed.
			if(connect.error == true)
			{
				return;
			}
            Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_search", false);

            control_.OnStart();
        }

		public override void OnStartSceneWait()
		{
		}

        public override void OnStartControl()
        {
			if(connect.error == true)
			{
				return;
			}
			enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
			if(connect.error == true)
			{
				return;
			}
			enableBack = false;
            control_.StopControl();
        }

        public override void OnPrepareEndScene(bool isNextAddScene)
        {
        }

		public override void OnPrepareEndSceneWait()
		{
		}

        public override void OnEndScene()
        {
			if(connect.error == true)
			{
				return;
			}
            control_.OnEnd();
        }

		protected override void OnOverrideDestroyScene()
		{
			// Chat is closed before the UI group shared by every view created with "guild_search"
			// is cleared.
			control_.OnOverrideDestroy();
			TALVORA.uGUI.Manager.ClearGroup("guild_search");
		}
        #endregion

        #region 遷移条件

		/// <summary>
		/// 戻る押下時
		/// </summary>
		public override void OnBackScene()
		{
			base.OnBackScene();
		}

        /// <summary>
        /// 次のシーンに遷移
        /// </summary>
        public void OnNextScene(string sceneId = null, global::Peltevex.Sys.Scene.Attribute attr = null)
        {
            // A null or empty id goes back with result_. Any other id changes scene with attr.
            if(String.IsNullOrEmpty(sceneId))
            {
                global::Peltevex.Sys.Scene.Manager.Back(result_);
                return;
            }
            global::Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
        }

        /// <summary>
        /// ディフォルトポップアップなどなでシーンを重ねる
        /// </summary>
        /// <param name="sceneId">シーンＩＤ</param>
        /// <param name="arg">Argument</param>
        public void OnAddScene(string sceneId, System.Object arg)
        {
            global::Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 受け取ったアーギュメント
        /// </summary>
        /// <param name="prevSceneId"></param>
        /// <param name="arg"></param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
			// joins feeds Model.IsOtherEntry, and igt decides whether tutorial 912 plays.
			model_.joins = arg.joins;
			// チュートリアル
			model_.igt = arg.igt;
        }


        /// <summary>
        /// リクエストを投げて返ってくるまで制御
        /// </summary>
        private void Connect()
        {
			// Added before the request and marked done in the callback on both outcomes.
			addProgress(ProgressID_Connect);
			connect.RequestGuildSearch
			(
				// 正常に取得終了
				(GuildSearchResponse _res) =>
				{
					if(_res != null)
					{
						model_.guilds = _res.guild.data;
					}
					else
					{
						// A null response returns to the title, but the progress is still marked
						// done below.
						Peltevex.Common.Static.ReturnTitle();
					}
					setDoneProgress(ProgressID_Connect, true);
				}
			);
        }

        #endregion
    }
}
