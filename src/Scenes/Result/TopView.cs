/*
 * Result top view that adds nothing of its own: Awake, Start, Update and OnDestroy are all empty,
 * so its behavior comes entirely from the View base class.
 */
using TALVORA.Common;
using TALVORA.Ab;
using Peltevex.Utility.MVC;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Touch;
using Peltevex.Common.Scene;
using TALVORA.Scene;
using Peltevex.Sys.UI;
using Ab = TALVORA.Ab;

namespace Peltevex.Scenes.Result {
    /// <summary>
    /// リザルトTOP画面.
    /// </summary>
    public class TopView : View
    {
        private void Awake()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }
        
    }
}
