/*
 * Shows the "how to get by fusion" card for a devil. For two-race fusion it lists each race pair
 * as an ItemView, with a LineView divider between entries; for multi-race fusion it hides the
 * list. The go button raises onFusionMulti with the devil's id, or onFusionTwo.
 */
using TALVORA.Text;
using Peltevex.Common;
using Peltevex.Http.Devil;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Peltevex.Game.DevilHowTo.Fusion
{
	public class GetItemView: MonoBehaviour {
		[SerializeField] private Text txt_title;
		[SerializeField] private Text txt_chapter;
		[SerializeField] private Transform trs_content;
		[SerializeField] private Animator anim;
		[SerializeField] private Button btn_go;
		[SerializeField] private GameObject go_lock;

		public Action<int> onFusionMulti;
		public Action onFusionTwo;

		public static GetItemView Create(SCDevil devil, int[][] races, bool is_multi_race, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<GetItemView> ("Prefabs/DevilHowTo/devil_fusion_how_to_get_item", root);
			view.Setup(devil, races, is_multi_race);
			return view;
		}

		public void Setup(SCDevil devil, int[][] races, bool is_multi_race)
		{
			anim.SetTrigger ("entry");
			Setting (devil, races, is_multi_race);
		}

		/// <summary>
		/// Only replays the entry animation; the texts, list and button are not rebuilt from the
		/// arguments.
		/// </summary>
		public void Refresh(SCDevil devil, int[][] races, bool is_multi_race)
		{
			anim.SetTrigger ("entry");
		}

		private void Setting(SCDevil devil, int[][] races, bool is_multi_race)
		{
			txt_title.text = TALVORA.Text.Manager.GetText ("devil_howto_fusion_title");
			txt_chapter.text = TALVORA.Text.Manager.GetText (is_multi_race ? "devil_howto_fusion_multi" : "devil_howto_fusion_two");

			if (is_multi_race) {
				trs_content.gameObject.SetActive (false);
			} else {
				// Puts a divider before every pair except the first, so three pairs give three
				// rows and two lines.
				bool is_first = true;
				trs_content.gameObject.SetActive (true);
				foreach (var race in races) {
					if (!is_first) {
						LineView.Create (trs_content);
					} else {
						is_first = false;
					}
					// Each race entry is read as a pair of race ids at indices 0 and 1.
					ItemView.Create (race[0], race[1], trs_content);
				}
			}

			go_lock.SetActive (false);
			// Old listeners are removed first so that repeated setup does not stack click
			// handlers.
			btn_go.onClick.RemoveAllListeners ();
			btn_go.onClick.AddListener (() => {
				if (is_multi_race) {
					if (onFusionMulti != null) {
						onFusionMulti(devil.id);
					}
				} else {
					if (onFusionTwo != null) {
						onFusionTwo();
					}
				}
			});
		}
	}

}
