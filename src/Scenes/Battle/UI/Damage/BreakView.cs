/*
 * Damage popup that shows a piece of localized text looked up by key in Setup. Awake starts it
 * hidden, and OnEntry switches the object off and straight back on, which makes components that
 * react to being enabled run again even when it is already showing.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

using Text = TALVORA.Text.Manager;

using UI = Peltevex.Sys.UI.Manager;

namespace Peltevex.Scenes.Battle.UI.Damage
{
    public class BreakView : Base<BreakView>
    {
        [SerializeField] private UnityEngine.UI.Text txt_;
        [SerializeField] private Vector2 shiftPoint_ = Vector2.zero;

        // constructor //////////////////////////////////////////////

        public BreakView()
        {
        }

        // initialize and release ///////////////////////////////////

        public static new string PrefabName()
        {
            return "battle_damage_break";
        }

        // method ///////////////////////////////////////////////////

        public void OnEntry()
        {
            // Without this deactivation, calling OnEntry on an already active popup would change
            // nothing, because SetActive(true) on an active object has no effect.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }


        // inner method /////////////////////////////////////////////

        protected override void Setup()
        {
            this.txt_.text = Text.GetText("battle_pierce");
        }


        // treatment event //////////////////////////////////////////

        private void Update()
        {
        }

        private void Awake()
        {
            gameObject.SetActive(false);
        }
    }
}
