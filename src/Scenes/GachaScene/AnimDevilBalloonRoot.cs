/*
 * Drives one Animator with "out", "skip" and "next_entry" triggers, deferring out and skip while
 * it is inactive. A deferred request is stored in playType, and OnEnable replays it through
 * PlayAnim, then resets playType to NONE. ResetAnim is not deferred: called while the animator is
 * inactive, it does nothing. Unlike the speed-based skip elsewhere, skipping here is a plain
 * trigger.
 */
using UnityEngine;

namespace Peltevex.Scenes.GachaScene
{
    public class AnimDevilBalloonRoot : MonoBehaviour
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
        /// Starts as ENTRY, which PlayAnim treats as nothing pending. A later deferred request
        /// overwrites an earlier one.
        /// </summary>
        private PlayType playType = PlayType.ENTRY;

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
            // anim が初期化されてなかったら保留
            if (anim != null && anim.isActiveAndEnabled)
            {
                anim.SetTrigger("skip");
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
            // anim が初期化されてなかったら保留
            if (anim != null && anim.isActiveAndEnabled)
            {
                anim.SetTrigger("next_entry");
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
            PlayAnim();
        }
    }
}
