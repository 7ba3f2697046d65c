/*
 * One notification in a Toast list, which also acts as its own linked-list node through next_.
 * start activates it, fires the animator's entry trigger and places it at the given y. Update then
 * adds up unscaled time and moves the item upward toward nextY_ at moveSpeed_. After animTime_
 * seconds it marks itself ended, so the owning Toast can recycle it.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 継承先で演出や設定を作るの場合下記ファイルを利用するのがおすすめ
    /// ToastItem_anim.controller
    /// ToastItem_anim.controller
    /// ToastItem_mask.png
    /// ToastItem_mask.psd
    /// anim_toast1_in.anim
    /// anim_toast1_out.anim
    /// </summary>
    public abstract class ToastItem<T> : MonoBehaviour, LinkedListNode<T> where T: class
    {
        public UnityEngine.Animator animator_;
        /// <summary>
        /// Target height, reassigned by the owning Toast each time another item is shown.
        /// </summary>
        [System.NonSerialized] public float nextY_;
        public float animTime_ = 2.5f;

        private T next_;
        private float time_;
        private int state_;
        private float moveSpeed_;

        public T getNext() { return next_; }
        public void setNext(T node) { next_ = node; }

        public const int State_None = 0;
        public const int State_Out	= 1;
        public const int State_End	= 2;

        public void start(float initialY, float moveSpeed)
        {
            gameObject.SetActive(true);
            animator_.SetTrigger("entry");

            time_  = 0.0f;
            state_ = State_Out;
            moveSpeed_ = moveSpeed;
            nextY_ = initialY;
            ObjectUtil.setLocalPositionY(transform, initialY);
        }

        public bool isEnd() { return State_End == state_; }

        void Update()
        {
            switch (state_) {
                case State_None:
                    break;
                case State_Out:
                    time_ += Time.unscaledDeltaTime;
                    if (animTime_ <= time_) {
                        time_ = 0.0f;
                        state_ = State_End;
                    }
                    else if(transform.localPosition.y < nextY_) {
                        // Min caps the step, so the item lands exactly on nextY_ instead of
                        // passing it.
                        var new_pos = Mathf.Min(nextY_, transform.localPosition.y + Time.unscaledDeltaTime * moveSpeed_);
                        ObjectUtil.setLocalPositionY(transform, new_pos);
                    }
                    break;
                case State_End:
                    break;
            }
        }
    }
}
