/*
 * Carries the drop data handed into the drop scene.
 */
namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// Argument.
	/// </summary>
	public class Argument
	{
		public Http.Map.SCDrop drop;

		public Argument (Http.Map.SCDrop drop)
		{
			this.drop = drop;
		}
	}
}
