/*
 * Shows a touch hint from the touch prefab. The flag-based Create shows exactly one text object by
 * orientation: 0 for none, 1 for horizontal, 2 for vertical and 3 for both. A horizontal flip also
 * sets the rotation's y component to 180. The Vector3 Create only plays the entry animation. Clear
 * fires the out trigger and destroys the object.
 */
using UnityEngine;
using URI = UnityEngine.RectTransform;
using TALVORA;
using TALVORA.uGUI;

namespace Peltevex.Game.Drama
{
	public class TouchView : MonoBehaviour
	{
		[SerializeField]
		private Animator anim;

		[SerializeField]
		private GameObject[] txts;


		public static TouchView Create(Transform root, bool is_turn_ver = false,bool is_turn_hor = false)
		{
			TouchView ret = Sys.UI.Manager.Create<TouchView>("Prefabs/Drama/touch", root);

			ret.Setup(root, is_turn_ver, is_turn_hor);

			return ret;
		}

        public static TouchView Create(Transform root, Vector3 rts)
        {
            TouchView ret = Sys.UI.Manager.Create<TouchView>("Prefabs/Drama/touch", root);

            ret.Setup(root, rts);

			return ret;
        }

		public void Clear()
		{
		    anim.SetTrigger("out");
		    Destroy(this.gameObject);
		}

        private void Setup(Transform root, bool is_turn_ver, bool is_turn_hor)
		{
            // Hiding everything first means only the chosen entry is shown. txts needs at least
            // four entries.
            for(int i = 0; i < txts.Length; i++)
            {
                    txts[i].SetActive(false);
            }
            if (is_turn_hor)
            {
                // Keeps the current x and z, sets y to 180 and sets w to 0.
                this.gameObject.transform.rotation = new Quaternion(this.gameObject.transform.rotation.x, 180, this.gameObject.transform.rotation.z, 0);
                if(is_turn_ver)
                {
                    txts[3].SetActive(true);
                }
                else
                {
                    txts[1].SetActive(true);
                }
            }
            else
            {
                if(is_turn_ver)
                {
                    txts[2].SetActive(true);
                }
                else
                {
                    txts[0].SetActive(true);
                }

            }
            anim.SetTrigger("entry");
        }

        private void Setup(Transform root, Vector3 rts)
        {
            anim.SetTrigger("entry");
        }
	}
}
