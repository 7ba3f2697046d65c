/*
 * Holds the shop lineup, refresh price and reset time, facility, and tutorial data shared by the
 * scene and its control.
 */
namespace Peltevex.Scenes.Daily.Shop
{
	public class Model
	{
        public Http.Daily.SCItem[] items;
        public int update_price;
        public long update_ts;
        public Http.Facility.SCFacility facility;
        public Http.Tutorial.SCInGameTutorial igt;
    }
}
