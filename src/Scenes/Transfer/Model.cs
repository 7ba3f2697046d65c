/*
 * Empty model type for the Transfer scene, with no data and only a parameterless constructor.
 */
namespace Peltevex.Scenes.Transfer
{
	public class Model
	{

		public Model()
		{
		}

	}
}
