/*
 * Drives a laser effect aimed once, at enter, at the target's body position, which it keeps as a
 * fixed point. Each update exits if the owner dies or the target is missing or dead. Otherwise the
 * laser's z scale grows to full length. At that point damage subtriggers enter directly and effect
 * subtriggers are queued, both at the fixed point. Fading starts in that same update and continues
 * until the start width drops past -0.01.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using AGUtil;

namespace CellWar
{
    public class FxLaserLightTrigger : FxTrigger
    {
        string m_fxBundleName;
        string m_fxName;

        float m_shootSpeed;
        float m_startWidthSpeed;
        float m_endWidthSpeed;
        float m_startWidth;//启动时,特效的宽度
        float m_startWidthCounter;
        float m_endWidthCounter;
        float m_endWidth;//消失时特效的宽度

        LineRenderer m_lr;
        /// <summary>
        /// Aiming, line length and subtrigger positions all use this point captured on enter, not
        /// the target's later position.
        /// </summary>
        Vector3 m_targetPos;
        bool m_isHit;
        float m_scaleZ;

        /// <summary>
        /// Argument order: start frame, extend step, start and end fade steps, start and end
        /// widths, bundle name, effect name.
        /// </summary>
        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = -1;
            m_shootSpeed = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_startWidthSpeed = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_endWidthSpeed = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_startWidth = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_endWidth = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_fxBundleName = args.Dequeue();
            m_fxName = args.Dequeue();

        }

        private bool IsCanShoot()
        {
            return !iData.SelfSessionData.IsDeath
                    && iData.TargetSessionData != null 
                    && !iData.TargetSessionData.IsDeath;
        }

        private void OnObjectEnable(RenderObject ro)
        {
            if (m_lr == null)
            {
                m_lr = ro.GameTransform.GetComponent<LineRenderer>();
            }

            m_lr.startWidth = m_startWidth;
            m_lr.endWidth = m_endWidth;

            // The line's end point is placed along local z at the rounded distance to the fixed
            // target.
            Vector3 v = (m_targetPos - Position).RoundVector3(4);
            m_lr.SetPosition(1, new Vector3(0, 0, v.magnitude));

            //加到特效显示集合中
            FOWSignal.Instance.AddVisibleFxSignal.Dispatch(iData.SelfSessionData.Camp, ro);
        }

        private void OnObjectDisable(RenderObject ro)
        {
            if (m_lr != null)
            {
                m_lr = null;
            }
        }


        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            if (IsCanShoot())
            {
                if (iData.TargetSessionData != null && !iData.TargetSessionData.IsDeath)
                {
                    m_targetPos = iData.TargetSession.BodyPosition;
                }

                m_startWidthCounter = m_startWidth;
                m_endWidthCounter = m_endWidth;
                m_isHit = false;
                m_scaleZ = 0;

                var ro = RenderSystem.Instance.AddRender(m_fxBundleName, m_fxName);
                m_id = ro.Id;

                ro.OnRenderObjectEnable = OnObjectEnable;
                Position = iData.FxPosition;

                // Rotation is set only here, so updates never re-aim.
                Vector3 v = (m_targetPos - Position).RoundVector3(4);
                Rotation = Quaternion.LookRotation(v).RoundRotation();

                LocalScale = new Vector3(LocalScale.x, LocalScale.y, 0);

                ro.OnRenderObjectEnable = OnObjectEnable;

                ro.OnRenderObjectDisable = OnObjectDisable;

            }
            else
            {
                Exit();
            }
        }

        protected override void InternalUpdate(int frameIndex)
        {
            if (!IsCanShoot())
            {
                Exit();
                return;
            }

            if (!m_isHit)
            {//如果没有命中
                ShootLaser(frameIndex);
            }

            // This is a separate check rather than an else, so the update that reaches full length
            // also takes the first fade step.
            if (m_isHit)
            {
                RemoveLaser();
            }

        }

        private bool IsHit()
        {
            // Full length is z scale 1. An overshoot is clamped back to 1.
            if (m_scaleZ == 1)
            {
                return true;
            }
            else if (m_scaleZ > 1)
            {
                LocalScale = new Vector3(LocalScale.x, LocalScale.y, 1);
                return true;
            }
            return false;
        }

        private void ShootLaser(int frameIndex)
        {
            m_scaleZ = m_scaleZ + m_shootSpeed;
            // Rounded to 4 decimals. For example, a step of 0.5 reaches 1 exactly on the second
            // update.
            m_scaleZ = FloatTool.Round(m_scaleZ, 4);
            LocalScale = new Vector3(LocalScale.x, LocalScale.y, m_scaleZ);

            //特效是看到的， 1米长的的对准敌人的方向
            if (IsHit())
            {
                for (int i = 0; i < _subTriggers.Count; i++)
                {
                    var st = _subTriggers[i];
                    // Damage subtriggers enter at once with a cloned data whose damage point is
                    // the fixed target. Effect subtriggers are queued on FxSystem at that point
                    // with identity rotation.
                    if (st is DemageTrigger)
                    {//如果有伤害子集
                        var eData = (InstanceData)iData.Clone();
                        eData.DemagePosition = m_targetPos;
                        st.Enter(eData, frameIndex);
                    }
                    else if (st is FxTrigger)
                    {
                        var eData = (InstanceData)iData.Clone();
                        eData.FxPosition = m_targetPos;
                        eData.FxRotation = Quaternion.identity;
                        FxSystem.Instance.AddRuningTrigger(frameIndex, st, eData);
                    }
                }
                m_isHit = true;
            }

        }

        private void RemoveLaser()
        {
            // Example: start width 0.4 with step 0.2 gives about 0.2, 0, then -0.2, so the third
            // call exits.
            m_startWidthCounter -= m_startWidthSpeed;
            m_endWidthCounter -= m_endWidthSpeed;

            if (m_startWidthCounter <= -0.01f)
            {
                Exit();
                return;
            }

            if (m_lr != null)
            {
                m_lr.startWidth = m_startWidthCounter;
                m_lr.endWidth = m_endWidthCounter;
            }

        }

        protected override void InternalExit()
        {
            RenderSystem.Instance.RemoveRender(Id);
            FOWSignal.Instance.RemoveVisibleFxIdSignal.Dispatch(Id);
        }
    }
}
