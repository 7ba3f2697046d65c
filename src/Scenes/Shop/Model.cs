/*
 * Holds the shop scene's banners, product items, recommended id and scene flags. Initialize stores
 * the server data and reorders the items so anything still purchasable comes before sold-out
 * limited items.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Sys;
using Peltevex.Http.Shop;

namespace Peltevex.Scenes.Shop {
    public class Model {
        public bool is_reccomend = true;
        public Http.Tutorial.SCInGameTutorial igt;
        public bool isBuy;
        public bool is_move_boost;
		public bool is_ofr;
        public bool is_new_ofr;

        private SCBanner[] banners;
        public SCBanner[] Banners { get { return banners; } }

        private SCProductItem[] items;
        public SCProductItem[] Items { get { return items; } }

        private long reccomend_id;
        public long Reccomend_id { get { return reccomend_id; } }


        public void Initialize(SCBanner[] banners, SCProductItem[] items, long reccomend_id) {
            this.banners = banners;
            this.items = items;
            this.reccomend_id = reccomend_id;
            SortItems();
        }
        
        /// <summary>
        /// Null items are left as null. Otherwise this is a stable split: unlimited items and
        /// limited items with purchases left keep their order, followed by sold-out items in their
        /// order, so [A sold out, B, C sold out, D] becomes [B, D, A, C].
        /// </summary>
        private void SortItems() {
            if (items == null)
            {
                return;
            }
            List<SCProductItem> ht = new List<SCProductItem>();
            //売り切れ
            List<SCProductItem> soldout_items = new List<SCProductItem>();

            for (int i = 0; i < items.Length; i++) {
                if (items[i].is_buy_limit) {
                    // An item counts as sold out once now_buy_num has reached limit_buy_num.
                    if (items[i].now_buy_num < items[i].limit_buy_num) {
                        ht.Add(items[i]);
                    }
                    else { 
                        soldout_items.Add(items[i]);
                    }
                }
                else {
                    ht.Add(items[i]);   
                }
            }

            if (soldout_items.Count > 0) { 
                for (int j = 0; j < soldout_items.Count; j++) {
                    ht.Add(soldout_items[j]);
                }
            }
            items = ht.ToArray();
        }
    }
}
