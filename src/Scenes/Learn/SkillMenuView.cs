/*
 * Builds the learn menu with an inherit button and a level-up button, enabling each only when its
 * conditions hold. A disabled button gets the disabled material, stops being interactable and gets
 * a TempClickHandler, so a tap shows a floating message that explains why.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Peltevex.Scenes.Learn {
	/// <summary>
	/// Receives pointer clicks directly, so it still reacts while the Button on the same object is
	/// not interactable.
	/// </summary>
	public class TempClickHandler : MonoBehaviour, IPointerClickHandler {
        public Action onClick;

        public void OnPointerClick(PointerEventData eventData) {
			onClick?.Invoke();
		}
    }

	public class SkillMenuView : MonoBehaviour {
		[SerializeField] Animator		anim			= null;
		[SerializeField] Button			btnInherit		= null;
		[SerializeField] Button			btnLvUp			= null;
		
		[SerializeField] Material disableMat = null;
		[SerializeField] Material normMat = null;

		/// <summary>
		/// Set by the caller after Create; when left null, a click does nothing.
		/// </summary>
		public Action					onInherit		= null;
		public Action					onLvUp			= null;

		public Button GetTutorialLearnButton() {
			return btnInherit;
		}

		/// <summary>
		/// is_learning_slot reaches Setup as its inherit parameter.
		/// </summary>
		public static SkillMenuView Create(bool is_empty, bool is_learning_slot, bool is_max_lv, bool no_learn_item, bool no_learn_skill, Transform parent) {
			var v = Sys.UI.Manager.Create<SkillMenuView>("Prefabs/Learn/learn_choose_menu_item", parent, "learn", null, TALVORA.uGUI.Layer.UI, false);
			v.Setup(is_empty, is_learning_slot, is_max_lv, no_learn_item, no_learn_skill);
			return v;
		}
		private void Setup(bool is_empty, bool inherit, bool is_max_lv, bool no_learn_item, bool no_learn_skill) {
			// Inherit needs a learning slot and a learnable skill; when disabled, the missing
			// skill message takes priority over the other one.
			if (inherit && !no_learn_skill) {
				this.btnInherit.onClick.AddListener(()=>{ this.onInherit?.Invoke(); });
				this.btnInherit.image.material = normMat;
			} else {
				this.btnInherit.image.material = disableMat;
				this.btnInherit.interactable = false;
				this.btnInherit.gameObject.AddComponent<TempClickHandler>().onClick = (()=>{
					if (no_learn_skill) {
						Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_select_err_msg_2"));
					} else {
						Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_select_err_msg_5"));
					}
				});
			}

			// Level-up needs a non-empty slot below max level and a learning item. When disabled,
			// the message is chosen in order empty, max level, no item; for example, empty and max
			// level both true shows msg_4.
			if (!is_empty && !is_max_lv && !no_learn_item) {
				this.btnLvUp.onClick.AddListener(()=>{ this.onLvUp?.Invoke(); });
				this.btnLvUp.image.material = normMat;
			} else {
				this.btnLvUp.image.material = disableMat;
				this.btnLvUp.interactable = false;
				this.btnLvUp.gameObject.AddComponent<TempClickHandler>().onClick = (()=>{
					if (is_empty) {
						Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_select_err_msg_4"));
					} else if (is_max_lv) {
						Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_select_err_msg_1"));
					} else if (no_learn_item) {
						Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_select_err_msg_3"));
					}
				});
			}

			this.anim.SetTrigger("entry");
		}
	}
}
