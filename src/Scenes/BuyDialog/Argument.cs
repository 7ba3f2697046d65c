/*
 * Carries the product to buy, and whether it is a PVP exchange, into the BuyDialog scene; the
 * constructor does not set gacha_data.
 */
using Peltevex.Http.Shop;
using Peltevex.Http.Offer;

namespace Peltevex.Scenes.BuyDialog
{
    /// <summary>
    /// BuyDialog argument.
    /// </summary>
    public class Argument
    {
        public SCProductItem item;
        public SCOfferGacha  gacha_data;
        public bool          isPvp;

        public Argument(SCProductItem item, bool isPvp = false)
        {
            this.item = item;
            this.isPvp = isPvp;
        }
    }
} // Peltevex.Scenes.BuyDialog
