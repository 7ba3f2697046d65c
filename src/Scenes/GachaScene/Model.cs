/*
 * Holds the scene's working state: Scene.ReceiveArgument fills every field from the incoming
 * argument, and OnBackScene copies four of them into Result.
 */
namespace Peltevex.Scenes.GachaScene
{
    using Peltevex.Http.Offer;
    using Peltevex.Http.Gacha;
    using Peltevex.Http.Tutorial;

    public class Model
    {
        public SCGachaExecDevil[] devils;
        public int gacha_category;
        public float scrollPos;
        public SCInGameTutorial inGameTutorial;
        public SCOffer offer;
        public SCOfferGacha gacha_data;
        public SCOfferGachaNext gacha_data_next;
        public string use_present_msg;
    }
}
