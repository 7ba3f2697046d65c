/*
 * Runs the scene phases for the item-use screen. OnInitScene registers a "connect" progress step
 * and requests the item list. The response fills the model, or a null response returns to the
 * title, and either way the step is marked done. The start, control and end phases do nothing once
 * connect_.error is set, so a failed request never reaches the Control. ConnectItemUse sends a use
 * request. On success it records the notification and calls back; on failure it restarts control.
 * Back presses go to Control.IsBack first and then return result_ to the previous scene.
 */
using UnityEngine;
using TALVORA.Common;
using Peltevex.Common.Scene;
using static Peltevex.Common.Static;
using Peltevex.Http.Battle;
using Peltevex.Http.Item;


namespace Peltevex.Scenes.Boost
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control control_ = null;
		private Model model_ = null;
		private Result result_ = null;

		/// <summary>
		/// This progress id is added in OnInitScene and marked done from both request callbacks.
		/// </summary>
		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

		private Connect connect_ = new Connect();

		#region ScenePhase

		/// <summary>
		/// 初期化
		/// @note ローティング分割可能
		/// </summary>
		public override void OnInitScene()
		{
			addProgress (ProgressID_Connect);
			control_.OnInit ();
			this.Connect ();
		}

		/// <summary>
		/// 初期化待ち
		/// @note ローティング分割可能
		/// </summary>
		public override void OnInitSceneWait()
		{
		}

		/// <summary>
		/// シーン開始
		/// </summary>
		public override void OnStartScene()
		{
			// If the list request failed, Control.OnStart is skipped and no view is built. The
			// later phases check the same flag for this reason.
			if(connect_.error)
			{
				return;
			}
			control_.OnStart ();
		}
		/// <summary>
		/// シーン開始待ち
		/// </summary>
		public override void OnStartSceneWait()
		{
		}

		/// <summary>
		/// シーン操作開始
		/// </summary>
		public override void OnStartControl()
		{
			if(connect_.error)
			{
				return;
			}
			// Back handling is switched on only while the Control is accepting input.
			this.enableBack = true;
			control_.StartControl();
		}

		/// <summary>
		/// シーン操作終了
		/// </summary>
		public override void OnStopControl()
		{
			if(connect_.error)
			{
				return;
			}
			this.enableBack = false;
			control_.StopControl();
		}

		/// <summary>
		/// シーン終了準備
		/// </summary>
		public override void OnPrepareEndScene(bool isNextAddScene)
		{
		}

		/// <summary>
		/// シーン終了準備待ち
		/// </summary>
		public override void OnPrepareEndSceneWait()
		{
		}

		/// <summary>
		/// シーン終了
		/// </summary>
		public override void OnEndScene()
		{
			if(connect_.error)
			{
				return;
			}
			control_.OnEnd();
		}

		/// <summary>
		/// シーン破棄時オーバライド
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			// This removes the UI built by View.Create and ItemView.Create, which all use the
			// "use_book" group.
			TALVORA.uGUI.Manager.ClearGroup ("use_book");

		}

		#endregion

		#region Response
		
		/// <summary>
		/// バックキー
		/// </summary>
		public override void OnBackScene()
		{
			if (control_.IsBack ()) {
				Peltevex.Sys.Scene.Manager.Back (result_);
			}
		}

		/// <summary>
		/// 次シーン
		/// </summary>
		public void OnNextScene(string sceneId=null, Peltevex.Sys.Scene.Attribute attr=null)
		{
			// A null or empty id goes back to the previous scene with result_ instead of changing
			// scenes.
			if(string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		/// <summary>
		/// シーンを追加
		/// </summary>
		public void OnAddScene(string sceneId, object arg)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}
		/// <summary>
		/// アイテム使用
		/// </summary>
		public void ConnectItemUse(int id, int num, System.Action<int, int, int> callback)
		{
			connect_.RequestItemUse (id, num, (ItemUseResponse _res) => {
				if (_res != null) {
					// Any nonzero code, or a null response, only restarts control. The count is
					// not decremented and the view is not refreshed.
					if (_res.res_code != 0) {
					//通常以外の場合
					control_.StartControl();
					} else {
						// 通知更新
						result_.add_notification_list.Add (_res.notification);
						// param1 is passed on, but Control.onConnectUseEnd does not read it.
						callback(id, num, _res.param1);
					}
				} else {
					control_.StartControl();
				}
				setDoneProgress(ProgressID_Connect);
			});
		}
		#endregion
		#region LightContent Methods
		// このシーンでやるべきこと
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Connect reads is_battle_list to choose the request parameter, and Model.Initialize
			// reads both flags for filtering.
			model_.is_battle_list = arg.is_battle_list;
			model_.is_talk = arg.is_talk;
		}
		/// <summary>
		/// アイテムTicketServer通信
		/// </summary>
		private void Connect()
		{
			int param = 7; //通常アイテムすべて
			//バトルの場合,バトル時のアイテム使用
			if(model_.is_battle_list)
			{
				param = 6;
			}
			connect_.RequestItemList (param, (BoostListResponse _res) => {
				if (_res != null) {
					// ブックリストの取得
					model_.Initialize(_res.item_list);
				} else {
					Peltevex.Common.Static.ReturnTitle ();
				}
				// The progress step is marked done even after ReturnTitle.
				setDoneProgress(ProgressID_Connect);
			});
		}
		#endregion
	}
}
