/*
 * Shakes a transform along x toward random targets of alternating sign, while y drifts in one
 * direction that flips after every second x turn. Shake runs this without end for a caller that
 * stops it, and TermShake moves it back to the origin. Proc runs it for a set number of frames on
 * drama_player.Root_ when both strength and length are positive. Init stops the shake when
 * strength is 0 or less, and starts an open-ended shake through the player when length is 0 or
 * less. Distances and speed come from DramaStatic for each strength.
 */
using Peltevex.Http.Drama;
using Peltevex.Utility;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public struct CommandSHAKESCREEN : ICommand
    {
        private SCCommand command_;
        /// <summary>
        /// strength_ comes from param0 and length_ from param1. Proc counts length_ in frames, not
        /// time.
        /// </summary>
        private int strength_;
        private int length_;
        /// <summary>
        /// yFlag and count are static, so every shake in progress shares them. The y direction and
        /// the turn count carry over from one shake to the next.
        /// </summary>
        private static bool yFlag;
        private static int count = 0;

        public CommandSHAKESCREEN(SCCommand command)
        {
            command_ = command;
            strength_ = command_.getParam0AsInt(0);
            length_ = command_.getParam1AsInt(0);
        }

        /// <summary>
        /// Moves x at speed times deltaTime toward to. When x reaches or passes to, to becomes a
        /// random distance between min and max with the opposite sign, and count goes up by one.
        /// For example, with to at +3, an x of 3.2 sets to to about -2 and moves x back the other
        /// way.
        /// </summary>
        private static void ProcShake(Transform trans, ref float to, float speed, float min, float max, float deltaTime)
        {
            float newX = trans.localPosition.x;
            float newY = trans.localPosition.y;
            if (0.0f < to)
            {
                newX += speed * deltaTime;
                if (to <= newX)
                {
                    count++;
                    to = -Random.Range(min, max);
                }
            }
            else
            {
                newX -= speed * deltaTime;
                if (newX <= to)
                {
                    count++;
                    to = Random.Range(min, max);
                }
            }
            if (yFlag)
            {
                newY -= speed * deltaTime;
            }
            else
            {
                newY += speed * deltaTime;
            }
            // Two x reversals flip the y direction and reset the counter, so y zig-zags once per
            // full x swing.
            if (count > 1)
            {
                yFlag = !yFlag;
                count = 0;
            }
            ObjectUtil.setLocalPositionX(trans, newX);
            ObjectUtil.setLocalPositionY(trans, newY);
        }

        /// <summary>
        /// 画面振動
        /// </summary>
        /// <param name="target">振動対象</param>
        /// <param name="strength">強さ</param>
        public static IEnumerator Shake(GameObject target, int strength)
        {
            float min, max, speed;

            DramaStatic.getScreenShakeParam(out min, out max, out speed, strength);

            float to = Random.Range(min, max);

            // Loops without end; the shake stops only when the caller stops this coroutine.
            for (; ; )
            {
                ProcShake(target.transform, ref to, speed, min, max, Time.unscaledDeltaTime);

                yield return null;
            }
        }

        /// <summary>
        /// Moves x back to 0 at the shake speed, then sets the whole local position to zero, which
        /// also undoes the y drift.
        /// </summary>
        public static IEnumerator TermShake(GameObject target, int strength)
        {
            float min, max, speed;

            DramaStatic.getScreenShakeParam(out min, out max, out speed, strength);

            float newX = target.transform.localPosition.x;
            // The sign of x chooses the direction. An x of exactly 0 enters the first branch,
            // skips its loop and goes straight to the reset.
            if (0.0f <= newX)
            {
                while (0.0f < newX)
                {
                    newX -= speed * Time.unscaledDeltaTime;
                    ObjectUtil.setLocalPositionX(target.transform, newX);
                    yield return null;
                }
            }
            else
            {
                while (newX < 0.0f)
                {
                    newX += speed * Time.unscaledDeltaTime;
                    ObjectUtil.setLocalPositionX(target.transform, newX);
                    yield return null;
                }
            }
            target.transform.localPosition = Vector3.zero;
        }

        public void Init(DramaPlayer drama_player)
        {
            if (drama_player.CheckFlag(DramaPlayer.BACKLOG_MODE))
            {
                drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
            }
            else
            {
                // A strength of 0 or less stops the shake. A positive strength with a length of 0
                // or less starts a shake that this command does not time. In both cases Proc
                // returns at once.
                if (strength_ <= 0)
                {
                    drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
                    drama_player.StopScreenShake(1);
                }
                else if(length_ <= 0)
                {
                    drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
                    drama_player.StartScreenShake(strength_);
                }
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            if ((strength_ <= 0) || (length_ <= 0))
            {
                yield break;
            }

            float min, max, speed;
            DramaStatic.getScreenShakeParam(out min, out max, out speed, strength_);

            Transform trans = drama_player.Root_;
            float to = Random.Range(min, max);

            // This count is Proc's own frame counter, separate from the static count that
            // ProcShake updates.
            int count = 0;
            while (count < length_)
            {
                ProcShake(trans, ref to, speed, min, max, Time.unscaledDeltaTime);
                count++;
                yield return null;
            }
            drama_player.StopScreenShake(strength_);
        }

        public void Term(DramaPlayer drama_player)
        {
            // In backlog mode, Term forces any shake to stop.
            if (drama_player.CheckFlag(DramaPlayer.BACKLOG_MODE))
            {
                drama_player.ForceStopScreenShake();
            }
        }
    }
}
