/*
 * Shows a tutorial tap prompt. Init clears all actors, then sets the prompt from param0, param1
 * and param2 parsed as an int, or queues the command in backlog mode. Proc turns off the general
 * touch area and waits for GetTap. Term turns touch back on and clears the prompt.
 */
using Peltevex.Http.Drama;
using Peltevex.Utility;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public struct CommandTUTORIALTAP : ICommand
    {
        private SCCommand command_;
        public CommandTUTORIALTAP(SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
            drama_player.ClearActor(-1);
            if (drama_player.CheckFlag(DramaPlayer.BACKLOG_MODE))
            {
                drama_player.PushPendingCommand(command_);
            }
            else
            {
                drama_player.SetTutorialTap(command_.param0, command_.param1, command_.getParam2AsInt(0));
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            // インプットをブロック
            drama_player.IsEnableTouchArea = false;
            while (!drama_player.GetTap())
            {
                yield return null;
            }
        }

        public void Term(DramaPlayer drama_player) {
            // インプットブロックを解除
            drama_player.IsEnableTouchArea = true;
            // Passes param1 parsed as an int, default 0, while SetTutorialTap received the same
            // value as a string.
            drama_player.ClearTutorialTap(command_.getParam1AsInt(0));
        }
    }
}
