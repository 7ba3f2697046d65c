/*
 * Removes actors from the scene. Outside backlog mode, Init clears the slot named by param0. In
 * backlog mode it pushes the command onto the player's pending queue instead, which
 * CommandSELECTION later pops and runs. Proc and Term do nothing.
 */
using Peltevex.Http.Drama;
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandDELTALK : ICommand
    {
        private SCCommand command_;
        public CommandDELTALK(SCCommand command)
        {
            command_ = command;
        }
        public void Init(DramaPlayer drama_player)
        {
            drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
            if (drama_player.CheckFlag(DramaPlayer.BACKLOG_MODE))
            {
                drama_player.PushPendingCommand(command_);
            }
            else
            {
                // Maps screen sides to slot numbers: "right" is slot 0, "left" is slot 1 and
                // "center" is slot 2. "all", any other text and a null param0 all fall to default
                // and pass -1.
                switch (command_.param0)
                {
                    case "left":
                        drama_player.ClearActor(1);
                        break;
                    case "right":
                        drama_player.ClearActor(0);
                        break;
                    case "center":
                        drama_player.ClearActor(2);
                        break;
                    case "all":
                    default:
                        drama_player.ClearActor(-1);
                        break;
                }
            }
        }
        public IEnumerator Proc(DramaPlayer drama_player)
        {
            yield break;
        }
        public void Term(DramaPlayer drama_player) { }
    }
}
