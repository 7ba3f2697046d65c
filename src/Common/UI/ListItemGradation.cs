using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// ListItemのグラデーション演出
    /// 
    /// 補間無しのproportionを指定する。一つ目のグラフィックで補間する
    /// 補間数値設定
    /// 　idx値 0        : 補間値
    ///   idx値 1-(max-1): 少数点計算
    ///   idx値 max      : 補間値
    /// max値 1以上で設定する
    /// 
    /// </summary>
    public class ListItemGradation
        : MonoBehaviour
    {
        /// <summary>
        /// 変更する Goraphics リスト
        /// </summary>
        [SerializeField]
        Graphic[] graphics;

        /// <summary>
        /// 変更前の色
        /// </summary>
        [SerializeField]
        Color startColor = Color.white;

        /// <summary>
        /// 変更後の色 (この色に setup 後からなるまで徐々に変化する)
        /// </summary>
        [SerializeField]
        Color endColor = Color.white;

        /// <summary>
        /// 色付け初期設定
        /// idx: 表示リストNo
        /// max: リスト数
        /// 例) リストSetup
        ///     int cnt = 0;
        /// 　　int max = xxxxxxx.Count
        ///     for(int i = 0; i < max; i++) {
        ///     　　  listitem　= CreateListItem(i);
        ///            listitem.Setup(cnt++, max);
        ///           }
        /// </summary>
        public void Setup(int idx, int max)
        {
            // Per-step colour change; with max 4, entry 2 gets startColor plus half the difference
            // and entry 4 reaches endColor.
            Color addNum = endColor - startColor;

            // max must be at least 1; zero divides by zero and gives infinite or NaN colour
            // components.
            addNum /= (float)max;

            for (int i = 0; i < graphics.Length; i++)
            {
                // Every graphic on the entry gets the same colour.
                graphics[i].color = startColor + addNum * idx;
            }
        }
    }
}
