/*
 * Concrete pool manager bound to the Type key and ItemFactory, so it can be attached as a
 * component.
 */
namespace Peltevex.Scenes.Dungeon.Pool
{
    [System.Serializable]
    public class Manager : ManagerBase<Type, ItemFactory>
    {
    }
}
