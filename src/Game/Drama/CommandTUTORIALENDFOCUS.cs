/*
 * Clears all actors and ends the tutorial focus for this command in Init. Proc then waits exactly
 * one frame before the command completes.
 */
using Peltevex.Http.Drama;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public struct CommandTUTORIALENDFOCUS : ICommand
    {
        private SCCommand command_;
        public CommandTUTORIALENDFOCUS(SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
            drama_player.ClearActor(-1);
            drama_player.ClearTutorialFocus(command_);
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            yield return null;
        }

        public void Term(DramaPlayer drama_player) { }
    }
}
