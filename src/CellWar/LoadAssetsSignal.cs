/*
 * Singleton holding the two loading-progress signals. LoadAssetsContext binds this instance for
 * injection, and LoadAssetsMediator routes both signals to LoadAssetsView.
 */
using BelriLix;
using strange.extensions.signal.impl;

namespace CellWar
{
    public class LoadAssetsSignal : Singleton<LoadAssetsSignal>
    {
        /// <summary>
        /// 加载进度条,str可以为string.Empty
        /// </summary>
        public Signal<string, int> InitProgress = new Signal<string, int>();
        /// <summary>
        /// 更新加载进度 当前加载进度cur，总进度total
        /// </summary>
        public Signal<long, long> UpdateProgress = new Signal<long, long>();
    }
}
