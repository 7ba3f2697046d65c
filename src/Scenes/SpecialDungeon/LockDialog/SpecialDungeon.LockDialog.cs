/*
 * Overlay dialog that shows a title and a hint for a given name and closes on a button. The
 * Argument's name flows through the scene into the model. The control creates the view once from
 * that name, and while control is active the close button sends the scene back. The view builds
 * its two text keys by appending the name to fixed prefixes.
 */
using UnityEngine;
using UnityEngine.UI;
using static Peltevex.Common.SE;
using Peltevex.Http.SpecialDungeon;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.SpecialDungeon.LockDialog
{
	public class Argument
	{
		public string name;

		public Argument(string name)
		{
			this.name = name;
		}
	}

	public class Control : MonoBehaviour
	{
		private Scene	scene_ = null;
		private Model	model_ = null;
		private View	view_ = null;
		
		public Control()
		{
		}
		
		public void OnInit()
		{
		}
		
		public void OnStart()
		{
			// The null check keeps a restart of the scene from building a second dialog.
			if( null == view_ ) {
				view_ = View.Create( model_.name );
			}
		}
		
		public void StartControl()
		{
			// Hooked only while control is active; StopControl clears it, so a close tap outside
			// that window does nothing.
			view_.onClosed = delegate()
			{
				scene_.OnBackScene();
			};
		}
		
		public void StopControl()
		{
			view_.onClosed = null;
		}
		
		public void OnEnd()
		{
		}
	}

	public class Model
	{
		public string name;

		public Model()
		{
		}
	}

	public class Scene : Common.Scene.Base
	{
		private Control				control_;
		private Model				model_;
		
		public Scene()
		{
		}

		public override void OnInitScene()
		{
			control_.OnInit();
		}
		
		public override void OnStartScene()
		{
			control_.OnStart();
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
		
		public override void OnEndScene()
		{
			control_.OnEnd();
		}
		
		protected override void OnOverrideDestroyScene()
		{
			// Frees the views created under "lock_dialog", the group View.Create registers with.
			TALVORA.uGUI.Manager.ClearGroup( "lock_dialog" );
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}
		
		public void OnNextScene( string sceneId = null, Attribute attr = null )
		{
			// An empty id pops back to the previous scene; otherwise switches to sceneId.
			if( string.IsNullOrEmpty( sceneId ) ) {
				Manager.Back();
			} else {
				Manager.Change( sceneId, attr );
			}
		}
		
		private void ReceiveArgument( string prevSceneId, Argument arg )
		{
			model_.name = arg.name;
		}
	}

	public class View : MonoBehaviour
	{
		public System.Action	onClosed;
		
		[SerializeField] private Button		btnClose;
		[SerializeField] private Animator	anim;
		[SerializeField] private Text		txtTitle;
		[SerializeField] private Text		txtDesc;
		
		public View()
		{
		}
		
		public static View Create( string name )
		{
			View o = Sys.UI.Manager.Create<View>( "Prefabs/SpecialDungeon/LockDialog/lock_dialog_ui", null, "lock_dialog", null, TALVORA.uGUI.Layer.Overlay, true );
			o.Setup( name );
			return o;
		}
		
		private void Setup( string name )
		{
			btnClose.onClick.AddListener(delegate ()
			{
				if( null != onClosed ) {
					onClosed();
				}
			});
			
			// A name "x" reads the keys special_dungeon_lock_close_title_x and
			// special_dungeon_lock_open_hint_msg_x.
			txtTitle.text = TALVORA.Text.Manager.GetText( "special_dungeon_lock_close_title_" + name );
			txtDesc.text = TALVORA.Text.Manager.GetText( "special_dungeon_lock_open_hint_msg_" + name );
			anim.SetTrigger( "entry" );
		}
	}
}
