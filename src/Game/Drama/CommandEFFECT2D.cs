/*
 * Adds a 2D prefab effect named by param0. Outside backlog mode Init adds it directly, and in
 * backlog mode it queues the command as pending. Proc ends at once. The static Load and unload
 * both name the same prefab under Prefabs/Effects/Drama/, so a request and its release refer to
 * one resource.
 */
using Peltevex.Http.Drama;
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandEFFECT2D : ICommand
    {
        private SCCommand command_;
        public CommandEFFECT2D(SCCommand command)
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
                // A param1 of 0, or the default 0 passed to getParam1AsInt, turns is_overwrite on.
                // Any other value, such as 1, adds the effect without overwriting.
                bool is_overwrite = command_.getParam1AsInt(0) == 0 ? true : false;
                drama_player.AddEffect2D(command_.param0, is_overwrite);
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            yield break;
        }

        public void Term(DramaPlayer drama_player) { }

        public static int Load(SCCommand command, DramaPlayer drama_player)
        {
            return DramaResource.request("Prefabs/Effects/Drama/", command.param0 + ".prefab");
        }

        public static void unload(SCCommand command, DramaPlayer drama_player)
        {
            DramaResource.unload("Prefabs/Effects/Drama/", command.param0 + ".prefab");
        }
    }
}
