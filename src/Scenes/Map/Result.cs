/*
 * The map scene's result object. It holds a single devil id field.
 */
using UnityEngine;

namespace Peltevex.Scenes.Map
{
    public class Result
    {
        public Result()
        {
        }

        /// <summary>
        /// 悪魔の獲得（撃破）
        /// </summary>
        public long devilUniqId;
    }
}
