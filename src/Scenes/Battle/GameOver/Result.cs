/*
 * An empty class whose constructor does nothing; it holds no data.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public class Result
        {
            public Result()
            {
            }
        }
    }
}
