/*
 * Drives the fixed-step simulation. Update turns real frame time into steps of FrameLength
 * seconds, and each step runs FrameDataManager.ProcessSpeed turns. In LockFrame mode one server
 * turn is consumed every second logic frame; when that turn has not arrived, nothing advances, so
 * the simulation waits instead of running ahead. Initialize resets the counters and the frame
 * buffer, and Update does nothing while Stop is true.
 */
using UnityEngine;

namespace CellWar
{
    public class LockStepManager : BelriLix.Singleton<LockStepManager>
    {
        public bool Stop = true;
        public FightModel Model = FightModel.LockFrame;
        private float m_frameLength = 0.033f;
        private float m_accumilatedTime = 0;
        private int m_logicFrameCount = 0;
        private int m_runingFrameCount = 0;
        private int m_trunLogicFrameCount = 2;

        public float FrameLength
        {
            get { return m_frameLength; }
        }

        public int RuningFrameCount
        {
            get { return m_runingFrameCount; }
        }

        public bool IsNoRender
        {
            get
            {
                if ((Model & FightModel.NoRender)!=0)
                {
                    return true;
                }

                return false;
            }
        }

        public void Initialize()
        {
            m_accumilatedTime = 0;
            m_runingFrameCount = 0;
            m_logicFrameCount = 0;
            FrameDataManager.Instance.Initialize();
        }

        public void Clear()
        {
            Stop = true;
            FrameDataManager.Instance.Clear();
        }

        public void Update()
        {
            if (Stop)
            {
                return;
            }

            // With deltaTime 0.05, one step of 0.033 runs and 0.017 carries over; with 0.07, two
            // steps run and 0.004 carries over.
            m_accumilatedTime += FloatTool.Round(Time.deltaTime,4);
            m_accumilatedTime = FloatTool.Round(m_accumilatedTime, 4);
            while (m_accumilatedTime >= FrameLength)
            {
                m_accumilatedTime = FloatTool.Round(m_accumilatedTime - FrameLength,4);
                for (int i = 0; i < FrameDataManager.Instance.ProcessSpeed; i++)
                {
                    RunGameFrameTurn();
                }
            }
        }

        private void RunGameFrameTurn()
        {
            // Only an exact LockFrame value runs anything; any other Model, including LockFrame
            // combined with other flags, leaves the turn idle.
            if (Model == FightModel.LockFrame)
            {
                if (m_logicFrameCount == 0)
                {
                    // On a missing turn the logic counter stays at 0, so the next step repeats the
                    // same check.
                    if (!FrameDataManager.Instance.HasFrameData)
                    {
                        FrameDataManager.Instance.ProcessLossFrame();
                        return;
                    }
                    else
                    {
                        FrameDataManager.Instance.UpdateFrameData();
                    }
                }

                RunLogicFrame();
            }
        }

        /// <summary>
        /// Advances TimeLine by one FrameLength first, then updates entities, pathfinding, physics,
        /// effects, fight data and rendering in a fixed order, then clears null pool objects.
        /// </summary>
        private void RunLogicFrame()
        {
            //逻辑帧一帧一帧进
            TimeLine.Step(FrameLength);
            SimpleECS.EntityManager.Instance.Update();
            SimpleAstar.AstarPathManager.Instance.Update();
            SimplePhysics.PhysicManager.Simulate();
            FxSystem.Instance.UpdateTriggers(BattleData.Instance.FrameCount);
            BattleData.Instance.UpdateFight(BattleData.Instance.FrameCount);
            RenderSystem.Instance.UpdateRender();
            BelriLix.PoolManager.ClearNullObject();

            // With m_trunLogicFrameCount at 2 the counter cycles 0, 1, 0, so one server turn feeds
            // two logic frames, which is 0.066 s of TimeLine time at scale 1.
            m_logicFrameCount++;
            if (m_logicFrameCount == m_trunLogicFrameCount) //控制逻辑帧和服务器的逻辑帧对应
            {
                m_logicFrameCount = 0;
            }
            m_runingFrameCount++;
        }
    }
}
