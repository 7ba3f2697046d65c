// View.cs

using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using System.Collections.Generic;

namespace Peltevex.Scenes.SpecialOffer {
	/// <summary>
	/// The offer dialog. It builds one ItemView per pack and growth offer under trs_item, newest
	/// first across both kinds, and relays their events.
	/// </summary>
	public class View : Utility.MVC.View
    {
		/// <summary>
		/// Raised by the trade button.
		/// </summary>
		public System.Action            onClickTrade = null;

		public System.Action< Http.Item.SCPack > onBuy = null;

		public System.Action< Http.Offer.SCGrowupOffer > onBuyGrowup = null;

		public System.Action< Http.Prize.SCPrize > onPrize = null;

        #region Prop.

        #endregion

        #region Field

        [SerializeField]
        private Animator anim = null;

        [SerializeField]
        private Button   btn_trade = null;

        [SerializeField]
        private Transform trs_item = null;

        #endregion



        #region Method

        /// <summary>
        /// 生成
        /// </summary>
        public static View Create(
            Http.Shop.SCProductItem[] packs,
            Http.Offer.SCGrowupOffer[] growup_offers
        )
        {
            // Opens on the overlay layer in the special_offer group, so the scene's group clear
            // removes it.
            var component = Sys.UI.Manager.Create<View>( "Prefabs/SpecialOffer/special_offer_dialog_buy", null, "special_offer", null, TALVORA.uGUI.Layer.Overlay, true );

            component.Setup( packs, growup_offers );

            return component;
        }

        /// <summary>
        /// Sorts each list by create_ts, newest first, then merges the two lists so cards are
        /// created in one newest-first order.
        /// </summary>
        private void Setup(
            Http.Shop.SCProductItem[] packs,
            Http.Offer.SCGrowupOffer[] growup_offers
        )
        {
            this.btn_trade.onClick.AddListener( () =>
                    {
                        if( this.onClickTrade != null )
                        {
                            this.onClickTrade.Invoke();
                        }
                    });

            this.anim.SetTrigger("entry");

            List<Http.Shop.SCProductItem> packList = new List<Http.Shop.SCProductItem>();
            if( packs != null )
            {
                packList.AddRange( packs );

                // The comparator returns 1 when b is newer, so later stamps come first; e.g. 300,
                // 100, 200 sorts to 300, 200, 100.
                packList.Sort( (Http.Shop.SCProductItem a, Http.Shop.SCProductItem b) =>
                        {
                            if( b.create_ts == a.create_ts ) return 0;
                            return b.create_ts > a.create_ts ? 1 : -1;
                        } );

                // With no growth offers, the packs are laid out alone and the merge is skipped.
                if( growup_offers == null || growup_offers.Length <= 0 )
                {
                    this.SetupPacks( packList );
                    return;
                }
            }

            List<Http.Offer.SCGrowupOffer> growupOfferList = new List<Http.Offer.SCGrowupOffer>();
            if( growup_offers != null )
            {
                growupOfferList.AddRange( growup_offers );

                growupOfferList.Sort( (Http.Offer.SCGrowupOffer a, Http.Offer.SCGrowupOffer b) =>
                        {
                            if( b.create_ts == a.create_ts ) return 0;
                            return b.create_ts > a.create_ts ? 1 : -1;
                        } );

                // With no packs, the growth offers are laid out alone.
                if( packs == null || packs.Length <= 0 )
                {
                    this.SetupGrowupOffers( growupOfferList );
                    return;
                }
            }

            // Merge step: take whichever head is newer, and give ties to the growth offer. E.g.
            // packs 300, 100 with offer 200 yields pack 300, offer 200, then pack 100 from the
            // leftover call.
            while( packList.Count > 0 && growupOfferList.Count > 0 )
            {
                if( packList[0].create_ts > growupOfferList[0].create_ts )
                {
                    if( packList[0] == null ) continue;

                    this.SetupPack( packList[0], packList[0].is_new );

                    packList.RemoveAt( 0 );
                }
                else
                {
                    this.SetupGrowupOffer( growupOfferList[0] );

                    growupOfferList.RemoveAt( 0 );
                }
            }

            // Whatever one list still holds after the other runs out is appended in its sorted
            // order.
            if( packList.Count > 0 )
            {
                this.SetupPacks( packList );
            }

            if( growupOfferList.Count > 0 )
            {
                this.SetupGrowupOffers( growupOfferList );
            }
        }

        private void SetupPacks( List<Http.Shop.SCProductItem> pack_list )
        {
            for( int i = 0; i < pack_list.Count; ++i )
            {
                this.SetupPack( pack_list[i], pack_list[i].is_new );
            }
        }

        private void SetupPack( 
            Http.Shop.SCProductItem pack_,
            bool is_new
        )
        {
            // Cards are created under trs_item in call order.
            var item = ItemView.Create( pack_, is_new, this.trs_item );

            // The card's events go through this view's delegates, which are read when the event
            // fires. Handlers assigned after Create are therefore still reached.
            item.onBuy = (Http.Item.SCPack pack) =>
            {
                if( this.onBuy != null ) this.onBuy( pack );
            };

            item.onPrize = ( Http.Prize.SCPrize prize ) =>
            {
                if( this.onPrize != null ) this.onPrize( prize );
            };
        }

        private void SetupGrowupOffers( List<Http.Offer.SCGrowupOffer> grow_up_offer_list )
        {
            for( int i = 0; i < grow_up_offer_list.Count; ++i )
            {
                // Null offers are skipped.
                if( grow_up_offer_list[i] == null ) continue;
                this.SetupGrowupOffer( grow_up_offer_list[i] );
            }
        }

        private void SetupGrowupOffer(
            Http.Offer.SCGrowupOffer grow_up_offer
        )
        {
            var item = ItemView.Create( grow_up_offer, this.trs_item );

            item.onBuyGrowup = (Http.Offer.SCGrowupOffer growup_offer) =>
            {
                if( this.onBuyGrowup != null ) this.onBuyGrowup( growup_offer );
            };

            item.onPrize = (Http.Prize.SCPrize prize) =>
            {
                if( this.onPrize != null ) this.onPrize( prize );
            };
        }
        #endregion
    }

}
