/*
 * Drives one Animator and defers requests that arrive while it is inactive. PlayAnimOut and
 * PlayAnimSkip record a pending PlayType in that case. OnEnable fires "next_entry", replays the
 * pending request through PlayAnim, and then raises onAnim. Skipping works by raising the animator
 * speed to 1000 rather than by a trigger. ResetAnim restores speed 1, fires "next_entry" and
 * raises onAnim, but only while the animator is active. Only one pending request is kept, and a
 * later one replaces an earlier one.
 */
using UnityEngine;

namespace Peltevex.Scenes.GachaScene
{
    public class AnimAnimRoot : MonoBehaviour
    {
        // コマンドリスト
        enum PlayType
        {
            NONE = 0,
            ENTRY,
            SKIP,
            OUT,
        }

        [SerializeField]
        Animator anim;

        /// <summary>
        /// ENTRY is treated the same as NONE by PlayAnim, so only SKIP or OUT replay something.
        /// </summary>
        private PlayType playType = PlayType.ENTRY;

        public System.Action onAnim;

        /// <summary>
        /// 終了表示を設定する
        /// </summary>
        public void PlayAnimOut()
        {
            // anim が初期化されてなかったら保留
            if (anim != null && anim.isActiveAndEnabled)
            {
                anim.SetTrigger("out");
            }
            else
            {
                playType = PlayType.OUT;
            }
        }

        /// <summary>
        /// スキップする
        /// </summary>
        public void PlayAnimSkip()
        {
            if (anim != null)
            {
                // The speed is raised even while the animator is inactive, so it is already fast
                // when enabled.
                anim.speed = 1000.0f;
            }

            // anim が初期化されてなかったら保留
            if (anim != null && anim.isActiveAndEnabled)
            {
            }
            else
            {
                playType = PlayType.SKIP;
            }
        }

        /// <summary>
        /// 次の表示に行くとき、リセットする
        /// </summary>
        public void ResetAnim()
        {
            if (anim != null)
            {
                // The speed is reset before the next entry, so that a skipped animation does not
                // leave the next one playing at speed 1000.
                anim.speed = 1.0f;
            }
            // anim が初期化されてなかったら保留
            if (anim != null && anim.isActiveAndEnabled)
            {
                anim.SetTrigger("next_entry");

                if(this.onAnim != null){
                    this.onAnim();
                }
            }
        }

        /// <summary>
        /// Animationを開始するところ
        /// </summary>
        private void PlayAnim()
        {
            switch (playType)
            {
                case PlayType.NONE:
                case PlayType.ENTRY:
                    break;

                case PlayType.SKIP:
                    PlayAnimSkip();
                    playType = PlayType.NONE;
                    break;

                case PlayType.OUT:
                    PlayAnimOut();
                    playType = PlayType.NONE;
                    break;
            }

            if(this.onAnim != null){
                this.onAnim();
            }
        }

        private void Awake()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }

        // 画面がアクティブになった瞬間に呼ばれる
        private void OnEnable()
        {
            // anim is used without a null check here, so it must be assigned.
            anim.SetTrigger("next_entry");
            PlayAnim();
        }
    }
}
