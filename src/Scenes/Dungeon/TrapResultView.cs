/*
 * Shows a trap result notice with a countdown and a description, choosing the success or failure
 * prefab from info.type. Setup feeds end_time to the RestTimeView as minutes and seconds, and the
 * timer's timeout calls Close. Close, whether called by the timer or by a caller, sets isFinish
 * and fires the out trigger. Update then waits until the out state has fully played, and OnClose
 * fires onClose before destroying the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys;
using TALVORA.uGUI;
using Peltevex.Http;
using static Peltevex.Common.Static;

namespace Peltevex.Scenes.Dungeon
{
    public class TrapResultView : MonoBehaviour
    {
        #region Consts
        const int CONVERT_MIN = 60;
        const int CONVERT_SEC = 60;
        const int CONVERT_MS = 1000;
        #endregion

        #region Serialized
        [SerializeField] Animator anim = null;
        [SerializeField] Game.RestTimeView time = null;
        [SerializeField] Text description = null;
        #endregion

        #region Local
        public Action onClose;
        private bool isFinish = false;
        #endregion

        #region AdvencedImplements
        #endregion

        #region Static
        public static TrapResultView Create(Http.Dungeon.SCNewTrapEffect info, Transform parent, string group =null)
        {
            TrapResultView inst;
            // Only the success type gets the success prefab; every other type, including unknown
            // ones, falls back to the failure prefab.
            if (info.type == Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_NEW)
            {
                inst = Peltevex.Sys.UI.Manager.Create<TrapResultView>(
                    "Prefabs/Dungeon/dungeon_trap_notice_success",
                    parent, group);
            }
            else
            {
                inst = Peltevex.Sys.UI.Manager.Create<TrapResultView>(
                    "Prefabs/Dungeon/dungeon_trap_notice_failure",
                    parent, group);
            }
            inst.Setup(info);
            return inst;
        }

        #endregion

        #region PublicMethods
        public void Close()
        {
            isFinish = true;
            // Clearing entry leaves out as the only pending trigger, even when Close comes before
            // entry was consumed.
            anim.ResetTrigger("entry");
            anim.SetTrigger("out");
        }
        #endregion

        #region EventListeners
        #endregion

        #region PrivateMethods
        private void Setup(Http.Dungeon.SCNewTrapEffect info)
        {
            time.Setup(info.end_time, null, false, -1,TimeFormat.MSS);
            // Hides the day part, so the timer shows only minutes and seconds.
            time.EnableDay(false);
            time.onTimeout = OnTimeout;

            description.text = info.desc;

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
                // normalizedTime reaches 1.0 once the out clip has played through one full length.
                if (info.IsName("dungeon_trap_notice_out") && info.normalizedTime >= 1.0f)
                    OnClose();
            }
        }

        #endregion
    }
}
