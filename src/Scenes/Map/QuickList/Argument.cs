/*
 * Carries the SCQuick that the quick-list scene gives its model when it receives this argument.
 */
using UnityEngine;
using Peltevex.Http.Map;
using Peltevex.Http.Quest;

namespace Peltevex.Scenes.Map.QuickList
{
    /// <summary>
    /// ランチャー 引数
    /// </summary>
    public class Argument
    {
        public SCQuick quick;

        public Argument(SCQuick quick)
        {
            this.quick = quick;
        }
    }
}
