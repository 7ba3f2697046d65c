/*
 * Empty argument type for the benchmark scene; it holds no data.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Benchmark
        {
            public class Argument
            {
                public Argument() { }
            }
        }
    }
}
