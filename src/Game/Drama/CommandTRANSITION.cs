/*
 * Fades the full-screen Fill_ over param1 frames. "bout" and "wout" go from clear to black or
 * white, "bin" and "win" go back to clear, and any other param0 goes from clear to black. The
 * second constructor builds the command from strings for callers such as CommandSELECTION, with an
 * optional onEnd callback. Term hides Fill_ and turns the skip button back on only when the fade
 * ended on clear or TALK_OUT_HISTORY is set. Otherwise Fill_ stays over the screen.
 */
using Peltevex.Http.Drama;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Drama
{
    public struct CommandTRANSITION : ICommand
    {
        private SCCommand command_;
        private Color toColor_;
        /// <summary>
        /// Runs at the end of Term, whatever colour the fade ended on.
        /// </summary>
        private System.Action onEnd;
        public CommandTRANSITION(SCCommand command)
        {
            command_ = command;
            toColor_ = Color.clear;
            this.onEnd = null;
        }

        public CommandTRANSITION(string param0, string param1, System.Action onEnd = null)
        {
            // Builds a fresh SCCommand so param1 is parsed by getParam1AsInt just like a script
            // command.
            command_ = new SCCommand();
            command_.param0 = param0;
            command_.param1 = param1;
            toColor_ = Color.clear;
            this.onEnd = onEnd;
        }

        public void Init(DramaPlayer drama_player)
        {
            drama_player.SetSkipCommand();
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            Color fromColor = Color.clear;
            // Default colours for a param0 that matches no case.
            toColor_ = Color.black;
            switch (command_.param0)
            {
                case "bout":
                    fromColor = Color.clear;
                    toColor_ = Color.black;
                    break;
                case "bin":
                    fromColor = Color.black;
                    toColor_ = Color.clear;
                    break;
                case "wout":
                    fromColor = Color.clear;
                    toColor_ = Color.white;
                    break;
                case "win":
                    fromColor = Color.white;
                    toColor_ = Color.clear;
                    break;
            }
            int frameCount = command_.getParam1AsInt(0);
            // With frameCount 0 the loop runs once at t 1 and shows only the end colour; with 20
            // it runs 21 frames, from t 0 to t 1.
            float inv = (0 < frameCount) ? (1.0f / frameCount) : (1.0f);

            // 一時的にソフトウェアスキップ係の処理を止める
            drama_player.EnableButtonSkip(false);
            drama_player.Fill_.gameObject.SetActive(true);
            for (int i = 0; i <= frameCount; i++)
            {
                float t = (0 < frameCount) ? (inv * i) : (1.0f);
                drama_player.Fill_.color = Color.Lerp(fromColor, toColor_, t);
                yield return null;
            }
        }

        public void Term(DramaPlayer drama_player)
        {
            // Only an exact match with Color.clear counts as fully faded in, so after "bout" or
            // "wout" Fill_ stays on and skip stays off.
            if ((Color.clear == drama_player.Fill_.color) || (drama_player.CheckFlag(DramaPlayer.TALK_OUT_HISTORY)))
            {
                drama_player.Fill_.gameObject.SetActive(false);
                drama_player.EnableButtonSkip(true);
            }
            if (onEnd != null)
                onEnd();
        }
    }
}
