/*
 * Shoots a rendered effect straight from FxPosition toward TargetPosition at m_speed per second.
 * When follow is on, the effect steers toward the target's body each update while the target is
 * alive. A hit enters or queues the sub-triggers, each with cloned data at the hit position, and
 * then ends the trigger. Once the distance travelled reaches m_topDist, the trigger ends without
 * sub-triggers. Reset clears that distance so a reused trigger starts its range afresh.
 */
using BelriLix;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleSys;
namespace CellWar
{
    public class FxStraightLineTrigger :FxTrigger
    {
        private string m_fxBundleName;
        private string m_fxName;
        private float m_speed;
        private float m_topDist;
        private float m_subDist;
        private bool m_follow;
        private Vector3 m_moveDir;
        private float m_hitDist = 0.03f;

        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = -1;
            // Arguments are read in a fixed order: start frame, speed, maximum distance, follow
            // flag, bundle name, effect name.
            m_speed = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_topDist = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            // Only the exact string "1" turns follow on.
            m_follow = args.Dequeue()=="1";
            m_fxBundleName = args.Dequeue();
            m_fxName = args.Dequeue();
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            if (!iData.SelfSessionData.IsDeath)
            {
                RenderObject renderObject = BelriLix.Singleton<RenderSystem>.Instance.AddRender(m_fxBundleName, m_fxName);
                m_id = renderObject.Id;
                renderObject.OnRenderObjectEnable = OnObjectEnable;

                Position = iData.FxPosition;
                Rotation = iData.FxRotation;
                m_moveDir = iData.TargetPosition - Position;
                Rotation = Quaternion.LookRotation(m_moveDir);
            }
            else
            {
                // A shooter that is already dead at entry ends without rendering anything or
                // firing sub-triggers.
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
            m_subDist = 0;
        }

        void Move(int frameIndex)
        {
            if (m_follow && iData.TargetSessionData != null && !iData.TargetSessionData.IsDeath)
            {
                // The heading is recomputed only while the target lives. After the target dies,
                // the last heading is kept.
                m_moveDir = iData.TargetSession.BodyPosition - Position;
                Rotation = Quaternion.LookRotation(m_moveDir);
            }

            var tPos = Position;
            // Example: speed 10 and DeltaTime 0.05 move the effect 0.5 per update.
            Position = Position + Forward * m_speed * TimeLine.DeltaTime;
            bool tHit = IsHit();

            if (tHit)
            {
                for (int i=0;i< _subTriggers.Count; ++i)
                {
                    var tTrigger = _subTriggers[i];
                    if (tTrigger is DemageTrigger)
                    {
                        // Each sub-trigger gets its own clone, so the hit position never changes
                        // this trigger's iData.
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

                Exit();
                return;
            }

            // Distance is added only after a step without a hit. Example: m_topDist 8 at 0.5 per
            // update ends the flight after 16 updates.
            m_subDist += m_speed * TimeLine.DeltaTime;

            if (m_subDist>= m_topDist)
            {
                Exit();
            }
        }

        bool IsHit()
        {
            // The test point is the live body position when following a living target, and the
            // stored target position otherwise.
            var tTempPos = iData.TargetPosition;
            if (m_follow && iData.TargetSessionData != null && !iData.TargetSessionData.IsDeath)
            {

                tTempPos = iData.TargetSession.BodyPosition;
            }
            // The first hit test uses MathTool.TransfromEnterDistance2D with m_hitDist around
            // Position and the target's TargetRadius around the test point.
            if (MathTool.TransfromEnterDistance2D(m_hitDist, Position, 0, tTempPos, iData.TargetRadius))
            {
                return true;
            }

            // The second hit test is a side test against Right, so a step that jumps past the
            // target still counts as a hit.
            if (!MathTool.IsLeft(Position, Right, tTempPos))
            {
                return true;
            }

            return false;
        }

        protected override void InternalExit()
        {
            BelriLix.Singleton<RenderSystem>.Instance.RemoveRender(Id);
            BelriLix.Singleton<FOWSignal>.Instance.RemoveVisibleFxIdSignal.Dispatch(Id);
        }
    }
}
