/*
 * Keeps a UI element over a point in the 3D battle scene. It recomputes the element's position
 * every LateUpdate. The world point is the target's position, or TargetPos when there is no
 * target, plus offset_. It is projected to the screen through Camera.main, converted into the
 * parent rect's local space with the canvas camera, and passed to setLocalPosition, which adds
 * LocalOffset and can clamp Y. Start runs UISetup first so that rectTransform_ and camera_ are
 * ready. Subclasses override setLocalPosition and onVisible.
 */
using UnityEngine;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle {
    //================================================================
    //!	@brief	3D座標のある物体をUIで表示するのに使用する
    //!			守りたい挙動
    //!			＊3D空間上の物体の座標に表示したいUIもしくはMonoBehaviourを.
    //!			　追加する。
    //!			＊target_には3D座標の親のオブジェクトを入れる
    //!			＊更にUIのLoginSuportUIを追加する
    //!			その他の参考にするもの.
    //!			チュートリアルにおける矢印
    //!			の3種類を作っている
    //================================================================
    public class View3DUI : MonoBehaviour {
        //================================================================
        //	メンバー変数.
        //================================================================
        //!	カメラ.
        protected UnityEngine.Camera camera_;


        //!	ターゲット.
        public UnityEngine.Transform target_;
        //!	オフセット.
        public UnityEngine.Vector3 offset_ = Vector3.zero;
        //!	矢印を向ける座標　プレイヤー以外を矢印で刺したい場合に使用する.
        private UnityEngine.Vector3 targetPos_ = Vector3.zero;
        //!	RectTransform.
        protected UnityEngine.RectTransform rectTransform_;
        /// <summary>
        /// Until its first use, each limit holds the screen-pixel Y given to the setter. After that
        /// it holds the converted parent-local Y, and its isUpdate flag records whether that
        /// conversion is still pending.
        /// </summary>
        private float limitMinY_;
        private float limitMaxY_;
        private bool isUpdateLimitMinY_;
        private bool isUpdateLimitMaxY_;
        private bool isUseLimitMinY_;
        private bool isUseLimitMaxY_;
        public Vector3 TargetPos
        {
            get { return targetPos_; }
            set { targetPos_ = value; }
        }

        public Vector2 LocalOffset { get; set; }


        /// <summary>
        /// The setter only stores the screen Y and arms the conversion, which the next
        /// setLocalPosition does once. Calling the setter again re-arms it with the new value.
        /// </summary>
        public void SetLimitMinYWithScreenPos(float limitY) {
            isUseLimitMinY_ = true;
            isUpdateLimitMinY_ = true;
            limitMinY_ = limitY;
        }

        public void SetLimitMaxYWithScreenPos(float limitY) {
            isUseLimitMaxY_ = true;
            isUpdateLimitMaxY_ = true;
            limitMaxY_ = limitY;
        }


        //================================================================
        //	メンバー関数
        //================================================================
        //----------------------------------------------------------------
        //!	UIの配置
        //----------------------------------------------------------------
        protected virtual void setLocalPosition(Vector2 localPosition) {
            Vector2 position = localPosition + LocalOffset;

            if (isUseLimitMinY_) {
                if (isUpdateLimitMinY_) {
                    Vector2 result;
                    // Only the Y of the screen point matters, so X is 0. For example, a floor of
                    // 100 screen pixels is converted once into some parent-local Y, and every
                    // later frame is clamped against that local value.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(
                        rectTransform_.parent as RectTransform, // 親（RectTransformを取る）,
                        new Vector2(0, limitMinY_), camera_, out result
                    );

                    isUpdateLimitMinY_ = false;
                    limitMinY_ = result.y;
                }
                // Raises the Y to at least the floor, so the element cannot go below it.
                position.y = Mathf.Max(position.y, limitMinY_);
            }

            if (isUseLimitMaxY_) {
                if (isUpdateLimitMaxY_) {
                    Vector2 result;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(
                        rectTransform_.parent as RectTransform, // 親（RectTransformを取る）,
                        new Vector2(0, limitMaxY_), camera_, out result
                    );
                    isUpdateLimitMaxY_ = false;
                    limitMaxY_ = result.y;
                }
                // The ceiling is applied after the floor, so if a ceiling is set below a floor,
                // the ceiling wins.
                position.y = Mathf.Min(position.y, limitMaxY_);
            }

            // Assigning a Vector2 to localPosition sets the local Z to 0.
            rectTransform_.localPosition = position;
        }

        //----------------------------------------------------------------
        //!	UIの下準備
        //----------------------------------------------------------------
        protected void UISetup() {
            // Fetched lazily, so a subclass can assign these fields before Start.
            if (rectTransform_ == null) {
                rectTransform_ = GetComponent<RectTransform>();
            }

            if (camera_ == null) {
                // Needs a Canvas ancestor, because the result is dereferenced without a null
                // check.
                Canvas canvas = GetComponentInParent<Canvas>();
                camera_ = canvas.worldCamera;
            }
        }

        void Start() {
            UISetup();
        }

        //----------------------------------------------------------------
        //!	UIの座標を更新する
        //----------------------------------------------------------------
        void LateUpdate() {
            // Main ( mainCameraのタグ )カメラが無いので、表示処理を行わない.
            if (Camera.main == null) {
                // With no camera tagged as main, the element is hidden and keeps its last
                // position.
                onVisible(false);
                return;
            }

            // Targetが無いので、表示処理を行わない.
            Vector3 vec3;
            Vector3 position;
            if (null == target_) {
                // A zero TargetPos means no target point is set. Nothing is updated and onVisible
                // is not called, so visibility stays as it was last set.
                if (targetPos_ == Vector3.zero) {
                    return;
                }
                position = targetPos_;
            } else {
                position = target_.position;
            }

            // The scene is projected with the main camera, while the canvas conversion below uses
            // the canvas camera. The two can differ.
            vec3 = ObjectUtil.worldToScreenPoint(Camera.main, position + offset_);

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                rectTransform_.parent as RectTransform, // 親（RectTransformを取る）,
                vec3, camera_, out localPoint
            );

            setLocalPosition(localPoint);

            // A positive Z counts as visible. The position is still updated when the point is
            // behind the camera, and only visibility changes.
            onVisible(0 < vec3.z);
        }

        protected virtual void onVisible(bool visible) {
        }
    }
}
