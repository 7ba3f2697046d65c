/*
 * Runs a loading screen that loads and downloads asset data handed in by the previous scene, then
 * moves on to a target scene. Scene copies the incoming Argument into its Model and forwards each
 * lifecycle call to Control. Control shows a View with a random tip and drives a Mode state
 * machine over State, which Awake creates in None. OnStart moves it to Init once the view exists:
 * Init_Init starts the loads, Init_Proc copies progress into the view, and Term_Init shows 100
 * percent and asks Scene to change or go back. A failed loader setup leaves the machine in None
 * with the model's loadError set, which Scene checks when it is destroyed.
 */
using Ionic.Zlib;
using TALVORA.Ab;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.Text;
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Http.Load;
using Peltevex.Sys.Scene;
using Peltevex.Utility;

namespace Peltevex.Scenes.Load
{
    //---------------------------------------------------------------------------
    /// <summary>
    /// シーン引数.
    /// </summary>
    public class Argument
    {
        /// <summary>
        /// Item1 goes to the model's data list, which is passed to Manager.Load, and Item2 to its
        /// download list, which is passed to Manager.Download.
        /// </summary>
        public Peltevex.Utility.Tuple<List<Data>, List<Data>> data;     // データ.
        /// <summary>
        /// Target for Term_Init; null or empty makes Scene.OnNextScene go back instead of changing
        /// scene, and the value "Battle" changes what OnOverrideDestroyScene clears.
        /// </summary>
        public string sceneId;                          // ローディング終了時のシーン.
        /// <summary>
        /// Passed unchanged to Manager.Change together with sceneId.
        /// </summary>
        public Peltevex.Sys.Scene.Attribute attr;                          // 属性情報.

