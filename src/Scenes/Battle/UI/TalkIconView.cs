/*
 * A tappable talk icon that follows a target in world space. Create builds it and runs Setup,
 * which caches the button's rect and hides it. Show and Hide switch the object and the button's
 * interactable state together. The other methods set the follow target, a fixed position, a top
 * limit or the tag on the tag root.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI
{
    public class TalkIconView : View3DUI
    {
        [SerializeField]
        private Button button = null;

        [SerializeField]
        private GameObject gobTagRoot_;

        /// <summary>
        /// ボタン押下時のListenerの設定
        /// </summary>
        public UnityAction onClick {
            // A non-null value adds a listener, so repeated sets add to the existing ones; null
            // removes every listener.
            set{ setOnClickListener(button, value); }
        }

        /// <summary>
        /// ボタンの配置がこれより上がることはない最高位置
        /// </summary>
        public float LimitTop {
            // For example, with limitTopCorrect_ at 20 and a button height of 80, this returns
            // -60. It needs rtrBtn_, so Setup must have run first.
            get {
                // 押しやすさと兼ね合いで、ここに数値を設定する
                return limitTopCorrect_ - rtrBtn_.sizeDelta.y;
            }
        }

        private RectTransform rtrBtn_; //数値計算に使用するため、Setup時にボタンのTransformを取得

        [SerializeField]
        private float limitTopCorrect_ = 20f; //上限位置をいくらか下に調整したい場合は、この数値を変える

        public static TalkIconView Create(ModelDevil devil, Transform root, Transform target)
        {
            var path = ResourcePath.createUI("battle_talk_icon");
            var view = Sys.UI.Manager.Create<TalkIconView>(path, root, "battle", null, Layer.UI);

            view.Setup(devil, target);

            return view;
        }

        public void Show()
        {
			base.gameObject.SetActive(true);
            // The object is activated before the button is made interactable; Hide does the same
            // steps in reverse order.
            button.interactable = true;
        }

        public void Hide()
        {
            button.interactable = false;
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// UIの表示位置を直接指定
        /// </summary>
        /// <param name="pos">指定位置</param>
        public void SetPosition(Vector3 pos)
        {
            TargetPos = pos;
        }

        /// <summary>
        /// UIの表示位置に追従させるトランスフォームを指定
        /// </summary>
        /// <param name="target">指定Trans</param>
        public void SetTarget(Transform target)
        {
            target_ = target;
        }

        /// <summary>
        /// y座標の上限値を指定する
        /// </summary>
        /// <param name="limit">指定ワールド座標</param>
        public void SetLimitTop(float limit)
        {
            // Passes the limit to the base class's screen-position limit.
            SetLimitMaxYWithScreenPos(limit);
        }

        /// <summary>
        /// タグを設定する
        /// </summary>
        /// <param name="tag">指定タグ</param>
        public void SetTag(string tag = "Untagged")
        {
            gobTagRoot_.tag = tag;
        }

        private void Setup(ModelDevil devil, Transform target)
        {
            rtrBtn_ = this.button.GetComponent<RectTransform>();
            Hide();
        }

        private static void setOnClickListener(Button button, UnityAction action)
        {
            if (action != null) { button.onClick.AddListener(action); }
            else { button.onClick.RemoveAllListeners(); }
        }
    }
}
