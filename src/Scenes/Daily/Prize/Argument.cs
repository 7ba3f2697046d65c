/*
 * Passes the roulette's prize list and the index of the won prize from the Daily scene to the
 * prize scene.
 */
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.Daily.Prize
{
    public class Argument
    {
        public SCPrize[] prizes;
        public int get_prize_idx;

        public Argument(SCPrize[] prizes, int get_prize_idx)
        {
            this.prizes = prizes;
            this.get_prize_idx = get_prize_idx;
        }
    }
}
