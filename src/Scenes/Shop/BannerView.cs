/*
 * Shows one shop banner image at a time and reports the shown banner's id when it is clicked.
 * Create and UpdateBanner both go through Setup, which resets to the first banner, while ChangeImg
 * switches to another index.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Shop;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Shop {
    using Manager = Peltevex.Sys.UI.Manager;
    public class BannerView : MonoBehaviour {
        [SerializeField] private Button btn_banner;
        [SerializeField] private RawImage rimg;

        private int view_idx;
        private SCBanner[] banners;

        public System.Action<long> onClickBanner;

        public static BannerView Create(SCBanner[] banners, Transform trs) {
            BannerView ret = Manager.Create<BannerView>("Prefabs/Shop/shop_banner", trs, "shop");
            ret.Setup(banners);
            return ret;
        }

        public void UpdateBanner(SCBanner[] banners) {
            Setup(banners);
        }

        public void ChangeImg(int idx) {
            // An index past the end or a null entry is ignored, and the current image and index
            // stay as they are.
            if (idx >= banners.Length || banners[idx] == null) return;
            view_idx = idx;
            ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.ShopBanner, banners[view_idx].img));
        }

        private void Setup(SCBanner[] banners) {
            this.banners = banners;
            view_idx = 0;
            if (banners != null && banners.Length > 0) {
                ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.ShopBanner, banners[view_idx].img));

                // Clearing first keeps repeated UpdateBanner calls from stacking click handlers.
                btn_banner.onClick.RemoveAllListeners();
                btn_banner.onClick.AddListener(() => {
                    // The handler reads this.banners and view_idx when clicked, so it reports
                    // whichever banner ChangeImg last selected.
                    if (onClickBanner != null && this.banners != null && view_idx < this.banners.Length) 
                        onClickBanner(this.banners[view_idx].id);
                });
            }
        }
    }
}
