/*
 * Wraps the TALVORA CRI BGM player. For each track it decides whether to play from streaming
 * assets by looking up asset-bundle data for name.acb and name.awb. DownloadAndPlay fetches a
 * missing pair through a single reused Loader and plays the track once loading finishes. The
 * loader callbacks share the static error flag.
 */
using UnityEngine;
using TALVORA.CRI.Sound.BGM;
using TALVORA.Ab;
using TALVORA.Common;
using System.Collections.Generic;

namespace Peltevex.Sys.Sound.BGM
{
    public class Player
    {
        public const float DefaultDuration = 1f;

        /// <summary>
        /// Clear resets this flag so that Initialize can run again.
        /// </summary>
        private static bool initialized;
        private static Loader loader;
        /// <summary>
        /// Set by onError or onFailedWrite, then read and reset in onFinished.
        /// </summary>
        private static bool error;


        public static void Initialize()
        {
            if (initialized) return;
            TALVORA.CRI.Sound.BGM.Player.Initialize(Singleton<Common.Context>.Instance.transform, true, 100);
            initialized = true;
        }


        public static void Play(string name, bool reset = false)
        {
            TALVORA.CRI.Sound.BGM.Player.Play(name, reset, 0, IsStreamingAssets(name));
        }


        public static void CrossFade(string name, float duration = DefaultDuration, bool reset = false)
        {
            TALVORA.CRI.Sound.BGM.Player.CrossFade(name, duration, reset, IsStreamingAssets(name));
        }


        public static void Fade(float from, float to, float duration = DefaultDuration)
        {
            TALVORA.CRI.Sound.BGM.Player.Fade(from, to, duration);
        }


        public static void Stop(bool fade = false, float duration = DefaultDuration)
        {
            TALVORA.CRI.Sound.BGM.Player.Stop(fade, duration);
        }


        public static void SetVolume(float volume)
        {
            TALVORA.CRI.Sound.BGM.Player.SetVolume(volume);
        }


        public static float GetVolume()
        {
            return TALVORA.CRI.Sound.BGM.Player.GetVolume();
        }


        public static void Clear()
        {
            TALVORA.CRI.Sound.BGM.Player.Clear();
            initialized = false;
        }


        /// <summary>
        /// True only when neither .acb nor .awb is registered. If either one is registered, the
        /// track is played as non-streaming.
        /// </summary>
        public static bool IsStreamingAssets(string name)
        {
            bool result = false;

            var acbData = TALVORA.Ab.Manager.GetData(name + ".acb");
            var awbData = TALVORA.Ab.Manager.GetData(name + ".awb");

            if (acbData == null && awbData == null)
            {
                result = true;
            }

            return result;
        }


        public static void DownloadAndPlay(string name, bool reset = false)
        {
            var acbData = TALVORA.Ab.Manager.GetData(name + ".acb");
            var awbData = TALVORA.Ab.Manager.GetData(name + ".awb");

            if (acbData == null && awbData == null)
            {
                Play(name, reset);
                return;
            }

            // Unknown entries are checked first so that IsExists reflects their actual state.
            if (acbData.IsUnknown) TALVORA.Ab.Manager.CheckState(acbData);
            if (awbData.IsUnknown) TALVORA.Ab.Manager.CheckState(awbData);

            // If either file is missing, both are queued, even when one of them already exists.
            if (acbData.IsExists && awbData.IsExists)
            {
                Play(name, reset);
                return;
            }

            var bgms = new List<Data>();
            bgms.Add(acbData);
            bgms.Add(awbData);

            // The loader is created once and reused. Its callbacks are reassigned on every call,
            // so they capture this call's name and reset.
            if (loader == null)
            {
                loader = Loader.Create(Singleton<Common.Context>.Instance.transform, 10f, 3);
            }

            loader.onFinished = delegate()
            {
                // Plays only after a clean load. The flag is then cleared so the next download
                // starts fresh.
                if (error == false)
                {
                    Play(name, reset);
                }
                error = false;
            };

            // Marks the load as failed and stops the loader.
            loader.onError = delegate (string path, Data data, System.Exception ex)
            {
                error = true;
                loader.Exit();
            };

            loader.onFailedWrite = delegate (string path, Data data, System.Exception ex)
            {
                error = true;
                loader.Exit();
            };

            loader.Request(bgms, null, true, false);
        }
    }
} // Peltevex.Sys.Sound.BGM
