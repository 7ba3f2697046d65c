/*
 * Shows and hides a battle button with the animator's "entry" and "out" triggers. The Button
 * component is enabled only while the button is shown, so it takes clicks only in that window.
 */
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TALVORA.uGUI;
using Text = TALVORA.Text.Manager;
using UI = Peltevex.Sys.UI;
using Peltevex.Game.Devil;
using Peltevex.Scenes.Battle.Tutorial;
using Animation = Peltevex.Common.Animation;

namespace Peltevex.Scenes.Battle.UI
{
    public class BtnSituation : Base<BtnSituation>
    {
        public Button Btn { get { return btn_; } }

        public void ShowAutoSituationButton()
        {
            // Turning the object off and back on restarts it, so the entry animation plays again
            // even if the button was already visible.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            // Clears any pending "out" trigger so it cannot fire after the entry animation.
            animator_.ResetTrigger("out");
            animator_.SetTrigger("entry");
            btn_.enabled = true;
        }

        public void HideAutoSituationButton()
        {
            // The enabled flag marks the button as shown, so repeated hide calls send "out" only
            // once.
            if (btn_.enabled)
            {
                animator_.ResetTrigger("entry");
                animator_.SetTrigger("out");
                btn_.enabled = false;
            }
        }

        [SerializeField]
        Animator animator_;

        [SerializeField]
        Button btn_;

        public static string PrefabName()
        {
            return "battle_btn_situation";
        }

        protected override void Setup()
        {

        }

        void Awake()
        {
            // Starts unclickable until ShowAutoSituationButton is called.
            btn_.enabled = false;
        }

        void Start()
        {

        }

        void Update()
        {

        }

        void OnDestroy()
        {
        }
    }
}
