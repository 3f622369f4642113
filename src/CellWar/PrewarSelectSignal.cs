/*
 * Global singleton that holds two argument-free signals, raised after a deck is saved or after a
 * deck is chosen for use.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class PrewarSelectSignal : Singleton<PrewarSelectSignal>
    {
        public strange.extensions.signal.impl.Signal SaveCardSignal = new strange.extensions.signal.impl.Signal();
        public strange.extensions.signal.impl.Signal UsingCardGroupSignal = new strange.extensions.signal.impl.Signal();
    }
}
