/*
 * Hooks the challenged-party scene into the common scene lifecycle. It forwards init, start and
 * end to Control, and turns enableBack and Control's handlers on and off together. ReceiveArgument
 * loads the Model from the Argument and keeps its Result. OnBackScene and an empty OnNextScene
 * both hand that Result to Sys.Scene.Manager.Back. On destroy the scene removes the party
 * background and clears the "edit" UI group, where the info banner from Control.OnStart was
 * created.
 */
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Pvp.ChallengedParty
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		// コントロールユニット
		Control control_;
		
		// モデル
		Model model_;
		
		//-------------------------------------------------------------------
		
		public override void OnInitScene()
		{
			this.control_.OnInit();
		}
		
		//--------------------------------------------------------------------
		
		public override void OnInitSceneWait()
		{
		}
		
		//--------------------------------------------------------------------
		
		public override void OnStartScene()
		{
			this.control_.OnStart();
		}
		
		//--------------------------------------------------------------------
		
		public override void OnStartSceneWait()
		{
		}
		
		//--------------------------------------------------------------------
		
		public override void OnStartControl()
		{
			this.enableBack = true;
			this.control_.StartControl();
		}
		
		//--------------------------------------------------------------------
		
		public override void OnStopControl()
		{
			// enableBack follows the control state: it is on in OnStartControl and off here.
			this.enableBack = false;
			this.control_.StopControl();
		}
		
		//--------------------------------------------------------------------
		
		public override void OnPrepareEndScene( bool isNextAddScene )
		{
		}
		
		//--------------------------------------------------------------------
		
		public override void OnPrepareEndSceneWait()
		{
		}
		
		//--------------------------------------------------------------------
		
		public override void OnEndScene()
		{
			this.control_.OnEnd();
		}
		
		//--------------------------------------------------------------------
		
		protected override void OnOverrideDestroyScene()
		{
			Game.Party.BG.Remove ();
			TALVORA.uGUI.Manager.ClearGroup ("edit");
		}
		
		//--------------------------------------------------------------------

		public override void OnBackScene()
		{
			Sys.Scene.Manager.Back( this.model_.result );
		}

		public void OnNextScene( string sceneId = null, Sys.Scene.Attribute attr = null )
		{
			// A null or empty id means going back with the stored result instead of changing
			// scene.
			if( string.IsNullOrEmpty( sceneId ) ) {
				Sys.Scene.Manager.Back( this.model_.result );
			} else {
				Sys.Scene.Manager.Change( sceneId, attr );
			}
		}

		public void OnAddScene( string sceneId, object arg )
		{
			// Adds sceneId on top of this scene with arg; Control uses this for the detail scenes.
			Sys.Scene.Manager.Add( sceneId, arg );
		}

		void ReceiveArgument( string prevSceneId, Argument arg )
		{
			// Both values come from the same Argument, so the Result passed in is the object later
			// returned on back.
			this.model_.Initialize( arg.devils, arg.summoner, arg.name );
			this.model_.result = arg.result;
		}
	}
}
