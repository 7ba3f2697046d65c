/*
 * Runs the rate scene's lifecycle and forwards each base-class hook to Control. The URL arrives in
 * an Argument, goes into the Model through ReceiveArgument, and Control reads it in OnStart to
 * open the web view. Back navigation is left to the base class. Destroying the scene clears the
 * "rate" draw group that the web view was created in.
 */
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.MagatamaBox.Rate
{
	/// <summary>引き渡し情報</summary>
	public class Argument
	{
		/// <summary>
		/// Built by the box and confirm controls from the server root, item id, category and
		/// language code.
		/// </summary>
		public string url;

		public Argument(string url)
		{
			this.url = url;
		}
	}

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
			// Enabling back before StartControl lets the web view's close and the back key take
			// effect together.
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
			TALVORA.uGUI.Manager.ClearGroup("rate");
		}

		///////////////////////////////////////////////////////////////
		// シーン遷移

		//--------------------------------------------------
		//! @brief 戻るシーン遷移制御
		//--------------------------------------------------
		public override void OnBackScene()
		{
			// Unlike the Confirm scene, there is no gating here; back always goes through Base.
			base.OnBackScene();
		}

		//--------------------------------------------------
		//! @brief NEXTシーン遷移制御
		//--------------------------------------------------
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// With no scene id the call acts like a back with result_; otherwise it replaces the
			// current scene.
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

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Runs before Control.OnStart so the model's URL is set when the web view is created.
			model_.Initialize(arg.url);
		}
	}
}
