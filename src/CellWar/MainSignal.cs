using strange.extensions.signal.impl;
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 主界面信号类
    /// </summary>
    public class MainSignal : BelriLix.Singleton<MainSignal>
    {
        /// <summary>
        /// 请求开始战斗信号
        /// </summary>
        public Signal ApplayFight = new Signal();

        /// <summary>
        /// 请求取消战斗信号
        /// </summary>
        public Signal CancleFight = new Signal();

        /// <summary>
        /// 功能按钮点击信号
        /// </summary>
        public Signal<GameObject> functionSignal = new Signal<GameObject>();
    }
}
