/*
 * Skip button UI for the awakening animation. Create instantiates the prefab in the
 * awaken_do_awaken group, which Scene clears on destroy, and Setup wires the button and its
 * localized label.
 */
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Awaken.DoAwaken
{
    public class View : Utility.MVC.View
    {
        public Action onClickSkip;

        //スキップボタン
        [SerializeField]
        private Transform trnSkit;

        [SerializeField]
        private Button btnSkip;

        [SerializeField]
        private Text txtSkip;

        public static View Create(int devilId)
        {
            var instance = Sys.UI.Manager.Create<View>(
                    path: "Prefabs/Awaken/do_awaken_ui",
                    root: null,
                    group: "awaken_do_awaken"
                    );
            instance.Setup(devilId);

            return instance;
        }

        // ==================================
        // 処理
        // ==================================

        // V側だけ終了
        public void End()
        {
        }

        // Start関数相当
        // 再表示時
        public void Restart()
        {
        }

        /// <summary>
        /// Shows the trnSkit container and hides the skip button.
        /// </summary>
        public void SetText(string str)
        {
            trnSkit.gameObject.SetActive(true);
            btnSkip.gameObject.SetActive(false);
        }

        private void Setup(int devilId)
        {
            // The button disables itself before calling onClickSkip, so only the first tap reaches
            // the handler; later taps do nothing unless interactable is set again.
            btnSkip.onClick.AddListener(() =>
            {
                btnSkip.interactable = false;
                onClickSkip?.Invoke();
            });

            txtSkip.text = TALVORA.Text.Manager.GetText("game_skip");
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }

}
