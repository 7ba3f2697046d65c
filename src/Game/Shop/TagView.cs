/*
 * Creates a shop tag badge whose prefab variant depends on the tag type, and starts its animator
 * in the sold-out or normal state.
 */
namespace Peltevex.Game.Shop {
	using Common;
	using UnityEngine;

	public class TagView : MonoBehaviour {
		[SerializeField] private Animator anim;

		public static TagView Create (int tag_type, bool is_sold_out ,Transform root) {
			var path = "Prefabs/Shop/shop_limit_tag";
			var temp = (Static.TagType)tag_type;
			switch (temp) {
				case Static.TagType.Special:
				case Static.TagType.Popular: {
					path += "_01";
					break;
				}
				case Static.TagType.EndTime:
				case Static.TagType.Limit:
				case Static.TagType.Coming: {
					path += "_00";
					break;
				}
				// Empty and any other unlisted tag type produce no view, so callers must accept
				// null.
				default: {
					return null;
				}
			}

			var go = Sys.UI.Manager.Create<TagView>(path, root);
			go.Setup(is_sold_out);
			return go;
		}

		public void Delete () {
			Destroy(gameObject);
		}

		private void Setup (bool is_sold_out) {
			if (is_sold_out) {
				this.anim.SetTrigger("soldout");
			} else {
				this.anim.SetTrigger("normal");
			}
		}
	}
}
