/*
 * Shows the number of remaining turns as localized text and plays entry and out animations. The
 * base class passes the initial turn to Setup, which formats it through SetTurn. OnEntry and OnOut
 * each reset the other's trigger, so a trigger still pending from an earlier call cannot fire
 * after the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

using UI = Peltevex.Sys.UI.Manager;
using Text = TALVORA.Text.Manager;

namespace Peltevex.Scenes.Battle.UI.GK
{
    public class RemainingTurnView : Base<RemainingTurnView, int>
    {
        [SerializeField]private Animator animator_;
        [SerializeField]private UnityEngine.UI.Text txt_;

        public RemainingTurnView()
        {
        }

        public static new string PrefabName()
        {
            return "battle_gk_remaining_turn";
        }

        public void SetTurn(int turn)
        {
            // Values of 0 or below are shown as 1.
            turn = Mathf.Max(1, turn);
            txt_.text = Text.GetText("battle_gk_rem_turn", turn);
        }

        public void OnEntry()
        {
            animator_.ResetTrigger("out");
            animator_.SetTrigger("entry");
        }

        public void OnOut()
        {
            animator_.ResetTrigger("entry");
            animator_.SetTrigger("out");
        }

        protected override void Setup(int initTurn)
        {
            SetTurn(initTurn);
        }

        // MonoBehaivour ///////////////////////////////////////////////////////////

        private void Awake()
        {

        }

        // Use this for initialization
        private void Start()
        {
            
        }

        // Update is called once per frame
        private void Update()
        {
            
        }

        private void OnDestroy()
        {
        }
    }
}
