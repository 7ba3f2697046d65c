/*
 * Carries one flag into the shop scene, defaulting to false when omitted.
 */
namespace Peltevex.Scenes.Shop {
    public class Argument {
		public bool is_move_boost;

		public Argument(bool is_move_boost = false) {
            this.is_move_boost = is_move_boost;
        }
    }
}
