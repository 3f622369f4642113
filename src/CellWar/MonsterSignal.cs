/*
 * Global singleton of monster signals. Views use it directly, and MonsterContext injects it into
 * commands. Most of these signals carry MvcSignalData; UnifyCreatMonsterSignal carries nothing and
 * AtomicShootSignal carries a bare int.
 */
using BelriLix;
using strange.extensions.signal.impl;

namespace CellWar
{
    public class MonsterSignal : Singleton<MonsterSignal>
    {
        public Signal UnifyCreatMonsterSignal = new Signal();
        /// <summary>
        /// 请求生成怪物
        /// </summary>
        public Signal<MvcSignalData> RequestCreateMonster = new Signal<MvcSignalData>();
        public Signal<MvcSignalData> MagicSignal = new Signal<MvcSignalData>();
        public Signal<MvcSignalData> RaceMoveSignal = new Signal<MvcSignalData>();
        public Signal<MvcSignalData> AtomicBuildSignal = new Signal<MvcSignalData>();
        public Signal<int> AtomicShootSignal = new Signal<int>();
    }
}
