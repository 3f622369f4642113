/*
 * Keeps each unit's Animator in step with its logical animation data. Every frame,
 * ProcessComponent replays a requested clip and applies the component's Speed. It then feeds at
 * most one queued state into the Animator's integer parameter and advances frame counters for
 * tracked states. The enter, update and exit callbacks, keyed by state fullPathHash, reset those
 * counters and compute the Speed that ProcessComponent later applies. A clip stretched over more
 * frames than its base length therefore plays proportionally slower. The static helpers let other
 * code take a state under external control or override its end frame.
 */
using BelriLix;
using SimpleECS;
using UnityEngine;

namespace CellWar
{
    public class AnimatorSystem : EntitySystem
    {
        public override void Initialize(int id)
        {
            base.Initialize(id);
            AddUpdate<AnimationComponent>(ProcessComponent);
        }

        private void ProcessComponent(AnimationComponent component)
        {
            if (component.EntityAnimator == null || !component.EntityAnimator.isActiveAndEnabled)
                return;

            // -1 means no replay is pending. The clip restarts from time 0 on layer 0, and the
            // request is cleared so it fires once.
            if (component.ReplayClipHash != -1)
            {
                component.EntityAnimator.Play(component.ReplayClipHash, 0, 0f);
                component.ReplayClipHash = -1;
            }

            ChangeSpeed(component, component.Speed);
            
            // Only one queued state is consumed per frame, so states queued together reach the
            // Animator on successive frames in order. CurrentState records it for
            // OnAnimationEnter's comparison.
            if (component.WaitForPlayStates.Count > 0)
            {
                var clip = component.WaitForPlayStates.Dequeue();
                ChangeState2Int(component, clip);

                component.CurrentState = clip;
            }

            foreach (var item in component.AnimationState.Values)
            {
                if (item.IsMatchFrame)
                {
                    //攻击动画是一帧直接播放完毕，不需要实时改变播放速度，所以不需要修改初始时的动画总帧数
                    if (item.Parameter != 3
                        && item.Parameter != 4
                        && item.Parameter != 6)
                    {
                        // The end frame is rescaled from the base length by movement speed, and
                        // the cast truncates. Example: InitEndFrameCount 30 gives 20 with
                        // MoveSpeedPercent 1.5, and 60 with 0.5.
                        item.CurrentEndFrameCount = (int)(item.InitEndFrameCount / component.Session.SessionData.MoveSpeedPercent);
                    }
                    item.FrameElapsedCount++;
                    // Progress is the fraction of the current end frame reached, so 10 of 20
                    // frames gives 0.5. The count is not capped, so the fraction can pass 1 if the
                    // state runs on without a loop reset.
                    item.FrameElapsedPercent = (float)item.FrameElapsedCount / item.CurrentEndFrameCount;
                }
            }
        }

        public void ChangeState2Int(AnimationComponent component, string paraName, int value)
        {
            if (component.EntityAnimator != null && component.EntityAnimator.isInitialized)
            {
                component.EntityAnimator.SetInteger(paraName, value);
            }
        }
        public void ChangeState2Int(AnimationComponent component, int value)
        {
            if (component.EntityAnimator != null && component.EntityAnimator.isInitialized)
            {
                component.EntityAnimator.SetInteger(component.ParaName, value);
            }
        }

        /// <summary>
        /// Negative speeds clamp to 0. The Animator is written only when the value changes, and
        /// only once it is initialised.
        /// </summary>
        public void ChangeSpeed(AnimationComponent component, float speed)
        {
            if(speed < 0)
                speed = 0;
            
            if(component.EntityAnimator != null && component.EntityAnimator.isInitialized)
            {
                if(component.EntityAnimator.speed != speed)
                {
                    component.EntityAnimator.speed = speed;
                }
            }
        }

        /// <summary>
        /// States not registered through AddState are ignored. Unless the state is externally
        /// controlled, entering it restarts frame counting and resets Speed to 1.
        /// </summary>
        public void OnAnimationEnter(AnimationComponent component, AnimatorStateInfo info)
        {
            if (!component.AnimationState.ContainsKey(info.fullPathHash)) 
                return;

            var animationValue = component.AnimationState[info.fullPathHash];

            if (!animationValue.IsOtherControl)
            {
                component.Speed = 1;
                animationValue.FrameElapsedCount = 0;
                animationValue.FrameElapsedPercent = 0;
                animationValue.IsMatchFrame = true;
            }

            // If the Animator entered a state other than the one last dequeued, the parameter is
            // rewritten to match the state actually entered.
            if (animationValue.Parameter != component.CurrentState)
            {
                ChangeState2Int(component, animationValue.Parameter);
            }
        }

