using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Evolve.DoEvolve
{
	/// <summary>
	/// Overlay for the evolve animation with a skip button. Setup wires the button and hides the
	/// trnSkit object; SetText later shows that object and hides the button.
	/// </summary>
	public class View: Peltevex.Utility.MVC.View
	{
		//==================================================
		// public
		//==================================================

        public Action onClickSkip;

		//==================================================
		// private
		//==================================================

        [SerializeField]
        Transform trnSkit;
        [SerializeField]
        Button btnSkip;
        [SerializeField]
        Text txtSkip;

        public static View Create( int devilId )
		{
            View view = Sys.UI.Manager.Create<View>("Prefabs/Evolve/do_evolve_ui", null, "evolve_do_evolve", null, TALVORA.uGUI.Layer.UI, false);
            view.Setup(devilId);
            return view;
        }

		/// <summary>
		/// 終了させる
		/// </summary>
        public void End()
        {
        }

		public void Restart()
        {
        }

        public void SetText( string str )
        {
            // Shows trnSkit and hides the skip button; the str argument is not read.
            trnSkit.gameObject.SetActive(true);
            btnSkip.gameObject.SetActive(false);
        }

		//==================================================
		// unity
		//==================================================

        void Setup( int devilId )
		{
            // The button disables itself before raising onClickSkip, so a second tap has no
            // effect.
            btnSkip.onClick.AddListener( () => {
                btnSkip.interactable = false;
                if (onClickSkip!=null) onClickSkip();
            } );
            txtSkip.text = TALVORA.Text.Manager.GetText("game_skip");
            trnSkit.gameObject.SetActive(false);
        }

        void Awake()
		{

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
