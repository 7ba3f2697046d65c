/*
 * Forwards each animator state callback that Unity raises on this behaviour to a matching delegate
 * property, so other code can react to state changes without subclassing. A caller assigns
 * handlers to the properties, Unity invokes the overrides as the animator enters, updates, moves,
 * runs IK on, or exits a state or sub-state machine, and each override calls its delegate if one
 * is set. No state is kept beyond the seven delegates.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle
{
    public class AnimatorStateMachine : StateMachineBehaviour
    {
        #region Delegate
        /// <summary>
        /// Each delegate matches the parameters of the Unity callback it serves, so a handler
        /// receives exactly what Unity passed to the override.
        /// </summary>
        public delegate void EventOnStateEnterHandler(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        public delegate void EventOnStateExitHandler(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        public delegate void EventOnStateMachineEnterHandler(Animator animator, int stateMachinePathHash);
        public delegate void EventOnStateMachineExitHandler(Animator animator, int stateMachinePathHash);
        public delegate void EventOnStateMoveHandler(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        public delegate void EventOnStateUpdateHandler(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        public delegate void EventOnStateIKHandler(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        #endregion

        #region Propertys
        /// <summary>
        /// These are settable properties, not events: assigning with = replaces every handler
        /// already attached, += adds one, and setting null silences that callback.
        /// </summary>
        public EventOnStateEnterHandler EventOnStateEnter { get; set; }
        public EventOnStateExitHandler EventOnStateExit { get; set; }
        public EventOnStateMachineEnterHandler EventOnStateMachineEnter { get; set; }
        public EventOnStateMachineExitHandler EventOnStateMachineExit { get; set; }
        public EventOnStateMoveHandler EventOnStateMove { get; set; }
        public EventOnStateUpdateHandler EventOnStateUpdate { get; set; }
        public EventOnStateIKHandler EventOnStateIK { get; set; }
        #endregion

        #region Methods
        #region Is Called Methods
        /// <summary>
        /// Each override checks its property for null before invoking, so a state with no handler
        /// does nothing; handlers run synchronously inside the callback Unity is making.
        /// </summary>
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (EventOnStateEnter != null)
            {
                EventOnStateEnter(animator, stateInfo, layerIndex);
            }
        }
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (EventOnStateExit != null)
            {
                EventOnStateExit(animator, stateInfo, layerIndex);
            }
        }
        /// <summary>
        /// This pair receives the path hash of the sub-state machine instead of state info and a
        /// layer, so handlers identify it by comparing hashes.
        /// </summary>
        override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            if (EventOnStateMachineEnter != null)
            {
                EventOnStateMachineEnter(animator, stateMachinePathHash);
            }
        }
        override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
            if (EventOnStateMachineExit != null)
            {
                EventOnStateMachineExit(animator, stateMachinePathHash);
            }
        }
        override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (EventOnStateMove != null)
            {
                EventOnStateMove(animator, stateInfo, layerIndex);
            }
        }
        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (EventOnStateUpdate != null)
            {
                EventOnStateUpdate(animator, stateInfo, layerIndex);
            }
        }
        /// <summary>
        /// Unity raises OnStateIK only on layers with IK Pass enabled, so EventOnStateIK never
        /// fires for states on other layers.
        /// </summary>
        override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (EventOnStateIK != null)
            {
                EventOnStateIK(animator, stateInfo, layerIndex);
            }
        }
        #endregion
        #endregion

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}
