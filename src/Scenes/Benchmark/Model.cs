/*
 * Names the devil models the benchmark loads. DEVILINDEX gives their positions in DEVILS.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Benchmark
        {
            public class Model
            {
                /// <summary>
                /// 計測対象の悪魔一覧
                /// </summary>
                public enum DEVILINDEX
                {
                    THOR,
                    WHITERIDER,
                    CUCHULAINN,
                    BARONG,
                }
                /// <summary>
                /// Passed to ModelView.Create; the order must stay in step with DEVILINDEX.
                /// </summary>
                public static readonly string[] DEVILS =
                {
                    "thor",
                    "whiterider",
                    "cuchulainn",
                    "barong",
                };

                public Model() { }
            }
        }
    }
}
