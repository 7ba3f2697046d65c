/*
 * Shows a drama panel that introduces one summoner. Create builds it from a prefab under the given
 * parent and runs Setup. Setup looks the summoner up by id, spawns its character view with the
 * requested face (unless running in the editor) and shows its name. Both the next button and the
 * wall button call onClose, so the caller assigns onClose to react when the panel is dismissed.
 * The entry animation starts last.
 */
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Chara;
//---------------------------------------------

namespace Peltevex.Game.Drama
{
	public class DramaGetSummoner : MonoBehaviour
	{
        [SerializeField]
        private Animator anim;
		[SerializeField]
		private Button btnWall = null;
		[SerializeField]
        private Transform summoner_root;
        [SerializeField]
        private Text name_;
		[SerializeField]
		private Transform btn_next_root;
		ButtonNext btn_next;
		public System.Action onClose = null;

		// Editor上であるか
		public bool isEditor_ = false;

        public static DramaGetSummoner Create(Transform root, int summoner_id, string face_id, bool is_editor)
        {
            DramaGetSummoner em = Sys.UI.Manager.Create<DramaGetSummoner>("Prefabs/Drama/drama_get_summoner", root);
			em.Setup(summoner_id, face_id, is_editor);
            return em;
        }
		public void Setup(int summoner_id, string face_id, bool is_editor)
        {
			isEditor_ = is_editor;

			// An empty or null face_id falls back to "idle".
			string face = "idle";
			if (!string.IsNullOrEmpty (face_id)) {
				face = face_id;
			}

			Http.Summoner.SCBD summoner = Common.Context.FindSummoner(summoner_id);
			// For an unknown id, no view or name is set, but the buttons are still wired, so the
			// panel can still be closed.
			if (summoner != null) {
				// In editor mode the character view is skipped and only the name is filled in.
				if (!isEditor_) {
					Chara.View.Create (summoner.img, summoner_root, "drama", face);
				}
				name_.text = summoner.HN;
			}

			btn_next = ButtonNext.Create(btn_next_root);
			// onClose is read at click time, so it can be assigned after Create returns.
			btn_next.onClick = () =>
			{
				if (onClose != null)
					onClose();
			};

			btnWall.onClick.AddListener(() => 
			{
				if (onClose != null)
				{
					onClose();
				}
			});

			anim.SetTrigger ("entry");
		}
	}
}
