/*
 * The outcome returned to the previous scene when enhance is left; Scene.ConnectEnhance fills it
 * on each successful request, so enhanced stays false when none succeeded.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Enhance
{
    public class Result
    {
        public bool enhanced = false;
        public SCMagatama result_maga;
        public SCDevil result_devil;
        public int makka;
    } // class Result
} // namespace Peltevex.Scenes.Magatama.Enhance
