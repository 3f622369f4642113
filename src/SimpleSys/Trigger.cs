/*
 * Base for a timed trigger with a start offset and a frame window. Init turns "Hit" sub-trigger
 * specs into child triggers through TriggerManager, then gives the remaining args to the
 * subclass's OnInit. Enter, which is skipped after the first call until Reset, stores the data and
 * computes the end frame. Update then runs InternalUpdate each frame and calls Exit once the end
 * frame is reached; Exit runs only once. ReStart moves the window to a new start frame and
 * Accumulative lengthens it. Each of these raises an event for the owning instance.
 */
using System;
using System.Collections.Generic;
using BelriLix;
using UnityEngine;

namespace SimpleSys
{
    public abstract class Trigger : ITrigger
    {
        public event Action<ITrigger> OnEnter;
        public event Action<ITrigger> OnExit;
        public event Action<ITrigger> OnReStart;
        public event Action<ITrigger> OnAccumulative;

        

        protected TriggerData m_data;

        public TriggerData Data
        {
            get { return m_data; }
        }

     

        /// <summary>
        /// 是否已进入执行状态
        /// </summary>
        public bool isEnter
        { get; private set; }


        /// <summary>
        /// 检查是否输过目标函数
        /// </summary>
        public bool IsExecuteFinished
        { get; private set; }

        /// <summary>
        /// 等待帧时间
        /// </summary>
        public int WaitFrameCount
        { get; private set; }

        /// <summary>
        /// 是否需要等待前置Trigger执行完成
        /// </summary>
        public bool IsNeedWait
        { get; private set; }

        /// <summary>
        /// 初始化触发器启动帧数量
        /// </summary>
        public int InitStartFrameCount
        { get; private set; }

        /// <summary>
        /// 初始化触发器结束帧数量
        /// </summary>
        public int InitEndFrameCount
        { get; private set; }

        /// <summary>
        /// 触发器启动时间
        /// </summary>
        public int StartFrameCount
        { get { return m_startFrameCount; } set { m_startFrameCount = value < 0 ? 0 : value; } }

        /// <summary>
        /// 触发器结束时间
        /// </summary>
        public int EndFrameCount
        { get { return m_endFrameCount; } set { m_endFrameCount = value < 0 ? int.MaxValue : value; } }

        private int m_initStartFrameCount;

        private int m_initEndFrameCount;

        private int m_startFrameCount;

        private int m_endFrameCount;

        protected int m_startFrameIndex;

        protected int m_endFrameIndex;

        protected bool _isOverBuffInstance;

        protected List<ITrigger> _subTriggers = new List<ITrigger>();


        /// <summary>
        /// "Hit &gt; Damage(1, 2)" gives mark "Hit" and value "Damage(1,2)", so key "Damage" and
        /// arg queue ["1","2"]. Specs with no '&gt;' or another mark are dequeued and dropped.
        /// </summary>
        public void Init(TriggerEntryParam param)
        {
            while (param.subTriggers.Count > 0)
            {
                string[] strSplit = param.subTriggers.Dequeue().Split('>');
                if (strSplit.Length > 1)
                {
                    string mark = strSplit[0].Trim();
                    string value = strSplit[1].Trim();
                    value = value.Replace(" ", string.Empty);

                    if (mark == "Hit")
                    {
                        int index0 = value.IndexOf("(");
                        int index1 = value.IndexOf(")");
                        int len = index1 - index0 - 1;
                        string triggerKey = value.Substring(0, index0);
                        string args = value.Substring(index0 + 1, len);
                        args = args.Replace(" ", string.Empty);
                        TriggerEntryParam p = new TriggerEntryParam();
                        string[] parames = args.Split(',');
                        foreach (string para in parames)
                        {
                            p.args.Enqueue(para);
                        }
                        ITrigger trigger = Singleton<TriggerManager>.Instance.CreateTrigger(triggerKey, p);
                        _subTriggers.Add(trigger);
                    }
                }
            }

            // Runs after the sub-trigger queue is drained, so the subclass sees only param.args.
            OnInit(param.args);

            // Read after OnInit, so they hold the times parsed there, such as through
            // ParseGenericArgs.
            InitStartFrameCount = m_startFrameCount;
            InitEndFrameCount = m_endFrameCount;
        }

