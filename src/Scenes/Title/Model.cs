
/*
 * Declares an empty model class for the title scene, with no state or behaviour.
 */
namespace Peltevex.Scenes.Title
{
	public class Model
	{
	}
}
