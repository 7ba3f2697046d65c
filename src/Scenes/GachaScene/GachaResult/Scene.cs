/*
 * Scene wrapper that forwards lifecycle calls to Control. Back is allowed only while control is
 * active. On destroy, it clears the "gacha_result" UI group and resets the 3D stage.
 */
using UnityEngine;

namespace Peltevex.Scenes.GachaScene.GachaResult{
	/// <summary>
	/// An empty marker passed to the scene manager's Back.
	/// </summary>
	public class Result{}

	/// <summary>
	/// Peltevex.Scene.
	/// シーン
	/// </summary>
	public class Scene : Peltevex.Common.Scene.Base {
	
		Control control_;
		Model model_;

		Result result_;


	//========================================

		public override void OnInitScene(){
			control_.OnInit();
		}

		public override void OnStartScene(){
			control_.OnStart();
		}

		public override void OnStartControl(){
			this.enableBack = true;
			control_.StartControl();
			
		}

		public override void OnStopControl(){
			this.enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene(){
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene(){
			TALVORA.uGUI.Manager.ClearGroup("gacha_result");
			control_.OnDestroyScene();
		}

		public override void OnBackScene(){
			Peltevex.Sys.Scene.Manager.Back(result_);
		}

		/// <summary>
		/// Destroys and removes each stacked scene until the top is the gacha reveal scene, then
		/// goes back with a new Result.
		/// </summary>
		public void OnNextScene(string sceneId=null, Peltevex.Sys.Scene.Attribute attr=null){
			var att = TALVORA.Scene.Manager.Peek();
			while(!(att.scene is Peltevex.Scenes.GachaScene.Scene)){
				att.scene.OnDestroyScene();
				TALVORA.Scene.Manager.RemoveLastStack();
				att = TALVORA.Scene.Manager.Peek();
			}
			Peltevex.Sys.Scene.Manager.Back(new Result());
		}

		public void OnAddScene( string sceneId, object arg=null ){
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// Copies the model into both this scene and its Control.
		/// </summary>
		private void ReceiveArgument( string prevSceneId, Argument arg ){

			model_ = arg.model;
			control_.model_ = model_;
		}
	}
}
