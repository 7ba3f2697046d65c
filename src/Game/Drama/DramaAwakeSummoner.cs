/*
 * Shows the summoner awakening popup. It finds the summoner for awake_id, builds its portrait
 * unless in editor mode, and fills in the name text and the max level before and after awakening.
 * Tapping the wall raises onClose.
 */
using Peltevex.Common;
using Peltevex.Game.Chara;
using Peltevex.Http.Summoner;
using Peltevex.Sys.UI;
using UnityEngine;
using Peltevex.Common.UI;
using UnityEngine.UI;
using Peltevex.Sys.Sound.SE;

namespace Peltevex.Game.Drama
{
	public class DramaAwakeSummoner : MonoBehaviour
	{
		public System.Action onClose = null;
		public bool isEditor_ = false;

		[SerializeField]
		Animator anim = null;
		[SerializeField]
		Wall wall = null;
		[SerializeField]
		Text name_ = null;
		[SerializeField]
		Transform summoner_root = null;
		[SerializeField]
		Text before_lv = null;
		[SerializeField]
		Text after_lv = null;
		ButtonNext btn_next = null;


		public static DramaAwakeSummoner Create(Transform root, int awake_id, string face_id, bool is_editor)
		{
			DramaAwakeSummoner d = Peltevex.Sys.UI.Manager.Create<DramaAwakeSummoner>
			(
				"Prefabs/Drama/drama_awake_summoner",
				root
			);
			d.Setup(awake_id, face_id, is_editor);

			return d;
		}

		public void Setup(int awake_id, string face_id, bool is_editor)
		{
			isEditor_ = is_editor;
			// An empty or null face ID falls back to the "idle" animation.
			string anim_name = string.IsNullOrEmpty(face_id) ? "idle" : face_id;

			//召喚主取得
			SCBD summoner = Context.FindSummoner(awake_id);
			// If no summoner is found, the texts keep their prefab content, but the wall and the
			// entry animation are still set up.
			if (summoner != null)
			{
				if (isEditor_) {
				} else {
					Chara.View v = Chara.View.Create(summoner.img, summoner_root, "drama", anim_name);
				}

				name_.text = TALVORA.Text.Manager.GetText("drama_awaken_desc", summoner.HN);
				before_lv.text = summoner.max_lv.ToString();
				after_lv.text = summoner.awaken_max_lv.ToString();
			}

			//wall
			wall.onClick = () => {
				if (onClose != null) { onClose(); }
			};

			//開始
			anim.SetTrigger("entry");
		}
	}
}
