/*
 * Drives a projectile effect that starts at the target's center and flies back toward the owner's
 * center along a randomised two-stage curve. On contact it plays the owner's buff subtriggers.
 * InternalEnter spawns the render object, captures the start point and rolls the curve parameters,
 * or exits at once if the owner is dead. Each update, Move pushes a guide point, runPos, through
 * the two stages while the effect itself moves forward at m_speed; it turns to face runPos only
 * when following is on. Exit is called on a hit, when the owner's session is dead, or after
 * m_topDist of travel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace CellWar
{
    //水平方向的曲线飞行子弹
    public class FxHoriCurveLineTrigger : FxTrigger
    {
        string m_fxBundleName;
        string m_fxName;
        float m_speed;
        float m_topDist;
        bool m_follow;
        float m_subDist;
        /// <summary>
        /// Passed to the 2D hit test in IsHit as the effect-side distance, together with the
        /// owner's center and iData.TargetRadius.
        /// </summary>
        float m_hitDist = 0.1f;

        Vector3 m_moveDir;

        /// <summary>
        /// Start point of the flight. It is reset to zero on enter, so AbsorbSourcePos captures the
        /// target's center once and keeps it fixed even if the target moves.
        /// </summary>
        Vector3 absorbSourcePos;

        //第一段曲线系数
        float firRatio ;
        //第一段曲线索引
        float firWave;
        //第一段曲线子弹位置
        Vector3 firPos;
        //是否是第一段曲线执行完毕
        bool byFir;
        //第二段曲线系数
        float secRation;
        //第二段曲线索引
        float secWave;
        //第二段曲线子弹位置
        Vector3 secPos;
        //是否是第二段曲线执行完毕
        bool bySec;

        /// <summary>
        /// Guide point the effect turns toward when following. It starts at firPos and Move
        /// advances it independently of the effect's own Position.
        /// </summary>
        Vector3 runPos;//记录正在运动的位置

        /// <summary>
        /// Arguments are consumed in a fixed order: start frame, speed, maximum travel distance,
        /// follow flag ("1" for true), bundle name, effect name.
        /// </summary>
        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = -1;
            m_speed = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_topDist = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_follow = args.Dequeue() == "1";
            m_fxBundleName = args.Dequeue();
            m_fxName = args.Dequeue();
        }

        /// <summary>
        /// 重载是否覆盖buffer判断
        /// </summary>
        /// <returns></returns>
        public override bool IsOverBuffInstance()
        {
            return true;
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            if (!iData.SelfSessionData.IsDeath)
            {
                absorbSourcePos = Vector3.zero;

                //奇怪夫人可能会吸收大兵，所以这个中心点只能随着自己设置
                var ro = RenderSystem.Instance.AddRender(m_fxBundleName, m_fxName);
                m_id = ro.Id;

                ro.OnRenderObjectEnable = OnObjectEnable;

                Position = AbsorbSourcePos();
                if (iData.TargetSessionData != null && !iData.TargetSessionData.IsDeath)
                {
                    Rotation = iData.TargetSessionData.Rotation;
                }
                else
                {
                    Rotation = Quaternion.identity;
                }

                // The first waypoint lies 20–40% of the way from start to owner and the second
                // 60–80%, each shifted on x by up to 2.5 units.
                firRatio = UnityEngine.Random.Range(0.2f, 0.4f);
                firWave = UnityEngine.Random.Range(-2.5f, 2.5f);
                firPos = RandomSeedPos(firRatio, firWave);
                byFir = false;

                secRation = UnityEngine.Random.Range(0.6f, 0.8f);
                secWave = UnityEngine.Random.Range(-2.5f, 2.5f);
                bySec = false;

                runPos = firPos;
            }
            else
            {
                Exit();
            }
        }

        private void OnObjectEnable(RenderObject ro)
        {
            //加到特效显示集合中
            FOWSignal.Instance.AddVisibleFxSignal.Dispatch(iData.SelfSessionData.Camp, ro);
        }

        protected override void InternalUpdate(int frameIndex)
        {
            Move(frameIndex);
        }


        public override void Reset()
        {
            base.Reset();
            // Clears the travelled distance so a reused trigger gets its full m_topDist again.
            m_subDist = 0;
        }

        private void Move(int frameIndex)
        {
            if (iData.SelfSession.SessionData.SessionState == SessionStateType.Death)
            {
                Exit();
            }

            if (m_follow)
            {//如果是跟随，则随时转方向
                // Without following, the heading set on enter never changes and the effect moves
                // straight along Forward.
                m_moveDir = runPos - Position;
                Rotation = Quaternion.LookRotation(m_moveDir);
            }


            //曲线飞行逻辑
            if (!byFir)
            {//第一段曲线
                //第一段曲线是这样的，终点会不断的刷新
                secPos = RandomSeedPos(secRation, secWave);

                // secPos is recomputed from the owner's current center every update, so the second
                // waypoint tracks a moving owner. Stage one ends once the guide point is within
                // 0.3 units of it.
                Vector3 dir = Vector3.Normalize(secPos - runPos);

                runPos = runPos + dir * m_speed * TimeLine.DeltaTime;

                if (Vector3.Distance(runPos, secPos) < 0.3f)
                {
                    byFir = true;
                }
            }
            else if (byFir && !bySec)
            {//第二段曲线

                //终点是玩家身上固定的位置，如果不死的话
                Vector3 dir = Vector3.Normalize(SelfPos() - runPos);

                // Stage two steers the guide point straight at the owner's center with the same
                // step length until it is within 0.3 units.
                runPos = runPos + dir * m_speed * TimeLine.DeltaTime;

                if (Vector3.Distance(runPos, SelfPos()) < 0.3f)
                {
                    bySec = true;
                }

            }
            else if (byFir && bySec)
            {
                //击中目标
                runPos = SelfPos();
            }

            //按计划飞行
            Position = Position + Forward * m_speed * TimeLine.DeltaTime;

            // On a hit, each SkillBuffTrigger subtrigger has its buff played on the owner's
            // session, other subtriggers are ignored, and the flight exits.
            var isHit = IsHit();//撞中目标，则结束行走，执行二级buff
            if (isHit)
            {
                for (int i = 0; i < _subTriggers.Count; i++)
                {
                    var st = _subTriggers[i];
                    if (st is SkillBuffTrigger)
                    {
                        SkillBuffTrigger buffT = st as SkillBuffTrigger;
                        iData.SelfSession.PlayBuff(buffT.BuffId, null);
                    }


                }
                Exit();
                return;
            }

            //飞出一段距离自动退出
            m_subDist += m_speed * TimeLine.DeltaTime;
            // Travel grows by m_speed·DeltaTime per update. For example, speed 10, limit 20 and
            // DeltaTime 0.1 give 1 unit per update, so it exits on the 20th update without a hit.
            if (m_subDist >= m_topDist)
            {
                Exit();
            }
        }

        /// <summary>
        /// 是否命中
        /// </summary>
        private bool IsHit()
        {
            //用映射进去的坐标来判断命中才是准确的
            if (MathTool.TransfromEnterDistance2D(m_hitDist, Position, 0, SelfPos(), iData.TargetRadius))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// 玩家的当前位置
        /// </summary>
        /// <returns></returns>
        private Vector3 SelfPos()
        {
            // Owner's center: its position plus the configured center offset scaled by the model
            // percent.
            return iData.SelfSessionData.Position + iData.SelfSession.SessionData.ConfigData.CenterPos * iData.SelfSession.SessionData.ModelPercent;
        }

        private Vector3 AbsorbSourcePos()
        {
            // A zero vector marks "not yet captured". With a null target the start stays zero.
            if (absorbSourcePos == Vector3.zero && iData.TargetSessionData != null)
            {
                absorbSourcePos = iData.TargetSessionData.Position + iData.TargetSession.SessionData.ConfigData.CenterPos * iData.TargetSession.SessionData.ModelPercent;
            }
            return absorbSourcePos;
        }

        protected override void InternalExit()
        {
            // Removes the render object and the fog-of-war visibility entry added in
            // OnObjectEnable.
            RenderSystem.Instance.RemoveRender(Id);

            //移除指示器特效隐身监听
            FOWSignal.Instance.RemoveVisibleFxIdSignal.Dispatch(Id);

        }

        /// <summary>
        /// 根据一定种子的随机坐标，
        /// </summary>
        /// <returns></returns>
        private Vector3 RandomSeedPos(float ratio, float wave)
        {
            // Example: start (0,0,0), owner (10,0,0), ratio 0.3 and wave 1 give the lerp point
            // (3,0,0), shifted to (4,0,0).
            var rPos = Vector3.Lerp(AbsorbSourcePos(), SelfPos(), ratio);
            float x = rPos.x + wave;
            return new Vector3(x, rPos.y, rPos.z);
        }
    }
}
