/*
 * Shared signals that drive TipView: a tip by id, the default error tip, the network-fault notice
 * and clearing those tips.
 */
using strange.extensions.signal.impl;
using ProtoVO;
using BelriLix;

namespace CellWar
{
    public class TipSignal : Singleton<TipSignal>
    {
        public Signal<int> DispatchIdSignal = new Signal<int>();
        public Signal DispatchSignal = new Signal();

        public Signal NetFaultSignal = new Signal();

        public Signal ClearTipSignal = new Signal();
    }
}
