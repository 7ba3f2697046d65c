// Model.cs

using UnityEngine;
using Peltevex.Game;

namespace Peltevex.Scenes.SpecialOffer {

    /// <summary>
    /// Holds the pack and growth-offer arrays that Scene.Connect stores from the offer response.
    /// </summary>
    public class Model
    {
        #region Prop.

        public Http.Shop.SCProductItem[] Packs
        {
            get { return this.packs; }
            set { this.packs = value; }
        }

        public Http.Offer.SCGrowupOffer[] Growup_offers
        {
            get { return this.growup_offers; }
            set { this.growup_offers = value; }
        }

        #endregion

        #region Field
        private Http.Shop.SCProductItem[] packs = null;
        private Http.Offer.SCGrowupOffer[] growup_offers = null;

        #endregion

        /// <summary>
        /// Replaces the first stored growth offer with the same product_id, keeping its position in
        /// the array.
        /// </summary>
        public void UpdateOffer( Http.Offer.SCGrowupOffer update )
        {
            var index = System.Array.FindIndex( growup_offers, T => T.product_id == update.product_id );

            this.growup_offers[index] = update;
        }
    }

}
