/*
 * Builds the enhance-in-progress UI from a prefab in the "enhance_do_enhance" group, which the
 * DoEnhance scene clears on destroy. It wires the skip button to the onClickSkip callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using TALVORA.Touch;
using Peltevex.Common.Animation;
using Peltevex.Game.Facility;

namespace Peltevex.Scenes.Enhance.DoEnhance
{
    public class View : Peltevex.Utility.MVC.View
    {
		public System.Action onClickSkip = null;


		[SerializeField] private UnityEngine.UI.Button btnSkip = null;
		[SerializeField] private UnityEngine.UI.Text   txtSkip = null;


        public static View Create(int devilId)
        {
            View view = Peltevex.Sys.UI.Manager.Create<View> ("Prefabs/Enhance/do_enhance_ui", null, "enhance_do_enhance");
            view.Setup(devilId);
            return view;
        }

		private void Setup(int devilId)
		{
			// The button disables itself before calling onClickSkip, so one press fires the
			// callback at most once. A null callback just leaves the button disabled.
			this.btnSkip.onClick.AddListener(() => {
				btnSkip.interactable = false;
				if (onClickSkip != null) { onClickSkip(); }
			});
			txtSkip.text = TALVORA.Text.Manager.GetText("game_skip");
		}


        private void Awake()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }

		public void End()
		{
		}

		public void Restart()
		{
		}

		/// <summary>
		/// str is ignored; the only effect is hiding the skip button.
		/// </summary>
		public void SetText(string str)
		{
			this.btnSkip.gameObject.SetActive(false);
		}
    }
}
