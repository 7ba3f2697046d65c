/*
 * Displays a PvP tier badge. Setup finds the tier by id in Context.pvpTier, loads the tier icon
 * and star images, shows the star group matching the tier's star count, sets the point text and
 * colours both texts by rank. Refresh re-runs Setup without animation, while RefreshPoint changes
 * only the number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Http.Pvp;

namespace Peltevex.Game.Pvp
{
    public class IconTierView : MonoBehaviour
    {
        [SerializeField] Animator anim;
        [SerializeField] Text txtPointValue;
        [SerializeField] Text txtPointText;
        [SerializeField] RawImage iconTier;
        [SerializeField] GameObject[] goStar;
        [SerializeField] RawImage[] imgStarRank1;
        [SerializeField] RawImage[] imgStarRank2;
        [SerializeField] RawImage[] imgStarRank3;
        [SerializeField] Color[] colors;

        public static IconTierView Create(int tier_id,int point, Transform parent, bool isAnim = true)
        {
            IconTierView view = Manager.Create<IconTierView>("Prefabs/Pvp/icon_tier", parent);
            view.Setup(tier_id, point, isAnim);
            return view;
        }

        public void Entry()
        {
            anim.SetTrigger("entry");
        }

        public void Out()
        {
            anim.SetTrigger("out");
        }

        public void Refresh(int tier_id, int point)
        {
            Setup(tier_id, point, false);
        }

        public void RefreshPoint(int point)
        {
            txtPointValue.text = point.ToString();
        }

        // =======================================================================

        void Setup(int tier_id, int point, bool isAnim = true)
        {
            // An unknown tier id returns before anything changes, so the previous display, point
            // text included, stays.
            SCBDPvpTier tier = Array.Find(Context.pvpTier, (T) => { return T.id == tier_id; });
            if (tier == null)
            {
                // データ無いとき表示しない(通信エラーの可能性)
                return;
            }

            // アイコン
            ImageLoader.Request(iconTier, Static.GetImageFilePath(Static.Icon.PvpTier, tier.img));

            // ポイント
            txtPointValue.text = point.ToString();

            // goStar is indexed by star count, so a 2-star tier activates goStar[2] and hides the
            // others; null slots are skipped and SetActive runs only when the state actually
            // changes.
            for (int i = 0; i < goStar.Length; ++i)
            {
                if (goStar[i] == null)
                {
                    continue;
                }

                if (goStar[i].activeSelf != (i == tier.star))
                {
                    goStar[i].SetActive(i == tier.star);
                }
            }

            // Star images use the tier's img name in the star icon folder; star counts outside 1
            // to 3 load no star images.
            string starFilePath = Static.GetImageFilePath(Static.Icon.PvpTierStar, tier.img);

            RawImage[] stars = null;
            switch (tier.star)
            {
                case 1:
                    {
                        stars = imgStarRank1;
                    }
                    break;
                case 2:
                    {
                        stars = imgStarRank2;
                    }
                    break;
                case 3:
                    {
                        stars = imgStarRank3;
                    }
                    break;
                default:
                    {
                        stars = null;
                    }
                    break;
            }

            if (stars != null)
            {
                foreach (RawImage img in stars)
                {
                    ImageLoader.Request(img, starFilePath);
                }
            }

            // Rank is 1-based: rank 1 uses colors[0]; a rank outside the array leaves the current
            // colours.
            int i_rank = tier.rank - 1;
            if (i_rank < colors.Length && i_rank >= 0)
            {
                txtPointValue.color = colors[i_rank];
                txtPointText.color = colors[i_rank];
            }

            if (isAnim)
            {
                anim.SetTrigger("entry");
            }
        }
    }
}
