// Stand-in for Unity's legacy Animation: records what was played; nothing stays playing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        [NonSerialized] public readonly List<string> played = new List<string>();   // what was played, in order (for tests)

        public bool isPlaying { get { return false; } }
        public bool Play() { played.Add(""); return true; }
        public bool Play(string animation) { played.Add(animation); return true; }
        public void Stop() { }
        public bool IsPlaying(string name) { return false; }
    }
}
