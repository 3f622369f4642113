/*
 * Relays Unity's state machine callbacks as plain events: when the animator enters, updates or
 * exits a state carrying this behaviour, the matching event is raised with the state info after
 * the base implementation runs. AnimationComponent subscribes to these three events in its Init.
 */
using UnityEngine;
using System;

namespace CellWar
{
    public class AnimatorStateBehaviour : StateMachineBehaviour
    {
        public event Action<AnimatorStateInfo> OnAnimationEnter;
        public event Action<AnimatorStateInfo> OnAnimationUpdate;
        public event Action<AnimatorStateInfo> OnAnimationExit;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // The null check matters because invoking an event with no subscribers throws
            // NullReferenceException.
            if (OnAnimationEnter == null)
                return;
            OnAnimationEnter(stateInfo);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            if (OnAnimationUpdate == null)
                return;
            OnAnimationUpdate(stateInfo);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Animations.AnimatorControllerPlayable controller)
        {
            base.OnStateExit(animator, stateInfo, layerIndex, controller);
            if (OnAnimationExit == null)
                return;
            OnAnimationExit(stateInfo);
        }
    }
}
