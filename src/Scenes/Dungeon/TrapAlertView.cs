/*
 * Shows a trap alert with a description, plays its entry animation and closes on the first tap.
 * Create loads the prefab through the UI manager on the UI layer and calls Setup, which fills the
 * text and registers OnTouch for taps. OnTouch unregisters itself and sets isFinish. Update then
 * polls the animator until the out state has fully played, and OnClose fires onClose and destroys
 * the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys;
using TALVORA.Touch;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Dungeon
{
    public class TrapAlertView : MonoBehaviour
    {
        #region Serialized
        [SerializeField] Animator anim = null;
        [SerializeField] Text txtDescription = null;
        #endregion

        #region Local
        public Action onClose;
        /// <summary>
        /// Set only by OnTouch; while it is false, Update does nothing.
        /// </summary>
        private bool isFinish = false;
        #endregion

        #region AdvencedImplements
        #endregion

        #region Static
        public static TrapAlertView Create(string description, string name_group = "")
        {
            var inst = Peltevex.Sys.UI.Manager.Create<TrapAlertView>("Prefabs/Dungeon/dungeon_trap_alert_ui",
                null, name_group, null, TALVORA.uGUI.Layer.UI, true);
            inst.Setup(description);
            return inst;
        }

        #endregion

        #region PublicMethods
        #endregion

        #region EventListeners
        #endregion

        #region PrivateMethods
        private void Setup(string description)
        {
            this.txtDescription.text = description;

            // Clears any leftover stay and out triggers so that only entry is pending when the
            // view appears.
            anim.ResetTrigger("stay");
            anim.ResetTrigger("out");
            anim.SetTrigger("entry");
            TALVORA.Touch.Manager.RegisterTap(this.OnTouch );
        }

        private void OnTouch( Info touch_info )
        {
            anim.SetTrigger("stay");
            anim.SetTrigger("out");
            
            isFinish = true;

            // Unregistering here means later taps do not trigger the animation again.
            TALVORA.Touch.Manager.UnRegisterTap(this.OnTouch);
        }

        private void OnClose()
        {
            onClose?.Invoke();
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            // Also unregisters on destroy, which covers a view removed before any tap arrived.
            TALVORA.Touch.Manager.UnRegisterTap(this.OnTouch);
        }

        private void Update()
        {
            if (isFinish)
            {
                AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
                if (info.IsName("dungeon_trap_caution_alert_out") && info.normalizedTime >= 1.0f)
                    OnClose();
            }
        }
        #endregion
    }
}
