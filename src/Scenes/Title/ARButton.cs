/*
 * Places the title screen's button prefab under a given parent on the UI layer and forwards its
 * clicks to onClickBtn. Create calls SetUp once, so the click listener is added once; onClickBtn
 * is read at click time and can be set after Create.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Title {
    public class ARButton : MonoBehaviour {
        public Action onClickBtn;
        [SerializeField] private Button m_btn;

        public ARButton() {
        }

        public static ARButton Create(Transform root) {
            var view = Peltevex.Sys.UI.Manager.Create<ARButton>("Prefabs/Title/ar_btn", root, null, null, TALVORA.uGUI.Layer.UI, false);
            view.SetUp();
            return view;
        }

        private void SetUp() {
            m_btn.onClick.AddListener(delegate {
                if (onClickBtn != null) {
                    onClickBtn();
                }
            });
        }
    }
}
