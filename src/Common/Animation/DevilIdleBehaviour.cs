/*
 * Varies how many loops an idle state plays. OnEnable fills five random loop counts. Each entry to
 * the state takes the next count in turn and clears the IdleSeparator bool. OnStateUpdate sets the
 * bool once the state's normalized time reaches that count.
 */
using UnityEngine;

namespace Peltevex.Common.Animation
{
    #region MonoBehaviour (SBとして動作)

    /// <summary>
    /// Animatorのステート制御
    /// </summary>
    public class DevilIdleBehaviour : StateMachineBehaviour {
        /// <summary>
        /// ループ時間の最低
        /// </summary>
        private const int rangeMin = 1;
        /// <summary>
        /// ループ時間の最大
        /// </summary>
        private const int rangeMax = 4;
        /// <summary>
        /// boolパラメータのハッシュ値
        /// </summary>
        private int boolHash = Animator.StringToHash("IdleSeparator");
        /// <summary>
        /// ループ時間
        /// </summary>
        private float loopTime;
        /// <summary>
        /// ループ時間配列
        /// </summary>
        private float[] loopTimeArray;
        /// <summary>
        /// ループ時間配列のループ位置（ラープポジション）
        /// </summary>
        private int loopIndex;

        public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter (animator, stateInfo, layerIndex);
            // The counts are used in turn: the index runs 0, 1, 2, 3, 4 and then wraps back to 0.
            this.loopTime = this.loopTimeArray[this.loopIndex];
            this.loopIndex = (this.loopIndex + 1) % this.loopTimeArray.Length;
            animator.SetBool(this.boolHash, false);
        }

        public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate (animator, stateInfo, layerIndex);
            // Normalized time counts completed loops, so a loopTime of 2 sets the bool as the
            // second loop ends.
            if (stateInfo.normalizedTime >= this.loopTime)
            {
                animator.SetBool(this.boolHash, true);
            }
        }

        /// <summary>
        /// 演出のズレを更に緩和するため、
        /// ランダマイズするループ情報をシード指定で起動開始時の正規化時間を配列で用意しておく。
        /// then:
        /// (起動時にシードを設定、 (or -1 でランダム))
        /// </summary>
        /// <param name="seed">Seed.  初期化タイミングで指定（シード固定でレプレイ再生可能となる）</param>
        public void InitLoopTimeArray(int seed)
        {
            // A non-negative seed reseeds Unity's global Random, which also changes the sequence
            // every other user of it sees; -1 leaves it untouched.
            if(0 <= seed)
            {
                Random.InitState(seed);
            }

            for (int i = 0; i < 5; i++)
            {
                // The int overload excludes its maximum, so each entry is 1, 2 or 3. The array
                // must already exist, which OnEnable ensures.
                this.loopTimeArray[i] = Random.Range(rangeMin, rangeMax);
            }

            //初期化
            this.loopIndex = 0;
        }

        void OnEnable()
        {
            this.loopTimeArray = new float[5];

            InitLoopTimeArray(-1);
        }
    }
    #endregion
}
