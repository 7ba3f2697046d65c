/*
 * Closes an auto-talk section with an empty string. The command data is ignored and Proc finishes
 * immediately, so nothing waits here.
 */
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandAUTOTALKEND : ICommand
    {
        public CommandAUTOTALKEND(Http.Drama.SCCommand command)
        {
        }

        public void Init(DramaPlayer drama_player)
        {
			drama_player.SetIsAutoTalkSection(false, string.Empty);
		}

        public IEnumerator Proc(DramaPlayer drama_player)
        {
			yield break;
		}

        public void Term(DramaPlayer drama_player)
        {
		}
    }
}
