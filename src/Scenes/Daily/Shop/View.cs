/*
 * Main daily shop screen: a reuse scroll of LineView rows, a reset countdown, a refresh button
 * with its CP price, and an upgrade button with a badge. Refresh with arguments rebuilds the
 * scroll from a new item array, binding row handlers that forward buy and detail taps to onBuy and
 * onDetail. The parameterless Refresh only reruns row updates on the current rows. Setup wires the
 * two buttons once and then calls Refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Daily.Shop
{
    public class View : Utility.MVC.View
    {
        public Action onUpdate;

        public Action onUpgrade;

        public Action<Http.Daily.SCItem> onBuy;

        public Action<Http.Prize.SCPrizeEx> onDetail;

        [SerializeField]
        private Animator anim;

        [SerializeField]
        private Button btnUpdate;

        [SerializeField]
        private Game.RestTimeView restTimeView;

        [SerializeField]
        private TextWithRawImage txtPrice;

        [SerializeField]
        private ReuseScroll rscr;

        [SerializeField]
        private Game.Facility.UpgradeBtnView btnUpgrade;

        public static View Create(Http.Daily.SCItem[] items, int update_price, long update_ts, bool isUpgradeBadge)
        {
            var view = Sys.UI.Manager.Create<View>("Prefabs/Daily/Shop/daily_shop_ui", null,
                "daily_shop", null, Layer.UI);
            view.Setup(items, update_price, update_ts, isUpgradeBadge);
            return view;
        }

        public void Refresh(Http.Daily.SCItem[] items, int update_price, long update_ts)
        {
            // Clears the old rows before the new array is bound, so no row keeps handlers that
            // point at the previous lineup.
            rscr.Clear();

            restTimeView.Setup(update_ts, null, false, -1, Common.Static.TimeFormat.HHMMSS);
            // Row idx starts at item idx * NUM, so row 2 shows items 4 and 5. onStartItem creates
            // a row's item views, and onUpdateItem reuses them when the scroll recycles a row for
            // another index.
            Action<int, GameObject> _onStartItem = (idx, go) =>
            {
                var view = go.GetComponent<LineView>();
                view.Setup(items, idx * LineView.NUM);
                view.onClick = (_item) =>
                {
                    if (onBuy != null)
                    {
                        onBuy(_item);
                    }
                };
                view.onClickItem = (_prize) =>
                {
                    if (onDetail != null)
                    {
                        onDetail(_prize);
                    }
                };
            };
            Action<int, GameObject> _onUpdateItem = (idx, go) =>
            {
                var view = go.GetComponent<LineView>();
                view.Refresh(items, idx*LineView.NUM);
                view.onClick = (_item) =>
                {
                    if (onBuy != null)
                    {
                        onBuy(_item);
                    }
                };
                view.onClickItem = (_prize) =>
                {
                    if (onDetail != null)
                    {
                        onDetail(_prize);
                    }
                };
            };

            rscr.onStartItem = _onStartItem;
            rscr.onUpdateItem = _onUpdateItem;

            Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.DailyShop, transform, Layer.Overlay);

            TextManager.SetTextRaw(txtPrice, TALVORA.Text.Manager.GetText("game_icon_num", new object[] { "item_ic_cp", update_price }));

            // Ceiling division: 5 items with NUM 2 give (5 + 1) / 2 = 3 rows, 4 items give 2, and
            // 0 items give 0.
            rscr.Setup((items.Length + LineView.NUM - 1) / LineView.NUM);
        }

        public void Refresh()
        {
            rscr.Refresh();
        }

        public void SetUpgradeBadge(Http.Facility.SCFacility ugFac)
        {
            if (btnUpgrade != null)
            {
                // A null facility shows no badge.
                btnUpgrade.SetBadge(ugFac != null ? ugFac.CanUpgrade() : false);
            }
        }

        private void Setup(Http.Daily.SCItem[] items, int update_price, long update_ts, bool isUpgradeBadge)
        {
            btnUpdate.onClick.AddListener(() => 
            {
                if (onUpdate != null)
                {
                    onUpdate();
                }
            });

            btnUpgrade.Setup(() => 
            {
                if (onUpgrade != null)
                {
                    onUpgrade();
                }
            });
            // The starting badge comes from the caller; later changes go through SetUpgradeBadge.
            btnUpgrade.SetBadge(isUpgradeBadge);

            Refresh(items, update_price, update_ts);

            anim.SetTrigger("entry");
        }
    }
}
