/*
 * Runs one buff as a SimpeInstance and forwards its life events to its triggers. Start takes the
 * trigger data as InstanceData, links it back to this buff and sets the stack count to one. It
 * then starts the base instance and passes a clone of each FxTrigger to FxSystem, keeping the
 * original aside. Each update runs the base triggers and then the OnUpdate callback. When an
 * exiting trigger reports IsOverBuffInstance, End puts the kept fx triggers back, exits every
 * unfinished trigger, removes listeners and returns the instance to BuffManager. ReStart and
 * Accumulative pass the current Data to each Trigger.
 */
using SimpleSys;
using System.Collections.Generic;
using BelriLix;
namespace CellWar
{
    /// <summary>
    /// Buff实例
    /// </summary>
    public class BuffInstance : SimpeInstance<BuffInstance>
    {

        /// <summary>
        /// Buff累加次数
        /// </summary>
        private int m_accumulativeCount;

        /// <summary>
        /// Read-only view of the stack count. Only AddAccumulative and RemoveAccumulative change
        /// it, and Start sets it to 0 before adding one, so a freshly started buff reads 1.
        /// </summary>
        public int AccumulativeCount
        {
            get
            {
                return m_accumulativeCount;
            }
        }
        /// <summary>
        /// 附带的数据
        /// </summary>
        private InstanceData m_idata;
        /// <summary>
        /// This is the same object Start casts and stamps with Buff = this. Replacing it changes
        /// what OnUpdate, ReStart and Accumulative receive.
        /// </summary>
        public InstanceData Data
        {
            get
            {
                return m_idata;
            }
            set
            {
                m_idata = value;
            }
        }
        public BuffAttributeType AttributeType;
        public SameBuffHandleType HandleType;

        /// <summary>
        /// 持续时的回调
        /// </summary>
        public System.Action<InstanceData> OnUpdate;

        /// <summary>
        /// 特效触发器列表
        /// </summary>
        List<ITrigger> m_fxTriggers = new List<ITrigger>();
        /// <summary>
        /// Besides base.Init, copies the attribute type and the same-buff handling type from the
        /// given instance.
        /// </summary>
        public override void Init(BuffInstance inst)
        {
            base.Init(inst);
            this.AttributeType = inst.AttributeType;
            this.HandleType = inst.HandleType;
        }
        public override void Start(TriggerData data, int frameIndex)
        {
            // Throws InvalidCastException if the data is not an InstanceData.
            m_idata = (InstanceData)data;
            m_idata.Buff = this;
            // A reused instance may still hold an old count, so it is zeroed before
            // AddAccumulative brings it to 1.
            m_accumulativeCount = 0;

            this.AddAccumulative();
            base.Start(m_idata, frameIndex);
            // Runs after base.Start so it works on the trigger list as the base left it.
            AdjustTriggers(frameIndex);

        }

        /// <summary>
        /// 将特效触发器交给特效系统运行
        /// </summary>
        /// <param name="frameIndex"></param>
        private void AdjustTriggers(int frameIndex)
        {
            // Walks backwards so that RemoveAt does not skip the entry after a removed one.
            for (int i = m_triggers.Count - 1; i >= 0; i--)
            {
                ITrigger t = m_triggers[i];
                if (t is FxTrigger)
                {
                    // FxSystem runs a clone of both the trigger and the data. The original trigger
                    // moves to m_fxTriggers so End can restore it.
                    InstanceData data = (InstanceData)m_idata.Clone();
                    ITrigger clone = t.Clone();
                    Singleton<FxSystem>.Instance.AddRuningTrigger(frameIndex, clone, data);
                    m_fxTriggers.Add(t);
                    m_triggers.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Each frame runs the base trigger update first and then the OnUpdate callback.
        /// </summary>
        public override void UpdateTriggers(int frameIndex, int dt)
        {
            base.UpdateTriggers(frameIndex, dt);
            Runing();
        }

        /// <summary>
        /// 移除Instainace
        /// </summary>
        protected override void End()
        {
            // When the life has already ended, the teardown and the recycle are skipped. Both
            // Remove and TriggerExit can reach End.
            if (this.IsLifeEnd)
                return;
            base.End();

            // Puts the fx originals back so the exit loop covers them and the recycled instance
            // holds its full trigger list.
            m_triggers.AddRange(m_fxTriggers);
            m_fxTriggers.Clear();

            for (int i = m_triggers.Count - 1; i >= 0; i--)
            {
                ITrigger t = m_triggers[i];
                if (t != null)
                {
                    // Exit is called only on triggers that have not finished executing.
                    if (t.IsExecuteFinished == false)
                    {
                        t.Exit();
                    }
                }
            }
            RemoveListeners();
            // The instance goes back to BuffManager only after its triggers have exited and its
            // listeners are removed.
            BuffManager.Instance.RecycleInstance(this);
        }

        /// <summary>
        /// 执行中
        /// </summary>
        protected void Runing()
        {
            if (OnUpdate == null)
                return;
            OnUpdate(m_idata);
        }

        /// <summary>
        /// 累加计数
        /// </summary>
        public void AddAccumulative()
        {
            m_accumulativeCount += 1;
        }
        /// <summary>
        /// 恢复累加
        /// </summary>
        public void RemoveAccumulative()
        {
            // Clamps at zero: with a count of 0, a call gives -1, which is reset to 0.
            m_accumulativeCount -= 1;
            if (m_accumulativeCount < 0)
            {
                m_accumulativeCount = 0;
            }
        }
        /// <summary>
        /// 获取指定类型的触发器
        /// </summary>
        public T GetTrigger<T>() where T : Trigger
        {
            // Returns the first entry of type T in list order, or null when there is none.
            for (int i = 0; i < Triggers.Count; i++)
            {
                T t = Triggers[i] as T;
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// After the base handling, a Trigger or an FxTrigger whose IsOverBuffInstance is true ends
        /// the whole buff.
        /// </summary>
        protected override void TriggerExit(ITrigger trigger)
        {
            base.TriggerExit(trigger);
            Trigger t = trigger as Trigger;
            if (t != null)
            {
                if (t.IsOverBuffInstance())
                {
                    End();
                }
            }
            FxTrigger ft = trigger as FxTrigger;
            if (ft != null)
            {
                if (ft.IsOverBuffInstance())
                {
                    End();
                }
            }
        }

        /// <summary>
        /// 重新开始
        /// </summary>
        public void ReStart(int frameIndex)
        {
            // Restarts each Trigger with the current Data at frameIndex. Entries that are not
            // Trigger are skipped. The stack count is not changed.
            for (int i = 0; i < Triggers.Count; i++)
            {
                var trigger = Triggers[i] as Trigger;
                if (trigger != null)
                {
                    trigger.ReStart(Data, frameIndex);
                }
            }
        }

        /// <summary>
        /// 累加
        /// </summary>
        public void Accumulative(int frameIndex)
        {
            // Passes the stacking event to each Trigger. AccumulativeCount is left unchanged;
            // callers adjust it with AddAccumulative.
            for (int i = 0; i < Triggers.Count; i++)
            {
                var trigger = Triggers[i] as Trigger;
                if (trigger != null)
                {
                    trigger.Accumulative(Data, frameIndex);
                }
            }
        }

        /// <summary>
        /// 从逻辑上移除
        /// </summary>
        public void Remove()
        {
            // Ends the buff only if its life has not already ended.
            if (!this.IsLifeEnd)
            {
                End();
            }
        }
    }
}
