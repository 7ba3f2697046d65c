/*
 * An empty class with only a parameterless constructor; it carries no data.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Scenes
    {
        namespace BattleDungeonParty
        {
            public class Result
            {
                public Result()
                {
                }
            }
        }
    }
}
