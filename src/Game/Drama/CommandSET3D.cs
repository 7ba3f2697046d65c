/*
 * Puts the 3D model named by param1 into the actor slot given by param0, which must be 0 to
 * kModel3DMax minus 1. Outside backlog mode Init sets the model, and in backlog mode it queues the
 * command. Proc sets the model again for a valid slot. For a bad slot it sets the skip-reset flag
 * and ends.
 */
using Peltevex.Http.Drama;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public struct CommandSET3D : ICommand
    {
        private const int kModel3DMax = 5;
        private SCCommand command_;
        public CommandSET3D(SCCommand command)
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
                int actorId = command_.getParam0AsInt(0);
                // With kModel3DMax at 5, slots 0 to 4 pass, and -1 or 5 is skipped with no change.
                if (actorId < 0 || kModel3DMax <= actorId)
                    return;
                drama_player.SetModel3D(actorId, command_.param1);
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            int actorId = command_.getParam0AsInt(0);
            if (actorId < 0 || kModel3DMax <= actorId)
            {
                drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
                yield break;
            }
            drama_player.SetModel3D(actorId, command_.param1);
        }

        public void Term(DramaPlayer drama_player) { }
    }
}
