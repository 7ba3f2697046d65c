/*
 * Scene wrapper for the sort and filter screen. Each lifecycle hook forwards to the control, and
 * back navigation is enabled only while control is active. ReceiveArgument copies the caller's
 * Argument into the model. OnNextScene either returns result_ to the previous scene or switches to
 * another scene.
 */
using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using static Peltevex.Common.SE;
using Peltevex.Http;
using Peltevex.Http.User;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.SortFilter {
	public class Scene : Base
	{
		Control		control_ = null;
		Model		model_ = null;
		Result		result_ = null;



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
			// Releases the UI objects registered under the "sort_filter" group, the group both the
			// dialog and its sort rows are created in.
			TALVORA.uGUI.Manager.ClearGroup( "sort_filter" );
		}
		
		public override void OnBackScene()
		{
			base.OnBackScene();
		}
		
		public void OnNextScene( string sceneId = null, Attribute attr = null )
		{
			// A null or empty id means going back, handing result_ to the scene underneath.
			if( string.IsNullOrEmpty( sceneId ) ) {
				Manager.Back( result_ );
			} else {
				Manager.Change( sceneId, attr,null );
			}
		}
		
		private void ReceiveArgument( string prevSceneId, Argument arg )
		{
			model_.sorts = arg.sorts;
			model_.sortIndex = arg.sortIndex;
			model_.ascend = arg.ascend;

			model_.type = arg.type;
			model_.SetFilter(arg.filterSelected, arg.filterMulti,
			                 arg.filterIndex1, arg.filterIndex2, arg.filterIndex3, arg.filterIndex4, arg.filterIndex5,
			                 arg.filters1, arg.filters2, arg.filters3, arg.filters4, arg.filters5,
			                 arg.tab1, arg.tab2, arg.tab3, arg.tab4, arg.tab5,
							 arg.filterMsg,
							 arg.filterMask);
			model_.igt = arg.igt;
		}
	}
}
