/*
 * Draws a bar spectrum display for the background music. Create builds one overlay instance from a
 * prefab and keeps it in a static field. Setup records each bar's laid-out height and its sprite's
 * height. Update then samples the BGM spectrum every updateRate frames and resizes each gauge. It
 * moves each bullet to sit above its gauge, and it destroys the view when graphics quality is at
 * its lowest.
 */
using UnityEngine;
using System.Collections;
using TALVORA.uGUI;

//イコライザの処理
namespace Peltevex.Game.Equalizer
{
    using Peltevex.Sys;
    using Peltevex.Common;

    /// <summary>
    /// スペクトル表示処理
    /// </summary>
    public class View : MonoBehaviour
    {
        // シングルトン
        private static View instance = null;

        //スペクトルバー用
        [System.Serializable]
        public class Bar
        {
            /// <summary>
            /// Gauge image whose height is resized to show the level of one spectrum bin.
            /// </summary>
            public UnityEngine.UI.Image gauge;
            /// <summary>
            /// Marker image placed just above the top of the gauge.
            /// </summary>
            public UnityEngine.UI.Image bullet;
            /// <summary>
            /// Height of the gauge's sprite rect, used as the gauge's minimum height so it never
            /// shrinks below its sprite.
            /// </summary>
            [HideInInspector]
            public float sprHeight;
            /// <summary>
            /// Gauge height as laid out in the prefab; a level of 1 maps to this full height.
            /// </summary>
            [HideInInspector]
            public float orgHeight;
        };

        //========================
        [SerializeField]
        private Bar[] bar;
        // 更新レート
        [SerializeField]
        private int updateRate = 1;
        // 更新チェック
        private int counter = 0;

        /// <summary>
        /// 生成
        /// </summary>
        public static View Create()
        {
            // すでに生成済み
            if (instance != null)
            {
                // Later calls return the existing instance without building or setting up again.
                return instance;
            }
            //生成してセットアップ
            instance = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/MainMenu/equalizer", null, "main_menu", null, Layer.Overlay);
            // Setup only reads the current gauge sizes, so running it after Awake records the same
            // heights, provided nothing has resized the gauges in between.
            instance.Setup();
          
            return instance;
        }


        /// <summary>
        /// 初期設定
        /// </summary>
        private void Setup()
        {
            //スペクトルの各数値を取得
            for (int i = 0; i < bar.Length; i++)
            {
                // Must be read before Update first resizes the gauge, or the reference height
                // would become a resized value.
                bar[i].orgHeight = bar[i].gauge.rectTransform.sizeDelta.y;
                bar[i].sprHeight = bar[i].gauge.sprite.rect.height;
            }
        }

        /// <summary>
        /// UIの座標がactiveでしか動かないのでコルーチンで回す
        /// </summary>
        /// <param name="img">イメージ</param>
        /// <param name="pos">位置座標</param>
        IEnumerator SetBullet(UnityEngine.UI.Image img, Vector2 pos)
        {
            //３フレーム後に表示
            yield return null;
            yield return null;
            yield return null;
            // Applied after three frames, so a bullet lags its gauge by a few frames.
            img.rectTransform.anchoredPosition = pos;
        }


        /// <summary>
        /// 生成されると呼ばれる
        /// </summary>
        private void Awake()
        {
            Setup();
        }

        /// <summary>
        /// 監視
        /// </summary>
        private void Update()
        {
            // Frames before Create has stored the instance, and frames after it is cleared, do
            // nothing.
            if (instance == null)
            {
                return;
            }
            //描画クオリティのOFFでの動作はない
            if (TALVORA.Common.Singleton<Context>.Instance.GraphicsQuality <= Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Lowest)
            {
                // Clearing instance lets a later Create build a fresh view.
                Destroy(gameObject);
                instance = null;
                return;
            }
            
            //更新カウンター確認
            ++counter;
            // updateRate 1 refreshes every frame and 3 every third frame; it must be positive,
            // because integer modulo by zero throws.
            if (counter % updateRate != 0)
            {
                return;
            }

            //音量を取得
            var spectrum = TALVORA.CRI.Sound.BGM.Player.GetSpectrum();
            if (spectrum != null)
            {
                // BG用音声情報
                for (int i = 0; i < bar.Length; i++)
                {
                    // 量の計算
                    int idx = i + 10;
                    // Bar i reads bin i + 10; bars past the end of a short spectrum keep their
                    // previous size.
                    if (idx >= spectrum.Length)
                    {
                        break;
                    }
                    // Worked example: a bin value of 1.0 gives log10(3.0) ≈ 0.477. Any bin at or
                    // below 1/3 gives zero or less, and a bin of 0 gives negative infinity;
                    // Clamp01 turns both into 0.
                    float value = Mathf.Log10(spectrum[idx] * 3.0f);
                    
                    value = Mathf.Clamp01(value);
                    // Quantises to eighths: 0.477 × 8 = 3.82 rounds to 4, giving 0.5.
                    value = Mathf.RoundToInt(value * 8) / 8.0f;
                    //座標の設定
                    {
                        Vector2 size = bar[i].gauge.rectTransform.sizeDelta;
                        size.y = value * bar[i].orgHeight;
                        // Quiet bins still show at least the sprite's own height.
                        if (size.y < bar[i].sprHeight)
                        {
                            size.y = bar[i].sprHeight;
                        }
                        bar[i].gauge.rectTransform.sizeDelta = size;
                        var pos = bar[i].bullet.rectTransform.anchoredPosition;
                        // Worked example: a gauge of 100 and a bullet of 10 give a y of (100 − 10)
                        // × 1.2 = 108.
                        pos.y = (size.y - bar[i].bullet.rectTransform.sizeDelta.y) * 1.2f;
                        // A new coroutine starts for each bar on every refresh, and each one
                        // applies its position three frames later.
                        StartCoroutine(SetBullet(bar[i].bullet, pos));
                    }                   
                }
            }
            else
            {
                // Without a spectrum, every gauge collapses to zero height.
                for (int i = 0; i < bar.Length; i++)
                {
                    //座標の設定
                    {
                        Vector2 size = bar[i].gauge.rectTransform.sizeDelta;
                        size.y = 0f;
                        bar[i].gauge.rectTransform.sizeDelta = size;
                        var pos = bar[i].bullet.rectTransform.anchoredPosition;
                        // The bullet is set directly here, not through the delayed coroutine, so
                        // it drops below the baseline at once.
                        pos.y = -20f;
                        bar[i].bullet.rectTransform.anchoredPosition = pos;
                    }
                }
            }
        }
    }
}
