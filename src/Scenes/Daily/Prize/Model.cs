/*
 * Holds the roulette's prize list and winning index, copied from the scene argument.
 */
using TALVORA.Http;
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.Daily.Prize
{
    public class Model
    {
        public SCPrize[] prizes;

        public int get_prize_idx;
    }
}
