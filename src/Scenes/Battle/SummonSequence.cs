/*
 * Runs the summon animation at battle start or between waves and supplies the camera pose from it.
 * PlayBattleStart or PlayWaveWipe resets state and fires an animator trigger. Animation events
 * then call SummonDevil for each demon slot and BeginLastCut near the end. Each frame the owner
 * reads UpdateCamera, which follows an animated camera transform and, once the last cut begins,
 * blends toward the cameraEnd values. IsEnd reports when that blend, or the short variant, has
 * finished.
 */
using System.Collections;
using Peltevex.Sys.UI;
using UnityEngine;
using System;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// 召喚先読み上げ
    /// </summary>
    public class SummonSequence : MonoBehaviour
    {
        [SerializeField]
        private Animator animator = null;

        /// <summary>
        /// 悪魔描画用のトランスフォームTableです.
        /// </summary>
        [SerializeField]
        private Transform[] devilPositions = null;
        /// <summary>
        /// Returns the serialized array itself, so callers share it.
        /// </summary>
        public Transform[] DevilPostions
        {
            get { return devilPositions; }
        }

        [SerializeField]
        private Transform cameraTransform = null;

        [SerializeField]
        private AnimationCurve cameraEndInterpolate = null;

        /// <summary>
        /// バトル開始時の召喚か？(それ以外ならウェーブワイプ)
        /// </summary>
        public bool IsShort { get; set; }

        /// <summary>
        /// Sent to the animator as "devil_count" when a sequence starts, so it must be set before
        /// PlayBattleStart or PlayWaveWipe.
        /// </summary>
        public int devilCount;
        /// <summary>
        /// Receives the slot index and that slot's transform for each demon the animation summons.
        /// </summary>
        public Action<int, Transform> summonDevil;
        public System.Action beginLastCut;

        /// <summary>
        /// Targets of the final camera blend in UpdateCamera. The start position of that blend
        /// leaves out this object's local position.
        /// </summary>
        public Vector3 cameraEndPosition;
        public Quaternion cameraEndRotation;
        public float cameraEndFov;
        public Vector3 endTarget;

        private bool isLastCut = false;
        public bool IsLastCut
        {
            get { return isLastCut; }
        }
        /// <summary>
        /// Animator normalized time taken when the long last cut starts; the blend runs from this
        /// value to 1.
        /// </summary>
        private float lastCutTime;
        private float lerpValue = 0;

        public System.Action OnLateUpdate;

        public static SummonSequence Create(Transform root)
        {
            SummonSequence vs = Manager.Create<SummonSequence>("Prefabs/Battle/battle_summon_sequence", root, "battle",
                    null, TALVORA.uGUI.Layer.UI, false);

            vs.Setup();
            return vs;
        }

        private void Setup()
        {
        }

        //演出開始
        public void PlayBattleStart()
        {
            // Clearing these lets the same instance play again; otherwise IsEnd would report the
            // previous run as finished.
            isLastCut = false;
            lerpValue = 0;
            animator.enabled = true;

            animator.SetInteger("devil_count", devilCount);
            animator.SetTrigger("battle_start");
        }

        //次のウェーブ
        public void PlayWaveWipe()
        {
            isLastCut = false;
            lerpValue = 0;
            animator.enabled = true;

            animator.SetInteger("devil_count", devilCount);
            animator.SetTrigger("wave_wipe");
        }

        //animeが悪魔を出した時のイベント
        //num:何番目か
        private void SummonDevil(int num)
        {
            // Events past the slot table are dropped; with three positions, num 3 does nothing.
            if (num >= devilPositions.Length)
            {
                return;
            }

            if (summonDevil != null)
            {
                summonDevil(num, devilPositions[num]);
            }
        }

        public bool UpdateCamera(out Vector3 pos, out Quaternion rot, out float fov)
        {
            pos = Vector3.zero;
            rot = Quaternion.identity;
            fov = 0f;

            if (transform == null)
                return false;
            if (cameraTransform == null)
                return false;

            // The animated camera's local position is offset by this object's local position, and
            // its x scale carries the field of view.
            pos = cameraTransform.localPosition + transform.localPosition;
            rot = cameraTransform.localRotation;
            fov = cameraTransform.localScale.x;

            //最後で終わり値の演出が発生

            if (isLastCut)
            {
                AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
                // Maps the rest of the clip to the range 0 to 1; for example, lastCutTime 0.8 and
                // normalizedTime 0.9 give (0.9-0.8)/(1-0.8)=0.5 before the curve reshapes it.
                float n = (state.normalizedTime - lastCutTime) / (1f - lastCutTime);
                n = cameraEndInterpolate.Evaluate(n);

                pos = Vector3.Lerp(pos - transform.localPosition, cameraEndPosition, n);
                rot = Quaternion.Lerp(rot, cameraEndRotation, n);
                fov = Mathf.Lerp(fov, cameraEndFov, n);

                // Kept so IsEnd can see when the blend reaches 1.
                lerpValue = n;
            }

            return true;
        }

        public bool IsEnd()
        {
            if (isLastCut)
            {
                // The short variant ends as soon as the last cut starts, with no blend to wait
                // for.
                if (IsShort)
                    return true;

                if (lerpValue >= 1f)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// アニメーションが終盤に入ったら呼ばれる
        /// </summary>
        private void BeginLastCut()
        {
            StartCoroutine(LastCutProc());
        }

        /// <summary>
        /// 最後の一瞬の演出に入る前の処置
        /// </summary>
        /// <returns></returns>
        private IEnumerator LastCutProc()
        {
            if (IsShort)
            {
                if (beginLastCut != null)
                {
                    beginLastCut();
                }

                isLastCut = true;
                // Freezing the animator holds the camera transform at its current pose.
                animator.enabled = false;
            }
            else
            {
                //アニメーションが終わった直後で止めるために
                yield return new WaitForEndOfFrame();     //終了を待ちます

                // Runs after the frame ends, then records the current normalized time as the start
                // of the blend.
                if (beginLastCut != null)
                {
                    beginLastCut();
                }

                isLastCut = true;
                AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
                lastCutTime = state.normalizedTime;
            }

            yield break;
        }

        private void LateUpdate()
        {
            if (OnLateUpdate != null)
            {
                // Lets the owner act after this frame's animation has been applied, which is when
                // UpdateCamera reads current values.
                OnLateUpdate();
            }
        }
    }
}
