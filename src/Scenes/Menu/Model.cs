/*
 * Model type for the menu scene; it has no members.
 */
namespace Peltevex.Scenes.Menu {
	public class Model {
	}
}
