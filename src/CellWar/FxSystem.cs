/*
 * Keeps a list of running effect triggers and advances them by frame number. A trigger is reset
 * when added and remembers the frame it was added on. Each UpdateTriggers call enters the trigger
 * once enough frames have passed, updates it, and drops it once it reports itself finished. A
 * static helper attaches or refreshes an auto-destroy component on pooled effect objects.
 */
using UnityEngine;
using System.Collections.Generic;
using BelriLix;
using ConfigData;
using SimpleSys;

namespace CellWar
{
    /// <summary>
    /// 运行中的特效触发器数据,触发顺序和时间坐标关联
    /// </summary>
    public class TriggerRuningStruct
    {
        /// <summary>
        /// 当前正在执行的触发器
        /// </summary>
        public ITrigger RuningTrigger;
        /// <summary>
        /// 当前执行帧
        /// </summary>
        public int FrameIndex;
        /// <summary>
        /// 数据
        /// </summary>
        public TriggerData Data;
    }

    /// <summary>
    /// 特效控制系统,负责绘制特效和执行特效
    /// </summary>
    public class FxSystem : Singleton<FxSystem>
    {
        /// <summary>
        /// 正在执行的触发器
        /// </summary>
        List<TriggerRuningStruct> m_runingTriggers = new List<TriggerRuningStruct>();

        /// <summary>
        /// 添加一个正在执行的触发器
        /// </summary>
        /// <param name="frameIndex"></param>
        /// <param name="trigger"></param>
        public void AddRuningTrigger(int frameIndex, ITrigger trigger, TriggerData data)
        {
            TriggerRuningStruct runingTrigger = new TriggerRuningStruct();
            runingTrigger.Data = data;
            runingTrigger.FrameIndex = frameIndex;
            runingTrigger.RuningTrigger = trigger;
            // Reset runs before the trigger is queued, so its state starts fresh for this run.
            trigger.Reset();
            m_runingTriggers.Add(runingTrigger);

        }

        /// <summary>
        /// 更新正在执行的触发器,每个帧循环里面都有要进来一次
        /// </summary>
        public void UpdateTriggers(int frameIndex)
        {
            // The loop walks backward so that RemoveAt on a finished trigger does not skip the
            // next entry.
            for (int i = m_runingTriggers.Count - 1; i >= 0; i--)
            {
                TriggerRuningStruct rt = m_runingTriggers[i];
                int interval = frameIndex - rt.FrameIndex;
                // Example: a trigger added at frame 100 with StartFrameCount 2 and WaitFrameCount
                // 3 first gets Enter at frame 105. Because this loop keeps no flag, Enter is also
                // called on every later update. Update runs every frame from the start.
                int maixFrame = rt.RuningTrigger.StartFrameCount + rt.RuningTrigger.WaitFrameCount;
                //开始执行
                if (interval >= maixFrame)
                {
                    rt.RuningTrigger.Enter(rt.Data, frameIndex);
                }

                rt.RuningTrigger.Update(frameIndex);

                if (rt.RuningTrigger.IsExecuteFinished)
                {
                    m_runingTriggers.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public void Clear()
        {
            m_runingTriggers.Clear();
        }

        /// <summary>
        /// 给运行的特效节点添加自动销毁的组件
        /// </summary>
        /// <param name="fx">运行的特效节点</param>
        /// <param name="liftTime"> 声明周期</param>
        public static void AddAutoDestroyComponentByPool(GameObject fx, float liftTime)
        {
            // A pooled object may already carry the component from an earlier use, in which case
            // it is reused. Both fields are set on every call, so the new lifetime replaces the
            // old one.
            AutoDestroyObject ado = PoolManager.GetComponent<AutoDestroyObject>(fx);
            if (ado == null)
            {
                ado = PoolManager.AddComponent<AutoDestroyObject>(fx);
            }
            ado.AutoDestroy = true;
            ado.LifeTime = liftTime;
        }
    }
}
