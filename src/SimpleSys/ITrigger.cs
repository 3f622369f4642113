using System;

namespace SimpleSys
{
    /// <summary>
    /// 触发器
    /// </summary>
    public interface ITrigger
    {
        /// <summary>
        /// 进入触发器的事件
        /// </summary>
        event Action<ITrigger> OnEnter;
        /// <summary>
        /// 退出触发器的事件
        /// </summary>
        event Action<ITrigger> OnExit;
        /// <summary>
        /// 触发器再次进入的事件
        /// </summary>
        event Action<ITrigger> OnReStart;
        /// <summary>
        /// 触发器在持续执行中的事件
        /// </summary>
        event Action<ITrigger> OnAccumulative;

        /// <summary>
        /// 是否已经进入触发器
        /// </summary>
        bool isEnter { get; }

        /// <summary>
        /// 是否在触发器中等待执行的时间结束
        /// </summary>
        bool IsExecuteFinished { get; }

        /// <summary>
        /// 初始的开始帧
        /// </summary>
        int InitStartFrameCount { get; }

        /// <summary>
        /// 初始的结束帧
        /// </summary>
        int InitEndFrameCount { get; }

        /// <summary>
        /// 当前调整过后的开始帧
        /// </summary>
        int StartFrameCount { get; set; }

        /// <summary>
        /// 当前调整过后的结束帧
        /// </summary>
        int EndFrameCount { get; set; }

        /// <summary>
        /// 等待帧数
        /// </summary>
        int WaitFrameCount { get; }

        /// <summary>
        /// 是否需要等待
        /// </summary>
        bool IsNeedWait { get; }

        /// <summary>
        /// 初始化一个会触发触发器的透传参数
        /// </summary>
        void Init(TriggerEntryParam param);

        /// <summary>
        /// 进入触发器
        /// </summary>
        void Enter(TriggerData data, int frameIndex);

        /// <summary>
        /// 触发器执行
        /// </summary>
        void Update(int frameIndex);

        /// <summary>
        /// 退出触发器
        /// </summary>
        void Exit();

        /// <summary>
        /// 触发器重置
        /// </summary>
        void Reset();

        /// <summary>
        /// 为触发器增加等待帧数
        /// </summary>
        void AddWaitFrame(int frame);

        /// <summary>
        /// 克隆一个新的触发器
        /// </summary>
        /// <returns></returns>
        ITrigger Clone();
    }
}
