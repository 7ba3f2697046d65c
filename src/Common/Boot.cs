/*
 * On Start, creates the fade UI from its prefab on the UI layer, passes it to the scene manager
 * together with the scenes namespace, and boots the "Prepare" scene.
 */
using TALVORA.Scene;
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Sys;
using Peltevex.Sys.UI;

namespace Peltevex.Common
{
    public class Boot : MonoBehaviour
    {
        void Start() {
            Fade fade = Peltevex.Sys.UI.Manager.Create<Fade>( "Prefabs/Common/fade", null, null, null, TALVORA.uGUI.Layer.UI, false );
            TALVORA.Scene.Manager.Initialize( "Peltevex.Scenes", fade );
            TALVORA.Scene.Manager.BootScene("Prepare");
        }
    }
}
