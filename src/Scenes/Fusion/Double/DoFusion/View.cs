/*
 * Builds the fusion result UI in the "fusion_double_do_fusion" group, the same group the DoFusion
 * scene clears on destroy. Create loads the prefab and calls Setup, which wires the skip button,
 * sets its localized label, hides the skit panel and creates a drama text box named after the
 * given devil. SetText then plays the fusion result voice, shows the panel and the dialogue, and
 * hides the skip button.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Fusion.Double.DoFusion
{
    public class View : Peltevex.Utility.MVC.View
    {
        #region Variables

        [SerializeField] private Transform trnTextRoot;

        [SerializeField] private Transform trnSkit;
        [SerializeField] private Button btnSkip;
        [SerializeField] private Text txtSkip;
        /// <summary>
        /// Set by the owner; the skip button calls it after disabling itself.
        /// </summary>
        [NonSerialized] public Action onClickSkip;
        private string devil_name;

        private Peltevex.Game.Drama.DramaTextBox dramaTextBox;

        #endregion

        #region Static Functions
        public static View Create(int devilId)
        {
            var view = Peltevex.Sys.UI.Manager.Create<View>(
                "Prefabs/Fusion/Double/DoFusion/do_fusion_ui",
                null,
                "fusion_double_do_fusion"
            );

            view.Setup(devilId);
            return view;
        }
        #endregion

        #region Functions

        public void End()
        {
        }

        public void Restart()
        {

        }
        public void SetText(string str)
        {
            Peltevex.Sys.Sound.Voice.Player.Play(Peltevex.Game.Facility.Serif.CueSheetName, Peltevex.Game.Facility.Serif.GetFusionResultVoice());

            //Text表示
            trnSkit.gameObject.SetActive(true);
            dramaTextBox.ChangeText(str, false, -1, devil_name);
            dramaTextBox.Show(true);
            dramaTextBox.ShowNextArrow(true);
            // Once the result text is shown, skipping is no longer offered.
            btnSkip.gameObject.SetActive(false);

        }

        private void Setup(int devilId)
        {
            btnSkip.onClick.AddListener(() =>
            {
                // The button is made non-interactable before the callback, so repeated taps invoke
                // onClickSkip only once.
                btnSkip.interactable = false;
                onClickSkip?.Invoke();
            });

            txtSkip.text = TALVORA.Text.Manager.GetText("game_skip");

            trnSkit.gameObject.SetActive(false);
            // The devil's name is looked up once here and reused as the text box name in SetText.
            devil_name = Peltevex.Common.Context.FindDevil(devilId).name;
            dramaTextBox = Peltevex.Game.Drama.DramaTextBox.Create(string.Empty, false, trnTextRoot, 2, devil_name);
        }
        #endregion
    }
}
