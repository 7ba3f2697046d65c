/*
 * Holds the daily shop response data and the state that decides which sub-scene the Daily scene
 * opens next.
 */
using Peltevex.Http.Daily;
using Peltevex.Http.Facility;
using Peltevex.Http.Prize;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Daily
{
    public class Model
    {
        public SCItem[] items;

        public SCPrize[] prizes;

        public int get_prize_idx;

        public int update_price;

        public long update_ts;

        public SCFacility facility;

        public SCInGameTutorial igt;

        public State state;

        /// <summary>
        /// Stays None until the response arrives; the Daily scene then moves it through Prize, Shop
        /// and End.
        /// </summary>
        public enum State
        {
            None,
            Prize,
            Shop,
            End,
        }
    }
}
