/*
 * Profile scene argument type with only an empty constructor.
 */
namespace Peltevex.Scenes.Profile
{
	public class Argument
	{
		public Argument()
		{
		}
	}
}
