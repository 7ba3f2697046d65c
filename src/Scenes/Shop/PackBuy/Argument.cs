/*
 * Carries the product for the pack purchase scene plus two flags that default to false; the shop
 * sets is_trade for recommended items with more than one prize.
 */
using Peltevex.Game;
using Peltevex.Http.Shop;

namespace Peltevex.Scenes.Shop.PackBuy {
    public class Argument {
        public SCProductItem item;
        public bool is_trade;
        public bool is_home;

        public Argument(SCProductItem item, bool is_trade = false, bool is_home = false) {
            this.item = item;
            this.is_trade = is_trade;
            this.is_home = is_home;
        }

    }
}
