/*
 * Carries the unique id passed into the Enhance scene.
 */
namespace Peltevex.Scenes.Enhance
{
	public class Argument
	{
		public long uniq;

		public Argument( long uniq )
		{
			this.uniq = uniq;
		}
	}
}
