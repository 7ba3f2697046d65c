/*
 * Wraps the TALVORA CRI SE player. Each typed Play overload maps its enum to a fixed cue sheet and
 * passes the id as an int. The string overloads return -1 without playing if the cue sheet is not
 * loaded in CriAtom. Initialize loads only the system sheet, so the battle, devil and drama sheets
 * need AddCueSheet before their Play calls return anything other than -1.
 */
using UnityEngine;
using TALVORA.CRI.Sound.SE;
using TALVORA.Common;

namespace Peltevex.Sys.Sound.SE
{
    public class Player
    {
        // CueSheet名
        public const string CUE_SHEET_SYSTEM = "se_sys_cmn";
        public const string CUE_SHEET_BATTLE = "se_btl_skl_cmn";
        public const string CUE_SHEET_DEVIL = "se_devil_cmn";
        public const string CUE_SHEET_DRAMA = "se_drama_cmn";

        /// <summary>
        /// Clear resets this, so the next Initialize re-adds the system sheet.
        /// </summary>
        private static bool initialized;

        public static void Initialize()
        {
            if (initialized) return;
            TALVORA.CRI.Sound.SE.Player.Initialize(Singleton<Common.Context>.Instance.transform, 6);
            TALVORA.CRI.Sound.SE.Player.AddCueSheet(CUE_SHEET_SYSTEM, true, false);
            initialized = true;
        }


        public static void AddCueSheet(string cueSheetName, bool useAwb, bool useStreamingAssets = false)
        {
            // The parameters are reordered on the way through: useStreamingAssets is passed before
            // useAwb. Under this order, Initialize's call loads the system sheet with the
            // streaming flag true and the AWB flag false.
            TALVORA.CRI.Sound.SE.Player.AddCueSheet(cueSheetName, useStreamingAssets, useAwb);
        }


        public static void RemoveCueSheet(string cueSheetName)
        {
            TALVORA.CRI.Sound.SE.Player.RemoveCueSheet(cueSheetName);
        }

        
        public static int Play(Peltevex.Sound.SE_SYS_CMN id)
        {
            return Play(CUE_SHEET_SYSTEM, (int)id);
        }


        public static int Play(Peltevex.Sound.SE_BTL_SKL_CMN id)
        {
            return Play(CUE_SHEET_BATTLE, (int)id);
        }


        public static int Play(Peltevex.Sound.SE_DRAMA_CMN id)
        {
            return Play(CUE_SHEET_DRAMA, (int)id);
        }


        public static int Play(Peltevex.Sound.SE_DEVIL_CMN id)
        {
            return Play(CUE_SHEET_DEVIL, (int)id);
        }


        /// <summary>
        /// Rejects unloaded sheets up front and returns -1, the same value callers get from the
        /// other overloads.
        /// </summary>
        public static int Play(string cueSheetName, int id)
        {
            if (CriAtom.GetCueSheet(cueSheetName) == null)
            {
                return -1;
            }

            return TALVORA.CRI.Sound.SE.Player.Play(cueSheetName, id, -1);
        }


        public static int Play(string cueSheetName, string name)
        {
            if (CriAtom.GetCueSheet(cueSheetName) == null)
            {
                return -1;
            }

            return TALVORA.CRI.Sound.SE.Player.Play(cueSheetName, name, -1);
        }


        public static void Stop()
        {
            TALVORA.CRI.Sound.SE.Player.Stop();
        }


        public static void Stop(int channel)
        {
            TALVORA.CRI.Sound.SE.Player.Stop(channel);
        }


        public static void SetVolume(float volume)
        {
            TALVORA.CRI.Sound.SE.Player.SetVolume(volume);
        }


        public static float GetVolume()
        {
            return TALVORA.CRI.Sound.SE.Player.GetVolume();
        }


        public static void Clear()
        {
            TALVORA.CRI.Sound.SE.Player.Clear();
            initialized = false;
        }
    }
} // Peltevex.Sys.Sound.SE
