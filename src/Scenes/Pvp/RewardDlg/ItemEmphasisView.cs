/*
 * Adds the animated highlight marker placed on the player's own reward row. Create picks the class
 * or rank prefab by tab, parents it under the given transform and plays its entry animation.
 * Remove destroys it.
 */
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Pvp;
using Peltevex.Http.Prize;
using Peltevex.Http.Pvp;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Pvp.RewardDlg
{
	public class ItemEmphasisView : MonoBehaviour
	{
		// Animation
		[SerializeField] private Animator anim;

		public static ItemEmphasisView Create(Scene.Tab tab, Transform parent)
		{
			ItemEmphasisView view = null;
			switch (tab)
			{
				case Scene.Tab.Class:
				{
					view = Peltevex.Sys.UI.Manager.Create<ItemEmphasisView>("Prefabs/Pvp/player_emphasis_class", parent, null, null, Layer.UI, false);
					break;
				}
				case Scene.Tab.Rank:
				{
					view = Peltevex.Sys.UI.Manager.Create<ItemEmphasisView>("Prefabs/Pvp/player_emphasis_rank", parent, null, null, Layer.UI, false);
					break;
				}
			}
			view.Setup();
			return view;
		}

		public void Remove()
		{
			// Destroys the whole highlight object. ItemRewardView can also remove it by clearing
			// its cursor root.
			GameObject.DestroyObject(gameObject);
		}

		private void Setup()
		{
			// Clears any pending "out" trigger first, so the entry animation is not overridden.
			anim.ResetTrigger("out");
			anim.SetTrigger("entry");
		}
	}
}
