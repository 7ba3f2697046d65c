/*
 * Blend confirm scene: ReceiveArgument fills the Model, lifecycle calls pass to Control, and
 * ConnectBlend runs the request through Connect. A non-null response updates the player's macca
 * and stores the items and macca in result_. Both back paths pass result_ to the scene manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex;
using Peltevex.Http.Item;
using TALVORA.uGUI;
using TALVORA.Scene;

namespace Peltevex.Scenes.Blend.Confirm{
	public class Scene : Peltevex.Common.Scene.Base {

		private Control control_;
		private Model model_;
		private Result result_;
		private Connect		connect_ = new Connect();

		public Scene(){
		}

		public override void OnInitScene () {
			control_.OnInit();
		}

		public override void OnStartScene () {
			control_.OnStart();
		}
		
		public override void OnStartControl () {
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl () {
			enableBack = false;
			control_.StopControl();
		}
		
		public override void OnEndScene () {
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("blend_confirm");
		}

		public override void OnBackScene() {
			// Back is taken only when Control allows it, so it is refused while a blend request
			// runs.
			if(control_ == null || control_.IsBack()) {
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
		}

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null){
			if (string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back(result_);
			}else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}
		
		public void OnAddScene(string sceneId, System.Object arg){
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		public void ConnectBlend(int before_id,int after_id, System.Action endAction)
		{
			connect_.RequestBlendExec(before_id, after_id, delegate(Peltevex.Http.Blend.BlendExecResponse _res)
			{
				// Success is judged by a non-null response. On null, StartControl rewires the
				// handlers and re-enables back so the player can try again.
				if(_res != null){
					Peltevex.Game.PlayerInfo.Model.SetMacca(_res.macca);
					result_.list	=	_res.items;
					result_.macca	=	_res.macca;
					if(endAction!=null) endAction();
				}else {
					control_.StartControl();
				}
			});

		}

		private void ReceiveArgument(string prevSceneId, Argument arg){
			model_.Initialize(arg.use_item_data, arg.use_num, arg.create_item_data, arg.create_num, arg.cost);	
		}
	}
}
