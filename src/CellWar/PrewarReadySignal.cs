/*
 * Holds UseCardCompleteSignal, raised once a deck choice has been applied to GameData.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using ProtoVO;
using BelriLix;

namespace CellWar
{
    public class PrewarReadySignal : Singleton<PrewarReadySignal>
    {
        public Signal UseCardCompleteSignal = new Signal();
    }
}
