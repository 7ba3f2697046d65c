/*
 * Lifecycle for the guild symbol scene. ReceiveArgument initializes the model from the argument.
 * The start and control hooks forward to Control, with back enabled while input is live. Back and
 * OnNextScene with no id both return result_ to the previous scene. Two ReceiveResult overloads
 * handle overlay scenes: SortFilter re-sorts the model, and DevilSimple clears isUpdateView.
 */
using System;

using TALVORA.uGUI;
using TALVORA.Http;

using Peltevex.Http.Devil;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Symbol
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		#region メンバ変数

		private Control control_ = null;

		private Model model_ = null;

		private Result result_ = null;

		#endregion

		#region シーンイベント

		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnInitSceneWait()
		{
		}

		public override void OnStartScene()
		{
			control_.OnStart();
		}

		public override void OnStartSceneWait()
		{
		}

		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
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
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			// Clears the "guild_symbol" UI group used by this scene's views.
			TALVORA.uGUI.Manager.ClearGroup("guild_symbol");
		}
		#endregion

		#region 遷移条件

		/// <summary>
		/// 戻る押下時
		/// </summary>
		public override void OnBackScene()
		{
			// Back also returns result_, so its id is whatever was last stored.
			global::Peltevex.Sys.Scene.Manager.Back(result_);
		}

		/// <summary>
		/// 次のシーンに遷移
		/// </summary>
		public void OnNextScene(string sceneId = null, global::Peltevex.Sys.Scene.Attribute attr = null)
		{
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
		public void OnAddScene(string sceneId, Object arg)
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
			// The model is initialized with the default sort arguments before the guild id is
			// stored.
			model_.Initialize(arg.symbol, arg.symbolList, arg.igt);
			model_.id = arg.id;
		}

		/// <summary>
		/// ソート結果
		/// </summary>
		/// <param name="prevSceneId"></param>
		/// <param name="resultSceneId"></param>
		/// <param name="res"></param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
		{
			// The sort index is cast back to the enum, then SetOrder and SortExec re-sort the
			// model.
			model_.SortIndex = (Game.Guild.DevilList.Model.Sort) res.sortIndex;
			model_.SetOrder(res.ascend);
			model_.SortExec();
		}

		/// <summary>
		/// DevilSimple戻り値ハンドリング
		/// </summary>
		/// <param name="prevSceneId">This is the prev scene identifier.</param>
		/// <param name="resultSceneId">This is the result scene identifier.</param>
		/// <param name="res">Res.</param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res)
		{
			// モデル情報更新が不要なためフラグをfalseに戻しておく
			model_.isUpdateView = false;
		}

		#endregion
	}
}
