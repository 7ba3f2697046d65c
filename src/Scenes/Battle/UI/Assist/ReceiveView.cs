/*
 * Shows the popup for an incoming assist and builds the skill view that the assist provides. Init
 * fills the player panel and title from the model's current received assist and plays the entry
 * animation. It then waits half a second in auto mode or until a touch otherwise, and finally
 * plays the out animation. CreateSkillView replaces any existing battle_assist child of root with
 * a fresh skill view whose setup runs on its own.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Utility;
using Peltevex.Common.Flow;
using Peltevex.Sys;
using TALVORA.Common;

namespace Peltevex.Scenes.Battle.UI.Assist
{
    public class ReceiveView : MonoBehaviour
    {
        /// <summary>
        /// This prefab name is resolved through ResourcePath.createUI to load the skill view in
        /// CreateSkillView.
        /// </summary>
        public const string PrefabReceiveSkillName = "battle_assist_support_skill";

        [SerializeField]
        private Animator animatorRoot_;

        [SerializeField]
        private PlayerInfo playerInfo_;

        [SerializeField]
        private Text txtTitle_;

        /// <summary>
        /// 毎回生成して、生成したViewを編集する
        /// </summary>
        public IEnumerator Init(Model battleModel)
        {
            // Every shown value comes from the model's current received assist, and the title is
            // the sender's name followed by a localized message.
            Http.Battle.SCAssist assist = battleModel.getCurrentReceivedAssist();
            playerInfo_.set(assist.user);
            txtTitle_.text = assist.user.name + TALVORA.Text.Manager.GetText("battle_support_msg0");

            animatorRoot_.SetTrigger("entry");
            // WaitFor.seconds is stepped by hand, yielding null each frame, so all the timing runs
            // inside whatever is iterating this coroutine; there is a 0.25 s pause after the entry
            // trigger.
            IEnumerator wait = WaitFor.seconds(0.25f);
            while (wait.MoveNext())
            {
                yield return null;
            }

            bool auto = AutoMode.Enable;
            if (auto)
            {
                wait = WaitFor.seconds(0.5f);
                while (wait.MoveNext())
                {
                    yield return null;
                }
            }
            else
            {
                // タッチを待つ
                ObjectUtil.TouchPolling polling = new ObjectUtil.TouchPolling();
                // Only the manual path polls for touch: polling is begun here and ended as soon as
                // IsTouched reports a touch.
                polling.begin();
                while (!polling.IsTouched)
                {
                    yield return null;
                }
                polling.end();
            }
            
            animatorRoot_.SetTrigger("out");
            wait = WaitFor.seconds(0.25f);
            while (wait.MoveNext())
            {
                yield return null;
            }
        }

        public static SkillView CreateSkillView(Transform root, Http.Battle.SCAssist assist)
        {
            string path = ResourcePath.createUI(PrefabReceiveSkillName);

            // Any existing battle_assist child is removed first, so root keeps a single such view;
            // Destroy is deferred to the end of the frame, so the old object still exists while
            // the new one is created.
            Transform child = root.Find("battle_assist");
            if (null != child)
            {
                UnityEngine.Object.Destroy(child.gameObject) ;
            }

            SkillView view = Peltevex.Sys.UI.Manager.Create<SkillView>(
                path, root, "assist", "battle_assist",
                TALVORA.uGUI.Layer.UI, false);
            
            // Setup runs as a coroutine on the new view itself, so it stops if that view is
            // destroyed; the view is returned before Setup finishes.
            view.StartCoroutine(view.Setup(assist));

            return view;
        }
    }
}
