/*
 * Drives a laser effect that extends from iData.FxPosition toward the target's body, re-aiming
 * every update, and fires its subtriggers once it reaches full length. Each update first exits if
 * the owner dies or the target is missing or dead. After m_laserOverFrameCount frames it only
 * fades the laser. Otherwise it re-aims, then either keeps extending the laser or starts pending
 * damage subtriggers. The LineRenderer is fetched when the render object is enabled and dropped on
 * disable, so width changes are skipped while it is hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using AGUtil;

namespace CellWar
{
    //跟随客户端位置会自动旋转的激光
    public class FxLaserLightFollowTrigger : FxTrigger
    {
        string m_fxBundleName;
        string m_fxName;

        float m_shootSpeed;
        float m_startWidthSpeed;
        float m_endWidthSpeed;
        float m_startWidth;//启动的特效宽度
        float m_endWidth;//消失时特效的宽度
        float m_startWidthCounter;
        float m_endWidthCounter;

        LineRenderer m_lr;
        bool m_isHit;
        float m_scaleZ;
        /// <summary>
        /// Damage subtriggers are delayed relative to this frame, not to the laser's start.
        /// </summary>
        int m_hitFrameIndex;//激光射中目标的帧索引

        //激光持续时间
        int m_laserOverFrameCount;

        /// <summary>
        /// Argument order: start frame, lifetime in frames, extend step per update, start and end
        /// fade steps, start and end widths, bundle name, effect name.
        /// </summary>
        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = -1;
            m_laserOverFrameCount = int.Parse(args.Dequeue());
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
            return  !iData.SelfSessionData.IsDeath 
                    && iData.TargetSessionData != null 
                    && !iData.TargetSessionData.IsDeath;
        }

        private void SetRotation()
        {
            // Direction and rotation are rounded. The line's end point is placed at the rounded
            // distance along local z.
            var v = (iData.TargetSession.BodyPosition - Position).RoundVector3(4);
            Rotation = Quaternion.LookRotation(v).RoundRotation();
            if (m_lr != null)
            {
                m_lr.SetPosition(1, new Vector3(0, 0, v.magnitude));
            }
        }

        private void OnObjectEnable(RenderObject ro)
        {
            if (m_lr == null)
            {
                m_lr = ro.GameTransform.GetComponent<LineRenderer>();
            }
            m_lr.startWidth = m_startWidth;
            m_lr.endWidth = m_endWidth;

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
                m_startWidthCounter = m_startWidth;
                m_endWidthCounter = m_endWidth;
                m_isHit = false;
                m_scaleZ = 0;

                var ro = RenderSystem.Instance.AddRender(m_fxBundleName, m_fxName);
                m_id = ro.Id;

                //奇怪夫人 和 大兵  => iData.FxPosition
                Position = iData.FxPosition;
                Rotation = iData.FxRotation;

                // Z scale starts at 0 so the laser begins with no length and grows in ShootLaser.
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

            // Lifetime is counted from m_startFrameIndex. Once it is reached, updates only fade
            // the laser and skip re-aiming and subtriggers.
            if (frameIndex - m_startFrameIndex >= m_laserOverFrameCount)
            {
                RemoveLaser();
                return;
            }

            //旋转自己
            SetRotation();

            if (!m_isHit)
            {//如果没有命中
                ShootLaser(frameIndex);
            }
            else
            {
                for (int i = 0; i < _subTriggers.Count; i++)
                {
                    var st = _subTriggers[i];
                    if (st is DemageTrigger)
                    {//如果有伤害子集
                        // Each damage subtrigger enters once, on the first update where frames
                        // since the hit reach its own StartFrameCount. It gets a cloned data whose
                        // damage point is the target's current body position.
                        int subFrame = frameIndex - m_hitFrameIndex;
                        //注意传递过去的信息
                        if (!st.isEnter && subFrame >= st.StartFrameCount)
                        {
                            var eData = (InstanceData)iData.Clone();
                            eData.DemagePosition = iData.TargetSession.BodyPosition;
                            st.Enter(eData, frameIndex);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Full length is z scale 1. An overshoot is clamped back to 1 and still counts as a hit.
        /// </summary>
        private bool IsHit()
        {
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
            // Rounding to 4 decimals lets a step of 0.25 land exactly on 1 after four updates. A
            // step of 0.3 gives 0.3, 0.6, 0.9, 1.2, clamped to 1.
            m_scaleZ = m_scaleZ + m_shootSpeed;
            m_scaleZ = FloatTool.Round(m_scaleZ, 4);
            LocalScale = new Vector3(LocalScale.x, LocalScale.y, m_scaleZ);

            //特效是看到的， 1米长的的对准敌人的方向
            if (IsHit())
            {
                m_hitFrameIndex = frameIndex;
                for (int i = 0; i < _subTriggers.Count; i++)
                {
                    var st = _subTriggers[i];
                    // Effect subtriggers are queued on FxSystem with a cloned data placed at the
                    // target's body and parented to its body transform.
                    if (st is FxTrigger && iData.TargetSessionData != null && !iData.TargetSessionData.IsDeath)
                    {
                        var eData = (InstanceData)iData.Clone();
                        eData.FxPosition = iData.TargetSession.BodyPosition;
                        eData.FxRotation = Quaternion.identity;
                        eData.FxParent = iData.TargetSession.BodyTransForm;
                        FxSystem.Instance.AddRuningTrigger(frameIndex, st, eData);
                    }
                }
                m_isHit = true;
            }
        }

        private void RemoveLaser()
        {
            // Widths shrink by fixed steps per update. For example, start width 0.5 and step 0.1
            // reach about 0 on the fifth call and pass -0.01 on the sixth, which exits.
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
            // Removes the render object and its fog-of-war visibility entry.
            RenderSystem.Instance.RemoveRender(Id);
            FOWSignal.Instance.RemoveVisibleFxIdSignal.Dispatch(Id);
        }
    }
}
