/*
 * Binds the generic item factory to the pool's Type key as a concrete serializable class.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.Pool
{
    [System.Serializable]
    public class ItemFactory : ItemFactoryBase<Type>
    {
    }
}
