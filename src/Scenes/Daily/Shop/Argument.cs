/*
 * Carries the daily shop data from the Daily model into the shop sub-scene: the item list, the
 * update price and timestamp, the facility data and the in-game tutorial data.
 */
using Peltevex.Http.Daily;
using Peltevex.Http.Facility;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Daily.Shop
{
    public class Argument
    {
        public SCItem[] items;
        public int update_price;
        public long update_ts;
        public SCFacility facility;
        public SCInGameTutorial igt;

        public Argument(SCItem[] items, int update_price, long update_ts, SCFacility facility, SCInGameTutorial igt)
        {
            this.items = items;
            this.update_price = update_price;
            this.update_ts = update_ts;
            this.facility = facility;
            this.igt = igt;
        }
    }
}
