/*
 * Wires the series effect list view to its scene. OnStart creates the view once, StartControl
 * binds the back callback and enables chat control, StopControl undoes both, and back requests go
 * to Scene.OnBack.
 */
using UnityEngine;

using Peltevex.Game.Chat;

namespace Peltevex.Scenes.Magatama.SeriesEffectList
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;

		private View view_;

		public void OnInit()
        {
		}

        public void OnStart()
        {

            // UI生成
            if (view_ == null) {
                view_ = View.Create();
            }
        }

        public void StartControl()
        {
            // View
            ViewCallSet();

            // シーンのコントロール有効化
            Game.Chat.Control.EnableControl();
        }

        private void ViewCallSet()
        {
            view_.onBack = OnBack;
        }

        public void StopControl()
        {
            // View
            view_.onBack = null;

            // シーンのコントロール無効化
            Game.Chat.Control.DisableControl();
        }

        public void OnEnd()
        {
        }

        /// <summary>
        /// Reached both from the view's back button and from the scene's back handling.
        /// </summary>
        public void OnBack()
        {
            scene_.OnBack ();
        }

    } // Control

}
