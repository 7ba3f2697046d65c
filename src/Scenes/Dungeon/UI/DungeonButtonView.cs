/*
 * Creates a dungeon text button from a prefab under a given parent, sets its text, plays its entry
 * animation, and forwards presses to onClick. A press with no handler assigned does nothing; with
 * a handler it calls it and plays the out animation, and the listener stays wired for later
 * presses.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Dungeon.UI {
	/// <summary>
	/// ボタン表示
	/// </summary>
	public class DungeonButtonView : MonoBehaviour {

		public System.Action onClick;       // クリック時の処理

		[SerializeField] private TextWithRawImage text;         // テキスト
		[SerializeField] private Button btn;    // ボタン
		[SerializeField] private Animator anim; // アニメータ

		public static DungeonButtonView Create(
			string txt, Transform root
		) {
			var model = Peltevex.Sys.UI.Manager.Create<DungeonButtonView>(
				"Prefabs/Dungeon/dungeon_question_button",
				root,
				"dungeon",
				null,
				TALVORA.uGUI.Layer.UI,
				false
			);
			model.Setup( txt );
			return	model;
		}
			
		private void Setup(string txt) {
			TALVORA.uGUI.TextManager.SetTextRaw( this.text, txt );
			this.btn.onClick.AddListener( this.OnClick );
			this.anim.SetTrigger( "entry" );
		}
		
		/// <summary>
		/// ボタン押下
		/// </summary>
		public void OnClick() {
			if( this.onClick != null ) {
				this.onClick();
				this.anim.SetTrigger( "out" );
			}
		}
	}
}
