/*
 * Runs the confirmation scene's lifecycle, forwarding each base-class hook to Control and holding
 * the Connect used for the server calls. Each request ends in one of two ways. A non-null response
 * sets is_connect and hands the resulting bead to Control. A null response calls StartControl
 * again so the player can retry. After a successful request, OnBackScene closes the screen through
 * Control.OnClose instead of popping back, because is_connect is now true.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Common.Scene;
using System;
using Peltevex.Scenes.MagatamaBox.Confirm;
using Peltevex.Sys.Scene;
using Peltevex.Http.Magatama;
using Peltevex.Http.Item;
using Peltevex.Http.Present;
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.MagatamaBox.Confirm
{
	//================================================================================
	/// <summary>
	/// シーンクラス.
	/// </summary>
	//================================================================================
	public class Scene : Base
	{

		///////////////////////////////////////////////////////////////
		// define

		///////////////////////////////////////////////////////////////
		// variable
		private Control control_ = null;
		private Model model_ = null;
		private Result result_ = null;
		/// <summary>
		/// Set only after a successful response, and never cleared here; it switches back handling
		/// from returning to the box to closing toward the item or present list.
		/// </summary>
		private bool is_connect = false;
		private Connect connect_ = new Connect();

		///////////////////////////////////////////////////////////////
		// function

		//--------------------------------------------------
		//! @brief シーン初期化処理(継承先でオーバーライドする必要はない)
		//--------------------------------------------------
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		//--------------------------------------------------
		//! @brief シーン初期化待ち(継承先でオーバーライド)
		//--------------------------------------------------
		public override void OnInitSceneWait()
		{
		}

		//--------------------------------------------------
		//! @brief シーン開始処理
		//--------------------------------------------------
		public override void OnStartScene()
		{
			control_.OnStart();
		}

		//--------------------------------------------------
		//! @brief シーン開始待ち(継承先でオーバーライド)
		//--------------------------------------------------
		public override void OnStartSceneWait()
		{
		}

		//--------------------------------------------------
		//! @brief シーン操作開始(継承先でオーバーライドする必要はない)
		//--------------------------------------------------
		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl();
		}

		//--------------------------------------------------
		//! @brief シーン操作停止(継承先でオーバーライドする必要はない)
		//--------------------------------------------------
		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl();
		}

		//--------------------------------------------------
		//! @brief シーン終了準備
		//! @param[in] (isNextAddScene) 次シーンがAddシーンなら
		//--------------------------------------------------
		public override void OnPrepareEndScene(bool isNextAddScene)
		{
		}

		//--------------------------------------------------
		//! @brief シーン終了待ち(継承先でオーバーライド)
		//--------------------------------------------------
		public override void OnPrepareEndSceneWait()
		{
		}

		//--------------------------------------------------
		//! @brief シーン終了時(継承先でオーバーライドする必要はない)
		//--------------------------------------------------
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		//--------------------------------------------------
		//! @brief シーン破棄時(此方を呼ぶ場合はBaseの方も呼ぶ事)
		//--------------------------------------------------
		protected override void OnOverrideDestroyScene()
		{
			//描画グループに登録しているオブジェクトの破棄(Drawableシーンは必須)
			TALVORA.uGUI.Manager.ClearGroup("magatama_box_confirm");
		}

		///////////////////////////////////////////////////////////////
		// シーン遷移

		//--------------------------------------------------
		//! @brief 戻るシーン遷移制御
		//--------------------------------------------------
		public override void OnBackScene()
		{
			// Back is ignored while is_back is false or the result entry animation is playing.
			// When it is accepted, the screen either closes after a completed request or pops back
			// to the previous scene.
			if (model_.is_back)
			{
				if (control_ != null)
				{
					if (!control_.IsAnim)
					{
						if (is_connect)
						{
							control_.OnClose();
						}
						else
						{
							Peltevex.Sys.Scene.Manager.Back(result_);
						}
					}
				}
				else
				{
					Peltevex.Sys.Scene.Manager.Back(result_);
				}
			}
		}

		//--------------------------------------------------
		//! @brief NEXTシーン遷移制御
		//--------------------------------------------------
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// With no scene id the call acts like a back with result_; otherwise it replaces the
			// current scene using the given attributes.
			if (string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		//--------------------------------------------------
		//! @brief Addシーン追加制御
		//--------------------------------------------------
		public void OnAddScene(string sceneId, object arg)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		public void ConnectItemUse(int id, int parts_id, int series_id, Action<SCMagatama> connectEnd)
		{
			// On failure the controls are rewired with StartControl, because the decide handler
			// unhooked them before the request.
			connect_.RequestItemUse(id, 1, parts_id, series_id,
			(_res) => {
				if (_res != null)
				{
					is_connect = true;
					connectEnd(_res.mgtm);
				}
				else
				{
					control_.StartControl();
				}
			});
		}

		public void ConnectRecieve(long id, int parts_id, int series_id, Action<SCMagatama> connectEnd)
		{
			// The present API takes an array, so the single id is wrapped in a one-element array.
			long[] ids = { id };
			connect_.RequestPresentRecv(ids, 0, parts_id, series_id,
			(_res) => {
				if (_res != null)
				{
					is_connect = true;
					SCMagatama mgtm = null;
					if (_res.rec_list != null)
					{
						// Only the first entry that carries a bead is used. If rec_list has no
						// such entry, mgtm stays null.
						mgtm = Array.Find(_res.rec_list, T => T.mgtm != null)?.mgtm;
					}
					connectEnd(mgtm);
				}
				else
				{
					control_.StartControl();
				}
			});
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Copies the fields passed from the box scene into the model before Control.OnStart
			// reads them.
			model_.Initialize(arg.item_id, arg.present_id, arg.parts_id, arg.series_id, arg.lot);
		}
	}
}
