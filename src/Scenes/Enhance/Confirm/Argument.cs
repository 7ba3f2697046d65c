/*
 * Wraps a Model to pass into the Enhance confirm scene.
 */
namespace Peltevex.Scenes.Enhance.Confirm
{
	public class Argument
	{
		public Model model;

		public Argument(Model model)
		{
			this.model = model;
		}
	}
}
