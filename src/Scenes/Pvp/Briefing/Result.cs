/*
 * Carries the briefing type and normalizePos back to the previous scene.
 */
using System;
using TALVORA.Http;

namespace Peltevex.Scenes.Pvp.Briefing
{
    public class Result
    {
        public Scene.Type  type;

        public float normalizePos = -1;
    }
}
