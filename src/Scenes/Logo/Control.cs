using TALVORA.Common;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Logo
{
    /// <summary>
    /// Start-up logo: brings up a fresh Initializer, then moves on to Caution, which waits for it
    /// to finish.
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_;

        private bool nextScene;

        #region Callback

        public void OnInit()
        {
            // Coming back through ReturnInit or a cache clear, the previous Initializer is removed
            // so that a new one runs again from GetUrl.
            if (Initializer.Instance != null)
            {
                Destroy(Initializer.Instance.gameObject);
            }
        }

        public void OnStart()
        {
        }

        public void StartControl()
        {
            this.nextScene = true;
        }

        public void StopControl()
        {
        }

        public void OnEnd()
        {
        }

        #endregion

        #region Game

        private void Update()
        {
            if (!this.nextScene) return;

            // The previous Initializer clears Instance in its OnDestroy; a new one made before
            // that would destroy itself in Awake.
            if (Initializer.Instance != null) return;

            // Its Awake starts the state machine. Parented under the Context singleton so it
            // outlives this scene.
            GameObject obj = new GameObject("Initializer", typeof(Initializer));
            obj.transform.SetParent(Singleton<Context>.Instance.transform);

            scene_.OnNextScene("Caution", Attribute.NoReturnFade);

            this.nextScene = false;
        }
        #endregion
    }
}
