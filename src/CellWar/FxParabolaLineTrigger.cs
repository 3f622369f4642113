/*
 * Flies a rendered effect along an arc from the effect position, raised by a configured height,
 * toward the target position, then starts its sub-triggers where it lands. OnInit reads the
 * settings from the argument queue. InternalEnter spawns the render object and sets the rise time
 * to half the straight-line travel time, with an initial vertical speed that gravity cancels at
 * that time. InternalUpdate calls Move each update: Move moves the effect a step and ends the
 * flight when the effect is within reach of the target or falling below target height. Reset
 * clears the elapsed flight time so the arc restarts from zero.
 */
using System.Collections.Generic;
using System.Globalization;
using BelriLix;
using UnityEngine;
using SimpleSys;
namespace CellWar
{
    public class FxParabolaLineTrigger : FxTrigger
    {
        private string m_fxBundleName;
        private string m_fxName;
        /// <summary>
        /// Distance at or below which Move treats the target as reached.
        /// </summary>
        private float m_hitDist = 0.03f;
        private float m_deviationHigh;
        /// <summary>
        /// Gravity used both for the initial vertical speed and for its decay. Because the start
        /// speed is riseTime * g, vertical speed reaches zero exactly at m_riseTime, so the arc
        /// peaks halfway through the flight.
        /// </summary>
        private float m_g = 4.8f;
        private float m_upForce;
        private float m_moveDistPerSecond;
        private float m_verticalSpeed;
        private float m_flyTime;
        private float m_riseTime;
        private Vector3 m_moveDir;

        protected override void OnInit(Queue<string> args)
        {
            // Arguments are read in a fixed order: start frame, height offset, up force,
            // horizontal distance per second, bundle name, effect name.
            StartFrameCount=int.Parse(args.Dequeue());
            EndFrameCount = -1;
            // Invariant culture makes "0.5" parse the same on any system locale.
            m_deviationHigh = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_upForce = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_moveDistPerSecond = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_fxBundleName = args.Dequeue();
            m_fxName = args.Dequeue();
        }

        bool IsCanShoot()
        {
            return !iData.SelfSessionData.IsDeath
                    && iData.TargetSessionData != null
                    && !iData.TargetSessionData.IsDeath;
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            if (!iData.SelfSessionData.IsDeath)
            {
                if (iData.TargetSessionData != null && !iData.TargetSessionData.IsDeath)
                {
                    // The target position is refreshed only from a living target; otherwise the
                    // stored position is kept.
                    iData.TargetPosition = iData.TargetSessionData.Position;
                }

                RenderObject renderObject = BelriLix.Singleton<RenderSystem>.Instance.AddRender(m_fxBundleName, m_fxName);
                m_id = renderObject.Id;
                renderObject.OnRenderObjectEnable = OnObjectEnable;
                Position = iData.FxPosition + new Vector3(0, m_deviationHigh, 0);
                // Example: distance 6 and speed 3 give a total time of 2, a rise time of 1 and a
                // vertical speed of 4.8. Each value is rounded to 4 decimals.
                var tDistance = FloatTool.Round(Vector3.Distance(Position, iData.TargetPosition), 4);
                var tTotalTime = FloatTool.Round(tDistance / m_moveDistPerSecond, 4);
                m_riseTime = FloatTool.Round(tTotalTime*0.5f, 4);
                var tTempTime = m_riseTime;
                m_verticalSpeed = FloatTool.Round(m_riseTime * m_g, 4);
                // Move normalizes this full offset, so the per-update horizontal step also covers
                // any height difference along this direction.
                m_moveDir = FloatTool.RoundVector3(iData.TargetPosition - Position, 4);
                Rotation = FloatTool.RoundRotation(Quaternion.LookRotation(m_moveDir, Vector3.up), 4);
            }
            else
            {
                // A shooter that is dead at entry ends here without firing the sub-triggers.
                Exit();
            }
        }

        void OnObjectEnable(RenderObject ro)
        {
            BelriLix.Singleton<FOWSignal>.Instance.AddVisibleFxSignal.Dispatch(iData.SelfSessionData.Camp, ro);
        }

        protected override void InternalUpdate(int frameIndex)
        {
            Move(frameIndex);
        }

        public override void Reset()
        {
            base.Reset();
            m_flyTime = 0;
        }

        void Move(int frameIndex)
        {
            float tDistance = Vector3.Distance(Position, iData.TargetPosition);
            // These checks run before the step, so the effect lands at the position it already
            // holds. After the apex, dropping to or below the target height counts as a landing.
            if (tDistance <= m_hitDist || (m_flyTime > m_riseTime && Position.y<= iData.TargetPosition.y))
            {
                Exit(frameIndex);
            }
            else
            {
                // Example with DeltaTime 0.1 on the first step: flight time is 0.1, vertical speed
                // is 4.8 - 0.48 = 4.32, the vertical step is 0.432 and the horizontal step is 0.3.
                m_flyTime += TimeLine.DeltaTime;
                m_flyTime = FloatTool.Round(m_flyTime, 4);
                var tVetical = FloatTool.Round(m_verticalSpeed - m_g * m_flyTime, 4);
                var tHorizontal = FloatTool.Round(m_moveDistPerSecond * TimeLine.DeltaTime, 4);
                var tVerticalDistance = FloatTool.Round(tVetical * TimeLine.DeltaTime, 4);
                var tMoveDir = FloatTool.RoundVector3(m_moveDir.normalized * tHorizontal 
                        + new Vector3(0, tVerticalDistance, 0),4);
                var tNextPos = FloatTool.RoundVector3(Position + tMoveDir, 4);
                // The effect is turned to face this step's direction, so it points along the arc.
                Rotation = FloatTool.RoundRotation(Quaternion.LookRotation(tNextPos - Position), 4);
                Position = tNextPos;
            }

        }

        void Exit(int frameIndex)
        {
            // Each sub-trigger gets its own clone, so setting the landing position never changes
            // this trigger's iData. Damage triggers are entered at once. Effect triggers are
            // queued on FxSystem with identity rotation.
            Exit();
            for (int i = 0; i < _subTriggers.Count; ++i)
            {
                var tTrigger = _subTriggers[i];
                if (tTrigger is DemageTrigger)
                {
                    InstanceData tempIData = (InstanceData)iData.Clone();
                    tempIData.DemagePosition = Position;
                    tTrigger.Enter(tempIData, frameIndex);
                }
                else if (tTrigger is FxTrigger)
                {
                    InstanceData tempIData = (InstanceData)iData.Clone();
                    tempIData.FxPosition = Position;
                    tempIData.FxRotation = Quaternion.identity;
                    BelriLix.Singleton<FxSystem>.Instance.AddRuningTrigger(frameIndex, tTrigger, tempIData);
                }
            }
            // The render object is removed only after the sub-triggers have started.
            BelriLix.Singleton<RenderSystem>.Instance.RemoveRender(Id);
            BelriLix.Singleton<FOWSignal>.Instance.RemoveVisibleFxIdSignal.Dispatch(Id);
        }
    }
}
