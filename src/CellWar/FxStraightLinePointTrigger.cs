/*
 * Moves a rendered effect in a straight line from FxPosition toward FxToTargetPosition and ends it
 * once the target point is passed. The flight length comes from two frame numbers in the
 * arguments. InternalEnter spreads the distance over the frames in between. Each update, Move adds
 * one fixed step and checks for a hit. InternalExit removes the render object and signals its
 * removal.
 */
using System.Collections.Generic;
using BelriLix;
using UnityEngine;
using SimpleSys;
namespace CellWar
{
    public class FxStraightLinePointTrigger : FxTrigger
    {
        private string m_fxName;
        private string m_fxBundleName;
        private float m_fxTime;
        private float m_speed;
        private Vector3 m_targetPoint;
        private Vector3 m_moveDir;

        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = -1;
            // Example: start frame 10 and end frame 30 give 20 updates. A distance of 5 then
            // yields a speed of 0.25 per update.
            m_fxTime = int.Parse(args.Dequeue())- StartFrameCount;
            m_fxBundleName = args.Dequeue();
            m_fxName = args.Dequeue();
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            RenderObject renderObject = BelriLix.Singleton<RenderSystem>.Instance.AddRender(m_fxBundleName, m_fxName);
            m_id = renderObject.Id;
            renderObject.OnRenderObjectEnable = OnObjectEnable;

            Position = iData.FxPosition;
            m_targetPoint = iData.FxToTargetPosition;
            m_moveDir = m_targetPoint - Position;
            Rotation = Quaternion.LookRotation(m_moveDir,Vector3.up);
            m_speed = FloatTool.Round(FloatTool.Round(m_moveDir.magnitude, 4) / m_fxTime, 4);
        }

        void OnObjectEnable(RenderObject ro)
        {
            BelriLix.Singleton<FOWSignal>.Instance.AddVisibleFxSignal.Dispatch(iData.SelfSessionData.Camp, ro);
        }

        protected override void InternalUpdate(int frameIndex)
        {
            Move(frameIndex);
        }

        void Move(int frameIndex)
        {
            // The step is not scaled by TimeLine.DeltaTime, so progress is counted per update and
            // not per second.
            Position = Position + Forward * m_speed;
            bool tHit = IsHit();
            
            if (tHit)
            {
                Exit();
                return;
            }
        }

        bool IsHit()
        {
            // There is no distance threshold. The flight ends as soon as MathTool.IsLeft reports
            // false for the target point relative to Position and Right, so overshooting still
            // ends it.
            if (!MathTool.IsLeft(Position, Right, m_targetPoint))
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
