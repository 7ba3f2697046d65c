/*
 * Runs the drama scene's lifecycle. OnInitScene registers two progress entries, sends the drama
 * request and starts two coroutines, one for asset bundles and one for a loading indicator.
 * Connect hands the response to the Control and marks the connect entry done, which both
 * coroutines wait on; LoadAB then asks the Control for resources and marks the bundle entry done.
 * An error flag, set by a missing path, a failed request or a failed bundle load, makes every
 * lifecycle override except destroy and back return at once. When playback ends, OnNextScene
 * changes scene or goes back, after a quest-end request when a quest id is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Utility.MVC;
using Peltevex.Game;
using Peltevex.Common;
using Peltevex.Http.Map;
using Peltevex.Http.Dungeon;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Drama
{
	/// <summary>
	/// Scene.
	/// </summary>
	public class Scene : Peltevex.Common.Scene.Base
	{
		/// <summary>
		/// ProgressID_Connect.
		/// </summary>
		private const uint ProgressID_Connect = 0;
		/// <summary>
		/// ProgressID_Ab.
		/// </summary>
		private const uint ProgressID_Ab = 1;
		// Scene ID.
		public const string SceneID 	= "Drama";
		// UI表示キュー名.
		public const string GroupName 		= "drama";

		private Control control_;
		private Model model_;
		private Http.Drama.DramaResponse resp;
		/// <summary>
		/// Set by an empty path, a failed drama request or a failed bundle load; once it is set,
		/// the lifecycle overrides that check it do nothing.
		/// </summary>
		private bool error;

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public override void OnInitScene()
		{
			if (error) {
				return;
			}

			// isDoneProgressAll needs both entries marked done. Connect marks the first and LoadAB
			// the second, including on error, so the loading wait always has an end.
			addProgress( ProgressID_Connect );	// 通信待ち.
			addProgress( ProgressID_Ab );	// リソース読み込み.

			// 通信.
			Connect();
			// 初回AB取得.
			startCoroutine( "LoadAB", LoadAB() );

			// 初回通信及びAB取得が必ず走るため途中経過を表示(モーダルは出さない).
			startCoroutine( "Loading", Loading() );
		}

		/// <summary>
		/// OnStartScene.
		/// </summary>
		public override void OnStartScene()
		{
			if (error) {
				return;
			}
			control_.OnStart ();
		}

		/// <summary>
		/// StartControl.
		/// </summary>
		public override void OnStartControl()
		{
			if (error) {
				return;
			}
			// シナリオ中は戻れない.
			enableBack = false;
			control_.StartControl ();
		}

		/// <summary>
		/// OnStopControl.
		/// </summary>
		public override void OnStopControl()
		{
			if (error) {
				return;
			}
			enableBack = false;
		}

		/// <summary>
		/// OnEndScene.
		/// </summary>
		public override void OnEndScene()
		{
			if (error) {
				return;
			}
			control_.OnEnd ();
		}

		/// <summary>
		/// Ons the override destroy scene.
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup (Scene.GroupName);
		}

		/// <summary>
		/// OnBackScene.
		/// </summary>
		public override void OnBackScene()
		{
		}

		/// <summary>
		/// 次シーンへの遷移.
		/// </summary>
		public void OnNextScene()
		{
			// Changing scene needs both a next id and an attribute. With either missing, as on the
			// empty-path error, the scene manager goes back instead.
			if (model_.nextAttr != null && !string.IsNullOrEmpty (model_.nextId)) {
				// 次シーンに移動
				Peltevex.Sys.Scene.Manager.Change (model_.nextId, model_.nextAttr);
			} else {
				// シーンを戻る
				Peltevex.Sys.Scene.Manager.Back ();
			}
		}

		/// <summary>
		/// ドラマクエスト終了通信.
		/// </summary>
		public void ConnectDramaQuestEnd()
		{
			
			// ドラマ再生後に報酬の獲得
			Peltevex.Game.Connect.Request (Http.Drama.DramaQuestRequest.Create(this.model_.questId), delegate(TALVORA.Http.Response _res, int _res_code, string _error_msg) {
				// Only a non-null response moves on; a failed request leaves this callback without
				// changing scene.
				if (_res != null) {
					OnNextScene();
				}
			}, true);
		}


		#region internal methods
		/// <summary>
		/// ReceiveArgument.
		/// </summary>
		/// <param name="prevSceneId">Previous scene identifier.</param>
		/// <param name="arg">Argument.</param>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.path = arg.path;
			model_.nextId = arg.nextId;
			model_.nextAttr = arg.nextAttr;
			model_.questId = arg.questId;

			// エラー.
			if (string.IsNullOrEmpty (model_.path)) {
				// With no path there is nothing to request, so the flag turns the later lifecycle
				// overrides into no-ops while the scene leaves.
				error = true;
				OnNextScene ();
				return;
			}
		}

		/// <summary>
		/// 通信.
		/// </summary>
		private void Connect()
		{
			int l_server_code = Static.LanguageServerCode;

			Http.Drama.DramaRequest req = Http.Drama.DramaRequest.Create (l_server_code, this.model_.path);
			Peltevex.Game.Connect.Request (req, delegate(TALVORA.Http.Response _res, int _res_code, string _err_msg) {
				// A null response or one of another type counts as failure. A positive result code
				// also returns to the title, while zero or negative only sets the error flag.
				resp = _res as Http.Drama.DramaResponse;
				if (resp != null) {
					 	control_.initialize(model_.path, resp, 0);
				} else {
					// エラー.
					error = true;
					// タイトルに戻す
					if (0 < _res_code) {
						Static.ReturnTitle ();
					}
				}
				// Marked done whether or not the request succeeded, which releases the waits in
				// LoadAB and Loading.
				setDoneProgress (ProgressID_Connect, true);
			}, true);
		}

		/// <summary>
		/// ABの取得.
		/// </summary>
		private IEnumerator LoadAB()
		{
			// ドラマデータ取得完了まで待つ.
			while (false == checkDoneProgress (ProgressID_Connect)) {
				yield return null;
			}
			// On error the bundle entry is still marked done, so the progress set can complete.
			if (error) {
				setDoneProgress (ProgressID_Ab, true);
				yield break;
			}

			// リソースのリロード要求.
			control_.requestResources ();
			// 読み込み対象があれば読み込む
			if (TALVORA.Ab.Manager.LoadDataNum > 0) {
				// Queued loads go through AbInitLoader, whose callback marks the entry done even
				// on failure; a failure also sets the error flag.
				Common.AbInitLoader.Setup (delegate(bool _success) {
					if (!_success) {
						error = true;
					}
					setDoneProgress (ProgressID_Ab, true);
				});
			} else {
				setDoneProgress (ProgressID_Ab, true);
			}
		}

		/// <summary>
		/// 読み込み中.
		/// </summary>
		private IEnumerator Loading()
		{
			// ドラマデータ取得完了まで待つ.
			while (false == checkDoneProgress (ProgressID_Connect)) {
				yield return null;
			}
			if (error) {
				yield break;
			}

			// Gives the work up to one second of real time, unaffected by time scale, to finish
			// before any indicator appears, so quick loads show nothing.
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1.0f;

			// 通信及びロード成功が一瞬で終わる場合を想定
			while (Time.realtimeSinceStartup < waitTime) {
				if (isDoneProgressAll () == true) {
					yield break;
				}
				yield return null;
			}

			// 終了しないならUI表示する.
			bool isIndicator = false;
			// The indicator starts only when work is still pending, and isIndicator records that
			// so Stop is called only after a matching Start.
			if (!isDoneProgressAll ()) {
				// インジケータ起動(フルスクリーン).
				Common.UI.Indicator.Start (false);
				isIndicator = true;
			}

			// 終了待ち.
			while (!isDoneProgressAll ()) {
				yield return null;
			}
			// インジケータ停止.
			if (isIndicator) {
				Common.UI.Indicator.Stop ();
			}
		}
		#endregion	// internal methods
	}
}