        //---------------------------------------------------------------------------
        /// <summary>
        /// シーン引数取得.
        /// </summary>
        public Argument(Peltevex.Utility.Tuple<List<Data>, List<Data>> data, string sceneId, Peltevex.Sys.Scene.Attribute attr)
        {
            this.data = data;
            this.sceneId = sceneId;
            this.attr = attr;
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// ローディング制御.
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// 内部状態.
        /// </summary>
        private enum State
        {
            /// <summary>
            /// Idle state, set in Awake before the view exists, after Term_Init and after a failed
            /// loader setup; this class defines no handler named for it.
            /// </summary>
            None,
            /// <summary>
            /// Paired by name with Init_Init and Init_Proc, which start the loads and report
            /// progress.
            /// </summary>
            Init,
            /// <summary>
            /// Paired by name with Term_Init, which completes the progress display and leaves the
            /// scene.
            /// </summary>
            Term,
        }

        private Scene scene_;       // 親.
        private Model model_;       // モデル.
        private View view_;         // ビュー.
        /// <summary>
        /// Created in Awake over State; OnStart, Init_Init, the loader callback and Term_Init
        /// change its state, and Update calls proc once per frame.
        /// </summary>
        private Mode mode;          // 内部状態.

        /// <summary>
        /// 初期化.
        /// </summary>
        public void OnInit()
        {
        }

        /// <summary>
        /// 開始.
        /// </summary>
        public void OnStart()
        {
            // メインメニュー削除.
            Peltevex.Game.MainMenu.Control.Remove();

            // ローディングビュー作成.
            if (view_ == null)
            {
                // TIPSデータ取得.
                var datas = new List<SCTipsData>();
                // Tip groups are pooled rather than picked one at a time, so a group with more
                // entries is more likely to supply the tip shown.
                foreach (var tips in Context.tips)
                {
                    // プレイヤーのランクより高いtipsのデータは使用しない.
                    if (tips.lv > Context.tipsLv)
                    {
                        // Example: with tipsLv 3, a group with lv 5 is skipped while groups with
                        // lv 1 to 3 are pooled.
                        continue;
                    }
                    datas.AddRange(tips.data);
                }

                // TIPSデータを取得.
                SCTipsData data = null;
                // If every group is above the level, or there are no groups, a default SCTipsData
                // is used so View.Setup still receives an object.
                if (datas.Count > 0)
                {
                    // The int overload of Range excludes its upper bound, so with 4 pooled tips i
                    // is 0 to 3.
                    var i = UnityEngine.Random.Range(0, datas.Count);
                    data = datas[i];
                }
                else
                {
                    // データ無しなら空のデータを作る.
                    data = new SCTipsData();
                }

                // Because of the null check, a second OnStart keeps the existing view and does not
                // set Init again.
                view_ = View.Create(data);
                // Init is entered only after the view exists, because Init_Proc and Term_Init
                // write into view_.
                mode.set(State.Init);
            }
        }

        /// <summary>
        /// 制御開始.
        /// </summary>
        public void StartControl()
        {
        }

        /// <summary>
        /// 制御停止.
        /// </summary>
        public void StopControl()
        {
        }

        /// <summary>
        /// 終了.
        /// </summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// 初期化初期化.
        /// </summary>
        private void Init_Init()
        {
            // データロード.
            TALVORA.Ab.Manager.Load(model_.data, null, false);

            // ダウンロード.
            TALVORA.Ab.Manager.Download(model_.download, null);

            // Checked after both Load and Download were issued; when nothing is counted, the scene
            // goes straight to Term without setting up the loader.
            if (TALVORA.Ab.Manager.LoadDataNum <= 0)
            {
                // ロードするデータが無いなら終了へ.
                mode.set(State.Term);
            }
            else
            {
                // データロードとダウンロードを監視.
                AbInitLoader.Setup((success) =>
                {
                    // The callback may arrive on a later frame; until then the machine stays in
                    // Init.
                    if (success == false)
                    {
                        // ローダーの初期化失敗したらモデルに失敗していることを知らせて""状態へ.
                        model_.loadError = true;
                        // Choosing None instead of Term keeps the loading scene on screen and
                        // skips the scene change; loadError also makes OnOverrideDestroyScene
                        // clear the load UI group.
                        mode.set(State.None);
                    }
                    else
                    {
                        // 終了へ.
                        mode.set(State.Term);
                    }
                });
            }
        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        private void Init_Proc()
        {
            // ロード進捗.
            view_.Progress = TALVORA.Ab.Manager.LoadProgress;
        }

        /// <summary>
        /// 終了初期化.
        /// </summary>
        private void Term_Init()
        {
            // ロード進捗100.
            view_.Progress = 1;

            // しばらく再生されるので他のシーンにBackして排除される前にローディングシーンを終了させる
            scene_.OnNextScene(model_.sceneId, model_.attr);

            // 何もしない.
            mode.set(State.None);
        }

        /// <summary>
        /// 起動時処理.
        /// </summary>
        private void Awake()
        {
            // Built in Awake so mode exists before the first Update calls proc.
            mode = Mode.create<State>(this);
            mode.set(State.None);
        }

        /// <summary>
        /// 更新.
        /// </summary>
        private void Update()
        {
            mode.proc();
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// ローディングのモデル.
    /// </summary>
    public class Model : Game.Load.Model
    {
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// シーン遷移結果.
    /// </summary>
    public class Result
    {
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// ローディングシーン.
    /// </summary>
    public class Scene : Peltevex.Common.Scene.Base
    {
        private Control control_;       // 制御.
        private Model model_;           // モデル.

        /// <summary>
        /// シーン初期化.
        /// </summary>
        public override void OnInitScene()
        {
            // Each lifecycle override only forwards to Control, so the loading logic lives there.
            control_.OnInit();
        }

        /// <summary>
        /// 開始シーン.
        /// </summary>
        public override void OnStartScene()
        {
            control_.OnStart();
        }

        /// <summary>
        /// 制御開始.
        /// </summary>
        public override void OnStartControl()
        {
            control_.StartControl();
        }

        /// <summary>
        /// 制御停止.
        /// </summary>
        public override void OnStopControl()
        {
            control_.StopControl();
        }

        /// <summary>
        /// 終了シーン.
        /// </summary>
        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        /// <summary>
        /// シーン破棄.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // ロード失敗か戦闘時間に入る不具合対策.
            if (model_.sceneId != "Battle" || model_.loadError)
            {
                // ローディング管理を破棄.
                TALVORA.uGUI.Manager.ClearGroup("load");
            }
        }

        /// <summary>
        /// バックシーン.
        /// </summary>
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        /// <summary>
        /// 次のシーン.
        /// </summary>
        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            // Called from Control.Term_Init with the model's target: a null or empty id returns to
            // the previous scene through Back, otherwise the id and attr go to Change.
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back();
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// 次のシーン追加.
        /// </summary>
        public void OnAddScene(string sceneId, object arg)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// シーン引数受け取り.
        /// </summary>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // arg and arg.data must be non-null; the two lists are read later by Init_Init.
            model_.data = arg.data.Item1;
            model_.download = arg.data.Item2;
            model_.sceneId = arg.sceneId;
            model_.attr = arg.attr;
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// ローディングビュー.
    /// </summary>
    public class View : Peltevex.Utility.MVC.View
    {
        [SerializeField] private UnityEngine.UI.Text txtTitle;             // タイトル表示テキスト.
        [SerializeField] private TextHyphenation txtMsg;    // TIPS表示テキスト.
        [SerializeField] private UnityEngine.UI.Text txtPercent;           // 進捗(%)テキスト.
        [SerializeField] private Animator anim;             // アニメータ.
        /// <summary>
        /// Parent transform for the load_icon instance created in Setup.
        /// </summary>
        [SerializeField] private Transform trsIconRoot;     // ローディングアイコン親.

        /// <summary>
        /// ビュー作成.
        /// </summary>
        public static View Create(SCTipsData tips)
        {
            // Created in the "load" group on the Overlay layer; OnOverrideDestroyScene clears the
            // group by that same name, so the two strings must match.
            var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Load/load_ui", null, "load", null, TALVORA.uGUI.Layer.Overlay, false);
            view.Setup(tips);
            // Callers then set Progress with a fraction from 0 to 1 that is written as a truncated
            // percent, so 0.456 shows 45 and Term_Init's 1 shows 100.
            return view;
        }

        /// <summary>
        /// 進捗.
        /// </summary>
        public float Progress { set { txtPercent.text = TALVORA.Text.Manager.GetText("game_percent", (int)(value * 100)); } }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Setup(SCTipsData tips)
        {
            // タイトル表示.
            txtTitle.text = tips.title;

            // TIPSメッセージ表示.
            txtMsg.Text = tips.msg;

            // 進捗表示.
            txtPercent.text = TALVORA.Text.Manager.GetText("game_percent", 0);

            // 通信マークインスタンス生成.
            Peltevex.Sys.UI.Manager.Create("Prefabs/Load/load_icon", trsIconRoot, null, null, TALVORA.uGUI.Layer.UI, false);

            // プレートが出現するアニメーションを再生.
            anim.SetTrigger("entry");
        }
    }
}
