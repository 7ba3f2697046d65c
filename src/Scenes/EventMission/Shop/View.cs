/*
 * Builds the event shop screen from its prefab in the "eventmission_shop" group and fills a
 * reusable scroll list in which each row shows two items from model_.response.item_list. Row
 * clicks are forwarded to the public onClick. An overlay resource view is built from
 * model_.response.event_item. Refresh swaps the model, redraws the rows and rebuilds the resource
 * view.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Shop;
using Peltevex.Game.PlayerInfo;
using System;

namespace Peltevex.Scenes.EventMission.Shop
{
    /// <summary>
    /// アウトゲームショップシーン-表示.
    /// </summary>
    public class View : Utility.MVC.View
    {
        //=========================================================================
        // 定数
        //=========================================================================
        public Action<SCProductItem> onClick = null;

        //=========================================================================
        // 変数(SerializeField)
        //=========================================================================
        [SerializeField] Animator anim;
        /// <summary>
        /// Each scroll row hosts a LineView covering two consecutive items.
        /// </summary>
        [SerializeField] ReuseScroll rscr;

        //=========================================================================
        // 変数(Private)
        //=========================================================================
        private Model model_;

        /// <summary>
        /// リソースビュー
        /// </summary>
        private ResourceView resourceView_;

        #region セットアップ
        /// <summary>
        /// 生成
        /// </summary>
        public static View Create(Model model)
        {
            var view = Sys.UI.Manager.Create<View>(
                "Prefabs/EventMission/Shop/evemt_trading _ui",
                root: null,
                group: "eventmission_shop");

            view.Setup(model);

            return view;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Refresh(Model model)
        {
            this.model_ = model;

            this.rscr.Refresh();

            SetResourceView();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup(Model model)
        {
            // model_ must be set first, since SetupList and SetResourceView read the field rather
            // than the parameter.
            this.model_ = model;

            SetupList(model);

            SetResourceView();

            anim.SetTrigger("entry");
        }

        /// <summary>
        /// リストセットアップ
        /// </summary>
        private void SetupList(Model model)
        {
            rscr.Clear();
            rscr.onStartItem = _setup;
            rscr.onUpdateItem = _refresh;
            // The row count is the item count divided by two, rounded up: 5 items give (5+1)/2 = 3
            // rows, the last holding one item, and an empty list gives 0 rows.
            int list_count = (model_.response.item_list.Length + 2 - 1) / 2;
            rscr.Setup(list_count, 0);
        }

        /// <summary>
        /// [ReuseScroll.onStartItem] アイテム作成時コールバック
        /// </summary>
        void _setup(int idx, GameObject go)
        {
            var view = go.GetComponent<LineView>();
            // Row idx starts at item idx * 2, so row 2 begins at item 4.
            view.Setup(model_, model_.response.item_list, idx * 2);
            // The forwarder checks onClick at click time, so a handler assigned after Create still
            // receives clicks.
            view.onClick = (item) =>
            {
                if (onClick != null)
                {
                    onClick(item);
                }
            };
        }

        /// <summary>
        /// [ReuseScroll.onUpdateItem] アイテム更新時コールバック
        /// </summary>
        void _refresh(int idx, GameObject go)
        {
            var view = go.GetComponent<LineView>();
            // Recycled rows get their item slice refreshed and the forwarder attached again.
            view.Refresh(model_.response.item_list, idx * 2);
            view.onClick = (item) =>
            {
                if (onClick != null)
                {
                    onClick(item);
                }
            };
        }
        
        /// <summary>
        /// リソースビューのセットアップ
        /// </summary>
        void SetResourceView()
        {
            // The previous resource view is destroyed before a new one is created, so repeated
            // Refresh calls leave a single overlay.
            if (resourceView_ != null)
            {
                Destroy(resourceView_.gameObject);
            }
            string resourceName = global::Peltevex.Game.EventMission.Utility.GetEventResourceItemName(model_.evt_id);
            // The resource name is chosen by event id, and the view is parented to this transform
            // on the Overlay layer.
            resourceView_ = ResourceView.CreateSingle(resourceName, model_.response.event_item, transform, TALVORA.uGUI.Layer.Overlay);
        }
        #endregion
    }
}
