/*
 * Holds this object a set distance above the bottom of its root canvas. Each frame, while the
 * referenced rect reports hasChanged, it measures the object's height relative to the canvas
 * origin and shifts its local position by that amount plus distBtmMin. How far below the origin
 * the measured offset may go is clamped by distBtmMax.
 */
using UnityEngine;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 下端距離調整
    /// 
    /// 仕様
    /// ・Update時Distributorがリサイズされていたら下端距離を調整する
    /// 
    /// </summary>
    public class KeepBottom
        : MonoBehaviour
    {
        [SerializeField]
        private RectTransform screenAdjusterRect;

        [SerializeField]
        private float distBtmMin;

        [SerializeField]
        private float distBtmMax;

        private RectTransform canvasRect_;

        /// <summary>
        /// Finds the nearest parent Canvas on first use, climbs to its root canvas and caches that
        /// canvas's RectTransform.
        /// </summary>
        private RectTransform canvasRect {
            get {
                if(canvasRect_ == null) {
                    var canvas = GetComponentInParent<Canvas>();
                    if(!canvas.isRootCanvas) {
                        canvas = canvas.rootCanvas;
                    }
                    canvasRect_ = canvas.gameObject.GetComponent<RectTransform>();
                }
                return canvasRect_;
            }
        }

        /// <summary>
        /// 下端距離調整
        /// </summary>
        private void KeepBottomDistance()
        {
            if(canvasRect == null) {
                return;
            }

            // Canvasのy座標を0とする座標系にします.
            if (canvasRect != null)
            {
                // World-space height above the canvas origin; dividing by the world y-scale
                // converts it to local units, and it is negative below the origin.
                float yFromBottom = transform.position.y - canvasRect.position.y;
                float distLimitFromBottom = yFromBottom / transform.lossyScale.y;

                // 下端が一定以下にならないようにリミッタをかけます.
                if (distLimitFromBottom * -1 > distBtmMax)
                {
                    // With distBtmMax 100, a measured -150 is limited to -100.
                    distLimitFromBottom = distBtmMax * -1;
                }

                // 調整値を代入します.
                Vector3 pos = transform.localPosition;
                // Cancels the measured offset and adds distBtmMin: an object 40 below the origin
                // with distBtmMin 20 moves up 60.
                transform.localPosition = new Vector3(pos.x, pos.y - distLimitFromBottom + distBtmMin, pos.z);
            }
        }

        private void Update()
        {
            // サイズ変更されていたら下端距離調整処理を行う
            if (screenAdjusterRect != null && screenAdjusterRect.hasChanged)
            {
                KeepBottomDistance();
            }
        }
    }
}
