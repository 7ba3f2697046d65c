/*
 * Shows a pointer hint. A vertical flip loads the point_reverce prefab instead of point. Setup
 * then hides every text object, shows index 1 for a horizontal flip or index 0 otherwise, and
 * plays the entry animation. Clear fires the out trigger and destroys the object.
 */
using UnityEngine;
using URI = UnityEngine.RectTransform;
using TALVORA;
using TALVORA.uGUI;

namespace Peltevex.Game.Drama
{
	public class PointView : MonoBehaviour
	{
		[SerializeField]
		private Animator anim;

		[SerializeField]
		private GameObject[] txts;


		public static PointView Create(Transform root, bool is_turn_ver = false,bool is_turn_hor = false)
		{
			string prefab_name = "Prefabs/Drama/point";
			if (is_turn_ver)
				prefab_name = "Prefabs/Drama/point_reverce";

			PointView ret = Sys.UI.Manager.Create<PointView>(prefab_name, root);

			ret.Setup(is_turn_ver,is_turn_hor);

			return ret;
		}

		public void Clear()
		{
		    anim.SetTrigger("out");
		    Destroy(this.gameObject);
		}

        private void Setup(bool is_turn_ver,bool is_turn_hor)
		{
            for(int i = 0; i < txts.Length; i++)
            {
                    txts[i].SetActive(false);
            }
            if (is_turn_hor)
            {
                // A horizontal flip writes 180 into the rotation's y component, keeping x and z
                // and setting w to 0.
                this.gameObject.transform.rotation = new Quaternion(this.gameObject.transform.rotation.x, 180, this.gameObject.transform.rotation.z, 0);
                txts[1].SetActive(true);
            }
            else
            {
                txts[0].SetActive(true);
            }
            anim.SetTrigger("entry");
		}
	}
}
