/*
 * Builds a row of up to four series tiles starting at index idx of bds. Each tile shows how many
 * of the given magatamas belong to that series. Create picks one of two row prefabs by row parity.
 * Tile taps are forwarded as the series base data plus the tile view.
 */
namespace Peltevex.Scenes.Magatama.UI
{
    using System;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;        

    /// <summary>
    /// マガタマアイテム、1個つづき分の描画.
    /// </summary>
    public class SeriesLineView : MonoBehaviour
    {
        //:::::::::::::::::::::::::::::::::::
        // 設定値.
        //:::::::::::::::::::::::::::::::::::
        public const int NUM = 4;

        // コールバックの型.
        public Action<Http.Magatama.SCBDMagatamaSeries, SeriesItemView> onClick;
        
        // private members.
        [SerializeField] private Transform[] trsRoot = null;

        public static SeriesLineView Create(Http.Magatama.SCBDMagatamaSeries[] bds, Http.Magatama.SCMagatama[] magas, int idx, Transform root)
        {
            // (idx / NUM) % 2 alternates between rows. idx 0 gives series_list_line_00, idx 4
            // gives series_list_line_01, and idx 8 gives series_list_line_00 again.
            var path = "Prefabs/Magatama/series_list_line_0" + (((idx / NUM) % 2)).ToString();

            var view = Sys.UI.Manager.Create<SeriesLineView>(path, root, "magatama", null, TALVORA.uGUI.Layer.UI, false);

            view.Setup(bds, magas, idx);

            return view;
        }

        /// <summary>
        /// 更新.
        /// </summary>
        private void Setup(Http.Magatama.SCBDMagatamaSeries[] bds, Http.Magatama.SCMagatama[] magas, int idx)
        {
            for(var i = 0; i < NUM; ++i) {
                // 総数以上ならOFF
                var tmpIdx = i + idx;
                // The loop stops at the end of bds, so the last row may have fewer than four tiles
                // and its remaining roots stay empty.
                if (tmpIdx >= bds.Length) {
                    break;
                }

                // serson毎の所持数を数える.
                var seNum = 0;
                // Every magatama is looked up by id again for each tile. A count of 0 is still
                // shown, since only negative counts are skipped.
                foreach (var mg in magas)
                {
                    // series毎の取得数.
                    var mgBd = Common.Context.FindMagatama(mg.id);
                    if (bds[tmpIdx].id == mgBd.series)
                    {
                        ++seNum;
                    }
                }

                var view = SeriesItemView.Create(bds [tmpIdx], seNum, trsRoot [i]);
                // per_id is ignored. tmpIdx and view are declared inside the loop, so each closure
                // refers to its own tile.
                view.onClick = (int per_id) => {
                    if (onClick != null) {
                        onClick(bds[tmpIdx], view);
                    }
                };
            }
        }
    }
}
