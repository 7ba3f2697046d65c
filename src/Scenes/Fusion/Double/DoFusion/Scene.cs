/*
 * Runs the step that actually performs a two-devil fusion. OnInitScene registers two progress
 * entries, sends the fusion request through Connect and starts loading the bundles for the two
 * ingredient models and the result model, then starts the Loading coroutine, which waits on both.
 * The request callback updates the owned-devil list and the fusion manager, and passes the result
 * data to the control. A failed request or bundle setup sets con_error, which makes OnStartScene
 * and OnStartControl skip the control. OnOverrideDestroyScene unloads the same three bundles and
 * clears the UI group.
 */
using UnityEngine;

namespace Peltevex.Scenes.Fusion.Double.DoFusion
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        #region Variables

        /// <summary>
        /// Filled by ReceiveArgument; Connect and LoadAB read the ingredient ids, unique ids and
        /// result id from it, so it must be set before OnInitScene runs.
        /// </summary>
        public Argument argument;

        private Control control_;
        private Model model_;

        /// <summary>
        /// Progress keys hashed from fixed names; Connect's callback marks the first done and
        /// LoadAB's loader callback marks the second, and Loading waits on them.
        /// </summary>
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
        private readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");
        private Connect connect_ = new Connect();
        /// <summary>
        /// Becomes true on a failed request or a failed AbInitLoader setup, and is never reset
        /// here; while true the scene does not start the control.
        /// </summary>
        private bool con_error = false;
        #endregion

        #region Scene Life Cycle

        public Scene() { }

        public override void OnInitScene()
        {
            this.enableBack = false;

            // Both entries are added before the request and the load begin, because their
            // callbacks mark these IDs done and Loading checks them.
            addProgress(this.ProgressID_Connect);
            addProgress(this.ProgressID_Ab);

            this.control_.OnInit();


            Connect();

            LoadAB();

            this.startCoroutine("Loading", this.Loading());
        }

        public override void OnStartScene()
        {
            if (!con_error)
            {
                this.control_.OnStart();
                Peltevex.Sys.Sound.BGM.Player.Stop(true, 1f);
            }
        }
        public override void OnStartControl()
        {
            if (!con_error)
            {
                this.enableBack = false;
                this.control_.StartControl();
            }
        }

        public override void OnStopControl()
        {
            this.enableBack = false;
            this.control_.StopControl();
        }

        public override void OnEndScene()
        {
            this.control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            //UIとシーンをグループ化して一括管理
            TALVORA.uGUI.Manager.ClearGroup("fusion_double_do_fusion");
            // Rebuilds the same "dvl_mdl_" + img + ".prefab" names as LoadAB, so each bundle
            // loaded there is unloaded here; the two name formats must stay identical.
            Peltevex.Http.Devil.SCBD BaseA = Peltevex.Common.Context.FindDevil(argument.a);
            Peltevex.Http.Devil.SCBD BaseB = Peltevex.Common.Context.FindDevil(argument.b);
            Peltevex.Http.Devil.SCBD resultDevil = Peltevex.Common.Context.FindDevil(argument.resultDevilId);
            string ofntBaseA = "dvl_mdl_" + BaseA.img + ".prefab";
            string ofntBaseB = "dvl_mdl_" + BaseB.img + ".prefab";
            string ofntresultDevil = "dvl_mdl_" + resultDevil.img + ".prefab";

            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData(ofntBaseA));
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData(ofntBaseB));
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData(ofntresultDevil));
        }

        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        public void OnNextScene(string sceneId, object arg)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// An empty or null sceneId goes back to the previous scene; any other id replaces the
        /// current scene through Change.
        /// </summary>
        private void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                base.OnBackScene();

            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);

            }
        }

        public void OnAddScene(string sceneId, object arg = default(object))
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        protected override void ReceiveArgument(string prevSceneId, object arg)
        {
            base.ReceiveArgument(prevSceneId, arg);

            // The cast throws if the previous scene passed anything but this Argument type; the
            // fusion manager is copied into the model for Connect to use.
            argument = (Argument)arg;
            model_.FusionManager = argument.fusionMng;
        }

        private void Connect()
        {
            // Taken from the model before the request so the callback works on the manager that
            // ReceiveArgument set.
            Peltevex.Game.Fusion.Manager fmng = this.model_.FusionManager;

            connect_.RequestFusionExec(argument.uniqA, argument.uniqB, argument.resultDevilId, (res, res_code) =>
            {
                // A negative code sends the player to the title and leaves the callback at once,
                // without marking the connect progress.
                if (res_code < 0)
                {
                    Peltevex.Common.Static.ReturnTitle();
                    con_error = true;
                    return;
                }
                else if (res_code == 0)
                {
                    // On code 0 the two ingredients leave the owned list and the fused devil joins
                    // it, before the control receives the result data.
                    Peltevex.Game.DevilList.Model.RemoveOwnDevils(new long[] { argument.uniqA, argument.uniqB });
                    Peltevex.Game.DevilList.Model.AddOwnDevils(new[] { res.result });

                    control_.resultDevil = res.result;
                    control_.greeting = res.greeting;
                    control_.offer = res.offer;
                    control_.isReview = res.is_review;

                    //在庫とDiscountを最新化する
                    var uniqs = new long[] { argument.uniqA, argument.uniqB };
                    // The magnetite amount is looked up from the two ingredients' stock entries
                    // before OnFusionExec is called with the same uniq pair, the result and that
                    // amount; the discount counters then take the server's values.
                    int magnetite = fmng.getMagnetite(fmng.GetStockDevilUniq(argument.uniqA), fmng.GetStockDevilUniq(argument.uniqB));
                    fmng.OnFusionExec(uniqs, res.result, magnetite);
                    fmng.RemainDiscountTimes = res.remain_discount_times;
                    fmng.MaxDiscountTimes = res.max_discount_times;
                }
                else if (res_code == 19000)
                {
                    // For code 19000 the scene stack is unwound back to the Fusion scene instead
                    // of showing a result.
                    OnFusionNextScene();
                }
                else
                {
                    // Any other code marks the error and goes back one scene.
                    this.con_error = true;
                    OnBackScene();
                }
                // Reached for code 0, 19000 and every other non-negative code.
                setDoneProgress(ProgressID_Connect);
            });
        }

        private void OnFusionNextScene()
        {
            // Pops entries off the scene stack while the top entry's backID or its scene's id has
            // a name starting with "Fusion". For example, an entry for "Fusion.Double.Confirm" is
            // removed, while one whose scene and backID are both "Home" stops the loop, and then
            // "Fusion" is opened with NoReturnFade.
            var sceneAttr = TALVORA.Scene.Manager.Peek();
            // Null-safe name test, so a missing backID or scene id counts as not a fusion scene.
            System.Func<TALVORA.Scene.SceneID, bool> judge = (_scene) => {
                if (_scene != null)
                {
                    if (_scene.name.StartsWith("Fusion"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            };

            while (sceneAttr != null && (judge(sceneAttr.backID) || (sceneAttr.scene != null && judge(sceneAttr.scene.sceneId))))
            {
                TALVORA.Scene.Manager.RemoveLastStack(1);
                sceneAttr = TALVORA.Scene.Manager.Peek();
            }
            OnNextScene("Fusion", Peltevex.Sys.Scene.Attribute.NoReturnFade);
        }

        private void LoadAB()
        {
            Peltevex.Http.Devil.SCBD BaseA = Peltevex.Common.Context.FindDevil(argument.a);
            Peltevex.Http.Devil.SCBD BaseB = Peltevex.Common.Context.FindDevil(argument.b);
            Peltevex.Http.Devil.SCBD resultDevil = Peltevex.Common.Context.FindDevil(argument.resultDevilId);

            string ofntBaseA = "dvl_mdl_" + BaseA.img + ".prefab";
            string ofntBaseB = "dvl_mdl_" + BaseB.img + ".prefab";
            string ofntresultDevil = "dvl_mdl_" + resultDevil.img + ".prefab";

            TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData(ofntBaseA));
            TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData(ofntBaseB));
            TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData(ofntresultDevil));

            // The result is OR-ed into con_error so a success here cannot clear an error already
            // set by Connect; the progress is marked done whether or not setup succeeded.
            Peltevex.Common.AbInitLoader.Setup((_success) =>
            {
                con_error |= !_success;
                setDoneProgress(ProgressID_Ab);
            });
        }

        private System.Collections.IEnumerator Loading()
        {
            // Connect is awaited first. Then everything gets up to one second of real time, which
            // Time.timeScale does not affect, before an indicator appears. For example, if the
            // bundles finish 0.4 s after the connection, the coroutine ends with no indicator; if
            // they take 3 s, the indicator shows at 1 s and stops at 3 s.
            while (!this.checkDoneProgress(this.ProgressID_Connect)) { yield return null; }

            float currentTime = UnityEngine.Time.realtimeSinceStartup;
            float waitTime = currentTime + 1f;
            while (UnityEngine.Time.realtimeSinceStartup < waitTime)
            {
                if (this.isDoneProgressAll())
                {
                    yield break;
                }

                yield return null;
            }

            bool isIndicator = false;
            if (!this.isDoneProgressAll())
            {
                Peltevex.Common.UI.Indicator.Start();
                isIndicator = true;
            }

            while (!this.isDoneProgressAll())
            {
                yield return null;
            }

            if (isIndicator)
            {
                Peltevex.Common.UI.Indicator.Stop();
            }
        }
        #endregion
    }
}
