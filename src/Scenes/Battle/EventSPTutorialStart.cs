/*
 * Event carrying a tutorial id, which stays -1 unless set.
 */
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle
{
    public class EventSPTutorialStart : EventBase
    {
        public int tutorialId = -1;
    }
}
