/*
 * Switches the 3D model to the motion named by param0. Proc then waits param1 milliseconds of
 * unscaled time, using the same loop as CommandEFFECT3D. In backlog mode Init also sets the
 * skip-reset flag and queues the command as pending.
 */
using Peltevex.Http.Drama;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public struct CommandMOTION3D : ICommand
    {
        private SCCommand command_;
        public CommandMOTION3D(SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
            if (drama_player.CheckFlag(DramaPlayer.BACKLOG_MODE))
            {
                drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
                drama_player.PushPendingCommand(command_);
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            int timeInMSec = command_.getParam1AsInt(0);
            drama_player.SetModel3DMotion(command_.param0);
            int time = 0;
            // The <= test means a param1 of 0 still holds the script for one frame.
            while (time <= timeInMSec)
            {
                time += (int)(1000f * Time.unscaledDeltaTime);
                yield return null;
            }
        }

        public void Term(DramaPlayer drama_player) { }
    }
}
