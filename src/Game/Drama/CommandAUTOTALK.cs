/*
 * Opens an auto-talk section on the player, passing the first parameter as a string. Proc returns
 * at once, so the script moves straight on.
 */
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandAUTOTALK : ICommand
    {
        public CommandAUTOTALK(Http.Drama.SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
			drama_player.SetIsAutoTalkSection(true, command_.param0);
		}

        public IEnumerator Proc(DramaPlayer drama_player)
        {
			yield break;
		}

        public void Term(DramaPlayer drama_player)
        {
           
        }

        private Http.Drama.SCCommand command_;
    }
}
