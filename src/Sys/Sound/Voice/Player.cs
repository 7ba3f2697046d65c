/*
 * Facade over two TALVORA voice back ends: a cue-sheet Player and an HcaPlayer that plays by name.
 * Initialize sets up both once, and Dispose tears both down. Play, Stop, IsPlaying, GetRms,
 * GetPlayer and GetAnalyzer have an HCA twin with the suffix HCA. The idx argument is passed
 * through unchanged, with -1 as the default for play calls. Volume and Clear act on the cue-sheet
 * player only.
 */
using UnityEngine;
using TALVORA.Common;
using TALVORA.CRI.Sound.Voice;
namespace Peltevex.Sys.Sound.Voice
{
    public class Player
    {
        /// <summary>
        /// Reset by Dispose and by Clear, so the next Initialize rebuilds both players.
        /// </summary>
        private static bool initialized;


        public static void Initialize()
        {
            if (initialized) return;
            TALVORA.CRI.Sound.Voice.Player.Initialize(Singleton<Common.Context>.Instance.transform, 2, true);
            TALVORA.CRI.Sound.Voice.HcaPlayer.Initialize(Singleton<Common.Context>.Instance.transform, 1, 32000, 4, 2, true);
            initialized = true;
        }


        /// <summary>
        /// Clears initialized, so a later Initialize call rebuilds the players.
        /// </summary>
        public static void Dispose()
        {
            TALVORA.CRI.Sound.Voice.Player.Dispose();
            TALVORA.CRI.Sound.Voice.HcaPlayer.Dispose();
            initialized = false;
        }


        public static void AddCueSheet(string cueSheetName)
        {
            // Null or empty names are ignored silently instead of being forwarded.
            if (string.IsNullOrEmpty(cueSheetName)) return;
            TALVORA.CRI.Sound.Voice.Player.AddCueSheet(cueSheetName, false);
        }


        public static void RemoveCueSheet(string cueSheetName)
        {
            if (string.IsNullOrEmpty(cueSheetName)) return;
            TALVORA.CRI.Sound.Voice.Player.RemoveCueSheet(cueSheetName);
        }


        public static int Play(string cueSheetName, int id, int idx = -1)
        {
            // Both Play overloads pass false as the last argument.
            return TALVORA.CRI.Sound.Voice.Player.Play(cueSheetName, id, idx, false); 
        }
        public static int Play(string cueSheetName, string name, int idx = -1)
        {
            return TALVORA.CRI.Sound.Voice.Player.Play(cueSheetName, name, idx, false);
        }



        public static void Stop()
        {
            TALVORA.CRI.Sound.Voice.Player.Stop();
        }


        public static void Stop(int idx)
        {
            TALVORA.CRI.Sound.Voice.Player.Stop(idx);
        }


        public static bool IsPlaying(int idx)
        {
            return TALVORA.CRI.Sound.Voice.Player.IsPlaying(idx);
        }


        public static float GetRms(int idx)
        {
            return TALVORA.CRI.Sound.Voice.Player.GetRms(idx, 0); // 0ーCH　１ＣＨ固定
        }


        public static CriAtomSource GetPlayer(int idx)
        {
            return TALVORA.CRI.Sound.Voice.Player.GetPlayer(idx);
        }


        public static Analyzer GetAnalyzer(int idx)
        {
            return TALVORA.CRI.Sound.Voice.Player.GetAnalyzer(idx);
        }

        // HCAプレイヤー用
        public static int PlayHCA(string name, CriFsBinder binder = null, int idx = -1, bool isStreaming = false)
        {
            return TALVORA.CRI.Sound.Voice.HcaPlayer.Play(name, binder, idx, isStreaming);
        }


        public static void StopHCA()
        {
            TALVORA.CRI.Sound.Voice.HcaPlayer.Stop();
        }


        public static void StopHCA(int idx)
        {
            TALVORA.CRI.Sound.Voice.HcaPlayer.Stop(idx);
        }


        public static bool IsPlayingHCA(int idx)
        {
            return TALVORA.CRI.Sound.Voice.HcaPlayer.IsPlaying(idx);
        }


        public static float GetRmsHCA(int idx)
        {
            return TALVORA.CRI.Sound.Voice.HcaPlayer.GetRms(idx, 0); // 0ーCH　１ＣＨ固定
        }


        public static CriAtomExPlayer GetPlayerHCA(int idx)
        {
            return TALVORA.CRI.Sound.Voice.HcaPlayer.GetPlayer(idx);
        }


        public static Analyzer GetAnalyzerHCA(int idx)
        {
            return TALVORA.CRI.Sound.Voice.HcaPlayer.GetAnalyzer(idx);
        }


        /// <summary>
        /// Only the cue-sheet player's volume is set; HcaPlayer is not touched here.
        /// </summary>
        public static void SetVolume(float volume)
        {
            TALVORA.CRI.Sound.Voice.Player.SetVolume(volume);
        }


        public static float GetVolume()
        {
            return TALVORA.CRI.Sound.Voice.Player.GetVolume();
        }


        /// <summary>
        /// Only the cue-sheet player is cleared, but the flag is still reset. The next Initialize
        /// therefore reinitializes HcaPlayer as well.
        /// </summary>
        public static void Clear()
        {
            TALVORA.CRI.Sound.Voice.Player.Clear();
            initialized = false;
        }
    }
} // Peltevex.Sys.Sound.Voice
