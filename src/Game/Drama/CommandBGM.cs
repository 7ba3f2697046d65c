/*
 * Plays a background music track from a drama script. Init sets the skip-reset flag and starts the
 * track named by param0, and Proc ends at once. The static Load asks for the track's two sound
 * files ahead of time and returns the summed request count.
 */
using Peltevex.Http.Drama;
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandBGM : ICommand
    {
        private SCCommand command_;
        public CommandBGM(SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
            drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
            drama_player.PlayBGM(command_.param0);
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            yield break;
        }

        public void Term(DramaPlayer drama_player) { }

        public static int Load(SCCommand command, DramaPlayer drama_player)
        {
            // Adds both request results, with no folder prefix: param0 "town" requests "town.acb"
            // and "town.awb".
            int count = 0;
            count += DramaResource.request(null, command.param0 + ".acb");
            count += DramaResource.request(null, command.param0 + ".awb");
            return count;
        }

        public static void Unload(SCCommand command, DramaPlayer drama_player)
        {
        }
    }
}
