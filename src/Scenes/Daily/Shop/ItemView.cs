/*
 * Draws one daily shop offer: image, name, description, a buy button with the price, magatama
 * rarity, and bought or affordable state. Create builds the object once through Setup, which also
 * makes the buy button and plays the entry animation. Refresh reuses the same object for another
 * item through SetupCore and plays the stay animation. Buy presses go to onClick with the item,
 * and taps or long presses on the item area go to onClickItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Daily.Shop
{
    public class ItemView : MonoBehaviour
    {
        /// <summary>
        /// Receives the current item when the buy button's press handler fires.
        /// </summary>
        public Action<Http.Daily.SCItem> onClick;
        public Action<Http.Prize.SCPrizeEx> onClickItem;

        [SerializeField]
        private Animator anim;

        [SerializeField]
        private RawImage rimg, rimgMgtmSeries;

        [SerializeField]
        private Texture2D texDummy;

        [SerializeField]
        private Text txtName;

        [SerializeField]
        private TALVORA.uGUI.TextHyphenation txtDesc;

        [SerializeField]
        private Common.UI.LongPressEvent evt;

        [SerializeField]
        private Transform trsMgtmRarityRoot;

        [SerializeField]
        private Transform trsButtonRoot;

        private Game.Magatama.RarityView rarityView;
        private Common.UI.ButtonResource btnBuy;

        public static ItemView Create(Http.Daily.SCItem item, Transform root)
        {
            var view = Sys.UI.Manager.Create<ItemView>("Prefabs/Daily/Shop/daily_shop_item", root, null, null, TALVORA.uGUI.Layer.UI);
            view.Setup(item);
            return view;
        }

        public void Refresh(Http.Daily.SCItem item)
        {
            SetupCore(item);

            anim.SetTrigger("stay");
        }

        private void Setup(Http.Daily.SCItem item)
        {
            // The handler passed here only shows a fly text: the buy-limit message when the item
            // is bought, otherwise the not-enough-macca message.
            btnBuy = Common.UI.ButtonResource.Create(TALVORA.Text.Manager.GetText("daily_shop_btn_buy"), string.Empty,
                Common.UI.ButtonResource.TextColor.Gold, null, () =>
            {
                if (item.is_bought)
                {
                    Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("game_less_buy_limit"));
                }
                else
                {
                    Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("game_less_macca"));
                }
            }, trsButtonRoot, "daily_shop", Common.UI.ButtonResource.Size.Small, Common.SE.Cue.DecideNormal);

            SetupCore(item);
            
            anim.SetTrigger("entry");
        }

        private void SetupCore(Http.Daily.SCItem item)
        {
            // Rebinding replaces the closure from the previous item, so a reused view reports the
            // item it now shows.
            btnBuy.onClick = () =>
            {
                if (onClick != null)
                {
                    onClick(item);
                }
            };

            btnBuy.TextValue = TALVORA.Text.Manager.GetText("game_icon_num", new object[] { "item_ic_gold", item.price });

            // Placeholders go in first, so a failed lookup or a slow load never leaves the
            // previous item's images showing.
            rimg.texture = texDummy;
            rimgMgtmSeries.texture = texDummy;

            string name, imgUrl, mgtmSeriesImgUrl;
            // When the lookup fails both images keep the placeholder, but the name is still
            // assigned from the out parameter.
            if (Common.Context.PrizeToString(item, out name, out imgUrl, out mgtmSeriesImgUrl))
            {
                Common.UI.ImageLoader.Request(rimg, imgUrl);
                Common.UI.ImageLoader.Request(rimgMgtmSeries, mgtmSeriesImgUrl);
            }

            string description;
            Common.Context.PrizeToDesc(item, out description);

            txtName.text = name;
            txtDesc.Text = description;

            // The bought mark is reset first because the view may be reused from a bought item.
            // Bought is checked before price: a price of 500 with 300 macca greys the button
            // without the bought mark.
            btnBuy.SetBought(false, false);
            if (item.is_bought)
            {
                btnBuy.SetGrayScale(true);
                btnBuy.SetBought(true, false);
            }
            else if (item.price > Game.PlayerInfo.Model.User.mc)
            {
                btnBuy.SetGrayScale(true);
            }
            else
            {
                btnBuy.SetGrayScale(false);
            }

            // The rarity view is created lazily on the first magatama item, then reused, and
            // hidden for other prizes.
            if (item.mgtm != null)
            {
                var mgtm = Common.Context.FindMagatama(item.mgtm.id);
                if (rarityView == null)
                {
                    rarityView = Game.Magatama.RarityView.Create(mgtm.rarity, trsMgtmRarityRoot);
                }
                else
                {
                    rarityView.Setup(mgtm.rarity);
                    rarityView.gameObject.SetActive(true);
                }
            }
            else
            {
                if (rarityView != null)
                {
                    rarityView.gameObject.SetActive(false);
                }
            }

            // Old listeners are removed so a reused view does not stack handlers from earlier
            // items. A tap and a long press both report the item.
            evt.onClick.RemoveAllListeners();
            evt.onClick.AddListener(() => {
                if (onClickItem != null)
                {
                    onClickItem(item);
                }
            });

            evt.onLongPress.RemoveAllListeners();
            evt.onLongPress.AddListener(() => {
                if (onClickItem != null)
                {
                    onClickItem(item);
                }
            });
        }
    }
}
