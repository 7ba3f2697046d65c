/*
 * Starts a long-press tutorial from the first two parameters as strings and the third as an
 * integer, or buffers the command when flag 4 is set. Proc waits with touch disabled until the
 * press is reported.
 */
using System.Collections;

namespace Peltevex.Game.Drama
{
    public struct CommandTUTORIALLONGPRESS : ICommand
    {
        public CommandTUTORIALLONGPRESS(Http.Drama.SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
            // 話者消し
            drama_player.ClearActor(-1);

            // キャプチャーモードのときはコマンドをバッファリングしておく
            if (drama_player.CheckFlag(4))
            {
                drama_player.PushPendingCommand(command_);
            }
            else
            {
                drama_player.SetTutorialLongPress(command_.param0, command_.param1, command_.getParam2AsInt(0));

            }
		}

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            drama_player.IsEnableTouchArea = false;

            while (!drama_player.GetLongPress())
            {
                yield return null;
            }
        }

        public void Term(DramaPlayer drama_player)
        {
            drama_player.IsEnableTouchArea = true;
            // Reads the second parameter again, this time as an integer, to clear the tutorial
            // that Init started with it as a string.
            drama_player.ClearTutorialLongPress(command_.getParam1AsInt(0));
        }

        private Http.Drama.SCCommand command_;
    }
}
