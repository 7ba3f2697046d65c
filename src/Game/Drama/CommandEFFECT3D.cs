/*
 * Plays a 3D effect and holds the script for a time. Init only acts in backlog mode, where it
 * queues the command. Proc stops the current effect when param0 is empty or "0". Otherwise it
 * plays param0 and waits param1 milliseconds. Load and Unload use param0 under Prefabs/Effects/ as
 * given, with no suffix added.
 */
using Peltevex.Http.Drama;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public struct CommandEFFECT3D : ICommand
    {
        private SCCommand command_;
        public CommandEFFECT3D(SCCommand command)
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
            if (string.IsNullOrEmpty(command_.param0) || "0" == command_.param0)
            {
                drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
                drama_player.StopEffect3D();
                yield break;
            }
            int timeInMSec = command_.getParam1AsInt(0);
            drama_player.PlayEffect3D(command_.param0);
            int time = 0;
            // Adds whole milliseconds from unscaled frame time, so changes to Time.timeScale do
            // not stretch the wait. At 60 fps each frame adds 16 (16.67 is truncated), so a wait
            // of 100 yields at time 0, 16, … 96 and ends after 7 frames. Because the test is <=, a
            // wait of 0 still yields once.
            while (time <= timeInMSec)
            {
                time += (int)(1000f * Time.unscaledDeltaTime);
                yield return null;
            }
        }

        public void Term(DramaPlayer drama_player) { }

        public static int Load(SCCommand command, DramaPlayer drama_player)
        {
            return DramaResource.request("Prefabs/Effects/", command.param0);
        }

        public static void Unload(SCCommand command, DramaPlayer drama_player)
        {
            DramaResource.unload("Prefabs/Effects/", command.param0);
        }
    }
}
