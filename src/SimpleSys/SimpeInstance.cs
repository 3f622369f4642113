/*
 * Base for a pooled, frame-driven instance that runs an ordered list of triggers. Init copies a
 * prototype and clones its triggers; Start resets state, subscribes to trigger events, records the
 * start frame and data, and raises OnEnter. UpdateTriggers, called each logic frame, enters
 * triggers whose start time has passed and updates them. A trigger that must be waited on halts
 * the pass, delays later triggers and extends the end. OnLogicExecuted fires once when all
 * triggers are finished and OnExit once when the end counter is reached; trigger events are
 * forwarded to the instance-level callbacks.
 */
using System.Collections.Generic;

namespace SimpleSys
{
    public abstract class SimpeInstance<T> where T : SimpeInstance<T>, new()
    {
        protected int m_id;                                 // 配置id
        protected int m_instanceId;
        protected bool m_isLogicExecuted;                   // 逻辑执行完成标志
        protected bool m_isLifeEnd;                         // 生命周期结束标志
        protected bool m_isCdEnd = true;                    // 存在Trigger的冷却期结束标志
        protected int m_startFrameIndex;                    // 起始帧索引
        protected int m_elapsedFrameCount;                  // 已逝帧数量
        private int m_endFrameCount;                        // 结束帧数量
        /// <summary>
        /// Starts equal to EndFrameCount on each Reset and grows by one for each frame spent
        /// waiting.
        /// </summary>
        protected int m_endFrameCounter;                    // 结束帧数量计数器 可能大于等于m_endFrame
        protected int m_executedCount;                      // 已执行Trigger数量
        protected TriggerData m_data;                       // 自己持有的数据载体
        protected List<ITrigger> m_triggers = new List<ITrigger>();

        public System.Action<TriggerData> OnEnter;
        public System.Action<TriggerData> OnLogicExecuted;
        public System.Action<TriggerData> OnExit;

        public System.Action<ITrigger> OnTriggerEnter;
        public System.Action<ITrigger> OnTriggerExit;
        public System.Action<ITrigger> OnTriggerReStart;
        public System.Action<ITrigger> OnTriggerAccumulative;
        public int Id { get { return m_id; } }
        public int InstanceId { get { return m_instanceId; } set { m_instanceId = value; } }
        public bool IsLogicExecuted { get { return m_isLogicExecuted; } }
        public bool IsLifeEnd { get { return m_isLifeEnd; } }
        public bool IsCdEnd { get { return m_isCdEnd; } }
        /// <summary>
        /// A negative value means no end: for example, -1 becomes int.MaxValue. Setting it also
        /// resets the counter, discarding any waits already added.
        /// </summary>
        public int EndFrameCount { get { return m_endFrameCount; } set { m_endFrameCount = value; if (m_endFrameCount < 0) m_endFrameCount = int.MaxValue; m_endFrameCounter = m_endFrameCount; } }
        public int EndFrameCounter { get { return m_endFrameCounter; } }
        public List<ITrigger> Triggers { get { return m_triggers; } }

        protected SimpeInstance()
        {
        }

        public void Init(int Id)
        {
            m_id = Id;
        }

        /// <summary>
        /// Each prototype trigger is cloned so this instance keeps its own trigger state. The
        /// clones are appended, so this is meant for a fresh instance whose list is empty.
        /// </summary>
        public virtual void Init(T inst)
        {
            m_id = inst.Id;
            this.EndFrameCount = inst.EndFrameCount;
            for (int i=0; i < inst.Triggers.Count; i++)
            {
                ITrigger itor = inst.Triggers[i];
                m_triggers.Add(itor.Clone());
            }
            Reset();
        }

        /**
         * 动态添加一个Trigger
         * */
        public virtual void AddTrigger(ITrigger trigger)
        {
            m_triggers.Add(trigger);
        }

        /// <summary>
        /// Forwards the four trigger events to the matching protected handlers; RemoveListeners
        /// undoes exactly these subscriptions.
        /// </summary>
        protected void AddListeners()
        {
            for (int i = 0; i < m_triggers.Count; i++)
            {
                ITrigger trigger = m_triggers[i];
                trigger.OnEnter += TriggerEnter;
                trigger.OnExit += TriggerExit;
                trigger.OnReStart += TriggerReStart;
                trigger.OnAccumulative += TriggerAccumulative;
            }
        }

        protected void RemoveListeners()
        {
            for (int i = 0; i < m_triggers.Count; i++)
            {
                ITrigger trigger = m_triggers[i];
                trigger.OnEnter -= TriggerEnter;
                trigger.OnExit -= TriggerExit;
                trigger.OnReStart -= TriggerReStart;
                trigger.OnAccumulative -= TriggerAccumulative;
            }
        }

