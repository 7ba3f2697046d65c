/*
 * Values that Scene hands back to the previous scene when it leaves.
 */
namespace Peltevex.Scenes.GachaScene
{
    using Peltevex.Http.Offer;

    public class Result 
    {
        public SCOffer offer;
        public int gacha_category;
        public float scrollPos;
        public string use_present_msg;
    }
}
