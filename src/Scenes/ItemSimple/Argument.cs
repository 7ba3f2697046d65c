/*
 * Input for the ItemSimple scene: the prize to show and the is_write_free flag, which defaults to
 * false.
 */
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.ItemSimple {
	public class Argument {
		public SCPrize prize;
		public bool is_write_free;

		public Argument(SCPrize prize, bool is_write_free = false) {
			this.prize = prize;
			this.is_write_free = is_write_free;
		}
	}

}
