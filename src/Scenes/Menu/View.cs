/*
 * Menu button panel. Create instantiates the prefab in the "menu" group, and Setup gives each
 * button a listener that reports its array index to onClickBtn. SetButtonActive shows or hides one
 * button by index and replays its entry animation.
 */
using System;

using TALVORA.uGUI;

using UnityEngine;
using UnityEngine.UI;

using SUI = Peltevex.Sys.UI;

namespace Peltevex.Scenes.Menu {
    /// <summary>
    /// メニュービュー
    /// </summary>
    public class View : Utility.MVC.View {
        [Serializable]
        public class BtnAndAnim {
            public Button btn;
            public Animator btn_anim;
        }
        [SerializeField] private BtnAndAnim[] btn_and_anim;

        public Action<int> onClickBtn;
        
        public static View Create() {
            var view = SUI.Manager.Create<View>("Prefabs/Menu/menu_ui",null,group:"menu");
            view.Setup();
			return view;
		}

		public void SetButtonActive( int idx,bool value ) {
			// Indexes outside the array are ignored.
			if( idx < 0 || idx >= btn_and_anim.Length ) {
				return;
			}
			btn_and_anim[idx].btn.gameObject.SetActive( value );
			// The entry animation plays only when the button ends up active.
			if( btn_and_anim[idx].btn.gameObject.activeSelf ) {
				btn_and_anim[idx].btn_anim.SetTrigger( "entry" );
			}
		}

		private void Setup() {
			for( int i = 0; i < btn_and_anim.Length; i++ ) {
				// A per-iteration copy, so each listener reports its own index and not the loop
				// variable's final value.
				int id = i;
				// onClickBtn is read at click time, so clicks made while control is stopped do
				// nothing.
				btn_and_anim[i].btn.onClick.AddListener( () => { if( onClickBtn != null ) { onClickBtn( id ); } } );
				// Only animators already active in the hierarchy get the entry trigger here.
				if( btn_and_anim[i].btn_anim.gameObject.activeInHierarchy ) {
					btn_and_anim[i].btn_anim.SetTrigger( "entry" );
				}
			}
		}
	}
}