        /**
         *  执行当前实例
         *  @param  data    数据载体
         *  @param  FrameIndex  创建的帧索引
         * */
        public virtual void Start(TriggerData data, int frameIndex)
        {
            // Reset comes first so triggers left entered or finished by a pooled run start over.
            Reset();
            AddListeners();
            m_startFrameIndex = frameIndex;
            m_data = data;
            if (OnEnter != null)
                OnEnter(data);
        }

        /**
         *  在每一帧的逻辑帧中，执行当前Instance下所有Trigger Update操作
         *  @param  frameIndex  当前帧索引
         *  @param  dt  等待时追加的帧数
         * */
        public virtual void UpdateTriggers(int frameIndex, int dt)
        {
            int triggerCount = m_triggers.Count;
            // Frames since Start, measured against each trigger's start time and the end counter.
            m_elapsedFrameCount = frameIndex - m_startFrameIndex;
            m_executedCount = 0;
            for (int i = 0; i < triggerCount; ++i)
            {
                ITrigger trigger = m_triggers[i];
                // Wait frames push a trigger's start back: StartFrameCount 3 with 2 wait frames
                // enters once elapsed reaches 5.
                int startFrameCount = trigger.StartFrameCount + trigger.WaitFrameCount;

                if (m_elapsedFrameCount >= startFrameCount)
                {
                    // Called every qualifying frame; Trigger.Enter returns at once after the first
                    // call.
                    trigger.Enter(m_data, frameIndex);
                }

                // Does nothing until the trigger has entered, or after it has finished.
                trigger.Update(frameIndex);

                // While a blocking trigger runs, each later trigger's start moves back by dt and
                // the instance end moves back by one frame. The break leaves later triggers not
                // updated this frame.
                if (trigger.IsNeedWait && !trigger.IsExecuteFinished)
                {
                    for (int j = i + 1; j < triggerCount; j++)
                    {
                        m_triggers[j].AddWaitFrame(dt);
                    }
                    WaitFrame();
                    break;
                }
                else if (trigger.IsExecuteFinished)
                {
                    // Counted afresh each frame, so the logic is executed once every trigger has
                    // finished.
                    ++m_executedCount;
                }
            }

            //LogicExecuted
            if (!m_isLogicExecuted && m_executedCount >= triggerCount)
            {
                // Only triggers visited before a break are counted, so a running blocking trigger
                // holds this back. With no triggers, 0 >= 0 fires it on the first update.
                LogicExecuted();
            }

            //end
            if (!m_isLifeEnd && m_elapsedFrameCount >= m_endFrameCounter)
            {
                // Compared with the extended counter: EndFrameCount 10 with three waiting frames
                // ends at elapsed 13.
                End();
            }
        }

        protected virtual void WaitFrame()
        {
            // Adds one frame per waiting update, whatever dt was passed.
            ++m_endFrameCounter;
        }

        protected virtual void LogicExecuted()
        {
            // The guard keeps OnLogicExecuted to one call per run.
            if (!m_isLogicExecuted)
            {
                m_isLogicExecuted = true;
                if (OnLogicExecuted != null) OnLogicExecuted(m_data);
            }
        }

        protected virtual void End()
        {
            if (!m_isLifeEnd)
            {
                m_isLifeEnd = true;
                if (OnExit != null) OnExit(m_data);
            }
        }

        /// <summary>
        /// Does not touch EndFrameCount nor listeners; the end counter drops the waits of a
        /// previous run.
        /// </summary>
        public void Reset()
        {
            m_endFrameCounter = m_endFrameCount;
            m_isLifeEnd = false;
            m_isCdEnd = false;
            m_isLogicExecuted = false;
            m_startFrameIndex = 0;
            m_elapsedFrameCount = 0;
            m_executedCount = 0;

            // Clears each trigger's wait frames, entered flag and finished flag.
            for (int i = 0; i < m_triggers.Count; i++)
            {
                m_triggers[i].Reset();
            }
        }

        protected virtual void TriggerEnter(ITrigger trigger)
        {
            if (OnTriggerEnter != null) OnTriggerEnter(trigger);
        }

        protected virtual void TriggerExit(ITrigger trigger)
        {
            if (OnTriggerExit != null) OnTriggerExit(trigger);
        }

        protected virtual void TriggerReStart(ITrigger trigger)
        {
            if (OnTriggerReStart != null) OnTriggerReStart(trigger);
        }

        protected virtual void TriggerAccumulative(ITrigger trigger)
        {
            if (OnTriggerAccumulative != null) OnTriggerAccumulative(trigger);
        }

    }
}
