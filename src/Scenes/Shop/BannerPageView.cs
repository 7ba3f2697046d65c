/*
 * Creates one dot from the shop prefab under a given parent and shows its highlighted child only
 * when is_on is true.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Shop;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Shop {
    using Manager = Peltevex.Sys.UI.Manager;
    public class BannerPageView : MonoBehaviour {
        [SerializeField] private GameObject on_item;

        public static BannerPageView Create(bool is_on, Transform trs) {
			BannerPageView ret = Manager.Create<BannerPageView>("Prefabs/Shop/shop_banner_page_dot", trs, "shop");
            ret.Setup(is_on);
            return ret;
        }

        /// <summary>
        /// Can be called again on an existing dot to switch the highlight on or off.
        /// </summary>
        public void Setup(bool is_on) {
            on_item.SetActive(is_on);
        }
    }
}