        /**
         *  解析通用触发参数：bool isOverInstance, int startTime, int endTime
         *  由该Trigger自己弹出信息
         * */
        protected void ParseGenericArgs(Queue<string> args)
        {
            // Consumes three args in this order. Only "1" means true, a negative start becomes 0
            // and a negative end means no end; int.Parse throws on non-numeric text.
            _isOverBuffInstance = args.Dequeue() == "1";
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = int.Parse(args.Dequeue());
        }

        protected virtual void OnInit(Queue<string> args)
        {
        }

        public virtual bool IsOverBuffInstance()
        {
            return _isOverBuffInstance;
        }

        public void Enter(TriggerData data, int frameIndex)
        {
            if (isEnter) return;
            isEnter = true;
            m_data = data;
            m_startFrameIndex = frameIndex;
            // Start frame 100 with EndFrameCount 30 ends at frame 130; int.MaxValue is kept as is
            // rather than added to.
            m_endFrameIndex = (this.EndFrameCount == int.MaxValue ? int.MaxValue : this.m_startFrameIndex + this.EndFrameCount);
            InternalEnter(frameIndex);
            if (OnEnter != null) OnEnter(this);
        }

        public void Exit()
        {
            if (!IsExecuteFinished)
            {
                IsExecuteFinished = true;
                InternalExit();
                if (OnExit != null) OnExit(this);
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Update(int frameIndex)
        {
            // InternalUpdate also runs on the end frame itself, before Exit.
            if (!isEnter || IsExecuteFinished) return;
            InternalUpdate(frameIndex);
            if (frameIndex >= m_endFrameIndex)
            {
                Exit();
            }
        }

        /// <summary>
        /// 扩展事件
        /// </summary>
        protected virtual void InternalEnter(int frameIndex)
        {
        }

        protected virtual void InternalUpdate(int frameIndex)
        {
        }

        protected virtual void InternalExit()
        {
        }

        /// <summary>
        /// Leaves start and end counts, sub-triggers and data unchanged.
        /// </summary>
        public virtual void Reset()
        {
            WaitFrameCount = 0;
            IsExecuteFinished = false;
            isEnter = false;
        }

        public virtual void AddWaitFrame(int frame)
        {
            WaitFrameCount += frame;
        }

        /// <summary>
        /// Does not clear isEnter or IsExecuteFinished; it only sets a new window starting at
        /// frameIndex.
        /// </summary>
        public virtual void ReStart(TriggerData data, int frameIndex)
        {
            m_data = data;
            m_startFrameIndex = frameIndex;
            m_endFrameIndex = (this.EndFrameCount == int.MaxValue ? int.MaxValue : this.m_startFrameIndex + this.EndFrameCount);
            if (OnReStart != null) OnReStart(this);
        }

        public virtual void Accumulative(TriggerData data, int frameIndex)
        {
            m_data = data;
            // Extends from the current end rather than from frameIndex: end 130 plus 30 gives 160.
            m_endFrameIndex = (this.EndFrameCount == int.MaxValue ? int.MaxValue : this.m_endFrameIndex + this.EndFrameCount);
            if (OnAccumulative != null) OnAccumulative(this);
        }

        public virtual ITrigger Clone()
        {
            // The copy keeps the same event handlers and data reference; sub-triggers are cloned
            // one by one so each copy owns its list.
            Trigger cell = (Trigger)this.MemberwiseClone();
            cell._subTriggers = new List<ITrigger>();
            for (int i = 0; i < this._subTriggers.Count; i++)
            {
                cell._subTriggers.Add(this._subTriggers[i].Clone());
            }
            return cell;
        }
    }
}
