/*
 * Forwards the command's three string parameters, in order, to the player's event handler. It
 * finishes in the same step, so the script does not wait for the event.
 */
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandSENDEVENT : ICommand
    {
        public CommandSENDEVENT(Http.Drama.SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            string[] param = new string[]{ command_.param0 , command_.param1 , command_.param2 };
            drama_player.ExecEvent(param);
            yield break;
        }

        public void Term(DramaPlayer drama_player)
        {
        }

        private Http.Drama.SCCommand command_;
    }
}
