/*
 * Empty argument type for opening the series effect list scene.
 */
namespace Peltevex.Scenes.Magatama.SeriesEffectList
{
	public class Argument
	{
		public Argument ()
		{
		}
	}
}
