/*
 * Grows this object's rect height to match the outermost canvas when the referenced canvas bounds
 * report a safe area. Start does this once: it returns early when there are no bounds or no safe
 * area, and otherwise adds the difference between the canvas height and the rect's current height
 * to sizeDelta.y.
 */
using UnityEngine;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// セーフエリア非対応機種につき、フルスクリーン用の黒背景をサイズ変更する
    /// </summary>
    public class ResizeFullScreenBackground : MonoBehaviour
    {
        [SerializeField]
        SetCanvasBounds canvasBounds = null;

        Vector2 GetCanvasSize()
        {
            var canvas = GetTopNodeCanvas(); // <--- RectTransform の取りたかったやつ
            var canvasRect = canvas.gameObject.GetComponent<RectTransform>();

            //スクリーン解像度で取得できる
            return new Vector2(canvasRect.rect.width, canvasRect.rect.height);
        }

        Canvas GetTopNodeCanvas()
        {
            Canvas target_canvas = null;
            // Walks up to the hierarchy root and keeps the last Canvas found, so the outermost one
            // wins; the result is null if there is none.
            for (var trs = transform; trs != null; trs = trs.parent)
            {
                var canvas = trs.GetComponent<Canvas>();
                if (canvas != null)
                {
                    target_canvas = canvas;
                }
            }

            return target_canvas;
        }

        void Start()
        {
            if (canvasBounds == null)
            {
                return;
            }

            if (!canvasBounds.IsSafeAreaExists)
            {
                return;
            }

            RectTransform blackRect = gameObject.GetComponent<RectTransform>();
            // A 1920-tall canvas and an 1800-tall rect add 120 to sizeDelta.y, making the rect
            // 1920 tall.
            Vector2 canvasSize = GetCanvasSize();

            // セーフエリアありのサイズ
            float blackNewBlackRSize = canvasSize.y - blackRect.rect.height;

            // セーフエリア込のサイズにする
            blackRect.sizeDelta = new Vector2(blackRect.sizeDelta.x, blackRect.sizeDelta.y + blackNewBlackRSize);
        }
    }
}
