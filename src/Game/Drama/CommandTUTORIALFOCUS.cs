/*
 * Clears all actors. Outside backlog mode it sets a tutorial focus from param0, param1 and param2
 * parsed as an int; in backlog mode it queues the command as pending. Proc holds the script until
 * IsEndFocus reports true.
 */
using Peltevex.Http.Drama;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public struct CommandTUTORIALFOCUS : ICommand
    {
        private SCCommand command_;
        public CommandTUTORIALFOCUS(SCCommand command)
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
                drama_player.SetTutorialFocus(command_.param0, command_.param1, command_.getParam2AsInt(0));
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            while (!drama_player.IsEndFocus()) { yield return null; }
        }

        public void Term(DramaPlayer drama_player) { }
    }
}
