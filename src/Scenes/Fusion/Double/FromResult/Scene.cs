/*
 * Scene shell for the fusion-from-result list; lifecycle hooks forward to Control. OnAddScene
 * records the child scene it opens, so Control can tell on stop and on return which scene is
 * involved. Entry arguments and child-scene results arrive through ReceiveArgument and the
 * ReceiveResult overloads, which update the Model.
 */
using System;
using UnityEngine;
using Peltevex.Sys;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Fusion.Double.FromResult
{
	public class Scene : Common.Scene.Base
	{
		private Control control_;
		private Model model_;

		private Result result_;
		private string nextScene;

		public override void OnInitScene()
		{
			control_.OnInit();
		}
		
		public override void OnStartScene()
		{
			control_.OnStart( nextScene );
		}
		
		public override void OnStartControl()
		{
			// Back navigation is enabled only while this scene has control.
			enableBack = true;
			control_.StartControl();
		}
		
		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl( nextScene );
		}

		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("fusion_double_from_result");
		}
		 
		public override void OnBackScene()
		{
			base.OnBackScene ();
		}
		
		/// <summary>
		/// An empty id goes back and returns result_; any other id changes to that scene.
		/// </summary>
		public void OnNextScene( string sceneId = null, Sys.Scene.Attribute attr = null )
		{
			if ( String.IsNullOrEmpty( sceneId ) )
			{
				Sys.Scene.Manager.Back( result_ , null);
			}
			else
			{
				Sys.Scene.Manager.Change( sceneId, attr, null );
			}
		}

		public void OnAddScene ( string sceneId, object arg = null )
		{
			nextScene = sceneId;
			Sys.Scene.Manager.Add( sceneId, arg, null );
		}
		
		#region Receive Argument
		/// <summary>
		/// arg must be this folder's Argument; the cast fails on anything else.
		/// </summary>
		protected override void ReceiveArgument( string prevSceneId, object arg )
		{
			model_.SetIdentifier( "Fusion.Double.FromResult" );
			model_.FusionManager = ( ( Argument )arg ).fusionMng;
		}
		/// <summary>
		/// Applies the SortFilter choice through the model's persisted properties and reorders the
		/// list at once.
		/// </summary>
		private void ReceiveResult( string prevSceneId, string resultSceneId, SortFilter.Result res )
		{
			model_.SortIndex = (Model.Sort)res.sortIndex;
			model_.FilterType = (Game.DevilList.Model.Filter)res.filterType;
			model_.FilterIndex = res.filterIndex1;
			
			model_.SetOrder(res.ascend);
			model_.SortAndFilter();
		}
		/// <summary>
		/// The search is rerun and the model rebuilt from it before the view restarts.
		/// </summary>
		private void ReceiveResult( string prevSceneId, string resultSceneId, FusionResult.Result res )
		{
			Game.Fusion.Manager fmng = model_.FusionManager;
			fmng.Search();
			model_.Initialize( fmng.SearchResult() );
			control_.Reset();
		}
		#endregion
	}
}
