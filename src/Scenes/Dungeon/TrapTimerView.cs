/*
 * Shows a trap countdown together with the current and maximum key counts. Create loads the prefab
 * in the given group, and Setup fills the timer, the key texts and the entry trigger, routing the
 * timer's timeout to Close. UpdateInfo refreshes the same fields later without replaying entry.
 * Close sets isFinish and fires out. Update then waits for the out state to finish, and OnClose
 * fires onClose and destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys;
using TALVORA.uGUI;
using Peltevex.Http;
using Peltevex.Game;
using static Peltevex.Common.Static;
using Peltevex.Common;

namespace Peltevex.Scenes.Dungeon
{
    public class TrapTimerView : MonoBehaviour
    {
        #region Serialized
        [SerializeField] Animator anim = null;
        [SerializeField] RestTimeView time = null;
        [SerializeField] Text nowKey = null;
        [SerializeField] Text maxKey = null;
        #endregion

        #region Local
        public Action onClose;

        private bool isFinish = false;
        #endregion

        #region AdvencedImplements
        #endregion

        #region Static
        public static TrapTimerView Create(Http.Dungeon.SCNewTrapInfo info, string name_group = "")
        {
            var inst = Peltevex.Sys.UI.Manager.Create<TrapTimerView>("Prefabs/Dungeon/dungeon_trap_timer_ui",
                null, name_group);
            inst.Setup(info);
            return inst;
        }

        #endregion

        #region PublicMethods
        public void UpdateInfo(Http.Dungeon.SCNewTrapInfo info)
        {
            // Unlike Setup, this does not reassign onTimeout or touch the animator, so it can run
            // while the view is already showing.
            time.Setup(info.end_time, null, false, -1, TimeFormat.MSS);
            nowKey.text = info.key_now.ToString();
            // The keys are split across two labels, so key_now 2 and key_max 5 show as 2 and /5.
            maxKey.text = "/" + info.key_max.ToString();
        }

        public void Close()
        {
            isFinish = true;
            anim.ResetTrigger("entry");
            anim.SetTrigger("out");
        }

        #endregion

        #region EventListeners
        #endregion

        #region PrivateMethods
        private void Setup(Http.Dungeon.SCNewTrapInfo info)
        {
            time.Setup(info.end_time, null, false, -1, TimeFormat.MSS);
            time.EnableDay(false);
            time.onTimeout = OnTimeout;

            nowKey.text = info.key_now.ToString();
            maxKey.text = "/" + info.key_max.ToString();

            anim.ResetTrigger("out");
            anim.SetTrigger("entry");
        }

        private void OnClose()
        {
            onClose?.Invoke();
            Destroy(gameObject);
        }

        private void OnTimeout()
        {
            Close();
        }
        private void Update()
        {

            if (isFinish)
            {
                AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
                // The view closes only after the timer_ui_out state has fully played once.
                if (info.IsName("dungeon_trap_timer_ui_out") && info.normalizedTime >= 1.0f)
                    OnClose();
            }
        }

        #endregion
    }
}
