using System.Collections;
using UnityEngine;
using Peltevex.Game.LoginBonus;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Faq
{
    /// <summary>
    /// メガキン動画ビュー
    /// </summary>
    public class MegakinVideoView : MonoBehaviour
    {
        //-------------------------------------------------------
        // 宣言
        //-------------------------------------------------------

        [SerializeField]
        Animator anim;                                          // 動画アニメーター

        //-------------------------------------------------------
        // 静的メソッド
        //-------------------------------------------------------

        /// <summary>
        /// 生成する
        /// </summary>
        /// <param name="group">シーングループ</param>
        /// <param name="isDrama">ドラマ用か(ログインボーナス用ならfalse)</param>
        /// <param name="root">親. nullならOverlayレイヤー直下</param>
        public static MegakinVideoView Create(string group, bool isDrama, Transform root = null)
        {
            string path = isDrama ? "Prefabs/Drama/drama_megakin_video" : "Prefabs/LoginBonus/login_bonus_megakin_video";
            return Manager.Create<MegakinVideoView>(path, root, group, null, TALVORA.uGUI.Layer.Overlay);
        }

        //-------------------------------------------------------
        // メソッド
        //-------------------------------------------------------

        /// <summary>
        /// 入場. 演出が終わったらfinishを呼ぶ
        /// </summary>
        public IEnumerator EntryMegakinVideo(System.Action finish, ISkip iSkip = null)
        {
            anim.SetTrigger("entry");
            // finish runs only after the animation ends or a skip is seen.
            yield return WaitAnim(iSkip);
            if (finish != null)
            {
                finish();
            }
        }

        /// <summary>
        /// 退場
        /// </summary>
        public IEnumerator OutMegakinVideo()
        {
            // No skip is passed, so the exit always plays to the end.
            anim.SetTrigger("out");
            yield return WaitAnim(null);
        }

        /// <summary>
        /// 退場させ、終わったらfinishを呼ぶ
        /// </summary>
        public void AnimEnd(System.Action finish)
        {
            // The coroutine runs on this component; if it is disabled or destroyed before the exit
            // ends, finish is not called.
            StartCoroutine(OutAndFinish(finish));
        }

        IEnumerator OutAndFinish(System.Action finish)
        {
            yield return OutMegakinVideo();
            if (finish != null)
            {
                finish();
            }
        }

        /// <summary>
        /// 再生中のステートが終わるまで待つ. スキップされたら待たない
        /// </summary>
        IEnumerator WaitAnim(ISkip iSkip)
        {
            // One frame lets the animator enter the triggered state first.
            yield return null;
            // Only layer 0 is checked; normalizedTime reaches 1 at the end of the first cycle, so
            // a looping state ends the wait after one loop.
            while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                // Skip is polled each frame; it ends the wait but does not stop the animation.
                if (iSkip != null && iSkip.IsSkip)
                {
                    break;
                }
                yield return null;
            }
        }
    }
}
