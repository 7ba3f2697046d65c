/*
 * Wraps the sale Model so the confirm scene receives it as its argument.
 */
namespace Peltevex.Scenes.DevilSale.Confirm {
    public class Argument {
		public Model model = null;

		public Argument(Model model) {
			this.model = model;
		}
    }
}
