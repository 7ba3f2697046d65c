/*
 * Reference-counted shared party background: each Create adds one reference and loads the prefab
 * only for the first one. Each Remove drops a reference and destroys the background at zero; a
 * Remove with no background does nothing.
 */
using TALVORA.uGUI;
using UnityEngine;

namespace Peltevex.Game.Party
{

	public class BG : MonoBehaviour
	{
		private static BG instance;
		private int Counter;

		public static void Create()
		{
			if (instance != null)
			{
				instance.Counter++;
				return;
			}

			instance = Sys.UI.Manager.Create<BG>("Prefabs/BG/Party/bg_party", group: "bg_party", layer:Layer.BG);
			instance.Counter++;
		}

		public static void Remove()
		{

			if (instance == null)
			{
				return;
			}

			instance.Counter--;
			if (instance.Counter == 0)
			{
				Destroy(instance.gameObject);
				instance = null;
			}
		}

	}

}
