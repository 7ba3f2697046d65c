/*
 * Wraps the skill-learn select prefab: Create builds it under a parent and hides it, Set
 * re-parents and shows it with the "entry" animation, Show replays that animation in place, and
 * Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Learn {
	public class SkillMenuSelectView : MonoBehaviour {
		[SerializeField] Animator		anim			= null;

		// メニューを作成
		public static SkillMenuSelectView Create(Transform parent) {
			var v = Sys.UI.Manager.Create<SkillMenuSelectView>("Prefabs/Learn/skill_learn_select_item", parent, null, null, TALVORA.uGUI.Layer.UI);
			v.Hide();
			return v;
		}

		// 表示
		public void Set(Transform parent) {
			this.gameObject.SetActive(true);
			Utility.ObjectUtil.setParentIdentify(this.gameObject.transform, parent);
			// Resetting first clears any trigger still pending from an earlier call before it is
			// set again.
			anim.ResetTrigger("entry");
			anim.SetTrigger("entry");
		}
		// 非表示
		public void Hide() {
			this.gameObject.SetActive(false);
		}
		// スキルを飛ばしたときに手動で表示にする
		public void Show() {
			this.gameObject.SetActive(true);
			anim.ResetTrigger("entry");
			anim.SetTrigger("entry");
		}
	}
}
