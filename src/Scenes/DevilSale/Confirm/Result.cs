/*
 * Carries the sale outcome back: a sold flag and the prize entries.
 */
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.DevilSale.Confirm {
	public class Result {
        public bool sold;
        public SCPrizeText[] price;
	}
}
