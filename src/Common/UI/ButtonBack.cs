/*
 * Wraps the shared back-button prefab: Create instantiates it, and Setup hooks the Unity button to
 * the public onClick callback. SetLock only toggles the lock object, and SetInteractabled only the
 * button's interactable flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 共通戻るボタン
    /// </summary>
    public class ButtonBack : MonoBehaviour 
    {
        public Action onClick;
        
        [SerializeField]
        private Button btn;
        [SerializeField]
        private GameObject goLock;

        public GameObject ButtonObj
        {
            get
            {
                return btn.gameObject;
            }
        }
        
        public static ButtonBack Create(Transform root = null, string group = null)
        {
            var self = Manager.Create<ButtonBack>("Prefabs/Common/UI/button_back", root, group);
            self.Setup();
            return self;
        }

        public void SetLock(bool value)
        {
            goLock.SetActive(value);
        }

        public void SetInteractabled(bool value)
        {
            this.btn.interactable = value;
        }
        
        private void Setup()
        {
            // The listener reads onClick when the button is pressed, so callers may assign or
            // replace it after Create.
            this.btn.onClick.AddListener(() =>
            {
                if (this.onClick != null)
                    this.onClick();
            });
        }
    }
}
