/*
 * Lays out one row of magatama icons from a slice of a list and reuses the icon views across
 * calls. Setup shows items idx through idx plus width minus one and hides slots past the end of
 * the list. It marks each item as new or selected by matching its uniq against the given arrays.
 * Icon taps and long presses are forwarded through the row's own callbacks, and taps also report
 * the icon view.
 */
namespace Peltevex.Scenes.Magatama.UI
{
    using System;
    using UI;
    using Utility;
    using UnityEngine;
    using UnityEngine.UI;  
    using Common.UI;

    /// <summary>
    /// マガタマアイテム、2個/3個分の描画.
    /// </summary>
    public class MagaLineView : MonoBehaviour
    {
        //:::::::::::::::::::::::::::::::::::
        // 設定値.
        //:::::::::::::::::::::::::::::::::::
        public const int NUM_2 = 2;
        public const int NUM_3 = 3;

        // コールバックの型.
        public Action<Http.Magatama.SCMagatama, MagaItemView> onClick;
        public Action<Http.Magatama.SCMagatama> onLongPress;

        // private members.
        [SerializeField] private Transform[] trsMagaArray = null;
        private MagaItemView[] icons = null;
        private int lineIconNum;
        
        /// <summary>
        /// 更新.
        /// </summary>
        /// <param name="line_icon_num">アイテム数（1行に何個のアイテムを描画させるか）</param>
        /// <param name="magas">マガタマ群.</param>
        /// <param name="idx">マガタマのIDX値.</param>
        /// <param name="new_magas">新規マガタマのUNIQ列.</param>
        public void Setup(int line_icon_num, Http.Magatama.SCMagatama[] magas, int idx, long[] new_magas, long[] selected_magas)
        {
            // アイコン生成.
            if (icons == null) {
                // The row width is fixed on the first call, and later line_icon_num values are
                // ignored. trsMagaArray needs at least that many slots.
                icons = new MagaItemView[line_icon_num];
                this.lineIconNum = line_icon_num;
            }
            for (int i = 0; i < lineIconNum; i++) {
                // 総数以上ならOFF
                int tmp_idx = i + idx;
                // Example: with width 3, idx 6 and seven magatamas, slot 0 shows item 6 and slots
                // 1 and 2 are hidden.
                if (tmp_idx >= magas.Length) {
                    if (icons [i] != null) {
                        icons [i].gameObject.SetActive (false);
                    }
                    continue;
                }
                var maga = magas [tmp_idx];

                // new_magas must not be null, because Array.Exists throws on a null array.
                // selected_magas may be null, in which case nothing counts as selected.
                var is_new = Array.Exists(new_magas, (long T) =>
                {
                    return T == maga.uniq;
                });

                var is_selected = selected_magas != null ? Array.Exists(selected_magas, (long T) =>
                {
                    return T == maga.uniq;
                }) : false;

                if (icons[i] != null)
                {
                    // An existing icon is reparented to its slot and reactivated, because an
                    // earlier call may have hidden it.
                    ObjectUtil.setParent(icons[i].GetComponent<RectTransform>(), trsMagaArray[i]);
                    icons [i].gameObject.SetActive (true);
                    icons [i].Setup (maga, is_new, is_selected);
                }
                else
                {
                    icons[i] = MagaItemView.Create(maga, trsMagaArray[i], is_new);
                }
                var item = icons[i];

                // The callbacks are reassigned on every call. item is captured per slot, so
                // onClick reports the view that was tapped.
                item.onClick = (Http.Magatama.SCMagatama maga_clicked) =>
                {
                    if (this.onClick != null)
                    {
                        this.onClick(maga_clicked, item);
                    }
                };

                item.onLongPress = (Http.Magatama.SCMagatama maga_clicked) =>
                {
                    if (this.onLongPress != null) {
                        this.onLongPress (maga_clicked);
                    }
                };
            }
        }
    }
}
