/*
 * Scene argument for the pictures screen: the tutorial state is set by the constructor, and the
 * focus tab, focus devil and selection flag are set afterwards.
 */
using Peltevex.Http.Tutorial;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Pictures
{
    public class Argument
    {
        public SCInGameTutorial igt;

        public int focus_tab;
        public SCDevil focus_devil;

        public bool is_selected;

        public Argument(SCInGameTutorial igt)
        {
            this.igt = igt;
        }
    }
}
