/*
 * Pairs a back button and a next button, and normally lets only the newest live instance respond.
 * A static list acts as a stack: Awake disables the current top before pushing itself, and
 * OnDestroy re-enables the new top only when the destroyed instance was on top. Enable and Disable
 * add or remove the click listeners and switch the images' raycastTarget, so a disabled pair lets
 * taps pass through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 戻る・次へボタン
    /// </summary>
    public class ButtonShift : MonoBehaviour
    {
        public Action onBack;
        public Action onNext;
        
        [SerializeField] private Button btnBack;
        [SerializeField] private Button btnNext;

        /// <summary>
        /// タップ受付状態
        /// </summary>
        private static List<ButtonShift> instanceList = new List<ButtonShift>();

        #region コールバック

        private void OnClickBack()
        {
            if (this.onBack != null)
                this.onBack();
        }
        
        private void OnClickNext()
        {
            if (this.onNext != null)
                this.onNext();
        }
        
        #endregion

        #region 制御
        
        public void Enable()
        {
            this.btnBack.onClick.AddListener(this.OnClickBack);
            this.btnNext.onClick.AddListener(this.OnClickNext);
            
            this.btnBack.image.raycastTarget = true;
            this.btnNext.image.raycastTarget = true;
        }
        
        public void Disable()
        {
            this.btnBack.onClick.RemoveListener(this.OnClickBack);
            this.btnNext.onClick.RemoveListener(this.OnClickNext);
            this.btnBack.image.raycastTarget = false;
            this.btnNext.image.raycastTarget = false;
        }
        
        #endregion
        
        #region UNITY

        private void Awake()
        {
            // The new instance's own OnEnable runs after Awake and enables it, so only the older
            // top needs turning off here.
            if (instanceList.Count > 0)
            {
                instanceList[instanceList.Count - 1].Disable();
            }
        
            instanceList.Add(this);
        }

        /// <summary>
        /// When the top is destroyed, the one now on top is re-enabled, handing control back.
        /// </summary>
        private void OnDestroy()
        {
            // Checked before Remove so that destroying a lower entry leaves the current top
            // untouched.
            bool wasTop = instanceList.Count > 0 && instanceList[instanceList.Count - 1] == this;
            instanceList.Remove(this);
            
            if (wasTop && instanceList.Count > 0)
            {
                instanceList[instanceList.Count - 1].Enable();
            }
        }

        private void OnEnable()
        {
            // OnEnable and OnDisable reuse Enable and Disable, so deactivating the GameObject also
            // drops its listeners.
            this.Enable();
        }
        
        private void OnDisable()
        {
            this.Disable();
        }
        
        #endregion
    }
}
