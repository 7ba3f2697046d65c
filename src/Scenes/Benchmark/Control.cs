/*
 * Measures rendering speed to choose a graphics quality level. OnStart raises the frame rate
 * target, adopts the tagged scene root and creates the view. The Init state loads the benchmark
 * devil models and waits until they are Ready. Calc then adds up each frame's fps until the model
 * view reports it has finished. At that point the average picks a quality level, the result is
 * stored, and a dialog leads to the Title scene. OnEnd lowers the frame rate target again.
 */
using TALVORA.Common;
using System;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sys;
using Peltevex.Utility;


namespace Peltevex
{
    namespace Scenes
    {
        namespace Benchmark
        {
            public class Control : MonoBehaviour
            {
                private Scene scene_ = default;
                private View view_ = default;

                private Mode mode;
                /// <summary>
                /// frames counts the measured frames and total sums their fps; score becomes total
                /// / frames when the run finishes.
                /// </summary>
                private int frames;
                private float fps;
                private float total;
                private float score;

                private Transform trsSceneRoot;
                private ModelView mv;

                enum State
                {
                    None,
                    Init,
                    Calc,
                }

                public void OnInit()
                {
                }

                public void OnStart()
                {
                    // A 60 target keeps the measured fps from being capped low, so fast devices
                    // can reach the top threshold of 29.
                    Application.targetFrameRate = 60;

                    if (view_ == null)
                    {
                        // Without an object tagged scene_root the state stays None, so no
                        // measurement runs, though the view is still created.
                        GameObject sceneRoot = GameObject.FindGameObjectWithTag("scene_root");
                        if (sceneRoot != null)
                        {
                            trsSceneRoot = sceneRoot.transform;
                            trsSceneRoot.SetParent(transform);
                            mode.set(State.Init);
                        }

                        view_ = View.Create();
                    }
                }

                public void StartControl()
                {
                }

                public void StopControl()
                {
                }

                public void OnEnd()
                {
                    Application.targetFrameRate = 30;
                }

                /// <summary>
                /// 初期処理
                /// </summary>
                private void Init_Init()
                {
                    // The model view loads every name in Model.DEVILS under the scene root.
                    // Init_Proc polls its Ready flag before Calc starts.
                    mv = ModelView.Create(Model.DEVILS, trsSceneRoot);
                    mv.onFinished = () =>
                    {
                        // Leaving Calc stops the accumulation before the average is taken.
                        mode.set(State.None);

                        //FPS値をもとに画質を自動調整する
                        score = total / frames;

                        string qualityText = null;
                        // Thresholds run from highest to lowest, so the first match wins. For
                        // example, an average of 22 fps fails 29, passes 19, and gives Normal.
                        if (score >= 29)
                        {
                            Context.Instance.GraphicsQuality = ShaderSet.GraphicsQualityLevel.High;
                            qualityText = TALVORA.Text.Manager.GetText("setting_quality_high");
                        }
                        else if (score >= 19)
                        {
                            Context.Instance.GraphicsQuality = ShaderSet.GraphicsQualityLevel.Normal;
                            qualityText = TALVORA.Text.Manager.GetText("setting_quality_mid");
                        }
                        else if (score >= 15)
                        {
                            Context.Instance.GraphicsQuality = ShaderSet.GraphicsQualityLevel.Low;
                            qualityText = TALVORA.Text.Manager.GetText("setting_quality_low");
                        }
                        else
                        {
                            Context.Instance.GraphicsQuality = ShaderSet.GraphicsQualityLevel.Lowest;
                            qualityText = TALVORA.Text.Manager.GetText("setting_quality_lowest");
                        }

                        // Stores the chosen level as an int and flags that the benchmark has run.
                        Static.GraphicSettingResult = (int)Context.Instance.GraphicsQuality;
                        Static.Benchmark = true; //ベンチマーク処理をしたかどうか

                        // Closing the dialog moves to the Title scene without a return fade.
                        new Peltevex.Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("benchmark_end_msg", new object[] { qualityText }), null, (choice) => { scene_.OnNextScene("Title", Peltevex.Sys.Scene.Attribute.NoReturnFade); }, Peltevex.Common.UI.Dialog.Size.S, new Button[] { Button.Close, });
                    };
                }

                /// <summary>
                /// 初期化待ち
                /// </summary>
                private void Init_Proc()
                {
                    // Waits until the models are ready, so loading time does not count as slow
                    // frames.
                    if (mv.Ready)
                    {
                        mode.set(State.Calc);
                    }
                }

                private void Calc_Init()
                {
                }

                private void Calc_Proc()
                {
                    // Instant fps is scaled by timeScale. For example, deltaTime 0.02 at timeScale
                    // 1 gives 50.
                    fps = Time.timeScale / Time.deltaTime;
                    total += fps;
                    frames++;

                    // Shows the current fps and the demo progress of the model view on the screen.
                    view_.Disp = fps;
                    view_.GaugeTime = mv.DemoTime;
                }

                private void Awake()
                {
                    // The state machine is created before OnStart can call mode.set.
                    mode = TALVORA.Common.Mode.create<State>(this);
                    mode.set(State.None);
                }

                private void Update()
                {
                    mode.proc();
                }
            }
        }
    }
}
