/*
 * Reference-counts one shared park background. Create builds it on the first call and otherwise
 * increments the count. Remove decrements it and destroys the background at zero; two Creates and
 * then one Remove keep it alive.
 */
namespace Peltevex.Scenes.BattleParkParty
{
    public class BG : UnityEngine.MonoBehaviour
    {
		static BG instance;


		int Counter;

		public static void Create()
		{
			if(instance != null) {
				instance.Counter += 1;
				return;
			}
			instance = Peltevex.Sys.UI.Manager.Create<BG>("Prefabs/BG/Park/park_bg", null, "bg_park", null, TALVORA.uGUI.Layer.BG);
			instance.Counter += 1;
		}
		public static void Remove()
		{
			if(instance == null) { return; }
			instance.Counter--;
			if(instance.Counter == 0) {
				UnityEngine.Object.Destroy(instance.gameObject);
				instance = null;
			}
		}

    }
}