        /// <summary>
        /// Clears frame matching and loop count so the next entry starts fresh. Externally
        /// controlled states keep theirs until SetAnimationExitInfo is called.
        /// </summary>
        public void OnAnimationExit(AnimationComponent component, AnimatorStateInfo info)
        {   
            if (!component.AnimationState.ContainsKey(info.fullPathHash)) 
                return;

            var animationValue = component.AnimationState[info.fullPathHash];
            if (!animationValue.IsOtherControl)
            {
                component.Speed = 1;
                animationValue.IsMatchFrame = false;
                animationValue.LoopCount = 0;
            }
        }

        public void OnAnimationUpdate(AnimationComponent component, AnimatorStateInfo info)
        {
            if (!component.AnimationState.ContainsKey(info.fullPathHash))
                return;

            var animationValue = component.AnimationState[info.fullPathHash];
            if (animationValue.IsMatchFrame)
            {
                if (info.normalizedTime > 0)//循环一次播放时间设置为0-1
                {
                    // The integer part of normalizedTime is the number of completed loops. On a
                    // new loop the frame counters restart, except under external control.
                    var preLoopCount = (int)info.normalizedTime;
                    if (!animationValue.IsOtherControl && animationValue.LoopCount != preLoopCount)
                    {
                        animationValue.LoopCount = preLoopCount;
                        animationValue.FrameElapsedCount = 0;
                        animationValue.FrameElapsedPercent = 0f;
                    }

                    var playSpeed = 0f;
                    if (animationValue.IsOtherControl && preLoopCount >= 1)
                    {
                        playSpeed = 1f;
                    }
                    else
                    {
                        // Speed is the base-to-current frame ratio plus the frame's delta time.
                        // Example: Init 30 and Current 20 give 1.5 plus DeltaTime. Non-positive
                        // counts fall back so that the ratio becomes 1. An externally controlled
                        // state plays at 1 once its first loop completes.
                        float cem = animationValue.CurrentEndFrameCount;
                        float iem = animationValue.InitEndFrameCount;
                        
                        if(iem<=0)
                            iem = 1f;
                            
                        if (cem <= 0)
                            cem = iem;
                            
                        playSpeed = 1f / (cem/iem) + TimeLine.DeltaTime;
                    }
                    component.Speed = playSpeed;
                }
            }
            else
            {
                // States that are not frame-matched play at normal speed.
                component.Speed = 1f;
            }
        }

        /// <summary>
        /// Marks a state as externally controlled and starts its frame counting. From then on,
        /// Enter and Exit leave its counters alone, and none of this class's methods clears
        /// IsOtherControl again.
        /// </summary>
        public static void InitAnimationElapsed(AnimationComponent component, string name)
        {
            var hash = Animator.StringToHash(name);
            if (!component.AnimationState.ContainsKey(hash))
                return;

            var animationValue = component.AnimationState[hash];
            component.Speed = 1f;
            animationValue.FrameElapsedCount = 0;
            animationValue.FrameElapsedPercent = 0f;
            animationValue.IsMatchFrame = true;
            animationValue.IsOtherControl = true;
        }

        /// <summary>
        /// Ends frame matching for a named state as OnAnimationExit does, but it also works for
        /// externally controlled states and keeps IsOtherControl set.
        /// </summary>
        public static void SetAnimationExitInfo(AnimationComponent component, string name)
        {
            var hash = Animator.StringToHash(name);
            if (component.AnimationState.ContainsKey(hash))
            {
                component.Speed = 1f;
                var animationValue = component.AnimationState[hash];
                animationValue.IsMatchFrame = false;
                animationValue.LoopCount = 0;
            }
        }

        /// <summary>
        /// Sets the end frame directly. ProcessComponent recomputes it every frame while matching
        /// for parameters other than 3, 4 and 6, so the override only persists for those three.
        /// </summary>
        public static void SetAnimationEndFrame(AnimationComponent component, string name, int endFrameCount)
        {
            var hash = Animator.StringToHash(name);
            if (component.AnimationState.ContainsKey(hash))
            {
                var animationValue = component.AnimationState[hash];
                animationValue.CurrentEndFrameCount = endFrameCount;
            }
        }
    }
}
