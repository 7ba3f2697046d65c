/*
 * Plays the sound effect named by param0 from Init, or queues the command as pending in backlog
 * mode, and always sets the skip-reset flag. Load reports 0 requests, so sound effects add nothing
 * to the drama's preload count, and Unload is empty.
 */
using Peltevex.Http.Drama;
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandSE : ICommand
    {
        private SCCommand command_;
        public CommandSE(SCCommand command)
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
                drama_player.PlaySE(command_.param0);
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            yield break;
        }

        public void Term(DramaPlayer drama_player) { }
        
        public static int Load(SCCommand command, DramaPlayer drama_player)
        {
            return 0;
        }

        public static void Unload(SCCommand command, DramaPlayer drama_player)
        {
        }
    }
}
