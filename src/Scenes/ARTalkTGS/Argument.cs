
/*
 * An empty class with no members, deriving directly from object.
 */
namespace Peltevex.Scenes.ARTalkTGS {
    public class Argument : object {
    }
}
