/*
 * Resolves and requests images for an item from its master data. LoadImage looks up the item by
 * id, requests its part image, then looks up its series and requests the series image, stopping
 * silently at the first null input or failed lookup. GetPartFilePath builds the part image path
 * and, for rarity 4 and above, inserts a rarity suffix into the file name.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using TALVORA.Ab;
using TALVORA.uGUI;
using Peltevex.Http.Magatama;
using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Game.Magatama
{
    /// <summary>
    /// 魔力玉ユーティリティ
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// 聖魔力玉の画像をロードする
        /// </summary>
        /// <param name="part">部分画像</param>
        /// <param name="series">シリーズ画像</param>
        /// <param name="mgtm">聖魔力玉情報</param>
        public static void LoadImage(RawImage part, RawImage series, SCMagatama mgtm)
        {
            if (mgtm == null)
            {
                return;
            }

            // A failed lookup returns before either image is requested.
            var mbd = Context.FindMagatama(mgtm.id);
            if (mbd == null)
            {
                return;
            }

            var partFileName = GetPartFilePath(mgtm.part, mbd);
            ImageLoader.Request(part, partFileName);

            // The part image has already been requested, so a missing series leaves only the
            // series image unset.
            var sbd = Context.FindMagatamaSeries(mbd.series);
            if (sbd == null)
            {
                return;
            }

            var seriesFileName = Static.GetImageFilePath(Static.Icon.MagatamaSeries, sbd.img);
            ImageLoader.Request(series, seriesFileName);
        }

        /// <summary>
        /// 部分画像のパスを取得する
        /// </summary>
        /// <param name="mgtm">聖魔力玉情報</param>
        /// <returns>部分画像のパス</returns>
        public static string GetPartFilePath(SCMagatama mgtm)
        {
            if (mgtm == null)
            {
                return null;
            }

            var mbd = Context.FindMagatama(mgtm.id);
            if (mbd == null)
            {
                return null;
            }

            return GetPartFilePath(mgtm.part, mbd);
        }

        /// <summary>
        /// 部分画像のパスを取得する
        /// </summary>
        /// <param name="part">部分</param>
        /// <param name="mbd">聖魔力玉情報</param>
        /// <returns>部分画像のパス</returns>
        public static string GetPartFilePath(int part, SCBD mbd)
        {
            if (mbd == null)
            {
                return null;
            }
            string rar = null;
            // Only rarity 4 and above get a suffix, e.g. rarity 5 gives "r5"; lower rarities use
            // the base path.
            if (mbd.rarity >= 4)
            {
                rar = "r" + mbd.rarity;
            }
            var imgName = Context.MagatamaPartImgName(part);
            var fileName = Static.GetImageFilePath(Static.Icon.Magatama, imgName);
            if (!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(rar))
            {
                // The suffix goes before the final four characters, so a path ending "x.png"
                // becomes "x_r5.png"; an empty path gets no suffix.
                fileName = fileName.Insert(fileName.Length - 4, "_" + rar);
            }
            return fileName;
        }
    }
}
