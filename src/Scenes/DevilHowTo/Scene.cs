/*
 * Lifecycle for the how-to screen. ReceiveArgument stores the incoming devil. OnInitScene
 * registers a connect progress step, runs Control.OnInit and starts a coroutine that requests the
 * devil's how-to data. The step is marked done only after a non-null response fills model_.howto.
 * The other overrides forward start, control and end to Control, and destroying the scene clears
 * the devil_howto UI group that holds the View.
 */
using UnityEngine;
using System;
using System.Collections;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Common;
using Peltevex.Http.Devil;
using TALVORA.Scene;
using Peltevex.Sys;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.DevilHowTo
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        /// <summary>
        /// This id links addProgress in OnInitScene to setDoneProgress at the end of the Connect
        /// coroutine.
        /// </summary>
        readonly uint ProgressID_Connect = calcHash("connect");

        Control control_ = null;
        Model   model_  = null;
        Connect connect = new Connect();

        override public void OnInitScene()
        {
            addProgress(ProgressID_Connect);

            control_.OnInit();
            startCoroutine("connect", Connect());
        }

        override public void OnStartScene()
        {
            control_.OnStart();
        }

        override public void OnStartControl ()
        {
            // 致命的なエラーの場合は表示破棄
            if (connect.fatalError)
            {
                // A fatal connect error removes everything in devil_howto, including the View that
                // Control built.
                TALVORA.uGUI.Manager.ClearGroup("devil_howto");
            }

            enableBack = true;
            control_.StartControl();
        }

        override public void OnStopControl ()
        {
            enableBack = false;
            control_.StopControl();
        }

        override public void OnEndScene ()
        {
            control_.OnEnd();
        }

        override protected void OnOverrideDestroyScene ()
        {
            TALVORA.uGUI.Manager.ClearGroup("devil_howto");
        }

        override public void OnBackScene ()
        {
            base.OnBackScene();
        }

        public void OnNextScene (string sceneId=null, Peltevex.Sys.Scene.Attribute attr=null)
        {
            // A missing id means going back. Control.OnClosed relies on this by calling with no
            // arguments.
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back();
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene (string sceneId, object arg)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        // ------------------------------
        // シーン間で共有するモデルを設定
        void ReceiveArgument (string prevSceneId, Argument arg)
        {
            model_.devil = arg.devil;
        }

        IEnumerator Connect ()
        {
            bool isDone = false;

            connect.RequestDevilHowTo(model_.devil.id,(DevilHowToResponse _res)=> {

                if (_res != null)
                {
                    model_.howto = _res.howto;

                    isDone = true;
                }
                else
                {
                    // On a null response the scene backs out, and isDone stays false. The loop
                    // below keeps yielding, and the progress step is not marked done.
                    OnBackScene();
                }
            });

            // The request is asynchronous, so the coroutine yields each frame until the callback
            // sets isDone.
            while (!isDone)
            {
                yield return null;
            }

            setDoneProgress(ProgressID_Connect, true);

            yield break;
        }
    }
}
