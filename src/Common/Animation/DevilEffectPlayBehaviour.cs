/*
 * A state machine behaviour that fires timed effects while an Animator state plays. On each entry
 * it resets the effect timings for stateName. The timings are looked up once from the
 * DevilAttributes on the animator's parent and then cached. Every state update passes the state's
 * normalized time to each timing's Do.
 */
using Peltevex.Game;

namespace Peltevex.Common.Animation
{
    #region MonoBehaviour (SBとして動作)
    using UnityEngine;

    /// <summary>
    /// Animatorのステートエフェクトをアニメーションフレーム再生
    /// </summary>
    public class DevilEffectPlayBehaviour : StateMachineBehaviour {
        /// <summary>
        /// エフェクトタイミング(対象Devil毎に異なる)
        /// </summary>
        private DevilAttributes.EffectTimming[] timmings;
        /// <summary>
        /// ステート
        /// </summary>
        public DevilAttributes.AnimationStateName stateName;

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter (animator, stateInfo, layerIndex);
            InitTimming(animator);
		}

		public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateUpdate (animator, stateInfo, layerIndex);
            
            // Normalized time keeps growing past 1 while a looping state repeats, and each timing
            // receives it unchanged.
            for (int i = 0; i < timmings.Length; i++)
            {
                timmings[i].Do(stateInfo.normalizedTime);
            }
		}

        /// <summary>
        /// タイミング初期化
        /// </summary>
        private void InitTimming(Animator animator)
        {
            // Later entries only reset the cached timings, so the parent lookup succeeds at most
            // once per behaviour instance.
            if (timmings != null)
            {
                for (int i = 0; i < timmings.Length; i++)
                {
                    timmings[i].Init();
                }
                return;
            }
            
            //親をたどる
            var devilAttributes = animator.transform.parent.GetComponent<DevilAttributes>();

            if(devilAttributes != null)
            {
                timmings = devilAttributes.GetEffectTimmingForState(stateName);
                for (int i = 0; i < timmings.Length; i++)
                {
                    timmings[i].Init();
                }
            }
        }
    }
    #endregion
}
