/*
 * Each lifecycle hook of the startup scene forwards to the matching Control method with no extra
 * checks, so Control sees calls in the order the scene manager makes them. OnNextScene goes back
 * with no result for a null or empty id. Otherwise it changes scene with the given attribute.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Sys;

using SmartBeat;

namespace Peltevex.Scenes.Prepare
{
	/// <summary>
	/// シーン
	/// 起動準備シーン
	/// </summary>
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control control_;

		#region Peltevex.Base.Scene.BaseSceneを実装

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
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		/// <summary>
		/// Nothing to clean up when this scene is destroyed.
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(null, null);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
			}
		}

		#endregion
	}
}
