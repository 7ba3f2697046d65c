/*
 * Shows a still picture named by param0 from Images/Drama/Pict/. Init sets the skip-reset flag. In
 * backlog mode it queues the command as pending. Otherwise it resets the image animation-end state
 * and then sets the image. The static Load and Unload use the same folder and name.
 */
using Peltevex.Http.Drama;
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandPUTIMG : ICommand
    {
        private SCCommand command_;
        public CommandPUTIMG(SCCommand command)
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
                // Resets the animation-end state before SetImage, so the state Proc reads belongs
                // to this picture.
                drama_player.Init_is_img_animEnd();
                drama_player.SetImage(command_.param0);
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            while (!drama_player.Get_is_img_animEnd())
            {
                yield break;
            }
        }

        public void Term(DramaPlayer drama_player) { }

        /// <summary>
        /// The name is passed with no suffix, unlike CommandEFFECT2D, which adds ".prefab".
        /// </summary>
        public static int Load(SCCommand command, DramaPlayer drama_player)
        {
            return DramaResource.request("Images/Drama/Pict/", command.param0);
        }

        public static void Unload(SCCommand command, DramaPlayer drama_player)
        {
            DramaResource.unload("Images/Drama/Pict/", command.param0);
        }
    }
}
