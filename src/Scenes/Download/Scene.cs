/*
 * Passes each scene lifecycle hook to Control. At init, it also picks a random devil and starts
 * loading its picture so Control's Wait state has something to show. On destroy, it drops every
 * devil texture and clears the "download" UI group. OnNextScene with no scene id pops the scene
 * stack with result_, and every call from Control goes that way.
 */
using UnityEngine;
using TALVORA.Ab;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Http;
using Peltevex.Sys.Scene;
using System;

using Manager = TALVORA.Ab.Manager;

namespace Peltevex.Scenes.Download {
	/// <summary>
	/// ロード部
	/// </summary>
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control	control_;
		private Model	model_;
		private Result	result_;

		//--------------------------------
		// interface of Scene.Base
		//--------------------------------

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void OnInitScene()
		{
			control_.OnInit();
			// The first picture load starts here, before Control's state machine leaves None.
			LoadAB();
		}

		/// <summary>
		/// 開始
		/// </summary>
		public override void OnStartScene()
		{
			control_.OnStart();
		}
	
		/// <summary>
		/// 操作状態開始
		/// </summary>
		public override void OnStartControl()
		{
			control_.StartControl();
		}

		/// <summary>
		/// 操作状態終了
		/// </summary>
		public override void OnStopControl()
		{
			control_.StopControl();
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void OnEndScene()
		{
			control_.OnEnd();
		}
		
		/// <summary>
		/// 終了開始関数。
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			// The loop condition also guards a null list. Every texture reference is dropped so
			// pictures do not outlive the scene.
			for(int i=0; Context.loadDevils != null && i<Context.loadDevils.Length; i++)
			{
				Context.loadDevils[i].texture = null;
			}

			TALVORA.uGUI.Manager.ClearGroup("download");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		//--------------------------------
		// public method
		//--------------------------------

		/// <summary>
		/// シーン変更
		/// </summary>
		/// <param name="sceneId">変更先のシーンID</param>
		/// <param name="attr">変更するシーンに対しての属性</param>
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// Control always passes null, so leaving the download screen always goes back one
			// scene.
			if(string.IsNullOrEmpty(sceneId))
			{
				//	スタックを巻き戻す
				Peltevex.Sys.Scene.Manager.Back(result_, null);
			}
			else
			{
				//	スタックを操作して目標のシーンに変更する
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
			}
		}

		/// <summary>
		/// シーン追加
		/// </summary>
		/// <param name="sceneId">変更先のシーンID</param>
		/// <param name="arg">変更するシーンに渡す引数</param>
		public void OnAddScene(string sceneId, object arg)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
		}
		
		//--------------------------------
		// private method
		//--------------------------------

		private void LoadAB()
		{
			if(Context.loadDevils == null || Context.loadDevils.Length <= 0)
			{
				// With no devils, no picture loads. Wait_Proc then never moves to Change, and only
				// the Manager listeners end the wait.
				return;
			}
			// The chosen index is stored in the model. Control's Wait_Proc waits for this entry's
			// texture and Change_Init starts from it.
			model_.devilIndex = UnityEngine.Random.Range(0, Context.loadDevils.Length);
			string path = Static.GetImageFilePath(Static.Icon.DevilMedium, Context.loadDevils[model_.devilIndex].img);
			Data data = Manager.GetData(path);
			Manager.Load(data, (Data _data) => 
			{
				Context.loadDevils[model_.devilIndex].texture = 
					Manager.LoadAsset(_data) as Texture2D;
			},
			false);
		}
	}
}
