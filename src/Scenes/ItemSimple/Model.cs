/*
 * Holds the prize and the is_write_free flag copied from the scene argument.
 */
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.ItemSimple {
	public class Model {
		public SCPrize prize;
		public bool is_write_free;

	}

}
