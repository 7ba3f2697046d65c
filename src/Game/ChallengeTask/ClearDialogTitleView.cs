/*
 * Creates the title strip of the category clear dialog from its prefab under the given parent,
 * then sets the title text and starts the entry animation. ClearDialogView creates one under its
 * title root.
 */
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.ChallengeTask
{
    public class ClearDialogTitleView : MonoBehaviour
    {
        [SerializeField] private Animator anim = null;
        [SerializeField] private Text txtTitle = null;

        public static ClearDialogTitleView Create(string title, Transform root)
        {
            var view = Manager.Create<ClearDialogTitleView>(
                "Prefabs/ChallengeTask/challenge_clear_dialog_title",
                root
            );
            view.Setup(title);
            return view;
        }

        private void Setup(string title)
        {
            txtTitle.text = title;

            // Triggered after the text is set, so the animation shows the final title.
            anim.SetTrigger("entry");
        }
    }
}
