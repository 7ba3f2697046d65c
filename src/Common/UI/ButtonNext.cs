/*
 * Wraps the shared next-button prefab: Create instantiates it, and Setup forwards button clicks to
 * the public onClick callback. SetLock only toggles the lock object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 共通次へボタン
    /// </summary>
    public class ButtonNext : MonoBehaviour
    {
        public Action onClick;
        
        [SerializeField]
        private Button btn;
        [SerializeField]
        private GameObject goLock;

        /// <summary>
        /// Exposes the inner button's GameObject rather than this component's own.
        /// </summary>
        public GameObject ButtonObj
        {
            get
            {
                return btn.gameObject;
            }
        }
        
        public static ButtonNext Create(Transform root = null, string group = null)
        {
            var self = Manager.Create<ButtonNext>("Prefabs/Common/UI/button_next", root, group);
            self.Setup();
            return self;
        }

        public void SetLock(bool value)
        {
            goLock.SetActive(value);
        }
        
        private void Setup()
        {
            // onClick is looked up when the button is pressed, so it can be assigned after Create
            // returns.
            this.btn.onClick.AddListener(() =>
            {
                if (this.onClick != null)
                    this.onClick();
            });
        }
    }
}
