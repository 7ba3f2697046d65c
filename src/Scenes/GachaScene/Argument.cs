/*
 * Carries the inputs for starting a GachaScene scene: the executed devils, the gacha category, the
 * tutorial state, three offer records and a message string. The constructor sets every field
 * except scrollPos, which stays 0 unless it is assigned afterwards.
 */
using UnityEngine;

namespace Peltevex.Scenes.GachaScene
{
    public class Argument
    {
        public Http.Gacha.SCGachaExecDevil[] devils;
        public int gacha_category;
        public float scrollPos;

        public Http.Tutorial.SCInGameTutorial inGameTutorial;

        public Http.Offer.SCOffer offer;
        public Http.Offer.SCOfferGacha gacha_data;
        public Http.Offer.SCOfferGachaNext gacha_data_next;

        public string use_present_msg;
        
        public Argument(Http.Gacha.SCGachaExecDevil[] devils,int gacha_category, Http.Tutorial.SCInGameTutorial inGameTutorial,Http.Offer.SCOffer offer,Http.Offer.SCOfferGacha gacha_data,Http.Offer.SCOfferGachaNext gacha_data_next,string use_present_msg)
        {
            this.devils = devils;
            this.gacha_category = gacha_category;
            this.inGameTutorial = inGameTutorial;
            this.offer = offer;
            this.gacha_data = gacha_data;
            this.gacha_data_next = gacha_data_next;
            this.use_present_msg = use_present_msg;
        }
    }
}
