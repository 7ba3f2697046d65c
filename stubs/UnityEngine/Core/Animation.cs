// Stand-in for Unity's legacy Animation: records what was played; nothing stays playing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
    }
}
