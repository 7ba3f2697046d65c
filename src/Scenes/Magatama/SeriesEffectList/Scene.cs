/*
 * Hosts the series effect list. Each lifecycle hook forwards to Control, back and next navigate
 * through Sys.Scene.Manager without returning a result, and destroying the scene clears the
 * magatama_series_effect UI group.
 */
using UnityEngine;
using TALVORA.uGUI;

using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Magatama.SeriesEffectList
{
	public class Scene : Base
	{
		private Control control_;

		public override void OnInitScene()
        {
			control_.OnInit ();
		}

        public override void OnStartScene()
        {
			control_.OnStart ();
		}

        public override void OnStartControl()
        {
			// Back is enabled together with control and disabled together with it.
			enableBack = true;
			control_.StartControl ();
		}

        public override void OnStopControl()
        {
			enableBack = false;
			control_.StopControl ();
		}

        public override void OnEndScene()
        {
			control_.OnEnd ();
		}

        protected override void OnOverrideDestroyScene()
        {
			// Removes the UI created under the magatama_series_effect group, which is the group
			// the list view is created in.
			Manager.ClearGroup("magatama_series_effect");
		}

        public override void OnBackScene()
        {
			control_.OnBack ();
		}

		public void OnBack()
        {
            Sys.Scene.Manager.Back ();
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty (sceneId)) {
                Sys.Scene.Manager.Back ();
            } else {
                Sys.Scene.Manager.Change (sceneId, attr);
            }
		}

		public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add (sceneId, arg);
		}

		#region 遷移時の受け取り処理設定
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
		}
		#endregion 遷移時の受け取り処理設定

    }
}
