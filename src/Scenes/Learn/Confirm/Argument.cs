/*
 * Passes the learn Model into the confirmation scene.
 */
namespace Peltevex.Scenes.Learn.Confirm {
	public class Argument {
		public Model model;
		
		public Argument(Model model) {
			this.model = model;
		}
	}
}
