/*
 * Builds the skip overlay for the learn run from a prefab in the "learn_do_learn" group and
 * forwards skip button presses to onClickSkip. Create wires the button and hides the trnSkit
 * panel; SetText later shows that panel and hides the button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http.Devil;

// 学習実行シーン用のView.
namespace Peltevex.Scenes.Learn.DoLearn
{
    public class View : Peltevex.Utility.MVC.View
    {

        /// <summary>
        /// 学習スキップ.
        /// </summary>
        public System.Action onClickSkip;

        [SerializeField] Transform trnSkit;

        /// <summary>
        /// スキップボタン.
        /// </summary>
        [SerializeField] Button btnSkip;

        /// <summary>
        /// スキップ.
        /// </summary>
        [SerializeField] Text txtSkip;

        /// <summary>
        /// 生成.
        /// </summary>
        public static View Create(int devilId)
        {
            // The group name matches the one that DoLearn.Scene clears when it is destroyed.
            var view = Sys.UI.Manager.Create<View>("Prefabs/Learn/do_learn_ui", group: "learn_do_learn");

            view.Setup( devilId);
            return view;
        }

        /// <summary>
        /// 学習終了.
        /// </summary>
        public void End()
        {
        }

        public void Restart()
        {
        }

        public void SetText(string str)
        {
            this.trnSkit.gameObject.SetActive(true);
            this.btnSkip.gameObject.SetActive(false);
        }

        private void Setup(int devilId)
        {
            this.btnSkip.onClick.AddListener(() =>
            {
                // The button disables itself before notifying, so taps after the first one do
                // nothing. With no listener assigned, the press only disables the button.
                this.btnSkip.interactable = false;
                if (this.onClickSkip != null)
                {
                    this.onClickSkip();
                }
            });
            // The label text is looked up by key from the text manager.
            this.txtSkip.text = TALVORA.Text.Manager.GetText("game_skip");
            this.trnSkit.gameObject.SetActive(false);
        }

        // 開始.
        void Awake()
        { }

        // 開始.
        void Start()
        {}

        // 更新.
        void Update()
        { }

        // 削除時.
        void OnDestroy()
        { }
    }
}
