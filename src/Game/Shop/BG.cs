/*
 * Keeps one shared shop background with a reference count. Create either loads the prefab or
 * raises the count, and Remove lowers the count and destroys the object at zero, so the calls must
 * be paired.
 */
using UnityEngine;

namespace Peltevex
{
	namespace Game
	{
		namespace Shop
		{
			public class BG : MonoBehaviour
			{
				private static BG instance;

				private int Counter;

				public static void Create()
				{
					if (instance != null) {
						instance.Counter++;
						return;
					}
					instance = Peltevex.Sys.UI.Manager.Create<BG>( "Prefabs/BG/Shop/shop_bg", null, "bg_shop", null, TALVORA.uGUI.Layer.BG, true );
					instance.Counter++;
				}

				public static void Remove()
				{
					if (instance == null)
						return;
					
					instance.Counter--;
					
					// Once the count reaches zero, instance is cleared, so any further Remove
					// returns early.
					if (instance.Counter == 0) {
						Destroy(instance.gameObject);
						instance = null;
					}
				}
			}
		}
	}
}
