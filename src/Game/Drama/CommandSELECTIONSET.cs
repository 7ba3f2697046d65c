/*
 * Queues one option for the next choice menu. Init pushes param0, param1 and param2, each parsed
 * as an int with default 0, into the shared selection state, which CommandSELECTION reads and
 * clears. This happens in backlog mode as well, and Proc ends at once.
 */
using Peltevex.Http.Drama;
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandSELECTIONSET : ICommand
    {
        private SCCommand command_;
        public CommandSELECTIONSET(SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
            drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
            drama_player.GetSelectionState().push(command_.getParam0AsInt(0), command_.getParam1AsInt(0), command_.getParam2AsInt(0));
        }
        public IEnumerator Proc(DramaPlayer drama_player)
        {
            yield break;
        }
        public void Term(DramaPlayer drama_player) { }

    }
}
